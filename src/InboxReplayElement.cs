using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

// Token: 0x02000301 RID: 769
public class ActorReplayObject
{
	// Token: 0x04001312 RID: 4882
	public Hashtable messageData;

	// Token: 0x04001313 RID: 4883
	public string objectId = string.Empty;
}

public class InboxReplayElement : InboxElement
{
	// Token: 0x04001313 RID: 4883
	private string objectId = string.Empty;

	// Token: 0x04001315 RID: 4885
	private string bodyText = string.Empty;

	// Token: 0x06001687 RID: 5767 RVA: 0x00076AB4 File Offset: 0x00074CB4
	public override void Initialize(Hashtable messageHash)
	{
		this.messageData = ParseInboxMessageInterface.instance.FromHash(messageHash);
		MemoryStream stream = new MemoryStream(this.messageData);
		MySerializer mySerializer = new MySerializer();
		ReplayPointerMessageData replayPointerMessageData = (ReplayPointerMessageData)mySerializer.Deserialize(stream, null, typeof(ReplayPointerMessageData));
		this.objectId = replayPointerMessageData.replayObjectId;
		this.bodyText = replayPointerMessageData.bodyText;
	}

	// Token: 0x06001688 RID: 5768 RVA: 0x00076B08 File Offset: 0x00074D08
	public override void ClickCallback(int message_index)
	{
		base.ClickCallback(message_index);
		List<InboxMessage> messages = InboxManager.instance.GetMessages();
		GameManager.replayFacebookId = messages[message_index].fromId;
		GameManager.instance.GetReplayDataAndStartGame(message_index, this.objectId);
	}

	// Token: 0x06001689 RID: 5769 RVA: 0x00076B46 File Offset: 0x00074D46
	public override string GetBodyText()
	{
		return this.bodyText;
	}

	// Token: 0x0600168A RID: 5770 RVA: 0x00076B50 File Offset: 0x00074D50
	public static CreateResponse SendInboxReplayMessage(Skater skater, string level, int score, string targetId)
	{
		return GameManager.instance.UploadReplayAndMessage(skater, level, score, targetId);
	}

	// Token: 0x0600168B RID: 5771 RVA: 0x00076B60 File Offset: 0x00074D60
	public static string GetReplayLevel(byte[] byte_data)
	{
		MemoryStream input = new MemoryStream(byte_data);
		BinaryReader binaryReader = new BinaryReader(input);
		int headerLength = binaryReader.ReadInt32();
		string header = new string(binaryReader.ReadChars(headerLength));
		int startingSpot = binaryReader.ReadInt32();
		int extraValue = binaryReader.ReadInt32();
		int levelNameLength = binaryReader.ReadInt32();
		string levelName = string.Empty;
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

	// Token: 0x0600168C RID: 5772 RVA: 0x00076BF4 File Offset: 0x00074DF4
	public static string GetReplayCharacter(byte[] byte_data)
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
		GeneratedPlugin.DebugLog("GetReplayLevel level name: " + characterName);
		binaryReader.Close();
		return characterName;
	}

	// Token: 0x0600168D RID: 5773 RVA: 0x00076C8C File Offset: 0x00074E8C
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
		int score = binaryReader.ReadInt32();
		GeneratedPlugin.DebugLog("GetReplayLevel score: " + score);
		binaryReader.Close();
		return score;
	}

	// Token: 0x0600168E RID: 5774 RVA: 0x00076D24 File Offset: 0x00074F24
	public static int GetReplayStartingSpot(byte[] byte_data)
	{
		MemoryStream input = new MemoryStream(byte_data);
		BinaryReader binaryReader = new BinaryReader(input);
		int headerLength = binaryReader.ReadInt32();
		string header = new string(binaryReader.ReadChars(headerLength));
		int result = binaryReader.ReadInt32();
		binaryReader.Close();
		return result;
	}
}
