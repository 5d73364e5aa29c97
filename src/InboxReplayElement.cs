/*
 * Wraps an inbox message that points to a stored replay and reads fields from raw replay bytes.
 * Initialize decodes the payload into a replay object id and body text; a click records the sender
 * and asks GameManager to fetch that replay and start a game. The static readers walk a replay
 * byte layout in order: an int header length and header characters, the starting spot, another
 * int, the level name length and characters, the character name length and characters, then the
 * score. Each reader must skip every earlier field to reach its own.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Pairs a message's hashtable with an object id string.
/// </summary>
public class ActorReplayObject
{
	public Hashtable messageData;

	public string objectId = string.Empty;
}

public class InboxReplayElement : InboxElement
{
	private string objectId = string.Empty;

	private string bodyText = string.Empty;

	public override void Initialize(Hashtable messageHash)
	{
		// The payload is decoded with MySerializer as ReplayPointerMessageData.
		this.messageData = ParseInboxMessageInterface.instance.FromHash(messageHash);
		MemoryStream stream = new MemoryStream(this.messageData);
		MySerializer mySerializer = new MySerializer();
		ReplayPointerMessageData replayPointerMessageData = (ReplayPointerMessageData)mySerializer.Deserialize(stream, null, typeof(ReplayPointerMessageData));
		this.objectId = replayPointerMessageData.replayObjectId;
		this.bodyText = replayPointerMessageData.bodyText;
	}

	public override void ClickCallback(int message_index)
	{
		base.ClickCallback(message_index);
		List<InboxMessage> messages = InboxManager.instance.GetMessages();
		// message_index must be a valid position in the inbox list; the sender's id is stored
		// before the replay is loaded.
		GameManager.replayFacebookId = messages[message_index].fromId;
		GameManager.instance.GetReplayDataAndStartGame(message_index, this.objectId);
	}

	/// <summary>
	/// Returns the body text read from the payload, which is empty until Initialize runs.
	/// </summary>
	public override string GetBodyText()
	{
		return this.bodyText;
	}

	public static CreateResponse SendInboxReplayMessage(Skater skater, string level, int score, string targetId)
	{
		// Upload and message sending are passed to GameManager, which returns its response.
		return GameManager.instance.UploadReplayAndMessage(skater, level, score, targetId);
	}

	public static string GetReplayLevel(byte[] byte_data)
	{
		MemoryStream input = new MemoryStream(byte_data);
		BinaryReader binaryReader = new BinaryReader(input);
		// Length prefixes are 32-bit ints, and ReadChars counts characters, not bytes.
		int headerLength = binaryReader.ReadInt32();
		string header = new string(binaryReader.ReadChars(headerLength));
		int startingSpot = binaryReader.ReadInt32();
		int extraValue = binaryReader.ReadInt32();
		int levelNameLength = binaryReader.ReadInt32();
		string levelName = string.Empty;
		// Only this read is guarded: if it throws, for example on a negative length, the error is
		// logged and an empty name is returned.
		try
		{
			levelName = new string(binaryReader.ReadChars(levelNameLength));
		}
		catch (Exception arg)
		{
			GeneratedPlugin.DebugLogError(levelNameLength + " levelNameLenth " + arg.Message);
		}
		GeneratedPlugin.DebugLog("GetReplayLevel level name: " + levelName);
		binaryReader.Close();
		return levelName;
	}

	public static string GetReplayCharacter(byte[] byte_data)
	{
		MemoryStream input = new MemoryStream(byte_data);
		BinaryReader binaryReader = new BinaryReader(input);
		int headerLength = binaryReader.ReadInt32();
		string header = new string(binaryReader.ReadChars(headerLength));
		int startingSpot = binaryReader.ReadInt32();
		int extraValue = binaryReader.ReadInt32();
		int levelNameLength = binaryReader.ReadInt32();
		// The level name is read only to move past it.
		string levelName = new string(binaryReader.ReadChars(levelNameLength));
		int characterNameLength = binaryReader.ReadInt32();
		string characterName = new string(binaryReader.ReadChars(characterNameLength));
		GeneratedPlugin.DebugLog("GetReplayLevel level name: " + characterName);
		binaryReader.Close();
		return characterName;
	}

	public static int GetReplayScore(byte[] byte_data)
	{
		MemoryStream input = new MemoryStream(byte_data);
		BinaryReader binaryReader = new BinaryReader(input);
		int headerLength = binaryReader.ReadInt32();
		string header = new string(binaryReader.ReadChars(headerLength));
		int startingSpot = binaryReader.ReadInt32();
		int extraValue = binaryReader.ReadInt32();
		int levelNameLength = binaryReader.ReadInt32();
		string levelName = new string(binaryReader.ReadChars(levelNameLength));
		int characterNameLength = binaryReader.ReadInt32();
		string characterName = new string(binaryReader.ReadChars(characterNameLength));
		// The score is the int right after the character name.
		int score = binaryReader.ReadInt32();
		GeneratedPlugin.DebugLog("GetReplayLevel score: " + score);
		binaryReader.Close();
		return score;
	}

	public static int GetReplayStartingSpot(byte[] byte_data)
	{
		MemoryStream input = new MemoryStream(byte_data);
		BinaryReader binaryReader = new BinaryReader(input);
		int headerLength = binaryReader.ReadInt32();
		string header = new string(binaryReader.ReadChars(headerLength));
		// The starting spot is the first int after the header, so only the header needs skipping.
		int result = binaryReader.ReadInt32();
		binaryReader.Close();
		return result;
	}
}
