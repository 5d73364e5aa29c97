using UnityEngine;

//
// The system options is a singleton which helps set up our templates for our framework
//
public class MUISystemOptions : ScriptableObject
{	
	/// <summary>
	/// A MUISystemOptions asset with this name must exist in a Resources folder, or instance
	/// returns null.
	/// </summary>
	public const string RESOURCE_NAME = "MUISystemOptions";	// the resources name

	public int guiWidth = 960;	// the x constant screen size override
	public int guiHeight = 640;	// the y constant screen sie override
	public float globalLineLeading;// the bitmap font line lead
	
	public AudioClip uiMouseOver;
	public AudioClip uiSelect;

	private static MUISystemOptions _instance = null; // our static reference to the instance

	// A static function that gets the options singleton from the resources
	public static MUISystemOptions instance
	{
		get
		{
			if(_instance == null)
			{
				// A failed load leaves the cache null, so each later access tries the load again.
				_instance = Util.ResourcesLoad(RESOURCE_NAME, typeof(MUISystemOptions)) as MUISystemOptions;
			}
			return _instance;
		}
	}		
}
