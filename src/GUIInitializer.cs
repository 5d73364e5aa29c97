using UnityEngine;
using System.Collections.Generic;

public class GUIInitializer : MonoBehaviour {
	private List<Transform> screens = new List<Transform>() ;
	
	public void Start()
	{
		//grab all child transforms and add them to our list
		foreach(Transform child in transform)
		{
			screens.Add(child);
		}	
	}
	
	/// <summary>
	/// Start has already gathered the children. This polls each frame until GUIManager exists,
	/// hands the screens over once, then disables itself.
	/// </summary>
	private void Update () {
		if(GUIManager.instance != null)
		{
			//now we have the child objects we need to check its this one that is being stored
			GUIManager.instance.SetupScreens(screens);
			//need to delete the gameobject this script is attached to or turn off script	
			enabled = false;
		}
	}	
}
