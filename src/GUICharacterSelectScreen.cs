/*
 * Lets the player pick a character by paging a list. On enable it rebuilds the entries by looking
 * up each of the list's reference ids in the managed-entry dictionary. It then moves the list to
 * the active character's page and subscribes to page changes, and on disable it unsubscribes.
 * Paging to an unlocked, different character equips its skin, makes it active, refreshes the main
 * menu and saves.
 */
using UnityEngine;
using System.Collections.Generic;
public class GUICharacterSelectScreen : GUIScreenBase {
	public MUIList theList;
	
	private List<CharacterEntry> entries = new List<CharacterEntry>();	

	public static GUICharacterSelectScreen instance
	{
		get { return DisabledSingleton<GUICharacterSelectScreen>.instance; }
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
					CharacterEntry entry = (CharacterEntry)JsonManager.ManagedEntriesDictionary[typeof(CharacterEntry)][refs[i].id] ;
					entries.Add(entry) ;
					
					// If several refs resolve to the active character, the last match decides the
					// page.
					if ( entry == GameManager.activeCharacter )
					{
						theList.SetPage(i) ;
					}
				}
			}
		
			// Subscribing after the loop means any page-change event raised by SetPage during the
			// rebuild does not reach SelectionChanged.
			theList.MUIListPageChanged += SelectionChanged ;
	
			Analytics.Screen( "Character Select" );
			
			if ( GUIPersistentScreen.instance != null )
			{
				GUIPersistentScreen.instance.ChangeScreen(Util.GetLocalizedString((ManagedEntryRef)"GUI_ELEMENT_NAME_01"), this) ;
			}
		}
		else
		{
			theList.MUIListPageChanged -= SelectionChanged ;	
		}
	}

	public override void OnBtnBackClicked( MUIElement elem )
	{
		SetEnabled( false ) ;
		GUIMainMenuScreen.instance.SetEnabled( true ) ;
	}
	
	private void SelectionChanged( int index )
	{
		CharacterEntry nextCharacter = entries[index] ;
		
		// Locked or already-active characters are ignored, so paging onto them changes nothing.
		if ( GameManager.activeCharacter != nextCharacter && !nextCharacter.IsLocked() )
		{
			EquipmentManager.instance.SetSlot( (int)Data.ManagedEnum.Equipment_Equipment_CharacterSkin, (int)nextCharacter.item ) ;
			GameManager.activeCharacter = nextCharacter;
			GUIMainMenuScreen.instance.UpdateCharacterData() ;
			GUIMainMenuScreen.instance.UpdateEquipmentData() ;
			SaveDataInterface.Save() ;
		}
	}
}
