/*
 * Pre-run goals screen. Start builds a fixed set of seven pooled goal rows once. Each OnEnable
 * fills those rows from the active level's goals, and shows the challenged friend in a replay
 * challenge or blanks that block otherwise. It also writes the level name, description and medal
 * targets, scaled by the medal-requirement upgrade.
 */
using System.Collections.Generic;
using UnityEngine;
using System;


// the screen that shows your goals (medal requirements, unlock requirements) (page 5 in the GUI flow document)
public class GUIWarmupScreen : GUIScreenBase
{
	//-----------------------------------------------------------------------------
	
	public BitmapTextRenderer text_title = null;
	public BitmapTextRenderer text_subtitle = null;
	
	public BitmapTextRenderer text_goldGoal = null;
	public BitmapTextRenderer text_silverGoal = null;
	public BitmapTextRenderer text_bronzeGoal = null;
	public BitmapTextRenderer text_goal = null;
	
	
	public Transform friendChallengeItem;
	public Transform friendChallengeIcon;
	public BitmapTextRenderer text_friendname;
	public BitmapTextRenderer text_challengetext;
	public BitmapTextRenderer text_friendscore;
	
	public MUIList list_goals = null;
	/// <summary>
	/// Rows created in Start, kept in list order; OnEnable fills them by index.
	/// </summary>
	private List<Transform> goals = new List<Transform>();
		
	//-----------------------------------------------------------------------------
	
	public static GUIWarmupScreen instance { get { return DisabledSingleton<GUIWarmupScreen>.instance; } }
	
	//-----------------------------------------------------------------------------

	protected void Start ()
	{
		// Rows are created only in play mode.
		if (!Application.isPlaying)
			return;

		//create 7 goals
		for (int i = 0; i < 7; i++)
		{
			// All seven rows come from one pooled prefab and are appended to the list in order.
			Transform prefab = AssetManager.instance.GetAsset<Transform>("GoalEntry");
			Transform go = Pool.Instantiate(prefab, prefab.position, prefab.rotation) as Transform;
			
			goals.Add(go);
			list_goals.AddListElement(go.gameObject);
		}
	}
	
	//-----------------------------------------------------------------------------

	public override void OnEnable ()
	{
		// Upgrade multiplier applied to the gold and silver thresholds below.
		float modifier = Upgrades.GetUpgradeValue(UpgradeTypes.MedalRequirements);
		
		// Goal state is refreshed before it is read into the rows.
		GameManager.activeLevel.UpdateNextGoal();

		Dictionary<string, object> replacements = new Dictionary<string, object>();
		
		
		// On first activation Unity runs OnEnable before Start, so goals is still empty then and
		// no rows are filled.
		for (int i = 0; i < goals.Count; i++)
		{
			string heading = string.Empty;
			string description = string.Empty;
			bool toggle = false;
		
			// Rows past the level's goal count get an empty heading, an empty description and an
			// unchecked toggle; goals past the seventh are not shown.
			if( i < GameManager.activeLevel.goalEntries.Count )
			{
				heading = Util.GetLocalizedString(GameManager.activeLevel.goalEntries[i].headingEntry);	
				description = GameManager.activeLevel.goalEntries[i].GetProgressString();
				// A goal shows as done if it is recorded as completed or is newly completed this
				// run.
				toggle = GameManager.activeLevel.goalsCompleted[i]||GameManager.activeLevel.goalEntries[i].isNewlyCompleted;
			}
	
			// One dictionary is reused for every row, so it is cleared first.
			replacements.Clear();
			replacements["heading"] = heading;
			replacements["description"] = description;
			replacements["completed_toggle"] = toggle;
			
			Util.DoReplacements(goals[i], replacements);
			
			if (GameManager.isReplayChallenge)
			{
				if (LoginFacebookFriends.facebookEntries != null)
				{
					if (LoginFacebookFriends.facebookEntries.ContainsKey(GameManager.replayFacebookId))
					{
						GeneratedPlugin.DebugLog("found entry for :"+GameManager.replayFacebookId);
						FacebookEntry challengeFriend = LoginFacebookFriends.facebookEntries[GameManager.replayFacebookId];
						
						if( challengeFriend.icon != null )
						{
							Util.DoReplacements(friendChallengeIcon, "icon", challengeFriend.icon);
						}
						
						text_friendscore.SetText(GameManager.replayScore.ToString("N0"));
						
						text_friendname.SetText(challengeFriend.name);
						
					}
				}
			}
			else
			{
				// Outside a challenge, the icon and item are set to mui_hide and the friend texts
				// are emptied.
				Util.DoReplacements(friendChallengeIcon, "icon", "mui_hide");
				Util.DoReplacements(friendChallengeItem, "icon", "mui_hide");
				
				text_friendscore.SetText(string.Empty);
				text_friendname.SetText(string.Empty);
				text_challengetext.SetText(string.Empty);
			}

		}
		
		text_title.SetText( Util.GetLocalizedString(GameManager.activeLevel.nameEntry) );
		
		text_subtitle.SetText( Util.GetLocalizedString(GameManager.activeLevel.descriptionEntry) );
		
		// A gold threshold of 10000 with a modifier of 0.9 shows as 9,000 pts.
		text_goldGoal.SetText( (GameManager.activeLevel.medal_goldThreshold*modifier).ToString("N0") + " pts.");
		text_silverGoal.SetText( (GameManager.activeLevel.medal_silverThreshold*modifier).ToString("N0") + " pts.");
		text_bronzeGoal.SetText( Util.GetLocalizedString(1802132855));
		
		Analytics.Screen("Warmup");
		// The base enable runs only after all texts are set.
		base.OnEnable();
	}
}
