// The extra content downloaded at start, scenes from bundles, the legacy bundle manager and its tools.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class BundleTests
{
	[Fact]
	public void J33_DownloadsTheLevelBundleAtStartAndLoadsItsScene()
	{
		Harness.BootToMenu();
		Assert.True(SimpleBundleManager.instance.HasDownloadedAllBundles());
		// The level bundle must already be in the download cache under the remote URL at version
		// 0.
		Assert.True(Caching.IsVersionCached(MasterObject.build.remoteBundleURL + "Level_02.unity3d", 0));
		// The scene is not yet loadable, so it can only come from the bundle.
		Assert.False(Application.CanStreamedLevelBeLoaded("Level_02"));
		SimpleBundleManager.instance.LoadLevelAsync("Level_02");
		// The async load must not finish within the call itself.
		Assert.False(SimpleBundleManager.instance.IsDoneLoading());
		Assert.True(Harness.RunUntil(() => SimpleBundleManager.instance.IsDoneLoading(), 100));
		Assert.Equal("Level_02", Application.loadedLevelName);
		Assert.NotNull(Object.FindObjectOfType(typeof(Terrain)));
	}

	[Fact]
	public void AFailingStartDownloadAsksEveryThirdFailureAndRetriesUntilItLoads()
	{
		Harness.Fresh();
		// The host folder starts empty, so every download from it fails.
		string dir = Path.Combine(PlayerLoop.persistentDataPath, "host");
		Directory.CreateDirectory(dir);
		// The settings are edited before Start so the start-up download reads from the empty
		// folder.
		JsonFolder nonSync = (JsonFolder)Resources.Load("NonSync");
		((BuildDataSettingsWrapper)nonSync.dataList.First(o => o is BuildDataSettingsWrapper)).data.entries[0].remoteBundleURL = "file://" + dir + "/";
		StringWriter log = new StringWriter();
		TextWriter console = Console.Out;
		// Console output is captured to count download errors and is restored in the finally
		// block.
		Console.SetOut(log);
		try
		{
			Harness.Start();
			Func<int> failures = () => Regex.Matches(log.ToString(), "ERROR: error downloading bundle").Count;
			for (int n = 3; n <= 6; n += 3)
			{
				// Loops for n = 3 and n = 6: a one-button dialog is expected after each third
				// failure.
				Assert.True(Harness.RunUntil(() => failures() == n && OkButton() != null, 300), "dialog after " + n + " failures");
				// Twenty more frames with the dialog open must add no failure, so retries wait for
				// the tap.
				PlayerLoop.Run(20);
				Assert.Equal(n, failures());
				Assert.False(MasterObject.initialized);
				// Before the second tap, the bundles are copied into the host folder so the next
				// attempt succeeds.
				if (n == 6)
					foreach (string bundle in new[] { "Level_02.unity3d", "Level_02_3gs.unity3d" })
						File.Copy(Path.Combine(Application.streamingAssetsPath, "Bundles", bundle), Path.Combine(dir, bundle));
				Harness.Tap(OkButton());
			}
			Assert.True(Harness.RunUntil(() => MasterObject.initialized, 300));
			// No failure after the sixth: the retry that follows the tap loads.
			Assert.Equal(6, failures());
			Assert.True(SimpleBundleManager.instance.HasDownloadedAllBundles());
		}
		finally
		{
			Console.SetOut(console);
		}
	}

	static MUIButton OkButton()
	{
		// Null while no one-button dialog shows its ok button.
		return Object.FindObjectsOfType(typeof(MUIButton)).Cast<MUIButton>().FirstOrDefault(b => b.replacementKey == "ok_button" && b.transform.root.name.StartsWith("OneButtonDialog"));
	}

	[Fact]
	public void J34_LegacyManagerCachesBundlesIntoTheAssetManagerAndItsWindowUnloadsThem()
	{
		Harness.BootToMenu();
		string dir = Path.Combine(PlayerLoop.persistentDataPath, "host");
		// Bundle files are served from subfolder "1" of the remote URL.
		Directory.CreateDirectory(Path.Combine(dir, "1"));
		MasterObject.build.remoteBundleURL = "file://" + dir + "/";
		foreach (string n in new[] { "gear", "extra" })
		{
			// A bundle written as JSON. Its main asset (index 0) is a `BundleContents` named n
			// that lists "Board" and n_only, so both bundles hold a "Board".
			File.WriteAllText(Path.Combine(dir, "1", n + ".assetbundle"), "{\"mainAsset\":0,\"assets\":[{\"type\":\"BundleContents\",\"name\":\"" + n
				+ "\",\"fields\":{\"assets\":[\"Board\",\"" + n + "_only\"]}},{\"type\":\"BundleContents\",\"name\":\"Board\"},{\"type\":\"BundleContents\",\"name\":\"" + n + "_only\"}]}");
			AssetManager.instance.assetLists.Add(new AssetList { name = n, bundle = true });
		}
		BundleManager bm = BundleManager.instance;
		bm.Init();
		bm.RequestLoadAssets("gear");
		bm.RequestLoadAssets("extra");
		PlayerLoop.Frame();
		Assert.True(Harness.RunUntil(() => bm.GetLoadProgress() == 1f, 50));
		BundleContents gear = (BundleContents)bm.LoadBundle("gear").mainAsset;
		// The "Board" the asset manager hands out is gear's.
		Assert.Same(gear.assets[0], AssetManager.instance.GetAsset<BundleContents>("Board"));
		Assert.NotNull(AssetManager.instance.GetAsset<BundleContents>("extra_only"));
		// A loaded bundle is also written to the local cache folder.
		Assert.True(File.Exists(Path.Combine(PlayerLoop.persistentDataPath, "autobuild/iOS/cache/gear.assetbundle")));

		MasterObject.instance.GetComponent<BundleManagerDebug>().enabled = true;
		PlayerLoop.Frame();
		Assert.Contains("gear Assets B.Loaded c", GUI.drawn);
		// Each scene in the build data gets a row, with "l" added for scenes not in a bundle.
		foreach (SceneToBuildEntry e in ((SceneToBuildData)JsonManager.GetJsonData(typeof(SceneToBuildData))).entries)
			Assert.Contains(Path.GetFileNameWithoutExtension(e.path) + " Level Unloaded " + (e.bundle ? "" : "l"), GUI.drawn);
		// Both unload buttons are clicked, one frame apart.
		GUI.QueueClick("Unload: false");
		PlayerLoop.Frame();
		GUI.QueueClick("Unload: true");
		PlayerLoop.Run(2);
		Assert.Contains("gear Assets Unloaded c", GUI.drawn);
		Assert.Contains("extra Assets Unloaded c", GUI.drawn);
		// Gear's own asset object still counts as alive, while extra's asset is no longer found by
		// name.
		Assert.True(gear.assets[1]);
		Assert.False(AssetManager.instance.GetAsset<BundleContents>("extra_only"));

		// With gear gone from the host, it must still be found and loaded from the cache.
		File.Delete(Path.Combine(dir, "1", "gear.assetbundle"));
		bm.Init();
		Assert.True(bm.BundleInCache("gear"));
		bm.RequestLoadAssets("gear");
		Assert.True(Harness.RunUntil(() => bm.LoadBundle("gear") != null, 50));
	}

	[Fact]
	public void BundleDirectoryReadsBundlesAndTheirAssetsFromTheDirectoryText()
	{
		BundleDirectory dir = new BundleDirectory();
		// Paths before the first "name: number" header and under "levels:" join no bundle. The
		// indented line is trimmed and the backslash path still counts as Board.
		dir.LoadDirectory("Assets/Loose.png\nbase version: 3\nui: 2\n  Assets/UI/icon.large.png\n\nlevels:\nAssets/Scenes/Level_02.unity\ngear: 5\nAssets\\Gear\\Board.mat\nAssets/UI/Board.png\n", false);
		Assert.Equal(new[] { "ui", "gear" }, dir.bundleNames);
		Assert.Equal(3, dir.baseVersion);
		Assert.Equal(new[] { "Assets/UI/icon.large.png" }, dir.bundles["ui"].containedAssets);
		// Only the final extension is dropped, so "icon.large" keeps its dot.
		Assert.Same(dir.bundles["ui"], dir.bundlesByAsset["icon.large"]);
		Assert.Same(dir.bundles["gear"], dir.bundlesByAsset["Board"]);
		Assert.Equal(2, dir.bundles["gear"].containedAssets.Count);
		// Both gear entries are named Board; the lower-cased key holds the later path.
		Assert.Equal("Assets/UI/Board.png", dir.AssetsDirsByAssetName["board"]);
		Assert.False(dir.bundlesByAsset.ContainsKey("Loose") || dir.bundlesByAsset.ContainsKey("Level_02"));
	}

	[Fact]
	public void J35_TheLoaderDownloadsATerrainBundleAndLoadsItsLevel()
	{
		Harness.Fresh();
		PlayerLoop.LoadFirstScene("BundleTest");
		AssetBundleLoader loader = (AssetBundleLoader)Object.FindObjectOfType(typeof(AssetBundleLoader));
		Assert.True(Harness.RunUntil(() => Application.loadedLevelName == "Level_02", 20));
		PlayerLoop.Run(2);
		// The loader object survives the level change.
		Assert.True(loader);
		Assert.Contains("Done!", GUI.drawn);
		Assert.NotNull(Object.FindObjectOfType(typeof(Terrain)));
	}
}
