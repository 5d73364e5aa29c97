/*
 * Lets the player page through equipment for the active character. On enable it rebuilds the
 * entries from the list's reference array, moves the list to the active equipment's page and
 * subscribes to page changes, and OnDisable unsubscribes. Choosing a different, unlocked item
 * writes it into an equipment slot, makes it active, refreshes the main menu's equipment and
 * saves.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIEquipmentSkiSelectScreen : GUIScreenBase
{
	private List<EquippableEntry> entries = new List<EquippableEntry>();	
	
	public MUIList theList;
	
	public static GUIEquipmentSkiSelectScreen instance
	{
		get { return DisabledSingleton<GUIEquipmentSkiSelectScreen>.instance; }
	}

	public override void OnScreenEnabled( bool on )
	{
		if ( on )
		{
			if ( theList.customData != null )
			{
				entries.Clear() ;
				ManagedEntryRef[] refs = (theList.customData as ManagedEntryRef[] ) ;
				for ( int i = 0; i < refs.Length; ++i )
				{
					EquippableEntry entry = (EquippableEntry)JsonManager.ManagedEntriesDictionary[typeof(EquippableEntry)][refs[i].id] ;
					entries.Add(entry) ;
					
					if ( entry == GameManager.activeEquipment )
					{
						theList.SetPage(i) ;
					}
				}
			}
		
			theList.MUIListPageChanged += SelectionChanged ;
	
			Analytics.Screen( "Ski Select" );
			
			if ( GUIPersistentScreen.instance != null )
			{
				GUIPersistentScreen.instance.ChangeScreen("Skis", this) ;
			}
		}
	}

	public override void OnBtnBackClicked( MUIElement elem )
	{
		SetEnabled( false ) ;
		GUIMainMenuScreen.instance.SetEnabled( true ) ;
	}

	/// <summary>
	/// This unsubscribe runs on every disable; removing a handler that was never added is a no-op
	/// for C# events.
	/// </summary>
	public override void OnDisable()
	{
		base.OnDisable() ;
		theList.MUIListPageChanged -= SelectionChanged ;
	}
	
	private void SelectionChanged( int index )
	{
		EquippableEntry nextEquipment = entries[index] ;
		
		//Now set the new entry to the next equipment
		if ( GameManager.activeEquipment != nextEquipment && !nextEquipment.IsLocked() )
		{
			// The slot follows the active character's type: Skis maps to the skis slot, and any
			// other type maps to the ski-boots slot.
			EquipmentManager.instance.SetSlot(GameManager.activeCharacter.type == EquipmentType.Skis ? (int)Data.ManagedEnum.Equipment_Equipment_Skis : (int)Data.ManagedEnum.Equipment_Equipment_SkiBoots, (int)nextEquipment.item ) ;
			GameManager.activeEquipment = nextEquipment;
			GUIMainMenuScreen.instance.UpdateEquipmentData() ;
			SaveDataInterface.Save() ;
		}
	}
}
