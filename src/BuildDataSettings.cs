/*
 * Serializable holder for the array of per-build settings entries.
 */
using System;

[Serializable]
public class BuildDataSettings
{
	public BuildSetting[] entries;
}
