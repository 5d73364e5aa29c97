/*
 * Drives the sign-in and cloud-save paths against the in-memory Parse classes that Harness.parse
 * keeps as lists of JSON objects per class name. Online holds the shared steps: Reboot restarts on
 * the same save folder and server data, and SignIn boots once, then reboots with a Facebook
 * account set so the login offer can be accepted. Dialog, Button and Text find shown dialogs by
 * their clone names. The classes dictionary is locked wherever a test reads or edits it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>Shared steps of the online tests: a second start on the same device, signing in, dialogs.</summary>
static class Online
{
	/// <summary>Starts the program again on the same device (save folder and server kept); before runs on the fresh state.</summary>
	public static void Reboot(Action before = null)
	{
		string save = PlayerLoop.persistentDataPath;
		// Copies the class map before Fresh resets the harness; the lists inside are shared rather
		// than copied, so objects stored earlier are still there.
		Dictionary<string, List<JObject>> server = new Dictionary<string, List<JObject>>(Harness.parse.classes);
		Harness.Fresh();
		// Restored after Fresh so the new start reads the old save folder.
		PlayerLoop.persistentDataPath = save;
		foreach (var c in server)
			Harness.parse.classes[c.Key] = c.Value;
		// before runs once the state is restored but before Start, so it can seed the server or
		// the account that the new start sees.
		if (before != null)
			before();
		Harness.Start();
	}

	/// <summary>First start (a guest, as every first start), then a start where Ann accepts the Facebook offer.</summary>
	public static void SignIn(Action before = null)
	{
		Harness.BootToMenu();
		Reboot(() =>
		{
			// Account id 100 with one friend, id 200; the tests expect a Parse user named FB100
			// for this account.
			DALVEROFacebookBinding.SetAccount("100", "Ann Lee", new Dictionary<string, string> { { "200", "Bob Ray" } });
			if (before != null)
				before();
		});
		AcceptFacebook();
		// Waits up to 3000 frames for login, master init, the Menu state and the menu screens
		// together.
		Assert.True(Harness.RunUntil(() => MasterObject.initialized && State() == GameState.Menu && GUIManager.areScreensInitialized, 3000), "signed in");
		PlayerLoop.Run(5);
	}

	public static void AcceptFacebook()
	{
		// Button returns null until the dialog exists, so this polls for up to 300 frames.
		Assert.True(Harness.RunUntil(() => Button("FacebookLoginDialog", "ok_button") != null, 300), "Facebook offer");
		Harness.Tap(Button("FacebookLoginDialog", "ok_button"));
	}

	public static GameState State()
	{
		// GameManager's state is a private static field read by reflection; if that field is
		// renamed, GetField returns null and this line throws.
		return (GameState)typeof(GameManager).GetField("state", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
	}

	public static void AddUser(string name)
	{
		// Creates the _User class on first use; objectId is "u" followed by the name.
		lock (Harness.parse.classes)
		{
			if (!Harness.parse.classes.ContainsKey("_User"))
				Harness.parse.classes["_User"] = new List<JObject>();
			Harness.parse.classes["_User"].Add(new JObject { ["username"] = name, ["objectId"] = "u" + name });
		}
	}

	public static List<JObject> Stored(string className)
	{
		lock (Harness.parse.classes)
			return Harness.parse.classes.TryGetValue(className, out var l) ? new List<JObject>(l) : new List<JObject>();
	}

	public static Transform Dialog(string prefab)
	{
		// Only active root objects whose name begins with the prefab name and "(Clone)" count, so
		// inactive dialogs are skipped.
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType(typeof(Transform)))
			if (t.parent == null && t.name.StartsWith(prefab + "(Clone)") && t.gameObject.activeInHierarchy)
				return t;
		return null;
	}

	public static MUIButton Button(string prefab, string key)
	{
		Transform d = Dialog(prefab);
		// Null while the dialog is absent, which lets RunUntil poll on it; a missing child key
		// still throws.
		return d == null ? null : d.Find(key).GetComponent<MUIButton>();
	}

	public static string Text(string prefab, string key)
	{
		// Unlike Button, this expects the dialog to be shown already.
		return Dialog(prefab).Find(key).GetComponent<BitmapTextRenderer>().text;
	}
}

public class LoginTests
{
	[Fact]
	public void J26_SignedInPlayerGoesFromFacebookToParseUserSaveFriendsAndMessages()
	{
		// A Parse user for the friend, named in the same FB-prefixed form, so the friend's save
		// data can be found.
		Online.SignIn(() => Online.AddUser("FB200"));
		Assert.False(LoginMasterObject.instance.guest);
		Assert.Equal("Ann Lee", LoginFacebookMe.myFacebookEntry.name);
		Assert.Equal("Bob Ray", LoginFacebookFriends.facebookEntries["200"].name);
		Assert.Contains(Online.Stored("_User"), u => (string)u["username"] == "FB100");
		Assert.False(string.IsNullOrEmpty(ParseInterface.parseAccessToken));
		Assert.True(LoginFriendParseSaveData.friendSaveDataDict.ContainsKey("200"));
		Assert.True(LoginParseFriendsMessages.instance.loginInitialized);
		Assert.Contains(InboxManager.instance.GetMessages(), m => m.message == "Welcome");
	}

	[Fact]
	public void J26_RefusedSignInOffersRetryAfterThreeErrorsThenGoesAsGuest()
	{
		Harness.BootToMenu();
		Assert.True(LoginMasterObject.instance.guest);
		Online.Reboot();
		// Three refused offers in a row; each tap gets three frames before the next offer is
		// awaited.
		for (int i = 0; i < 3; i++)
		{
			Assert.True(Harness.RunUntil(() => Online.Button("FacebookLoginDialog", "ok_button") != null, 300), "offer " + i);
			Harness.Tap(Online.Button("FacebookLoginDialog", "ok_button"));
			PlayerLoop.Run(3);
		}
		Assert.True(Harness.RunUntil(() => Online.Dialog("TwoButtonDialog") != null, 100));
		Assert.Equal(Util.GetLocalizedString(StaticTextAsset.ConnectionErrorTitle), Online.Text("TwoButtonDialog", "title"));
		Assert.Equal(Util.GetLocalizedString(StaticTextAsset.OkRetry), Online.Text("TwoButtonDialog", "okbuttontext"));
		Assert.Equal(Util.GetLocalizedString(StaticTextAsset.GoAsGuest), Online.Text("TwoButtonDialog", "cancelbuttontext"));
		// The guest choice leads to a guest dialog, whose cancel goes on as a guest.
		Harness.Tap(Online.Button("TwoButtonDialog", "cancel_button"));
		Assert.True(Harness.RunUntil(() => Online.Dialog("GuestDialog") != null, 50));
		Harness.Tap(Online.Button("GuestDialog", "cancel_button"));
		Assert.True(Harness.RunUntil(() => MasterObject.initialized, 3000));
		Assert.True(LoginMasterObject.instance.guest);
		Assert.Null(LoginFacebookMe.myFacebookEntry);
	}

	[Fact]
	public void J31_CloudSaveUploadsWithItsValidationKeyAndComesBackOnAnotherDevice()
	{
		Online.SignIn();
		SimpleInventoryManager.instance.baseCurrency = 4321;
		SaveDataInterface.Save();
		// The upload arrives over frames, so the stored class is polled for the new value.
		Assert.True(Harness.RunUntil(() => Online.Stored("ParseSaveInterfaceData").Any(o => (int)o["SimpleInventoryManager_baseCurrency"] == 4321), 200));
		JObject cloud = Online.Stored("ParseSaveInterfaceData").Single();
		Assert.Equal("FB100", (string)cloud["username"]);
		// The stored validation must equal a key computed from the stored object itself, turned
		// into a Hashtable.
		Assert.Equal(LoginParseSaveDataInterface.CreateValidationKey(cloud.ToObject<System.Collections.Hashtable>()), (string)cloud["validation"]);

		List<JObject> users = Online.Stored("_User");
		// SignIn boots as a new device, then the reboot's before step puts the earlier users and
		// cloud object back on the server.
		Online.SignIn(() =>
		{
			Harness.parse.classes["_User"] = users;
			Harness.parse.classes["ParseSaveInterfaceData"] = new List<JObject> { cloud };
		});
		// The value can only have come from the cloud save, since this device never set it.
		Assert.Equal(4321, SimpleInventoryManager.instance.baseCurrency);
	}

	[Fact]
	public void J31_TamperedCloudSaveIsRefused()
	{
		Online.SignIn();
		SaveDataInterface.Save();
		Assert.True(Harness.RunUntil(() => Online.Stored("ParseSaveInterfaceData").Count == 1, 200));
		lock (Harness.parse.classes)
			Harness.parse.classes["ParseSaveInterfaceData"][0]["SimpleInventoryManager_baseCurrency"] = 999999;
		Online.Reboot(() => DALVEROFacebookBinding.SetAccount("100", "Ann Lee", null));
		Online.AcceptFacebook();
		Assert.True(Harness.RunUntil(() => Online.Dialog("OneButtonDialog") != null, 600));
		Assert.Equal("Network Save Data Corrupted", Online.Text("OneButtonDialog", "title"));
		// The tampered value is not applied.
		Assert.NotEqual(999999, SimpleInventoryManager.instance.baseCurrency);
	}
}
