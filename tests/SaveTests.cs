/*
 * Checks that progress is read back from the save. Values are set through the inventory,
 * SaveDataInterface and the inbox and then saved, the program is started again on the same save
 * folder, and the same values are read. Restart waits until the DayCounter's last-visit key is in
 * SaveGameDefaults.dictionary before checking firstTime. Other tests drive the day counter with
 * PlayerPrefs dates, the debug menu's save deletion, and the move from menu to run through the
 * Unloader scene.
 */
using System;
using UnityEngine;
using Xunit;

public class SaveTests
{
	// A new start of the program on the same save folder.
	static void Restart()
	{
		string saves = PlayerLoop.persistentDataPath;
		Harness.Fresh();
		PlayerLoop.persistentDataPath = saves;
		Harness.Start();
		// The save is read before the login steps: this is no longer the first launch.
		Assert.True(Harness.RunUntil(() => SaveGameDefaults.dictionary.ContainsKey("DayCounter_lastVisit"), 600));
		Assert.False(DayCounter.instance.firstTime);
	}

	[Fact]
	public void J6_ProgressSurvivesARestart()
	{
		Harness.BootToMenu();
		// A new save counts as the first launch.
		Assert.True(DayCounter.instance.firstTime);
		InventoryManager.instance.baseCurrency = 1234;
		((SimpleInventoryManager)InventoryManager.instance).AddItems(42, 3);
		SaveDataInterface.Set("HighScore", 777);
		SaveDataInterface.Set("TotalTime", 12.5f);
		InboxManager.instance.numgameshares = 4;
		SaveDataInterface.Save();

		Restart();
		Assert.Equal(1234, InventoryManager.instance.baseCurrency);
		Assert.Equal(3, InventoryManager.instance.GetItemCount(42));
		Assert.Equal(777, SaveDataInterface.Get("HighScore"));
		Assert.Equal(12.5f, SaveDataInterface.Get("TotalTime"));
		Assert.Equal(4, InboxManager.instance.numgameshares);
	}

	/// <summary>
	/// With 3 days stored: the same day keeps 3, one day away makes 4, two days away resets to 0,
	/// and a visit dated tomorrow also resets.
	/// </summary>
	[Theory]
	[InlineData(0, 3)]
	[InlineData(1, 4)]
	[InlineData(2, 0)]
	[InlineData(-1, 0)]
	public void J6_DayCounterCountsConsecutiveDays(int daysAway, int expected)
	{
		Harness.BootToMenu();
		// The last visit is set daysAway days back, written in the local clock's default string
		// form.
		PlayerPrefs.SetString("DayCounter_lastVisit", DateTime.Now.AddDays(-daysAway).ToString());
		PlayerPrefs.SetInt("DayCounter_consecutiveDays", 3);
		SaveDataInterface.Load();
		Assert.Equal(expected, DayCounter.instance.consecutiveDays);
		// Any date other than today, a future one included, counts as the first visit today.
		Assert.Equal(daysAway != 0, DayCounter.instance.firstTimeToday);
	}

	[Fact]
	public void J6_DeleteSaveDataInTheDebugMenuRestoresTheDefaults()
	{
		Harness.Fresh();
		GeneratedBuildData debug = ScriptableObject.CreateInstance<GeneratedBuildData>();
		// A debug build record registered before Start brings up the debug menu.
		debug.type = BuildMode.debug;
		debug.build = (ManagedEntryRef)1;
		PlayerLoop.RegisterResource("GeneratedBuildData", debug);
		Harness.Start();
		Assert.True(Harness.RunUntil(() => GUIManager.areScreensInitialized && DebugMenu.instance != null && DebugMenu.instance.initialized, 3000));
		InventoryManager.instance.baseCurrency = 5;
		SaveDataInterface.Set("HighScore", 777);
		SaveDataInterface.Save();

		// The first button under the debug menu opens it.
		Harness.Tap(DebugMenu.instance.GetComponentInChildren<MUIButton>());
		MUIButton delete = null;
		// The delete button is the callback button under the same parent as the "Delete Save Data"
		// label.
		foreach (BitmapTextRenderer t in DebugMenu.instance.GetComponentsInChildren<BitmapTextRenderer>())
			if (t.text == "Delete Save Data")
				foreach (MUIButton b in t.transform.parent.GetComponentsInChildren<MUIButton>())
					if (b.replacementKey == "buttonCallback")
						delete = b;
		Harness.Tap(delete);
		// The defaults come back both in memory and in PlayerPrefs.
		Assert.Equal(1000, InventoryManager.instance.baseCurrency);
		Assert.Equal(0, SaveDataInterface.Get("HighScore"));
		Assert.Equal(1000, PlayerPrefs.GetInt("SimpleInventoryManager_baseCurrency"));
		Assert.Equal(0, PlayerPrefs.GetInt("HighScore"));
	}

	[Fact]
	public void J7_StartingARunFreesTheMenuThroughTheUnloaderScene()
	{
		Harness.BootToMenu();
		GameManager.instance.StartGame();
		// Once Unloader.isDone, the Unloader scene is loaded, the menu's GUIInitializer and the
		// Unloader are gone, and MasterObject remains.
		Assert.True(Harness.RunUntil(() => Unloader.isDone, 600));
		Assert.Equal("Unloader", Application.loadedLevelName);
		Assert.Null(UnityEngine.Object.FindObjectOfType(typeof(GUIInitializer)));
		Assert.Null(UnityEngine.Object.FindObjectOfType(typeof(Unloader)));
		Assert.NotNull(MasterObject.instance);
		// Then the menu screens go as the in-game UI comes in.
		Assert.True(Harness.RunUntil(() => UnityEngine.Object.FindObjectOfType(typeof(GUILandingScreen)) == null, 300));
	}
}
