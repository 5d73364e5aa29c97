/*
 * Serializable holder for one array of AssetStorageEntry values, with no other fields.
 */
using System;

[Serializable]
public class AssetStorageData
{
	public AssetStorageEntry[] entries;
}
