/*
 * Shows one dialog at a time and keeps the others on a stack of pending dialogs. DoDialog replaces
 * the active dialog and pushes the displaced one back onto dialogList, while DoNotification waits
 * behind an active dialog. OpenNextDialog reopens the most recently pushed entry, last in, first
 * out. Instances come from Pool using prefabs looked up by name in AssetManager. Button callbacks
 * are wrapped so that a press closes the dialog and lets the next one open. Ids come from a static
 * counter shared by all managers.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class DialogData
{
	public string prefabName;
	/// <summary>
	/// Non-null only while the dialog is on screen. CloseDialog clears it so the entry can be
	/// reopened later with a fresh instance.
	/// </summary>
	public Transform transform;
	public Transform prefab;
	public Dictionary<string, System.Object> replacementData;
	public AnimationState animState;
	public Animation animation;
	public int id = -1;
}

public class DialogManagerBase : MonoBehaviour
{
	static int lastId = 0;
	
	/// <summary>
	/// When this limit is passed, the oldest pending entry at index 0 is dropped.
	/// </summary>
	const int MAX_NUMBER_OF_DIALOGS = 20;

	protected DialogData activeDialog;
	List<DialogData> dialogList = new List<DialogData>();

	/// <summary>
	/// The active dialog is closed for good, and a pending dialog is removed from the stack. An
	/// unknown id does nothing.
	/// </summary>
	public void CloseDialog(int id)
	{
		if (activeDialog != null && activeDialog.id == id)
		{
			CloseDialog(true);
		}
		else
		{
			for (int i = 0; i < dialogList.Count; i++)
			{
				if (dialogList[i].id == id)
				{
					dialogList.RemoveAt(i);
					break;
				}
			}
		}
	}
		
	public int DoNotification(string prefabName, Dictionary<string, System.Object> data)
	{
		int id = lastId + 1;
		DialogData newDialog = new DialogData();
		newDialog.prefabName = prefabName;
		newDialog.replacementData = data;
		newDialog.id = id;
		
		// A notification never displaces the active dialog. It waits on the stack and shows when
		// Refresh finds no active dialog.
		if (activeDialog != null)
		{
			dialogList.Add(newDialog);
		}
		else
		{
			OpenDialog(newDialog);
		}
		
		lastId = id;
		return id;
	}

	public int DoDialog(string prefabName, Dictionary<string, System.Object> data)
	{
		// Closing with false pushes the current dialog onto dialogList, so it reappears after the
		// new one closes.
		CloseDialog(false);

		// Mathf.Max keeps ids at 1 or above. With lastId 0, the first id is 1.
		int id = Mathf.Max(1, lastId + 1);
		DialogData newDialog = new DialogData();
		newDialog.prefabName = prefabName;
		newDialog.replacementData = data;
		newDialog.id = id;

		OpenDialog(newDialog);

		lastId = id;
		return id;
	}
	
	public void UpdateLoadingBar(int id, float pct)
	{
		if (activeDialog == null)
		{
			return;
		}
				
		// For example, 1.4 is clamped to 1. The value sets the frozen LoadingBar animation time,
		// and only when id matches the active dialog.
		pct = Mathf.Clamp01(pct);
		if ((activeDialog.id == id) && (activeDialog.animState != null))
		{
			activeDialog.animState.time = pct;
		}
	}
	
	public float GetLoadingBarProgress(int id)
	{
		if ((activeDialog != null) && (activeDialog.id == id) && (activeDialog.animState != null))
		{
			return Mathf.Clamp01(activeDialog.animState.time);
		}
		
		return 0;
	}

	public void UpdateDialogData(int id, string key, System.Object val)
	{
		if (activeDialog == null)
		{
			return;
		}

		if (activeDialog.id == id)
		{
			// For the active dialog the replacements are applied again right away. A pending
			// dialog only stores the value, which is applied when that dialog opens.
			activeDialog.replacementData[key] = val;
			DoReplacementsDialog(activeDialog.transform, activeDialog.replacementData);
		}
		else
		{
			for (int i = 0; i < dialogList.Count; i++)
			{
				if (dialogList[i].id == id)
				{
					dialogList[i].replacementData[key] = val;
					break;
				}
			}
		}
	}
	
	public void CloseDialog(bool closeForever)
	{
		CloseDialog(activeDialog, closeForever);
		activeDialog = null;
	}
	
	public void Refresh()
	{
		if (activeDialog == null)
		{
			OpenNextDialog();
		}
	}
	
	private void CloseDialog(DialogData dialog, bool closeForever)
	{	
		if (dialog == null)
			return;
		
		if (!closeForever)
		{
			dialogList.Add(dialog);
			// For example, the 21st entry makes the count 21, and the oldest entry is removed.
			if (dialogList.Count > MAX_NUMBER_OF_DIALOGS)
			{
				dialogList.RemoveAt(0);
			}
		}
		
		// Gives the instance back to Pool together with its prefab and clears transform, so the
		// data can open again later.
		Pool.Destroy(dialog.transform.gameObject, dialog.prefab);
		dialog.transform = null;
	}
	
	protected void OpenDialog(DialogData data)
	{
		Transform prefab = AssetManager.instance.GetAsset<Transform>(data.prefabName);
		// If the prefab is missing, the request is dropped and the next pending dialog is tried
		// instead.
		if (prefab == null)
		{
			OpenNextDialog();
			return;
		}

		data.prefab = prefab;
		data.transform = Pool.Instantiate(prefab, prefab.position, prefab.rotation);
		DoReplacementsDialog(data.transform, data.replacementData);

		// The first Animation whose Replaceable key is "loading_bar" becomes the loading bar.
		// Speed 0 freezes it so UpdateLoadingBar can set its time by hand.
		foreach (var animation in data.transform.GetComponentsInChildren<Animation>())
		{
			var r = animation.GetComponent<Replaceable>();
			if (r.replacementKey == "loading_bar")
			{
				data.animation = animation;
				data.animState = animation["LoadingBar"];
				if (data.animState != null)
				{
					data.animation.Play("LoadingBar");
					data.animState.speed = 0;
					data.animState.time = 0;
				}
				break;
			}
		}
				
		activeDialog = data;
	}

	protected void OpenNextDialog()
	{
		if (dialogList.Count > 0)
		{
			// Takes the last entry, so the dialog pushed most recently shows first.
			DialogData data = dialogList[dialogList.Count - 1];
			dialogList.Remove(data);
			OpenDialog(data);
		}
	}
	
	public static void DoReplacementsDialog(Transform t, Dictionary<string, System.Object> replacements)
	{
		foreach (var r in replacements.Values)
		{
			// Only values that are exactly ButtonReplacementData get wrapped, and other values
			// pass through unchanged.
			if (r.GetType() == typeof(MUIButton.ButtonReplacementData))
			{
				var d = (MUIButton.ButtonReplacementData)r;
				var origCallback = d.callback;
				
				// The wrapper closes the active dialog for good, runs the original callback if
				// there is one, and then calls Refresh to open the next pending dialog.
				d.callback = new MUICallback((MUIElement elem) => 
				                             {
					DialogManager.instance.CloseDialog(true);
					if (origCallback != null)
						origCallback(elem);
					DialogManager.instance.Refresh();
				}
				                             );
			}
		}
		
		Util.DoReplacements(t, replacements);
	}

	public bool DialogActive()
	{
		return (activeDialog != null);
	}
}
