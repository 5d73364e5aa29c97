/*
 * Lists scene paths as managed entries, each flagged as bundled or not.
 */
using UnityEngine;

[System.Serializable]
public class SceneToBuildEntry : ManagedEntry
{
    [DefaultNameField]
	public string path; // full path come on!
	public bool bundle = false;
}

[System.Serializable]
public class SceneToBuildData
{
	public SceneToBuildEntry[] entries;
}
