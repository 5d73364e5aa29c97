/*
 * A boosts screen that closes itself from its close button and logs an analytics view on each
 * enable before the base enable logic runs.
 */
using UnityEngine;

public class GUIBoostsScreen : GUIScreenBase {
	public MUIButton button_close ;
	
	public static GUIBoostsScreen instance
	{
		get { return DisabledSingleton<GUIBoostsScreen>.instance; }
	}
	
	protected void Start()
	{
		button_close.SetClickCallback( delegate(MUIElement element)
										{
											SetEnabled( false ) ;
										}) ;
	}
	
	//---------------OVERRIDES ---------------------------

	public override void OnEnable()
	{
		Analytics.Screen( "Boosts" );
		base.OnEnable();
	}
}
