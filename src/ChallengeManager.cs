/*
 * Tracks a score for each challenge. Init builds an id-to-entry table and an ordered id list from
 * JSON data, and scores live in a Hashtable keyed by each id's string form. After Save or Load,
 * that same Hashtable object sits in SaveGameDefaults.dictionary. AddDefaults or Load must set
 * challengeSaveData before any score is read, because GetScore and SetScore use it directly. Each
 * score write is clamped to the challenge's required score and raises either an update event or a
 * completion event.
 */
using System.Collections.Generic;
using System.Collections;
using System;

public class ChallengeManager : Saveable
{
	private const string SAVE_DATA_KEY = "ChallengeData";

	public static ChallengeManager instance
	{
		get
		{
			return Singleton<ChallengeManager>.instance;
		}
	}

	#region Delegates

	public delegate void ChallengeCompleted( ChallengeEntry entry );
	public static event ChallengeCompleted challengeCompleted;

	public delegate void ChallengeUpdated( ChallengeEntry entry, int score );
	public static event ChallengeUpdated challengeUpdated;

	#endregion

	/// <summary>
	/// Keys are id.ToString() and values are clamped scores. Because the save dictionary holds this
	/// same object, edits here change the saved data.
	/// </summary>
	public static Hashtable challengeSaveData = null;
	private static bool isInitialized = false;
	private static Dictionary<int, ChallengeEntry> challenges = new Dictionary<int, ChallengeEntry>();
	/// <summary>
	/// Ids in ListData order. Counts and the next-incomplete search follow this order, and an id
	/// here need not have an entry in challenges.
	/// </summary>
	private static List<int> challengeList = new List<int>();

    /// <summary>
    /// A duplicate id aborts the load and leaves isInitialized false, so every guarded method then
    /// returns its default. The entries added before the duplicate stay in challenges, and
    /// challengeList stays empty.
    /// </summary>
    public override void Init()
    {
		ChallengeData challengeData = (ChallengeData)JsonManager.GetJsonData( typeof(ChallengeData) );
		ListData listData = (ListData)JsonManager.GetJsonData( typeof(ListData) );
		
		if ( challengeData == null )
		{
			GeneratedPlugin.DebugLogError( "unable to get ChallengeData" );
			return;
		}
		
		// Clearing first lets Init run again without leftover or duplicate ids.
		challengeList.Clear();
		challenges.Clear();
		
		for (int i = 0; i < challengeData.entries.Length; ++i)
		{
			if ( challenges.ContainsKey( challengeData.entries[i].id ) )
			{
				GeneratedPlugin.DebugLogError( "duplicate id found for challenge with id " + challengeData.entries[i].id + ", .... aborting." );
				return;
			}
			challenges.Add( challengeData.entries[i].id, challengeData.entries[i] );
		}
		
		for (int i = 0; i < listData.entries.Length; ++i)
		{
			challengeList.Add( listData.entries[i].id );
		}
		
		isInitialized = true;
    }
	
	#region Public Methods
	
	public int GetNumberCompleted()
	{
		if ( !isInitialized )
		{
			return 0;
		}
		
		int count = 0;
		for ( int i = 0; i < challengeList.Count; ++i )
		{
			if ( IsComplete( challengeList[i] ) )
			{
				count++;
			}
		}
		
		return count;
	}
	
	/// <summary>
	/// Returns the first listed id that is incomplete and has an entry. For example, with list
	/// [3,1,2] and 3 complete, it returns entry 1.
	/// </summary>
	public ChallengeEntry GetNextIncompleteChallenge()
	{
		if ( !isInitialized )
		{
			return null;
		}

		for ( int i = 0; i < challengeList.Count; ++i )
		{
			if ( !IsComplete( challengeList[i] ) && challenges.ContainsKey( challengeList[i] ) )
			{
				return challenges[ challengeList[i] ];
			}
		}
		return null;
	}
	
	/// <summary>
	/// This method has no init check. Before Init, or after an aborted Init, the list is empty, so
	/// both counts come out 0.
	/// </summary>
	public void GetStatus( out int numberOfChallenges, out int numberComplete )
	{
		numberOfChallenges = challengeList.Count;
		numberComplete = 0;
		
		for ( int i = 0; i < challengeList.Count; ++i )
		{
			if ( IsComplete( challengeList[i] ) )
			{
				numberComplete++;
			}
		}
	}
	
