/*
 * Pairs a stat with a localized heading; each row is built from the StatEntry prefab and filled by
 * StatManager.RefreshStat from the stat and the row.
 */
using System;
using UnityEngine;

[Serializable]
public class StatsEntry : ListEntryData {
	[DefaultNameField]
	public Stat stat;

	[RequireType(typeof(LocalizedStringEntry))]
	public ManagedEntryRef headingEntry;

	protected override Transform CreateIfValid () {
		return (Transform) UnityEngine.Object.Instantiate(AssetManager.instance.GetAsset<Transform>("StatEntry"));
	}

	public override void Refresh(Transform t) {
		StatManager.RefreshStat(stat, t);
	}
}

[Serializable]
public class StatsData {
	public StatsEntry[] entries;
}
