/*
 * Holds one actor's recorded run as three timestamped lists (transform samples, locomotion states,
 * tricks) plus descriptive fields such as name, starting spot, rank and score. Each sample class
 * only stores the values passed to its constructor.
 */
using UnityEngine;
using System.Collections.Generic;

using ProtoBuf;

public class ReplayTransformData
{
	public Quaternion rotation;
	public Vector3 position;
	public float turnCommit;
	public bool fakey;
	public float timestamp;
	
	public ReplayTransformData(Vector3 pos, Quaternion rot, float trun, bool f, float t)
	{
		rotation = rot;
		position = pos;
		turnCommit = trun;
		fakey = f;	
		timestamp = t;
	}
}

public class ReplayStateData
{
	public Skater.Loco locoState;
	public float timestamp;
	
	public ReplayStateData(Skater.Loco state, float t)
	{
		locoState = state;
		timestamp = t ;
	}
}

public class ReplayTrickData
{
	public Skater.TrickType trickType;
	
	public float timestamp;
	
	public ReplayTrickData(Skater.TrickType trick, float t)
	{
		trickType = trick;
		timestamp = t ;
	}

}

public class ActorReplayData
{
	public enum FileType
	{
		Default = 0,
		Replay = 1,
		Download = 2,
	}

	public List<ReplayTransformData> transforms;
	public List<ReplayStateData> states;
	public List<ReplayTrickData> tricks;

	public string name = "Unknown";

	public int startingSpot;

    public int isSkier;

    public string level;
	public string characterScene;

	public int rank;

	public int score;

	/// <summary>
	/// Needs GameManager.activeLevel to be set, because the level name comes from its name entry.
	/// The three lists start empty.
	/// </summary>
	public ActorReplayData()
	{
		name = "Unknown";
		level = Util.GetEnglishString(GameManager.activeLevel.nameEntry);
	
		transforms = new List<ReplayTransformData>();
		states = new List<ReplayStateData>();
		tricks = new List<ReplayTrickData>();
	}
}
