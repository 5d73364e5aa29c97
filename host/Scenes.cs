// The scenes the game loads, built in code as the engine's scene files would be: root objects with the components and
// inspector fields the game's code looks for there, as blank placeholders without art. Every UI element sits on the
// "Hud" layer at its own point in front of the UI camera, so a tap at that point reaches it.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Scenes
{
	const int Hud = 8;
	const BindingFlags All = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
	static readonly string[] buttonKeys = { "ok_button", "cancel_button", "button", "buttonSelect", "purchaseButton", "buttonLink", "buttonVideoLink", "buttonBioLink", "button_custom", "button_delete", "buttonCallback" };
	static readonly string[] imageKeys = { "icon", "icon_alt", "money_icon", "logo_left", "logo_right", "goldMedal", "silverMedal", "bronzeMedal" };
	static readonly string[] textKeys = { "heading", "description", "price", "message", "title", "count", "details", "info", "from", "body", "new", "custom_text", "buttonName", "name", "okbuttontext", "cancelbuttontext" };
	static readonly string[] toggleKeys = { "selected_toggle", "price_toggle", "lockedOverlay_toggle", "purchaseButton_toggle", "icon_toggle", "completed_toggle", "complete_toggle", "buttonLink_toggle", "buttonVideoLink_toggle", "buttonBioLink_toggle" };
	static readonly List<Object> prefabs = new List<Object>();
	static Transform inboxEntry, friendEntry;

	public static void Register()
	{
		// The project's input axes (Unity's InputManager settings) that the game reads.
		Input.SetupAxis("LeftHorizontal", KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.None, KeyCode.None);
		Input.SetupAxis("LeftVertical", KeyCode.DownArrow, KeyCode.UpArrow, KeyCode.None, KeyCode.None);
		Input.SetupAxis("Tweak", KeyCode.None, KeyCode.LeftAlt, KeyCode.None, KeyCode.None);
		Input.SetupAxis("UpInput", KeyCode.None, KeyCode.I, KeyCode.None, KeyCode.None);
		Input.SetupAxis("DownInput", KeyCode.None, KeyCode.K, KeyCode.None, KeyCode.None);
		Input.SetupAxis("LeftInput", KeyCode.None, KeyCode.J, KeyCode.None, KeyCode.None);
		Input.SetupAxis("RightInput", KeyCode.None, KeyCode.L, KeyCode.None, KeyCode.None);
		PlayerLoop.RegisterScene("Preloader", BuildPreloader);
		PlayerLoop.RegisterScene("Master", BuildMaster);
		PlayerLoop.RegisterScene("UI_Shell", BuildShell);
		PlayerLoop.RegisterScene("UI_InGame", BuildInGame);
		PlayerLoop.RegisterScene("Unloader", () => { Obj("Unloader", null, typeof(Unloader)); Obj("MemoryClearer", null, typeof(MemoryClearer)); });
		GameplayScenes.Register();
		// Developer scenes, outside the build, started with scene:NAME: the master scene with a DialogTester on its
		// master object, and a scene that test-downloads Level_02 with an AssetBundleLoader.
		PlayerLoop.RegisterScene("DialogTest", () => { BuildMaster(); Obj("DialogTester", GameObject.Find("MasterObject").transform, typeof(DialogTester)); }, false);
		PlayerLoop.RegisterScene("BundleTest", () => Obj("AssetBundleLoader", null, typeof(AssetBundleLoader)).GetComponent<AssetBundleLoader>().bundleName = "Level_02", false);
	}

	static void BuildPreloader()
	{
		Fill(Obj("Preloader", null, typeof(Preloader)).GetComponent<Preloader>());
	}

	static void BuildMaster()
	{
		prefabs.Clear();
		Obj("Main Camera", null, typeof(Camera)).tag = "MainCamera";
		Transform m = Obj("MasterObject", null, typeof(MasterObject), typeof(BundleManagerDebug)).transform;
		m.GetComponent<BundleManagerDebug>().enabled = false;
		Add<JsonManager>(m).NonSyncData = Resources.Load("NonSync") as JsonFolder;
		Add<AssetManager>(m).allAssets = prefabs;
		Add<AnalyticsManager>(m);
		GameManager gm = Add<GameManager>(m); gm.skierAnimSets = GameplayScenes.SkierSets(); gm.snowboardAnimSets = GameplayScenes.SnowboardSets();
		Obj("GUIManager", m, typeof(GUIManager), typeof(ParentOfDisabled));
		Add<Postloader>(m);
		Add<NotificationManager>(m);
		DialogManager d = Add<DialogManager>(m);
		d.StatusDialogPrefab = Prefab("StatusDialog", false);
		d.OneButtonDialogPrefab = Prefab("OneButtonDialog", false);
		d.TwoButtonDialogPrefab = Prefab("TwoButtonDialog", false);
		d.LoadingDialogPrefab = Prefab("LoadingDialog", false);
		Prefab("GuestDialog", true);
		Add<SnowboardingSystemIdentifier>(m);
		// Spawned once the data is in: the frame counter, and the music kept by a ResourceReferencer for the AssetManager.
		Add<PrefabSpawner>(m).prefabs = new[] { (AssetManagerRef)"FPSCounter", (AssetManagerRef)"Music" };
		GameObject counter = Obj("FPSCounter", null, typeof(BitmapTextRenderer), typeof(SimpleFPSCounter)), music = Obj("Music", null, typeof(ResourceReferencer));
		music.GetComponent<ResourceReferencer>().allAssets = new Object[] { new AudioClip { name = "Music_01", length = 60f }, new AudioClip { name = "Music_02", length = 60f } };
		foreach (GameObject g in new[] { counter, music })
		{
			PlayerLoop.RegisterResource("host/" + g.name, g);
			prefabs.Add(g);
		}
		Add<PurchaseManager>(m);
		GameSounds sounds = Add<GameSounds>(m);
		foreach (FieldInfo f in typeof(GameSounds).GetFields())
			if (f.FieldType == typeof(AudioClip))
				f.SetValue(sounds, new AudioClip { name = f.Name, length = 1f });
		Add<AndroidBackButton>(m);
		Add<ParseInboxMessageInterface>(m);
		Add<ChallengeManager>(m);
		Add<DayCounter>(m);
		Add<EquipmentManager>(m);
		Add<SimpleInventoryManager>(m);
		Add<ProgressionManager>(m).progressionListPath = ListPath("progression");
		Add<ReviewManager>(m);
		Add<SimpleBundleManager>(m);
		Add<BundleManager>(m); // the legacy manager, whose window BundleManagerDebug draws
		Add<SocialManager>(m);
		Add<TutorialManager>(m);
		LoginMasterObject login = Add<LoginMasterObject>(m);
		login.guestDialogName = "GuestDialog";
		login.statusDialogName = "StatusDialog";
		login.loadingDialogName = "LoadingDialog";
		foreach (Type t in new[] { typeof(LoginGameCenter), typeof(LoginTwitter), typeof(LoginParseMessages), typeof(LoginParseSystemMessages), typeof(LoginFacebook), typeof(LoginFacebookMe), typeof(LoginFacebookFriends), typeof(InboxManager), typeof(LoginFacebookToParse), typeof(LoginParseSaveDataInterface), typeof(LoginFriendParseSaveData), typeof(LoginParseFriendsMessages) })
			Fill(Obj(t.Name, login.transform, t).GetComponent(t));
		LoginFacebook facebook = login.GetComponentInChildren<LoginFacebook>();
		facebook.loginDialogName = "FacebookLoginDialog";
		facebook.skipFirstTime = true;
		Prefab("FacebookLoginDialog");
		Obj("MUISystem", m, typeof(MUISystem), typeof(Camera));
		DebugMenu debug = Add<CustomizableDebugMenu>(m);
		Transform button = Obj("button", debug.transform, typeof(MUIButton)).transform;
		Transform list = Obj("list", debug.transform, typeof(MUIList)).transform;
		debug.infoPrefab = Row("InfoDebugMenuEntry", false);
		debug.oneButtonPrefab = Row("OneButtonDebugMenuEntry", false);
		Layout(button, 5.3f, -2.9f, 1, 1f);
		Layout(list, -5f, 2.2f, 1, 1f, 0.6f, 880f);
		foreach (string name in new[] { "LevelSelectEntry", "CharacterSelectEntry", "SkiSelectEntry", "SnowboardSelectEntry", "TrickSelectEntry", "UpgradeEntry", "BoostEntry", "ExploreTellalixEntry", "RealCurrencyPurchaseEntry", "StatEntry", "ChallengeEntry", "GoalEntry" })
			Row(name);
		// The locked overlay's art lies over the row's own button: while it shows, it takes that button's taps.
		Overlay("LevelSelectEntry", "button");
		Overlay("CharacterSelectEntry", "buttonSelect");
		inboxEntry = Row("InboxEntry", false);
		friendEntry = Row("FriendEntry", false);
		BlankArt();
	}

	/// <summary>Missing art: a blank asset of the type each lookup asks for, under the name the data or the code gives.</summary>
	static void BlankArt()
	{
		foreach (string n in "Icon_Boost Icon_Cash Icon_Challenge Icon_Level_01 Icon_Level_02 Icon_ProSkis Icon_ProSnowboard Icon_Skier Icon_Skis Icon_Snowboard Icon_Snowboarder Icon_Sponsor Icon_Upgrade InputGrid_A InputGrid_AB InputGrid_ABCDA InputGrid_B InputGrid_C InputGrid_D Loading_Skier Loading_Snowboarder Logo_Left Logo_Right".Split(' '))
		{
			MUITextureAsset t = ScriptableObject.CreateInstance<MUITextureAsset>();
			t.name = n;
			t.texture = new Texture2D(1, 1);
			prefabs.Add(t);
		}
		prefabs.AddRange(GameplayScenes.Effects());
		foreach (string n in "Mat_ProSkis Mat_ProSnowboard Mat_Skier Mat_Skis Mat_Snowboard Mat_Snowboarder".Split(' '))
			prefabs.Add(new Material((Shader)null) { name = n });
		foreach (string n in "Mesh_ProSnowboard Mesh_ProSnowboard_Alt Mesh_Snowboard Mesh_Snowboard_Alt".Split(' '))
			prefabs.Add(new Mesh { name = n });
		foreach (string n in "Tutorial_Carving Tutorial_Spinning Tutorial_Tricks Tutorial_Revert LineKnob LineKnobStart TrickInputTrail TrickSelectionLine plr_vertical_wind plr_speed_turbulence brd_landing_sweetener".Split(' '))
		{
			GameObject g = new GameObject(n);
			if (n == "TrickSelectionLine")
				g.AddComponent<LineRenderer>();
			else if (n.StartsWith("plr_") || n.StartsWith("brd_"))
				g.AddComponent<AudioClipArray>().soundCue = new[] { new AudioClip { name = n, length = 1f } };
			PlayerLoop.RegisterResource("host/" + n, g);
			prefabs.Add(g);
		}
	}

	static void BuildShell()
	{
		Obj("Main Camera", null, typeof(Camera)).tag = "MainCamera";
		Transform root = Obj("GUIInitializer", null, typeof(GUIInitializer)).transform;
		Screen<GUIPersistentScreen>(root, null, 4f, 2.9f, setup: s => Key<BitmapTextRenderer>(s.text_cash, "details"));
		// One placeholder text for each graphics quality, shown only with that setting.
		Screen<GUILandingScreen>(root, setup: s => { s.lowEndOnlyElements = new[] { Label(s.transform, "lowEndOnly", "low-end graphics") }; s.highEndOnlyElements = new[] { Label(s.transform, "highEndOnly", "high-end graphics") }; });
		Screen<GUIMainMenuScreen>(root, setup: s => Keys(s.levelSelectElement, false));
		Screen<GUILevelSelectScreen>(root, "progression");
		Screen<GUICharacterSelectScreen>(root, "characters");
		Screen<GUIEquipmentSkiSelectScreen>(root, "skis");
		Screen<GUIEquipmentSnowboardSelectScreen>(root, "snowboards");
		Screen<GUIEquipmentSelectScreen>(root);
		Screen<GUISkiTrickSelectScreen>(root, "ski_tricks");
		Screen<GUISnowboardTrickSelectScreen>(root, "snowboard_tricks");
		Screen<GUIUpgradesScreen>(root, "upgrades");
		Screen<GUIBoostsScreen>(root, "boosts", 4.5f); // over the main menu
		Screen<GUIExploreTellalixScreen>(root, "tellalix");
		Screen<GUIRealCurrencyStoreScreen>(root, "realcurrency");
		Screen<GUIStatsScreen>(root, "stats", setup: s => { Key<BitmapTextRenderer>(s.multiplierText, "details"); Key<BitmapTextRenderer>(s.versionText, "details"); });
		Screen<GUIObjectivesScreen>(root, "challenges");
		Screen<GUIOptionsScreen>(root, setup: s => { Slider(s.sliderMusic, -1.6f); Slider(s.sliderSFX, -2.2f); Slider(Obj("mouseSensitivity", s.transform, typeof(MouseSensitivity)).GetComponent<MouseSensitivity>(), -2.8f); });
		Screen<GUIInboxScreen>(root).listElementPrefab = inboxEntry;
		Screen<GUILoadingScreen>(root, null, 3f);
	}

	static void BuildInGame()
	{
		Transform root = Obj("GUIInitializer", null, typeof(GUIInitializer)).transform;
		Screen<GUIHudScreen>(root, setup: h => { TrickGrid(h); h.goalCompleteScreen.AddComponent<Animation>().AddClip(new AnimationClip { length = 1f }, "HudGoalCompleteOn"); });
		Screen<GUIPauseScreen>(root, null, 4f);
		// The win and lose texts of a friend's race show in its challenge item, hidden with it in other runs.
		Screen<GUIResultsScreen>(root, setup: s => { s.text_win.text = "win"; s.text_lose.text = "lose"; s.text_win.transform.parent = s.text_lose.transform.parent = s.friendChallengeItem; });
		Screen<GUIWarmupScreen>(root);
		Screen<GUISnowSplatterScreen>(root);
		Screen<GUIResumeScreen>(root);
		Screen<GUIFriendsScreen>(root).listElementPrefab = friendEntry;
		Screen<GUILoadingScreen>(root, null, 3f);
	}

	/// <summary>The HUD's trick grid: four buttons A-D in a square at the lower right, over a background pad, on the TrickButton layer.</summary>
	static void TrickGrid(GUIHudScreen hud)
	{
		for (int i = 0; i < 5; i++)
		{
			GameObject g = i < 4 ? hud.trickCollision[i] : hud.trickBGCollision;
			g.layer = 9;
			g.transform.position = i < 4 ? new Vector3(2.6f + 0.8f * (i % 2), -1.2f - 0.8f * (i / 2), 5f) : new Vector3(3f, -1.6f, 5.5f);
			g.AddComponent<BoxCollider>().size = i < 4 ? new Vector3(0.5f, 0.5f, 0.1f) : new Vector3(1.8f, 1.8f, 0.1f);
		}
	}

	/// <summary>
	/// A screen under root: fields filled, setup applied, elements laid out, its list (theList or a new one) filled
	/// the data list listName as its listDataPath; then hidden until GUIManager sets the screens up.
	/// </summary>
	static T Screen<T>(Transform root, string listName = null, float z = 5f, float top = 2.2f, Action<T> setup = null) where T : GUIScreenBase
	{
		GameObject g = Obj(typeof(T).Name, root, typeof(T));
		g.transform.position = new Vector3(0f, 0f, z);
		T s = g.GetComponent<T>();
		Fill(s);
		if (setup != null)
			setup(s);
		FieldInfo f = typeof(T).GetField("theList");
		MUIList list = listName == null ? null : f != null ? (MUIList)f.GetValue(s) : Obj("list", s.transform, typeof(MUIList)).GetComponent<MUIList>();
		Layout(g.transform, -5f, top, 14, z);
		if (list != null)
			list.listDataPath = ListPath(listName);
		g.SetActive(false);
		return s;
	}

	/// <summary>A slider control at height y: a MUISlider beside the setting, with a marker.</summary>
	static void Slider(SliderBase setting, float y)
	{
		MUISlider slider = setting.gameObject.AddComponent<MUISlider>();
		slider.width = 2f;
		slider.height = 0.4f;
		slider.Indicator = Obj("Indicator", setting.transform, typeof(BoxCollider));
		slider.Indicator.GetComponent<BoxCollider>().size = new Vector3(0.2f, 0.4f, 0f);
		slider.boxCollider = slider.GetComponent<BoxCollider>();
		slider.boxCollider.size = new Vector3(2f, 0.4f, 0f);
		slider.gameObject.layer = Hud;
		setting.transform.position = new Vector3(-3f, y, 5f);
	}

	/// <summary>
	/// A prefab (kept out of the scene) holding a child for every replacement key the code fills, its buttons in a grid
	/// of cols, step apart; a dialog's in front of a background that takes the taps around them, as a modal dialog's does.
	/// </summary>
	static Transform Prefab(string name, bool inAssetManager = true, int cols = 3, float step = 0.6f, bool dialog = true)
	{
		Transform t = Obj(name, null).transform;
		t.position = new Vector3(-0.6f, 0.6f, 2f);
		Keys(t, true);
		Layout(t, -0.35f, 0.35f, cols, 2f, step);
		if (dialog)
		{
			MUIElement background = Obj("background", t, typeof(MUIElement), typeof(BoxCollider)).GetComponent<MUIElement>();
			background.soundType = MUISoundType.Quiet;
			background.gameObject.layer = Hud;
			background.transform.position = new Vector3(0f, 0f, 2.1f);
			background.GetComponent<BoxCollider>().size = new Vector3(12f, 7f, 0f);
		}
		PlayerLoop.RegisterResource("host/" + name, t.gameObject);
		if (inAssetManager)
			prefabs.Add(t.gameObject);
		return t;
	}

	/// <summary>A list row: a prefab with its buttons in one narrow line, so that 28 rows fit on the screen.</summary>
	static Transform Row(string name, bool inAssetManager = true)
	{
		return Prefab(name, inAssetManager, buttonKeys.Length, 0.25f, false);
	}

	static void Overlay(string row, string button)
	{
		Transform r = ((GameObject)PlayerLoop.resources["host/" + row]).transform;
		GameObject g = Obj("overlay", r.Find("lockedOverlay_toggle"), typeof(MUIElement), typeof(BoxCollider));
		g.layer = Hud;
		g.transform.position = r.Find(button).position - new Vector3(0f, 0f, 0.05f);
		g.GetComponent<BoxCollider>().size = r.Find(button).GetComponent<BoxCollider>().size;
	}

	/// <summary>A child for each key; an element whose key has a toggle (purchaseButton_toggle) sits under it, shown and hidden with it.</summary>
	static void Keys(Transform t, bool loadingBar)
	{
		foreach (string k in buttonKeys)
			Key<MUIButton>(t, k);
		foreach (string k in imageKeys)
			Key<MUIImage>(t, k);
		foreach (string k in textKeys)
			Key<BitmapTextRenderer>(t, k);
		foreach (string k in toggleKeys)
		{
			Transform shown = t.Find(k.Replace("_toggle", ""));
			Key<Replaceable>(t, k);
			if (shown != null)
				shown.parent = t.Find(k);
		}
		if (loadingBar)
			Key<Replaceable>(t, "loading_bar").gameObject.AddComponent<Animation>().AddClip(new AnimationClip(), "LoadingBar");
	}

	/// <summary>A placeholder text under parent, showing text.</summary>
	static GameObject Label(Transform parent, string name, string text)
	{
		BitmapTextRenderer t = Key<BitmapTextRenderer>(parent, name);
		t.text = text;
		return t.gameObject;
	}

	static T Key<T>(Transform parent, string key) where T : Replaceable
	{
		T r = Obj(key, parent, typeof(T)).GetComponent<T>();
		r.replacementKey = key;
		return r;
	}

	/// <summary>
	/// Gives every UI element under root a collider on the Hud layer and its own point: a list's rows in a column down
	/// from the screen point (listX, 575), 28 of them on the screen; the others in a grid of cols from (x, y), step apart,
	/// at depth z.
	/// </summary>
	static void Layout(Transform root, float x, float y, int cols, float z, float step = 0.6f, float listX = 40f)
	{
		int cell = 0;
		foreach (MUIElement e in root.GetComponentsInChildren<MUIElement>(true))
		{
			if (e.gameObject.layer == Hud)
				continue;
			BoxCollider box = e.GetComponent<BoxCollider>() ?? e.gameObject.AddComponent<BoxCollider>();
			e.gameObject.layer = Hud;
			MUIImage image = e.GetComponent<MUIImage>();
			if (image != null)
				image.width = image.height = 0.4f;
			if (e is MUIList)
			{
				((MUIList)e).direction = MUIListDirection.Vertical;
				e.transform.position = At(listX, 575f, z);
				box.center = new Vector3(1.4f, -2.4f, 0.05f);
				box.size = new Vector3(2.8f, 4.8f, 0f);
				continue;
			}
			box.size = new Vector3(step * 2f / 3f, step * 2f / 3f, 0f);
			e.transform.position = new Vector3(x + step * (cell % cols), y - step * (cell / cols), z);
			cell++;
		}
	}

	/// <summary>The world point at depth z that shows at screen point (px, py) on the 1280x720 screen (the UI camera shows 3.2 above and below its centre).</summary>
	static Vector3 At(float px, float py, float z)
	{
		return new Vector3((px - 640f) / 112.5f, (py - 360f) / 112.5f, z);
	}

	/// <summary>
	/// Unity's inspector defaults for c's serialized fields: empty strings, arrays and lists, and a placeholder child
	/// (named after the field) for every unset Component, GameObject or Transform, or unset array element of one.
	/// </summary>
	static void Fill(Component c, int depth = 0)
	{
		for (Type t = c.GetType(); t.Assembly != typeof(Component).Assembly; t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), true)) || f.IsNotSerialized)
					continue;
				Type ft = f.FieldType;
				object v = f.GetValue(c);
				if (v == null && ft == typeof(string))
					f.SetValue(c, "");
				else if (v == null && ft.IsArray)
					f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
				else if (v == null && ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
					f.SetValue(c, Activator.CreateInstance(ft));
				else if (ft.IsArray && Placeable(ft.GetElementType()))
				{
					Array a = (Array)v;
					for (int i = 0; i < a.Length; i++)
						if (!(a.GetValue(i) as Object))
							a.SetValue(Placeholder(c, f.Name + i, ft.GetElementType(), depth), i);
				}
				else if (Placeable(ft) && !(v as Object))
					f.SetValue(c, Placeholder(c, f.Name, ft, depth));
			}
	}

	static bool Placeable(Type t)
	{
		return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t) && (!t.IsAbstract || t == typeof(Collider))
			&& t.GetProperty("instance", All | BindingFlags.FlattenHierarchy) == null;
	}

	static Object Placeholder(Component owner, string name, Type t, int depth)
	{
		Component own = t == typeof(Transform) || t == typeof(GameObject) ? null : owner.GetComponent(t);
		if (own != null)
			return own;
		GameObject g = Obj(name, owner.transform);
		if (t == typeof(GameObject))
			return g;
		if (t == typeof(Transform))
			return g.transform;
		Component c = g.AddComponent(t == typeof(Collider) ? typeof(BoxCollider) : t);
		if (depth < 3)
			Fill(c, depth + 1);
		return c;
	}

	static GameObject Obj(string name, Transform parent, params Type[] components)
	{
		GameObject g = new GameObject(name, components);
		if (parent != null)
		{
			g.transform.parent = parent;
			g.transform.localPosition = Vector3.zero;
		}
		return g;
	}

	static T Add<T>(Transform parent) where T : Component
	{
		T c = Obj(typeof(T).Name, parent, typeof(T)).GetComponent<T>();
		Fill(c);
		return c;
	}

	static string ListPath(string name)
	{
		return "assets/json/remotesync/lists/list_" + name + ".json.txt.asset";
	}

	/// <summary>
	/// The texts that the shown screens, rows and dialogs show, but the HUD's (they change every frame), one line each;
	/// none while GUIManager sets the screens up.
	/// </summary>
	public static string ShownTexts()
	{
		if (!GUIManager.areScreensInitialized)
			return "";
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		foreach (BitmapTextRenderer t in Object.FindObjectsOfType(typeof(BitmapTextRenderer)))
		{
			Transform p = t.transform;
			while (p != null && p.GetComponent<GUIHudScreen>() == null)
				p = p.parent;
			if (p == null && !string.IsNullOrEmpty(t.text))
				sb.AppendLine("  " + t.transform.parent.name + "/" + t.name + ": " + t.text.Replace("\n", " / "));
		}
		// The picture of the input that a kicker's nail-the-trick sign shows.
		foreach (Jump j in Object.FindObjectsOfType(typeof(Jump)))
			foreach (MUIImage i in j.nailTheTrickParent.GetComponentsInChildren<MUIImage>())
				sb.AppendLine("  " + j.name + "/" + i.name + ": " + i.textureAsset.name);
		return sb.ToString();
	}

	/// <summary>The GUI labels and buttons drawn in the last frame, one line each.</summary>
	public static string GuiLabels()
	{
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		foreach (string label in GUI.drawn)
			sb.AppendLine("  " + label.Replace("\n", " / "));
		return sb.ToString();
	}

	/// <summary>
	/// Each shown button that does something, and slider, that a tap at its screen point reaches (nothing in front of
	/// it, on the screen), with that point: one line each.
	/// </summary>
	public static string ShownButtons()
	{
		if (MUISystem.instance == null)
			return "";
		Camera cam = MUISystem.instance.camera;
		FieldInfo callback = typeof(MUIButton).GetField("clickCallback", All);
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		foreach (MUIElement b in Object.FindObjectsOfType(typeof(MUIElement)))
		{
			if (!(b is MUISlider) && !(b is MUIButton && callback.GetValue(b) != null))
				continue;
			Vector3 p = cam.WorldToScreenPoint(b.transform.position);
			if (p.x < 0f || p.x > UnityEngine.Screen.width || p.y < 0f || p.y > UnityEngine.Screen.height)
				continue;
			List<MUIElement> hit = new List<MUIElement>();
			foreach (RaycastHit h in Physics.RaycastAll(cam.ScreenPointToRay(p), 1000f, MUISystem.instance.HudMask))
				if (h.collider.GetComponent<MUIElement>() != null)
					hit.Add(h.collider.GetComponent<MUIElement>());
			hit.Sort((c1, c2) => c1.Compare(c2));
			if (hit.Find(e => e.isClickable()) != b)
				continue;
			// Named by its screen, row or dialog (not the toggle that holds it), with its name, heading or title.
			Transform owner = b.transform.parent;
			while (owner.name.EndsWith("_toggle"))
				owner = owner.parent;
			string text = "";
			foreach (string key in new[] { "name", "heading", "buttonName", "title" })
			{
				Transform label = owner.Find(key);
				if (label != null && label.GetComponent<BitmapTextRenderer>().text != "")
					text = " \"" + label.GetComponent<BitmapTextRenderer>().text + "\"";
			}
			sb.AppendLine("  " + owner.name + "/" + b.name + text + " " + Mathf.RoundToInt(p.x) + "," + Mathf.RoundToInt(p.y));
		}
		return sb.ToString();
	}
}
