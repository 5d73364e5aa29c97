/*
 * A screen that closes itself from its close button and records an analytics view named Equipment
 * Select on each enable before the base enable logic runs.
 */
using UnityEngine;

public class GUIEquipmentSelectScreen : GUIScreenBase {
	public MUIButton button_close ;
	
	public static GUIEquipmentSelectScreen instance
	{
		get { return DisabledSingleton<GUIEquipmentSelectScreen>.instance; }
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
		Analytics.Screen( "Equipment Select" );
		base.OnEnable();
	}
}
