/*
 * Tests of the inbox against the test's Parse server. Messages are sent to the server and then
 * fetched by signing in again. The first test covers read state, opening a link and deleting, and
 * checks that these outlast cloud saves. The second plays a replay challenge against its ghost.
 * Row and Index find a message's screen row by its position in InboxManager's list, so the tests
 * rely on the rows being in that order.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class InboxTests
{
	/// <summary>
	/// Gets the MUIButton on the child named key in the inbox row at index; callers take index from
	/// Index.
	/// </summary>
	static MUIButton Row(int index, string key)
	{
		return GUIInboxScreen.instance.listElements[index].Find(key).GetComponent<MUIButton>();
	}

	/// <summary>
	/// Position of the first message whose type string matches, or -1 when there is none
	/// (FindIndex), which J30 uses to check that a message is gone.
	/// </summary>
	static int Index(string type)
	{
		return InboxManager.instance.GetMessages().FindIndex(m => m.type == type);
	}

	/// <summary>
	/// Reboots the online layer as the Facebook account with id "100", then waits for the menu and
	/// for the cloud save; the inbox shows only what this sign-in fetched.
	/// </summary>
	static void SignInAgain()
	{
		Online.Reboot(() => DALVEROFacebookBinding.SetAccount("100", "Ann Lee", null));
		Online.AcceptFacebook();
		Assert.True(Harness.RunUntil(() => MasterObject.initialized && Online.State() == GameState.Menu && GUIManager.areScreensInitialized, 3000));
		Assert.True(Harness.RunUntil(() => LoginParseSaveDataInterface.instance.loginInitialized, 300), "cloud save loaded");
	}

	[Fact]
	public void J29_InboxShowsFetchedAndSystemMessagesDeletesAndKeepsReadStateAcrossASave()
	{
		Online.SignIn();
		CreateResponse sent = InboxLinkElement.SendInboxLinkMessage("http://127.0.0.1/other");
		Assert.True(Harness.RunUntil(() => sent.ready, 100) && sent.success);
		// The sent link is only on the server until a new sign-in fetches it.
		SignInAgain();
		GUIInboxScreen.instance.SetEnabled(true);
		PlayerLoop.Run(2);
		// One row for the system welcome message and one for the fetched link.
		Assert.Equal(2, GUIInboxScreen.instance.listElements.Count);
		int welcome = Index("JsonSystemMessage");
		Assert.Equal("new!", GUIInboxScreen.instance.listElements[welcome].Find("new").GetComponent<BitmapTextRenderer>().text);
		// Opening the welcome message marks it read, which clears its "new!" label.
		GUIInboxScreen.instance.ClickedCallback(Row(welcome, "button_custom"));
		PlayerLoop.Run(2);
		Assert.False(InboxManager.instance.GetMessages()[welcome].unread);
		Assert.Equal("", GUIInboxScreen.instance.listElements[welcome].Find("new").GetComponent<BitmapTextRenderer>().text);
		// Opening the link opens its URL and removes it, leaving only the welcome row.
		GUIInboxScreen.instance.ClickedCallback(Row(Index("InboxLinkElement"), "button_custom"));
		PlayerLoop.Run(2);
		Assert.Contains("http://127.0.0.1/other", Application.openedURLs);
		Assert.Single(GUIInboxScreen.instance.listElements);

		// After a new sign-in the welcome message is still read, so read state is saved, not
		// rebuilt.
		SignInAgain();
		Assert.Single(InboxManager.instance.GetMessages());
		Assert.False(InboxManager.instance.GetMessages()[0].unread);
		InboxManager.instance.DeleteMessage(0);
		Assert.Empty(InboxManager.instance.GetMessages());
		// a signed-in start reloads the save from the cloud; a later save keeps the deletion
		PlayerLoop.Run(30);
		// A save made after a signed-in start, then another start, must still show the deleted
		// message gone.
		SignInAgain();
		SaveDataInterface.Save();
		PlayerLoop.Run(30);
		SignInAgain();
		Assert.Empty(InboxManager.instance.GetMessages());
	}

	[Fact]
	public void J30_ChallengeFromTheInboxStartsARunAgainstTheGhost()
	{
		Online.SignIn();
		GameManager.instance.StartGame();
		Assert.True(Harness.RunUntil(() => Online.State() == GameState.Gameplay, 3000));
		PlayerLoop.Run(90);
		int score = (int)GameManager.instance.score;
		// Sent to player "100", the account SignInAgain uses; fromPlayerId is then rewritten below
		// so the run comes from another player.
		CreateResponse sent = InboxReplayElement.SendInboxReplayMessage(GameManager.skater, GameManager.activeLevel.scene, score, "100");
		Assert.True(Harness.RunUntil(() => sent.ready, 100) && sent.success);
		// The challenge is Bob's: his run, sent to Ann.
		lock (Harness.parse.classes)
			foreach (var list in Harness.parse.classes.Values)
				foreach (var o in list)
					if (o["fromPlayerId"] != null)
						o["fromPlayerId"] = "200";
		GameManager.instance.PauseGame();
		PlayerLoop.Run(2);
		GameManager.instance.GotoMainMenu();
		Assert.True(Harness.RunUntil(() => Online.State() == GameState.Menu, 3000), "back to menu");
		// Fetches the friends' messages again so the challenge reaches the inbox.
		LoginParseFriendsMessages.instance.RunLoginCoroutine();
		Assert.True(Harness.RunUntil(() => LoginParseFriendsMessages.instance.loginInitialized, 100));
		GUIInboxScreen.instance.SetEnabled(true);
		PlayerLoop.Run(2);
		// The replay is gone from the server: the download offers a retry, which finds it once it is back.
		var replays = Harness.parse.classes["ActorReplayObject"];
		lock (Harness.parse.classes)
			Harness.parse.classes["ActorReplayObject"] = new List<JObject>();
		GUIInboxScreen.instance.ClickedCallback(Row(Index("InboxReplayElement"), "button_custom"));
		Assert.True(Harness.RunUntil(() => Online.Button("TwoButtonDialog", "ok_button") != null, 300), "retry offered");
		lock (Harness.parse.classes)
			Harness.parse.classes["ActorReplayObject"] = replays;
		Harness.Tap(Online.Button("TwoButtonDialog", "ok_button"));
		Assert.True(Harness.RunUntil(() => Online.State() == GameState.Gameplay, 3000), "race starts");
		// The race runs against the sent score, and the challenge has left the inbox.
		Assert.True(GameManager.isReplayChallenge);
		Assert.Equal(score, GameManager.replayScore);
		Assert.Equal(-1, Index("InboxReplayElement"));
		Vector3 start = GameManager.replaySkater.transform.position;
		PlayerLoop.Run(30);
		Assert.NotEqual(start, GameManager.replaySkater.transform.position);
		// One point over the challenge score wins; the friend's score is shown with thousands
		// separators.
		RunTests.Finish(score + 1, 0);
		Assert.True(GUIResultsScreen.instance.text_win.gameObject.activeSelf, "beats the friend's score");
		Assert.False(GUIResultsScreen.instance.text_lose.gameObject.activeSelf);
		Assert.Equal(score.ToString("N0"), GUIResultsScreen.instance.text_friendscore.text);
	}
}
