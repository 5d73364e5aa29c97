/*
 * Serializable list of challenge refs, each marked as requiring ChallengeEntry.
 */
using System;

[Serializable]
public class ChallengesListData
{
	[RequireType(typeof(ChallengeEntry))]
	public ManagedEntryRef[] entries;
}
