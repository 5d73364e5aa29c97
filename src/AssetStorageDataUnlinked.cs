/*
 * Serializable holder for one array of AssetStorageEntryUnlinked values, with no other fields.
 */
using System;

[Serializable]
public class AssetStorageDataUnlinked
{
	public AssetStorageEntryUnlinked[] entries;
}
