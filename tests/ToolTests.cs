/*
 * Tests the debug tools: the debug menu's rows and buttons, its removal in final builds, the
 * dialog tester scene and the fixed debug camera. Boot sets the build type before the game starts,
 * waits for the menu, then clears the shared log and registers a log callback, so the log holds
 * only messages from after boot. List, Rows, Text and Press find menu rows by their label text and
 * tap their callback buttons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ToolTests
{
	static readonly List<string> log = new List<string>();

	static void Boot(BuildMode type, string scene = null)
	{
		Harness.Fresh();
		GeneratedBuildData.instance.type = type;
		Harness.Start(scene);
		Assert.True(Harness.RunUntil(() => GUIManager.areScreensInitialized && GUILandingScreen.instance != null, 3000), "menu");
		PlayerLoop.Run(5);
		log.Clear();
		Application.RegisterLogCallback((m, s, t) => log.Add(m));
	}

	static MUIList List()
	{
		// Includes inactive objects, since the list stays hidden until the menu button is tapped.
		return DebugMenu.instance.GetComponentsInChildren<MUIList>(true)[0];
	}

	static Transform[] Rows()
	{
		return List().content.transform.Cast<Transform>().ToArray();
	}

	static string Text(Transform row, string key)
	{
		return row.Find(key).GetComponent<BitmapTextRenderer>().text;
	}

	// Taps the button of the row with that label.
	static void Press(string label)
	{
		// First throws when no row has that label.
		Harness.Tap(Rows().First(r => Text(r, "buttonName") == label).Find("buttonCallback"));
	}

	[Fact]
	public void J55_DebugMenuRowsAndButtonsSkaterDebugAndAnimationPrinter()
	{
		Boot(BuildMode.debug);
		Assert.False(List().gameObject.activeInHierarchy);
		Harness.Tap(DebugMenu.instance.transform.Find("button"));
		Assert.True(List().gameObject.activeInHierarchy);
		string date = new DateTime(2024, 1, 1).ToShortDateString();
		// Empty info texts are dropped, leaving only the information rows in order.
		Assert.Equal(new[] { "Snow 1.0 1", "Build\nSVN 1\n" + date, "RemoteSync\nSVN 1\n" + date, "Language\n English", "In Game $$$\n1000", "Premium $$$\n0" },
			Rows().Select(r => Text(r, "info")).Where(t => t != ""));

		Press("Add Currency");
		// Add Currency adds one million to the boot 1000; Delete Save Data then resets both the
		// live and the saved balance to 1000.
		Assert.Equal(1001000, InventoryManager.instance.baseCurrency);
		Press("Save Now");
		Assert.Equal(1001000, PlayerPrefs.GetInt("SimpleInventoryManager_baseCurrency"));
		Press("Delete Save Data");
		Assert.Equal(1000, InventoryManager.instance.baseCurrency);
		Assert.Equal(1000, PlayerPrefs.GetInt("SimpleInventoryManager_baseCurrency"));
		Press("Toggle Bundle Debug");
		Assert.True(MasterObject.instance.GetComponent<BundleManagerDebug>().enabled);
		// One frame lets the enabled BundleManagerDebug draw, and the first five GUI strings are
		// checked.
		PlayerLoop.Frame();
		Assert.Equal(new[] { "Bundle Manager", "GC", "100.0%", "Total Load Progress", "Bundles" }, GUI.drawn.Take(5));
		Press("Print Memory");
		Assert.Contains(log, l => l.StartsWith("Memory (LinuxPlayer): managed "));

		GameManager.instance.StartGame();
		Assert.True(Harness.RunUntil(() => GameManager.instance.IsGameplay(), 3000), "run");
		float score = GameManager.instance.score;
		Press("Add Score (50k)");
		// Added score is scaled by the multiplier: 50000 times Multiplier on top of the score
		// before the press.
		Assert.Equal(score + 50000f * GameManager.instance.Multiplier, GameManager.instance.score);

		Skater skater = GameManager.skater;
		skater.debugSkater.enabled = true;
		Animation anim = skater.GetComponentInChildren<Animation>();
		anim.gameObject.AddComponent<AnimationPrinter>();
		// One frame with skater debug and the AnimationPrinter on: the GUI text starts with the
		// skater's state, the line runs from zero to forward, and the playing animation is listed
		// with its speed to four decimals.
		PlayerLoop.Frame();
		Assert.Contains(GUI.drawn, l => l.StartsWith(skater.lState.ToString()));
		Assert.Equal(new[] { Vector3.zero, Vector3.forward }, skater.GetComponent<LineRenderer>().positions);
		AnimationState playing = anim.Cast<AnimationState>().First(s => anim.IsPlaying(s.name));
		Assert.Contains(anim.name, GUI.drawn);
		Assert.Contains(playing.name, GUI.drawn);
		Assert.Contains("Speed: " + playing.speed.ToString("n4"), GUI.drawn);

		Press("End Run");
		Assert.True(Harness.RunUntil(() => GameManager.instance.IsResultsScreen(), 100), "results");
		// Ending the run closes the list, so the menu button is tapped again before Disable HUD
		// turns off the UI camera.
		Assert.False(List().gameObject.activeInHierarchy);
		Harness.Tap(DebugMenu.instance.transform.Find("button"));
		Press("Disable HUD");
		Assert.False(MUISystem.instance.camera.enabled);
	}

	[Fact]
	public void DebugMenu_RemovesItselfInAFinalBuildBeforeAnyRow()
	{
		// In a final build the menu removes itself before making any row, so no info row clone
		// exists.
		Boot(BuildMode.final);
		Assert.Null(DebugMenu.instance);
		Assert.Null(GameObject.Find("InfoDebugMenuEntry(Clone)"));
	}

	// The shown dialog: the pooled copy whose OK button is on screen.
	static Transform ShownDialog()
	{
		// A non-empty OK label marks the pooled dialog copy that is on show.
		foreach (BitmapTextRenderer b in UnityEngine.Object.FindObjectsOfType(typeof(BitmapTextRenderer)))
			if (b.name == "okbuttontext" && b.text != "" && b.transform.parent.name.EndsWith("Dialog(Clone)"))
				return b.transform.parent;
		return null;
	}

	[Fact]
	public void J56_DialogTesterShowsTheStatusDialogThenTheQueuedDialogsNewestFirst()
	{
		Boot(BuildMode.debug, "DialogTest");
		Transform status = GameObject.Find("StatusDialog(Clone)").transform;
		Assert.Equal("Status test", Text(status, "message"));
		// Three seconds of frames at the harness frame time let the status dialog expire.
		PlayerLoop.Run(Mathf.RoundToInt(3f / PlayerLoop.frameTime));
		Assert.False(status.gameObject.activeInHierarchy);
		List<string> shown = new List<string>();
		// The cap of 10 stops the loop if dialogs kept coming, and eight are expected; dialogs
		// labelled "OKK" are answered with cancel, the rest with OK.
		for (Transform d; (d = ShownDialog()) != null && shown.Count < 10; )
		{
			bool two = d.name.StartsWith("TwoButton");
			shown.Add(Text(d, "message") + "/" + Text(d, "okbuttontext") + (two ? "/" + Text(d, "cancelbuttontext") : ""));
			Harness.Tap(d.Find(Text(d, "okbuttontext") == "OKK" ? "cancel_button" : "ok_button"));
		}
		string[] round = { "two button/OKK/NOOO", "two button/OK/Cancel", "Custom one button/OKAAY", "Solo one button/OK" };
		// The four dialogs show twice in the same order, and the log callbacks follow the same
		// cancel and OK answers.
		Assert.Equal(round.Concat(round), shown);
		string[] calls = { "TwoButtonCancel", "TwoButtonOk", "OneButtonOk", "OneButtonOk" };
		Assert.Equal(calls.Concat(calls), log.Where(l => l.StartsWith("One") || l.StartsWith("Two")));
		Assert.False(DialogManager.instance.DialogActive());
	}

	// The fixed debug camera keeps its distance to the look point and is pulled in only by what lies between.
	[Fact]
	public void DirectCameraControl_FixedCamIsPulledInOnlyByGeometryBetweenItAndTheLookPoint()
	{
		Harness.Fresh();
		GameObject target = new GameObject("Rider");
		GameObject cam = new GameObject("Camera", typeof(Camera), typeof(SkaterCam), typeof(DirectCameraControl));
		// The camera sits 5 units behind the look point, which is the target plus the offset (0,
		// 2, 0).
		cam.transform.position = new Vector3(0f, 2f, -5f);
		SkaterCam follow = cam.GetComponent<SkaterCam>();
		// Disabling SkaterCam keeps its updates from moving the camera, so only
		// DirectCameraControl acts.
		follow.enabled = false;
		follow.target = target.transform;
		follow.currentTargetOffset = new Vector3(0f, 2f, 0f);
		cam.GetComponent<DirectCameraControl>().mode = DirectCameraControl.Mode.FixedCam;
		GameObject box = new GameObject("Overhang", typeof(BoxCollider));
		// A unit box centred at y 4.5 spans y 4 to 5, above the sight line at y 2, so the camera
		// stays put.
		box.transform.position = new Vector3(0f, 4.5f, -3f);
		PlayerLoop.Run(2);
		Assert.Equal(new Vector3(0f, 2f, -5f), cam.transform.position);
		// Moved onto the line at z -3, the box spans z -3.5 to -2.5, and the camera is pulled to
		// -2.5, the face toward the look point.
		box.transform.position = new Vector3(0f, 2f, -3f);
		PlayerLoop.Run(2);
		Assert.Equal(new Vector3(0f, 2f, -2.5f), cam.transform.position);
	}
}
