/*
 * Builds an in-game debug panel. Init registers the two entry prefabs with AssetManager, shows the
 * menu, fills the list with build details and action buttons, hides the list, and sets the child
 * button to toggle it. Each entry is instantiated from a named prefab, filled through
 * Util.DoReplacements with a key-to-value dictionary, and appended to the child MUIList. Start
 * destroys the whole object in final builds.
 */
using UnityEngine;
using System.Collections.Generic;

public class DebugMenu : MonoBehaviour
{
	/// <summary>
	/// Init overwrites this with the name returned by Util.GetNameAndPutInAssetManager, and
	/// AddDebugMenuEntry looks the prefab up by that name. Entries should therefore be added only
	/// after Init.
	/// </summary>
	private string infoPrefabName = "InfoDebugMenuEntry";
	public Transform infoPrefab;

	private string oneButtonPrefabName = "OneButtonDebugMenuEntry";
	public Transform oneButtonPrefab;

	private bool listEnabled;
	private MUIList _list;
	private MUIList list
	{
		get
		{
			// Finds the first MUIList among the children on first use and caches it.
			if (_list == null)
			{
				_list = (MUIList)GetComponentInChildren(typeof(MUIList));
			}
			return _list;
		}
	}

	private MUIButton _button;
	private MUIButton button
	{
		get
		{
			if (_button == null)	
			{
				// Passing true includes inactive children. The first MUIButton found is used, so
				// at least one must exist.
				_button =  (MUIButton)GetComponentsInChildren(typeof(MUIButton), true)[0];
			}
			return _button;
		}
	}

	public static DebugMenu instance
	{
		get
		{
			return Singleton<DebugMenu>.instance;
		}
	}

	internal bool initialized = false;

	public Transform AddInfoEntry(string info)
	{
		Dictionary<string, System.Object> replacements = new Dictionary<string, System.Object>();
		replacements["info"] = info;
		return AddDebugMenuEntry(infoPrefabName, replacements);
	}

	public Transform AddButtonEntry(string buttonName, MUICallback buttonCallback)
	{
		Dictionary<string, System.Object> replacements = new Dictionary<string, System.Object>();
		replacements["buttonName"] = buttonName;
		// The callback is wrapped in ButtonReplacementData with a null second argument.
		replacements["buttonCallback"] = new MUIButton.ButtonReplacementData(buttonCallback, null);
		return AddDebugMenuEntry(oneButtonPrefabName, replacements);
	}

	public Transform AddDebugMenuEntry(string prefabName, Dictionary<string, System.Object> data)
	{
		// AssetManager resolves the prefab by the name that Init registered.
		Transform prefab = AssetManager.instance.GetAsset<Transform>(prefabName);
		if (prefab == null)
		{
			GeneratedPlugin.DebugLogError("?");
		}
		Transform element = (Transform)Object.Instantiate(prefab, prefab.position, prefab.rotation);

		Util.DoReplacements(element, data);

		list.AddListElement(element.gameObject);

		return element;
	}

	public void Start()
	{
		// Final builds remove the menu entirely before Init can add entries.
		if (GeneratedBuildData.instance.type == BuildMode.final)
		{
			GameObject.Destroy (gameObject);
		}
	}

	public void Init()
	{
		if (initialized == true)
		{
			return;
		}

		initialized = true;
		infoPrefabName = Util.GetNameAndPutInAssetManager(infoPrefab);
		oneButtonPrefabName = Util.GetNameAndPutInAssetManager(oneButtonPrefab);
		Util.SetActive(gameObject, true);
		// listEnabled is set to true first so that the ToggleList call below flips it to false.
		// The menu therefore starts with the list hidden and only the button showing.
		listEnabled = true;

		InitList();
		ToggleList();
		button.SetClickCallback(ToggleListCallback);
	}

	void ToggleListCallback(MUIElement element)
	{
		ToggleList();
	}

	internal void ToggleList()
	{
		listEnabled = !listEnabled;
		// Shows or hides the list together with all of its child objects.
		list.gameObject.SetActiveRecursively(listEnabled);
	}

	/// <summary>
	/// The method is virtual, so a subclass can replace or extend the entries.
	/// </summary>
	public virtual void InitList()
	{
		string title = MasterObject.build.displayName + " " + MasterObject.build.bundleVersion;
		title += " " + MasterObject.build.AndroidBundleVersionCode;
		AddInfoEntry(title);
		// The build date is stored as an OLE Automation double and turned back into a date with
		// DateTime.FromOADate.
		AddInfoEntry("Build\nSVN " + GeneratedBuildData.instance.svnRevision + "\n" + System.DateTime.FromOADate(GeneratedBuildData.instance.oaDate).ToShortDateString());

		AddInfoEntry("RemoteSync\nSVN " + RemoteSyncVersion.instance.svnRevision + "\n" + System.DateTime.FromOADate(RemoteSyncVersion.instance.oaDate).ToShortDateString());

		AddInfoEntry("Language\n " + Application.systemLanguage);

		AddButtonEntry("Delete Save Data", DeleteSaveDataCallback);
		AddButtonEntry("Save Now", (e) => { SaveDataInterface.Save(); });
		AddButtonEntry("Disable Debug Menu", DisableDebugMenuCallback);
		AddButtonEntry("Disable HUD", DisableHUDcallback);
		AddButtonEntry ("Toggle Bundle Debug", ToggleBundleDebugCallback);
	}

	protected void Disable()
	{
		Util.SetActive(gameObject, false);
	}

	void DeleteSaveDataCallback(MUIElement element)
	{
		// Calls SaveDataInterface.Initialize on the MasterObject with the flag set to true.
		SaveDataInterface.Initialize(MasterObject.instance.gameObject, true);
	}

	void DisableDebugMenuCallback(MUIElement element)
	{
		Disable();
	}

	void DisableHUDcallback(MUIElement element)
	{
		// Turns off the MUI camera. If an FPS counter exists under MasterObject, its
		// AttachToCamera is then called.
		MUISystem.instance.camera.enabled = false;

		SimpleFPSCounter counter = MasterObject.instance.GetComponentInChildren<SimpleFPSCounter>();
		if (counter != null)
		{
			counter.AttachToCamera();
		}
	}

	void ToggleBundleDebugCallback(MUIElement element)
	{
		// Does nothing if MasterObject has no BundleManagerDebug component.
		var db = MasterObject.instance.GetComponent<BundleManagerDebug>();
		if (db != null)
		{
			db.enabled = !db.enabled;
		}
	}
}
