/*
 * Extends the debug menu with currency readouts and buttons. The buttons grant currency, start a
 * two-player game, print memory, add 50,000 score or end the current run, each by calling into the
 * game's manager singletons.
 */
using UnityEngine;

public class CustomizableDebugMenu : DebugMenu
{
	public override void InitList()
	{
		base.InitList();
		
		// The amount is concatenated when the list is built, so this text does not follow later
		// currency changes.
		AddInfoEntry("In Game $$$\n" + InventoryManager.instance.baseCurrency );
		AddInfoEntry("Premium $$$\n" + InventoryManager.instance.premiumCurrency );
		AddButtonEntry("Add Currency", new MUICallback( GiveCurrencyCallback ) );
        AddButtonEntry("Start Two Player Game", new MUICallback(StartTwoPlayerGame));
		AddButtonEntry("Print Memory", new MUICallback( PrintMemory ) );
		AddButtonEntry("Add Score (50k)", new MUICallback( AddScore ) );
		AddButtonEntry("End Run", new MUICallback( EndRun ) );
	}

	private void GiveCurrencyCallback( MUIElement element )
	{
		if ( InventoryManager.instance != null )
		{
			InventoryManager.instance.baseCurrency += 1000000;
		}
	}

    private void StartTwoPlayerGame(MUIElement element)
    {
        // The flag is set before StartGame is called, and the menu is disabled afterwards.
        GameManager.isTwoPlayerMode = true;
        GameManager.instance.StartGame();
        Disable();
    }

	private void PrintMemory( MUIElement element )
	{
		MemoryFuncs.MemoryCheckCurrentPlaform();
	}
	
	private void EndRun( MUIElement element )
	{
		if ( GameManager.instance != null )
		{
			GameManager.instance.RunComplete();
			// The list is toggled only when a run was actually ended.
			ToggleList();
		}
	}
	
	private void AddScore( MUIElement element )
	{
		if ( GameManager.instance != null )
		{
			// The score is added with no trick limitation applied.
			GameManager.instance.AddScore( 50000f, GoalTrickLimitation.NoLimitation );
		}
	}
}
