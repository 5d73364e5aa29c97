/*
 * Tests for start-up data: the settings and sync data read at start, lookups of managed entries by
 * id and of assets by name, and localised strings under different languages. Each test starts from
 * `Harness.Fresh`, and most call `Harness.Start` or `BootToMenu`. Assertions run against the
 * static `JsonManager`, `MasterObject` and `AssetManager` state they fill.
 */
using System.Globalization;
using UnityEngine;
using Xunit;

public class DataTests
{
	[Fact]
	public void J2_StartReadsTheNonSyncFolderAndTheRemoteSyncBundle()
	{
		Harness.Fresh();
		Harness.Start();
		Assert.True(Harness.RunUntil(() => MasterObject.initialized, 3000));
		Assert.True(JsonManager.doneLoading);
		Assert.Equal("Snow", MasterObject.build.displayName);
		Assert.Equal(2, MasterObject.synchedBuild.id);
		Assert.Equal(1, RemoteSyncVersion.instance.svnRevision);
		Assert.Equal(1000, ((InventoryData)JsonManager.JsonData[InventoryManager.INVENTORY_DATA]).defaultBaseCurrency);
		Assert.NotNull(JsonManager.GetJsonData(typeof(ParseData)));
		Assert.Equal("Yes", JsonManager.GetItem<LocalizedStringEntry>(201).English);
		// The typed lookup returns the same object stored under the `ManagedEntry` base type at id
		// 201.
		Assert.Same(JsonManager.GetItem<LocalizedStringEntry>(201), JsonManager.ManagedEntriesDictionary[typeof(ManagedEntry)][201]);
	}

	[Fact]
	public void J2_UnknownIdsGiveNullAndABadSynchedBuildFallsBack()
	{
		Harness.Fresh();
		Harness.Start();
		Assert.Null(JsonManager.GetItem<LocalizedStringEntry>(987654));
		Assert.Null(JsonManager.GetItem<LocalizedStringEntry>(0));
		// A known id under a type with no loaded data still gives null.
		Assert.Null(JsonManager.GetItem<NeverLoadedEntry>(201));
		// A build whose synched build id is not in the data: a temp synched build, and start-up goes on.
		MasterObject._build = new BuildSetting();
		// 987654 matches no entry, so start-up must fall back to a synched build with id 0.
		MasterObject._build.synchedBuild = (ManagedEntryRef)987654;
		Assert.True(Harness.RunUntil(() => MasterObject.synchedBuild != null, 100));
		Assert.Equal(0, MasterObject.synchedBuild.id);
	}

	class NeverLoadedEntry : ManagedEntry { }

	[Fact]
	public void J3_AssetsByNameRefParentChildAndResources()
	{
		Harness.BootToMenu();
		AssetManager am = AssetManager.instance;
		// Lookup ignores case: "levelselectENTRY" finds LevelSelectEntry.
		Transform entry = am.GetAsset<Transform>("levelselectENTRY");
		Assert.Equal("LevelSelectEntry", entry.name);
		Assert.Same(entry, am.GetAsset<Transform>((AssetManagerRef)"LevelSelectEntry"));
		// With false as the second argument, a missing name gives null.
		Assert.Null(am.GetAsset<Transform>("NoSuchAsset", false));

		// Not in the table: an AssetManagerResource under Resources holds it.
		GameObject door = new GameObject("Door");
		new GameObject("Handle").transform.parent = door.transform;
		AssetManagerResource amr = ScriptableObject.CreateInstance<AssetManagerResource>();
		amr.obj = door;
		// Registered under "door", found as "Door". "door+handle" then finds the child named
		// Handle.
		PlayerLoop.RegisterResource("door", amr);
		Assert.Same(door.transform, am.GetAsset<Transform>("Door"));
		Assert.Equal("Handle", am.GetAsset<Transform>("door+handle").name);

		// At start-up the master's PrefabSpawner cloned its prefabs under itself: the frame counter, and the music whose
		// ResourceReferencer put it in the table.
		PrefabSpawner spawner = PrefabSpawner.instance;
		Assert.NotNull(spawner.GetComponentInChildren<SimpleFPSCounter>());
		Assert.Equal("Music(Clone)", spawner.transform.GetChild(1).name);
		Assert.Equal("Music_01", am.GetAsset<AudioClip>("music_01").name);
		// A name that is not in the table is skipped.
		spawner.prefabs = new AssetManagerRef[] { (AssetManagerRef)"Missing" };
		spawner.Spawn();
		// Still two children: the missing name spawned nothing.
		Assert.Equal(2, spawner.transform.childCount);
	}

	[Fact]
	public void J5_LocalisedTextFollowsTheLanguage()
	{
		// The UI culture is process-wide, so it is restored in the finally block.
		CultureInfo ui = CultureInfo.CurrentUICulture;
		try
		{
			Harness.Fresh();
			Harness.Start();
			Assert.True(Harness.RunUntil(() => JsonManager.doneLoading, 100));
			LocalizedStringEntry yes = JsonManager.GetItem<LocalizedStringEntry>(201);
			// Setting French on the shared entry changes what every later lookup sees.
			yes.French = "Oui";
			CultureInfo.CurrentUICulture = new CultureInfo("fr-FR");
			Assert.Equal("Oui", Util.GetLocalizedString(201));
			Assert.Equal("Oui", Util.GetLocalizedString((ManagedEntryRef)201));
			// A numeric string is read as an id, and the English text "Yes" also finds the entry.
			Assert.Equal("Oui", Util.GetLocalizedString("201"));
			Assert.Equal("Oui", Util.GetLocalizedString("Yes"));
			Assert.Equal("No", Util.GetLocalizedString(202));
			Assert.Equal("Yes", Util.GetEnglishString((ManagedEntryRef)201));
			// An unknown text comes back unchanged, while an unknown id gives an empty string.
			Assert.Equal("not a string id", Util.GetLocalizedString("not a string id"));
			Assert.Equal(string.Empty, Util.GetLocalizedString(987654));
			// `debugLanguage` overrides the culture, and turning off `localized` gives English.
			MasterObject.instance.debugLanguage = SystemLanguage.English;
			Assert.Equal("Yes", Util.GetLocalizedString(201));
			MasterObject.instance.debugLanguage = SystemLanguage.Unknown;
			MasterObject.localized = false;
			Assert.Equal("Yes", Util.GetLocalizedString(201));
		}
		finally
		{
			CultureInfo.CurrentUICulture = ui;
		}
	}
}
