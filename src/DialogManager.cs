/*
 * Front end for dialogs. Init registers up to four inspector-assigned prefabs with AssetManager
 * and keeps their names. Each Do*Dialog method builds a replacement dictionary with the message,
 * title, button callbacks and labels, opens it through DialogManagerBase.DoDialog, and returns the
 * dialog id. Update calls Refresh every frame so a queued dialog opens once the active one closes.
 * WaitForDialog returns a coroutine that ends when no dialog is active.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DialogManager : DialogManagerBase
{
	public Transform StatusDialogPrefab;
	public Transform OneButtonDialogPrefab;
	public Transform TwoButtonDialogPrefab;
	public Transform LoadingDialogPrefab;
	
	private string StatusDialogName;
	private string OneButtonDialogName;
	private string TwoButtonDialogName;
	private string LoadingDialogName;

	private bool isInitialized = false;

	public static DialogManager instance
	{
		get
		{
			return Singleton<DialogManager>.instance;
		}
	}
	
	public void Init()
	{
		if (isInitialized)
		{
			return;
		}
		
		// A prefab left unassigned is skipped, and the matching dialog name stays null.
		if (StatusDialogPrefab != null)
		{
			StatusDialogName = Util.GetNameAndPutInAssetManager(StatusDialogPrefab);
		}
		
		if (OneButtonDialogPrefab != null)
		{
			OneButtonDialogName = Util.GetNameAndPutInAssetManager(OneButtonDialogPrefab);
		}
		
		if (TwoButtonDialogPrefab != null)
		{
			TwoButtonDialogName = Util.GetNameAndPutInAssetManager(TwoButtonDialogPrefab);
		}
		
		if (LoadingDialogPrefab != null)
		{
			LoadingDialogName = Util.GetNameAndPutInAssetManager(LoadingDialogPrefab);
		}

		// The flag is set only after every assigned prefab is registered, so Init can be called
		// again safely.
		isInitialized = true;
	}
		
	/// <summary>
	/// The returned id is the one UpdateLoadingBar and GetLoadingBarProgress expect.
	/// </summary>
	public int DoLoadingDialog(string message)
	{
		Dictionary<string, System.Object> replacements = new Dictionary<string, System.Object>();
		replacements["message"] = message;
		return DoDialog(LoadingDialogName, replacements);
	}
	
	
	public int DoStatusDialog(string message)
	{
		Dictionary<string, System.Object> replacements = new Dictionary<string, System.Object>();
		replacements["message"] = message;
		return DoDialog(StatusDialogName, replacements);
	}

	/// <summary>
	/// Uses "OK" as the button label.
	/// </summary>
	public int DoOneButtonDialog(string message, string title, MUICallback dialogOKCallback)
	{
		return DoOneButtonDialog(message, title, dialogOKCallback, "OK");
	}
	
	// Dialog with a configurable message and a single button
	public int DoOneButtonDialog(string message, string title, MUICallback dialogOKCallback, string okayButtonText)
	{
		Dictionary<string, System.Object> replacements = new Dictionary<string, System.Object>();
		replacements["message"] = message;
		replacements["title"] = title;
		// DoReplacementsDialog wraps this button data, so a press first closes the dialog for good
		// and then runs dialogOKCallback.
		replacements["ok_button"] = new MUIButton.ButtonReplacementData(dialogOKCallback, null);
		replacements["okbuttontext"] =okayButtonText;

		return DoDialog(OneButtonDialogName, replacements);
	}
	
	
	/// <summary>
	/// Uses "OK" and "Cancel" as labels with no cancel callback. The cancel button still closes the
	/// dialog, because the wrapper runs even when the original callback is null.
	/// </summary>
	public int DoTwoButtonDialog(string message, string title, MUICallback dialogOKCallback)
	{
		return DoTwoButtonDialog(message, title, dialogOKCallback, "OK", null, "Cancel");
	}
	
	// Dialog with a configurable message and 2 buttons
	public int DoTwoButtonDialog(string message, string title, MUICallback dialogOKCallback, string okayButtonText, MUICallback dialogCanceledCallback, string cancelButtonText)
	{
		Dictionary<string, System.Object> replacements = new Dictionary<string, System.Object>();
		replacements["message"] = message;
		replacements["title"] = title;
		replacements["ok_button"] = new MUIButton.ButtonReplacementData(dialogOKCallback, null);
		replacements["okbuttontext"] = okayButtonText;
		replacements["cancel_button"] = new MUIButton.ButtonReplacementData(dialogCanceledCallback, null);
		replacements["cancelbuttontext"] = cancelButtonText;
		return DoDialog(TwoButtonDialogName, replacements);
	}

	/// <summary>
	/// Yielding 0 waits one frame, so this checks once per frame until no dialog is active.
	/// </summary>
	IEnumerator DialogWaiter()
	{
		while (activeDialog != null)
		{
			yield return 0;
		}
	}

	/// <summary>
	/// A caller can yield on the returned Coroutine to pause until every dialog is closed.
	/// </summary>
	public Coroutine WaitForDialog()
	{
		return StartCoroutine(DialogWaiter());
	}

	void Update () 
	{
		// Opens the next pending dialog whenever none is showing.
		Refresh();
	}
}
