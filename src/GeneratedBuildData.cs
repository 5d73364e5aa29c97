/*
 * Stores build settings (the build mode, a build reference, a revision number and oaDate) in a
 * ScriptableObject asset kept under Resources. The instance getter reloads that asset on every
 * access. If the asset is missing, it logs an error and returns a new empty instance.
 */
using UnityEngine;

[System.Serializable]
public class GeneratedBuildData: ScriptableObject
{
	private const string assetName = "GeneratedBuildData";
	private const string path = "Assets/template/Resources/GeneratedBuildData.asset";

	public BuildMode type = BuildMode.release; // needed so we have a place on the build profile for it
	public ManagedEntryRef build;
	
	public int svnRevision;
	public double oaDate;

	private static GeneratedBuildData _instance;
	public static GeneratedBuildData instance{
		get{
			_instance = Util.ResourcesLoad(assetName, typeof(GeneratedBuildData)) as GeneratedBuildData;
			if(_instance == null) {
				_instance = ScriptableObject.CreateInstance(typeof(GeneratedBuildData)) as GeneratedBuildData;
				GeneratedPlugin.DebugLogError("No GeneratedBuildData!, are you using the build manager to make builds");
			}
			return _instance;
		}
	}
}