	public bool IsComplete( int id )
	{
		if ( !isInitialized )
		{
			return false;
		}
		
		if ( !challenges.ContainsKey( id ) )
		{
			return false;
		}
		
		// Writes are clamped to requiredScore, so equality means complete. A challenge with
		// requiredScore 0 counts as complete even with no stored score.
		return ( GetScore( id ) == challenges[id].requiredScore );
	}
	
	public void AddScore( string displayName, int deltaScore )
	{
		if ( !isInitialized )
		{
			return ;
		}
		// An unknown name yields -1, which SetScore then reports as not found.
		AddScore( GetIdFromDisplayName( displayName ), deltaScore );
	}

	public void AddScore( int id, int deltaScore )
	{
		if ( !isInitialized )
		{
			return ;
		}
		// For example, stored 7, delta 5, required 10 gives SetScore(12), which clamps to 10 and
		// completes. A negative total clamps to 0.
		SetScore( id, GetScore( id ) + deltaScore );
	}

	public void SetScore( string displayName, int newScore )
	{
		if ( !isInitialized )
		{
			return ;
		}
		SetScore( GetIdFromDisplayName( displayName ), newScore );
	}

	public void SetScore( int id, int newScore )
	{
		if ( !isInitialized )
		{
			return ;
		}
		if ( !challenges.ContainsKey( id ) )
		{
			GeneratedPlugin.DebugLogError( "Could not find challenge with id " + id + " in challenge list!" );
			return ;
		}
		
		int newScoreClamped = UnityEngine.Mathf.Clamp( newScore, 0, challenges[ id ].requiredScore );
		
		// An unchanged value writes nothing and raises no event.
		if ( newScoreClamped == GetScore(id) )
		{
			return ;
		}
		
		string idString = id.ToString();
		if ( challengeSaveData.ContainsKey( idString ) )
		{
			challengeSaveData[idString] = newScoreClamped;
		}
		else
		{
			challengeSaveData.Add( idString, newScoreClamped );
		}

		// Announce either update or completed event
		if ( newScoreClamped == challenges[ id ].requiredScore )
		{
			if( challengeCompleted != null )
			{
				challengeCompleted( challenges[ id ] );
			}
			
			// Only completion calls SaveDataInterface.Save. Partial progress stays in the
			// Hashtable until some later save.
			SaveDataInterface.Save();
		}
		else
		{
			if( challengeUpdated != null )
			{
				challengeUpdated( challenges[ id ], newScoreClamped );
			}
		}
	}
	
	public int GetScore( int id )
	{
		string idString = id.ToString();
		if ( challengeSaveData.ContainsKey( idString ) )
		{
			// Values are stored as objects, so Convert.ToInt32 reads them whatever numeric type
			// they hold.
			return Convert.ToInt32( challengeSaveData[idString] );
		}
		
		return 0;
	}
	
	private int GetIdFromDisplayName( string displayName )
	{
		foreach ( KeyValuePair< int, ChallengeEntry > pair in challenges )
		{
			// Matching ignores case. If two entries share a name, the first one in dictionary
			// enumeration wins.
			if ( pair.Value != null && displayName.Equals( pair.Value.displayName, StringComparison.OrdinalIgnoreCase ) )
			{
				return pair.Value.id;
			}
		}
		
		// No Match Found :<
		return -1;
	}
	
	#endregion
	#region Saving and Loading

	/// <summary>
	/// True once any score has been written for the id, even if that score is now 0.
	/// </summary>
	public bool ContainsKey( int id )
	{
		string idString = id.ToString();
		return challengeSaveData.ContainsKey( idString );
	}
	
	public override void AddDefaults()
	{
		challengeSaveData = new Hashtable();
		Save();
	}

	public override void Save()
	{
		SaveGameDefaults.dictionary[SAVE_DATA_KEY] = challengeSaveData;
	}

	/// <summary>
	/// Without a saved entry, challengeSaveData keeps its current value.
	/// </summary>
	public override void Load()
	{
		if ( SaveGameDefaults.dictionary.ContainsKey( SAVE_DATA_KEY ) )
		{
			challengeSaveData = (Hashtable)SaveGameDefaults.dictionary[SAVE_DATA_KEY];
		}
	}
	#endregion
}
