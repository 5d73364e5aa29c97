/*
 * Checks posting to social services and sending a recorded run to a friend as a challenge. The
 * Online helpers sign in, add users and read stored records and dialogs, while the harness keeps
 * the pushes sent. Each wait uses RunUntil with a frame limit because posts and uploads finish
 * over later frames.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SocialTests
{
	[Fact]
	public void J27_PostsToTheFacebookWallAndToTwitter()
	{
		Online.SignIn();
		SocialManager.PostToMyWall("my run", "http://127.0.0.1/app", "Snow", "http://127.0.0.1/pic.png", "beat it");
		// The wall post arrives as a dictionary whose "dialog" key must be "stream.publish".
		Assert.True(Harness.RunUntil(() => FacebookAndroid.posts.Count == 1, 50));
		Assert.Equal("my run", FacebookAndroid.posts[0]["description"]);
		Assert.Equal("stream.publish", FacebookAndroid.posts[0]["dialog"]);

		TwitterAndroid.SetAccount("ann");
		SocialManager.PostToTwitter("I just crushed it");
		Assert.True(Harness.RunUntil(() => TwitterAndroid.posts.Count == 1, 50));
		Assert.Equal("I just crushed it", TwitterAndroid.posts[0]);
		// A successful tweet ends with a one-button dialog.
		Assert.True(Harness.RunUntil(() => Online.Dialog("OneButtonDialog") != null, 10));
	}

	[Fact]
	public void J27_RefusedTwitterLoginOffersARetryButtonThatRetries()
	{
		Harness.BootToMenu();
		// With no account set the login is refused, and a two-button dialog offers retry and
		// cancel, labelled from the localized entries.
		SocialManager.PostToTwitter("hello");
		Assert.True(Harness.RunUntil(() => Online.Dialog("TwoButtonDialog") != null, 50));
		Assert.Equal(Util.GetLocalizedString(ConstantManagedEntries.retry), Online.Text("TwoButtonDialog", "okbuttontext"));
		Assert.Equal(Util.GetLocalizedString(ConstantManagedEntries.cancel), Online.Text("TwoButtonDialog", "cancelbuttontext"));
		// Setting an account before tapping OK lets the retried login succeed and post the same
		// text.
		TwitterAndroid.SetAccount("ann");
		Harness.Tap(Online.Button("TwoButtonDialog", "ok_button"));
		Assert.True(Harness.RunUntil(() => TwitterAndroid.posts.Contains("hello"), 50));
	}

	/// <summary>Ann signs in, rides for a while, and challenges Bob from the friends screen.</summary>
	static void RideAndChallengeBob()
	{
		Online.SignIn(() => Online.AddUser("FB200"));
		GameManager.instance.StartGame();
		Assert.True(Harness.RunUntil(() => Online.State() == GameState.Gameplay, 3000));
		// Ninety frames of riding give the recording its samples before the friends screen opens.
		PlayerLoop.Run(90);
		GUIFriendsScreen.instance.SetEnabled(true);
		PlayerLoop.Run(2);
		// The friend's button is found by its string id in customData, not by its position in the
		// list.
		MUIButton bob = GUIFriendsScreen.instance.GetComponentsInChildren<MUIButton>().First(b => (string)b.customData == "200");
		Assert.Equal("Bob Ray", bob.transform.parent.Find("name").GetComponent<BitmapTextRenderer>().text);
		Harness.Tap(bob);
	}

	[Fact]
	public void J28_RecordedRunIsUploadedAndBobGetsTheChallengeAndAPush()
	{
		RideAndChallengeBob();
		Assert.True(Harness.RunUntil(() => Harness.parse.pushes.Count == 1, 300), "push sent");
		// The replay bytes are rebuilt from the messageData of the single stored replay record,
		// then read back for their level and score.
		byte[] replay = ParseInboxMessageInterface.instance.FromHash(Online.Stored("ActorReplayObject").Single()["messageData"].ToObject<System.Collections.Hashtable>());
		Assert.Equal("Level_01", InboxReplayElement.GetReplayLevel(replay));
		Assert.Equal((int)GameManager.instance.score, InboxReplayElement.GetReplayScore(replay));
		Assert.True(replay.Length > 30 * 37, "samples recorded");
		var message = Online.Stored("ParseInboxMessage").Single();
		Assert.Equal("200", (string)message["targetId"]);
		Assert.Equal("100", (string)message["fromPlayerId"]);
		Assert.Equal("InboxReplayElement", (string)message["messageType"]);
		Assert.Contains("\"200\"", Harness.parse.pushes[0]);
		// A sent challenge scores one on the challenge-a-friend challenge.
		Assert.Equal(1, ChallengeManager.instance.GetScore((int)Data.ManagedEnum.Settings_Challenge_ChallengeFriend));
	}

	[Fact]
	public void J28_FailedUploadSendsNoPushAndAwardsNothing()
	{
		// After the tap the application id is cleared, and the upload is expected to fail: results
		// still show, but no push, inbox message or challenge score follows.
		RideAndChallengeBob();
		((ParseData)JsonManager.GetJsonData(typeof(ParseData))).applicationId = null;
		Assert.True(Harness.RunUntil(() => GUIResultsScreen.instance.gameObject.activeInHierarchy, 300));
		PlayerLoop.Run(30);
		Assert.Empty(Harness.parse.pushes);
		Assert.Empty(Online.Stored("ParseInboxMessage"));
		Assert.Equal(0, ChallengeManager.instance.GetScore((int)Data.ManagedEnum.Settings_Challenge_ChallengeFriend));
	}
}
