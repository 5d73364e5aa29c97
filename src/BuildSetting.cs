using System;

/// <summary>
/// Settings of one build of the game, chosen by GeneratedBuildData.build.
/// </summary>
[Serializable]
public class BuildSetting : ManagedEntry
{
	[DefaultNameField]
	public string displayName;
	public string bundleVersion;
	public int AndroidBundleVersionCode;
	public string AndroidPublicKey;
	public bool amazonIAP;
	public string remoteBundleURL;

	[RequireType(typeof(SynchedBuildData))]
	public ManagedEntryRef synchedBuild;

	public string FacebookAppID;
	public string twitterConsumerKey;
	public string twitterConsumerSecret;
	public string urbanAirShipAppKey;
	public string urbanAirShipAppSecret;
}
