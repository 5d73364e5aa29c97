/*
 * End-of-run results screen. On enable it picks the medal for the rounded score, shows only that
 * medal's image and reward, fills score, coins and multiplier from the last-run stats, shows the
 * friend comparison in replay challenges and sends analytics. Its buttons post to Twitter or
 * Facebook, or open a friend challenge once a Facebook session exists. Others leave for retry,
 * main menu or the next level, each passed as an interstitial callback. The next-level path first
 * checks whether the next scene lives in a content bundle.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

// the screen that is displayed at the end of an attempt (page 10 in the GUI flow document)
public class GUIResultsScreen : GUIScreenBase
{
	public MUIImage image_bronzeMedal = null;
	public MUIImage image_silverMedal = null;
	public MUIImage image_goldMedal = null;
	
	public BitmapTextRenderer text_bronzeReward = null;
	public BitmapTextRenderer text_silverReward = null;
	public BitmapTextRenderer text_goldReward = null;
	public BitmapTextRenderer text_score = null;
	public BitmapTextRenderer text_scoreDS = null;
	public BitmapTextRenderer text_cash = null;
	public BitmapTextRenderer text_multiplier = null;
	public BitmapTextRenderer text_highscore = null;
	public MUIButton button_retry = null;
	public MUIButton button_challenge = null;
	public MUIButton button_exit = null;
	public MUIButton button_next = null;

	public MUIButton button_twitter = null;
	public MUIButton button_facebook = null;
	public MUIButton button_gamecenter = null;
	public MUIButton button_gift = null;

	//friendchallenge
	public Transform friendChallengeItem;
	public Transform friendChallengeIcon;
	public BitmapTextRenderer text_friendname;
	public BitmapTextRenderer text_friendscore;
	
	public BitmapTextRenderer text_win;
	public BitmapTextRenderer text_lose;
	
	public BitmapTextRenderer text_win_thanks_todd;
	public BitmapTextRenderer text_lose_thanks_todd;
	
	//-----------------------------------------------------------------------------

	public static GUIResultsScreen instance { get { return DisabledSingleton<GUIResultsScreen>.instance; } }
	
	//-----------------------------------------------------------------------------

	protected void Start ()
	{
		button_retry.SetClickCallback( new MUICallback(OnBtnRetryClicked) );
		button_exit.SetClickCallback( new MUICallback(OnBtnExitClicked) );
		button_next.SetClickCallback( new MUICallback(OnBtnNextClicked) );

		button_twitter.SetClickCallback( new MUICallback(OnBtnTwitterClicked) );
		button_facebook.SetClickCallback( new MUICallback(OnBtnFacebookClicked) );
		button_gamecenter.SetClickCallback( new MUICallback(OnBtnGameCenterClicked) );
		
		button_challenge.SetClickCallback( new MUICallback(OnBtnChallengeClicked) );
		button_gift.SetClickCallback( new MUICallback(OnBtnGiftClicked) );
	
	}
	
	//-----------------------------------------------------------------------------
	
	private void OnBtnGiftClicked( MUIElement elem )
	{
		AnalyticsManager.GlobalEvent("GiftGameClicked.ResultsScreen");
		Application.OpenURL(MasterObject.synchedBuild.giftURL);
	}
	
	//-----------------------------------------------------------------------------
	
	public override void OnScreenEnabled( bool on )
	{
		if (on)
		{
			TutorialManager.instance.Reset();
			
			GeneratedPlugin.DebugLog("Medal: " + StatManager.GetStatDetails(Stat.LastRun_Medal));
			
			// The score is rounded before the medal lookup, so 1499.6 is looked up as 1500.
			Medal medal = GameManager.activeLevel.GetMedalForScore(Mathf.RoundToInt(GameManager.instance.score));
			
			// Each medal's image and reward label use the same comparison, so at most one pair is
			// visible; a result matching none of the three hides all six.
			Util.SetActive(image_bronzeMedal.gameObject, medal == Medal.Bronze);
			Util.SetActive(text_bronzeReward.gameObject, medal == Medal.Bronze);
			
			Util.SetActive(image_silverMedal.gameObject, medal == Medal.Silver);
			Util.SetActive(text_silverReward.gameObject, medal == Medal.Silver);
			
			Util.SetActive(image_goldMedal.gameObject, medal == Medal.Gold);
			Util.SetActive(text_goldReward.gameObject, medal == Medal.Gold);
			
			if( medal == Medal.Silver || medal == Medal.Gold ) ReviewManager.AskForReview();
			
			// Twitter and Facebook are always shown on this screen, while game center and gift
			// stay hidden.
			Util.SetActive( button_twitter.gameObject, true );
			Util.SetActive( button_facebook.gameObject, true );
			Util.SetActive( button_gamecenter.gameObject, false);
			Util.SetActive( button_gift.gameObject, false );
		
			text_score.SetText( StatManager.GetStatDetails(Stat.LastRun_Score) );
			// The second score label mirrors the first label's text.
			text_scoreDS.SetText( text_score.text );
			text_cash.SetText( StatManager.GetStatDetails(Stat.LastRun_Coins) );
			text_multiplier.SetText( StatManager.GetStatDetails(Stat.Multiplier) );

			Util.SetActive(text_highscore.gameObject, GameManager.activeLevel.isNewHighScore);
			
			if (GameManager.isReplayChallenge)
			{
				// In a replay challenge the friend block is filled only when the friend list is
				// loaded and contains the replay id. Otherwise the item keeps whatever visibility
				// it already had.
				if (LoginFacebookFriends.facebookEntries != null)
				{
					if (LoginFacebookFriends.facebookEntries.ContainsKey(GameManager.replayFacebookId))
					{
						GeneratedPlugin.DebugLog("found entry for :"+GameManager.replayFacebookId);
						Util.SetActive(friendChallengeItem.gameObject, true, false);
						FacebookEntry challengeFriend = LoginFacebookFriends.facebookEntries[GameManager.replayFacebookId];
						
						// The icon replacement is skipped while the friend's picture is not
						// loaded, which leaves the previous icon in place.
						if( challengeFriend.icon != null )
						{
							Util.DoReplacements(friendChallengeIcon, "icon", challengeFriend.icon);
						}
						
						// N0 formats with digit grouping and no decimals, for example 12345 as
						// 12,345 in an English culture.
						text_friendscore.SetText(GameManager.replayScore.ToString("N0"));
						
						text_friendname.SetText(challengeFriend.name);
						
						// The unrounded score is compared here, and a tie counts as a win: 800
						// against 800 shows the win texts.
						if (GameManager.instance.score < GameManager.replayScore)
						{
							Util.SetActive(text_lose.gameObject, true);
							Util.SetActive(text_lose_thanks_todd.gameObject, true);
							Util.SetActive(text_win.gameObject, false);
							Util.SetActive(text_win_thanks_todd.gameObject, false);
						}
						else
						{
							Util.SetActive(text_lose.gameObject, false);
							Util.SetActive(text_lose_thanks_todd.gameObject, false);
							Util.SetActive(text_win.gameObject, true);
							Util.SetActive(text_win_thanks_todd.gameObject, true);
						}
						
					}	
				}
			}
			else
			{
				Util.SetActive(friendChallengeItem.gameObject, false, false);
			}

			Analytics.Screen("Results");
			
			AnalyticsManager.ReportSession();
			
			// GetInt returns -1 only while the key has never been set. So the first results screen
			// ever reports FirstRun, and every later one reports the level by its English name and
			// description.
			if (PlayerPrefs.GetInt("Analytics.FirstRun",-1) == -1)
			{
				PlayerPrefs.SetInt("Analytics.FirstRun",1);
				AnalyticsManager.ReportLevelDelayed("FirstRun");
			}
			else
			{
				AnalyticsManager.ReportLevelDelayed(Util.GetEnglishString(GameManager.activeLevel.nameEntry) + " - " + Util.GetEnglishString(GameManager.activeLevel.descriptionEntry));
			}
			
		}
	}
	
	//-----------------------------------------------------------------------------
	
	private void ShowFriendsScreen()
	{
		SetEnabled(false);
		GUIFriendsScreen.instance.SetEnabled(true);
	}
	
	//-----------------------------------------------------------------------------
	
	private void OnBtnChallengeClicked( MUIElement elem )
	{
		// Without a valid Facebook session, a two-button dialog offers login; one button runs
		// LoginClicked and the other has no callback.
		if (!DALVEROFacebookBinding.isSessionValid())
		{
			DialogManager.instance.DoTwoButtonDialog(Util.GetLocalizedString(1331021905),Util.GetLocalizedString(142154930),LoginClicked,Util.GetLocalizedString(1938720730),null,Util.GetLocalizedString(452491425));
			return;
		}
		
		ShowFriendsScreen();
	}
	
	private void LoginClicked(MUIElement elem)
	{
		LoginMasterObject.instance.Init();
		// Login setup does not finish at once, so a coroutine waits for it before retrying.
		StartCoroutine(WaitForFacebookLogin());
	}
	
	private IEnumerator WaitForFacebookLogin()
    {
        // Polls once per frame until login setup reports it is initialized.
        while (!LoginMasterObject.instance.loginInitialized)
            yield return 0;

		// Re-enters the click handler. It checks the session again and either opens the friends
		// screen or shows the login dialog once more.
		OnBtnChallengeClicked(null);
	}
	
	//-----------------------------------------------------------------------------

	private void OnBtnTwitterClicked( MUIElement elem )
	{
		AnalyticsManager.GlobalEvent("Social.PersistentMenu", "Twitter");
		// The tweet includes the localized level name and the last-run score.
		SocialManager.PostToTwitter( "I just crushed "+Util.GetLocalizedString(GameManager.activeLevel.nameEntry) + " with " + StatManager.GetStatDetails(Stat.LastRun_Score)+" points on #TELLALIXSnowGame! Can you do better? "+MasterObject.synchedBuild.socialLinkURL_android);
	}
	
	//-----------------------------------------------------------------------------
	
	private void OnBtnFacebookClicked( MUIElement elem )
	{
		AnalyticsManager.GlobalEvent("Social.ResultsScreen", "Facebook");
		SocialManager.PostToMyWall("Download on mobile devices from Google Play.", MasterObject.synchedBuild.socialLinkURL_android, "TELLALIX Snow", "http://i.imgur.com/Xi8Nq.jpg", "I just crushed " + Util.GetLocalizedString(GameManager.activeLevel.nameEntry) + " with " + StatManager.GetStatDetails(Stat.LastRun_Score)+" points! Can you do better?");
	}
	
	//-----------------------------------------------------------------------------

	private void OnBtnGameCenterClicked( MUIElement elem )
	{
	}
	
	//-----------------------------------------------------------------------------
	
	private void OnBtnRetryClicked( MUIElement elem )
	{
		AnalyticsManager.LevelAndSessionEvent("Completion","End Of Run, Play Again");
		// The restart is handed to the interstitial as its callback and this screen is hidden at
		// once. The restart therefore runs whenever the interstitial returns control.
		InterstitialManager.instance.ShowInterstitial( GameManager.instance.RestartGame );
		Util.SetActive( this.gameObject, false );
	}
	
	//-----------------------------------------------------------------------------
	
	private void OnBtnExitClicked( MUIElement elem )
	{
		AnalyticsManager.LevelAndSessionEvent("Completion","End Of Run, Main Menu");
		
		InterstitialManager.instance.ShowInterstitial( GameManager.instance.GotoMainMenu );
		Util.SetActive( this.gameObject, false );
	}
	
	//-----------------------------------------------------------------------------
	
	private void OnBtnNextClicked( MUIElement elem )
	{
		AnalyticsManager.LevelAndSessionEvent("Completion","End Of Run, Next Run");
		
		InterstitialManager.instance.ShowInterstitial( NextLevelClicked  );
		Util.SetActive( this.gameObject, false );
	}
	
	//-----------------------------------------------------------------------------
	
	private void NextLevelClicked()
	{
		// The next level is looked up first but is used only when some bundles are still missing.
		ProgressionEntry nextEntry = ProgressionManager.instance.GetNextLevel();
		
		// Once every bundle is downloaded, the next level loads without further checks.
		if (SimpleBundleManager.instance.HasDownloadedAllBundles())
		{
			GameManager.instance.GotoNextLevel();
		}
		else // need to check if the next level is available... 
		{
			bool isNextSceneBundle = false;
			// If no scene-build entries are registered, the scan is skipped and the level loads
			// directly.
			if (JsonManager.ManagedEntriesDictionary.ContainsKey(typeof(SceneToBuildEntry)))
			{
				Dictionary<int, ManagedEntry> sceneEntries = JsonManager.ManagedEntriesDictionary[typeof(SceneToBuildEntry)];
				foreach (System.Collections.Generic.KeyValuePair<int, ManagedEntry> kvp in sceneEntries)
				{
					SceneToBuildEntry stbEntry = kvp.Value as SceneToBuildEntry;
					
					if (stbEntry.bundle)
					{
		
						// Matches by path suffix: scene Peak gives Peak.unity, which matches any
						// bundled entry whose path ends that way.
						string testStr = nextEntry.scene + ".unity";
						if (stbEntry.path.EndsWith(testStr))
						{
							isNextSceneBundle = true;
							break;
						}
					}
					
				}
			}
			
			if (isNextSceneBundle)
			{
				// A bundled next scene raises a prompt whose accept button runs StartDownload; the
				// other button has no callback.
				DialogManager.instance.DoTwoButtonDialog(Util.GetLocalizedString(17305907), Util.GetLocalizedString(162589453),StartDownload,Util.GetLocalizedString(497877695),null,Util.GetLocalizedString(1655337133));
			}
			else
			{
				// A scene found in no bundled entry loads at once.
				GameManager.instance.GotoNextLevel();
			}
		}
		
	}
	
	private void StartDownload(MUIElement elem)
	{
		Debug.LogError("todo: ResultsScreen: start the f'n download then load the next level!");
	}
	
	//-----------------------------------------------------------------------------
		
		
}
