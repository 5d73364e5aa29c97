/*
 * Defines a challenge row for list screens and the serializable array that holds the challenge
 * entries. Refresh asks ChallengeManager whether the challenge with this entry's id is complete,
 * then fills the row's named slots through Util.DoReplacements, choosing the complete or
 * incomplete description to match.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ChallengeEntry : ListEntryData {
	[RequireType(typeof(LocalizedStringEntry))]
	[DefaultNameField]
	public ManagedEntryRef headingEntry;

	[RequireType(typeof(Texture2D))]
	public AssetManagerRef icon;

	public ChallengeType type;

	/// <summary>
	/// Defaults to 1 when the data does not set a value.
	/// </summary>
	public int requiredScore = 1;
	
	public string achievementID_apple;

	[RequireType(typeof(LocalizedStringEntry))]
	public ManagedEntryRef descriptionIncompleteEntry;

	[RequireType(typeof(LocalizedStringEntry))]
	public ManagedEntryRef descriptionCompleteEntry;

	protected override Transform CreateIfValid () {
		return (Transform) UnityEngine.Object.Instantiate(AssetManager.instance.GetAsset<Transform>("ChallengeEntry"));
	}

	public override void Refresh(Transform t) {
		bool isComplete = ChallengeManager.instance.IsComplete(id);

		Dictionary<string, object> replacements = new Dictionary<string, object>();
		replacements["heading"] = headingEntry;
		// The same completion flag picks the description text and drives complete_toggle, so the
		// text and the marker always agree.
		replacements["description"] = isComplete ? descriptionCompleteEntry : descriptionIncompleteEntry;
		replacements["complete_toggle"] = isComplete;
		replacements["icon"] = icon;
		
		Util.DoReplacements(t, replacements);
	}
}

[Serializable]
public class ChallengeData {
	// Entries
	public ChallengeEntry[] entries;
}
