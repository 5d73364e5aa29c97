/*
 * Draws a draggable debug window for the BundleManager, showing total load progress, one status
 * block per bundle with manual unload buttons, and Unity's cache usage. Start looks the manager up
 * once; OnGUI draws nothing until it is found, then GUI.Window calls WindowFunc on each GUI pass,
 * and WindowFunc calls DoBundleLine for every entry in the manager's bundle list.
 */
using System;
using UnityEngine;

public class BundleManagerDebug : MonoBehaviour {
	public BundleManager bm;

	public Rect windowRect = new Rect(20, 20, 300, 400);
	public Vector2 scrollPos = new Vector2(0,0);

	public void DoBundleLine(BundleDescription bd) {
		GUILayout.BeginHorizontal();
		if(!bd.loading) {
			if(bd.loadedBundle != null) {
				GUILayout.Label("done");
			} else {
				GUILayout.Label("---");
			}
		} else {
			// LoadProgress is a fraction, so 0.25 shows as "25.0%".
			GUILayout.Label(bd.LoadProgress.ToString ("0.0%"));
		}

		GUILayout.FlexibleSpace();

		// The trailing "l" marks a level that comes from the player build, and "c" a bundle
		// already found in the local cache.
		GUILayout.Label(bd.name + " " + bd.type + " " + bd.LoadPhase + " " + (bd.levelFromPlayer?"l":"") + (bd.cached?"c":""));

		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		if(bd.loadedBundle != null) {
			// Unload(false) keeps objects already taken from the bundle alive, while Unload(true)
			// destroys them too; both clear only loadedBundle and leave the other load flags as
			// they are.
			if(GUILayout.Button("Unload: false")) {
				bd.loadedBundle.Unload(false);
				bd.loadedBundle = null;
			}

			GUILayout.FlexibleSpace();

			if(GUILayout.Button("Unload: true")) {
				bd.loadedBundle.Unload(true);
				bd.loadedBundle = null;
			}
		}
		GUILayout.EndHorizontal();
	}

	public void WindowFunc(int id) {
		scrollPos = GUILayout.BeginScrollView(scrollPos);

		GUILayout.BeginHorizontal();
		if(GUILayout.Button("GC")) {
			GC.Collect();
		}
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		GUILayout.Label(bm.GetLoadProgress().ToString("0.0%"));
		GUILayout.FlexibleSpace();
		GUILayout.Label("Total Load Progress");
		GUILayout.EndHorizontal();

		GUILayout.Label("Bundles");

		foreach(var bd in bm.bundles) {
			DoBundleLine(bd);
		}

		GUILayout.EndScrollView();

		GUILayout.BeginHorizontal();
		string caching = Caching.enabled ? "enabled" : "disabled";
		GUILayout.Label("Caching is "+caching);
		GUILayout.EndHorizontal();

		GUILayout.Label("Cache used: "+Caching.spaceOccupied + " / "+Caching.spaceFree+" available");

		GUI.DragWindow();
	}

	public void Start() {
		bm = (BundleManager)Util.FindExpensivelyObjectOfType(typeof(BundleManager));
	}

	public void OnGUI() {
		if(bm == null)
			return;

		// The returned rect is stored back so the window keeps its dragged position.
		windowRect = GUI.Window(1, windowRect, WindowFunc, "Bundle Manager");
	}
}
