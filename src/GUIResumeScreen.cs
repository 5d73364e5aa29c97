/*
 * Resume screen that adds only a static accessor for its shared instance; its OnEnable override
 * simply defers to the base screen.
 */
using UnityEngine;

public class GUIResumeScreen : GUIScreenBase
{
	//-----------------------------------------------------------------------------
	
	internal static GUIResumeScreen instance
	{
		get
		{
			return DisabledSingleton<GUIResumeScreen>.instance;
		}
	}
	
	//-----------------------------------------------------------------------------
	
	public override void OnEnable()
	{
		base.OnEnable();
	}

}
