/*
 * Holds one static, ordered list of wrapper types for other code to enumerate. Each wrapper class
 * shown alongside it pairs a path string with a data field in a ScriptableObject.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GeneratedJsonTypes
{
    /// <summary>
    /// Built once, when the class is first used. The list is public and mutable, so any change made
    /// elsewhere is seen by every reader. The order follows this initializer. Not every name ends
    /// in DataWrapper; for example, AssetStorageDataUnlinkedWrapper and BuildDataSettingsWrapper do
    /// not, so code must not rely on that suffix.
    /// </summary>
    public static List<Type> types = new List<Type>()
	{
		typeof(TellalixDataWrapper),
		typeof(ChallengeDataWrapper),
		typeof(CharacterEntryDataWrapper),
		typeof(EquippableEntryDataWrapper),
		typeof(GoalGetXCombosDataWrapper),
		typeof(GoalGetXPointsDataWrapper),
		typeof(GoalHitXGatesDataWrapper),
		typeof(GoalHitXObjectsDataWrapper),
		typeof(GoalHitXYObjectsDataWrapper),
		typeof(GoalNailTheTricksDataWrapper),
		typeof(HintDataWrapper),
		typeof(ProgressionDataWrapper),
		typeof(ProgressionListDataWrapper),
		typeof(PurchasableCountEntryDataWrapper),
		typeof(PurchasingSettingsDataWrapper),
		typeof(RealCurrencyPurchaseDataWrapper),
		typeof(StatsDataWrapper),
		typeof(TrickSkiDataWrapper),
		typeof(TrickSnowboardDataWrapper),
		typeof(TutorialDataWrapper),
		typeof(UpgradableItemEntryDataWrapper),
		typeof(AnalyticsSettingsDataWrapper),
		typeof(AssetStorageDataWrapper),
		typeof(AssetStorageDataUnlinkedWrapper),
		typeof(AutobuildDataWrapper),
		typeof(BuildDataSettingsWrapper),
		typeof(ChallengesListDataWrapper),
		typeof(EquipmentDataWrapper),
		typeof(EquippableItemDataWrapper),
		typeof(EquippableSkinDataWrapper),
		typeof(GenericItemDataWrapper),
		typeof(InboxMessageDataWrapper),
		typeof(InventoryDataWrapper),
		typeof(ListDataWrapper),
		typeof(ListHeadingDataWrapper),
		typeof(LocalizedStringDataWrapper),
		typeof(MusicPlaylistDataWrapper),
		typeof(ParseDataWrapper),
		typeof(PurchaseStringDataWrapper),
		typeof(ReviewSettingsDataWrapper),
		typeof(SceneToBuildDataWrapper),
		typeof(SynchedBuildSettingsDataWrapper)
	};
}
