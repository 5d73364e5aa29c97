/// <summary>
/// Game flow states. Invalid is -1, so Splash is 0 and each later state is one more than the
/// previous, in declared order.
/// </summary>
public enum GameState
{
	Invalid = -1,
	Splash,
	
	// boot up
	Startup,
	ToMenu,
	
	// menu state loop
	Menu,
	/// <summary>
	/// Menu-to-game states follow in this order while a scene loads.
	/// </summary>
	MenuToLoading,		// starting the menu to loading process
	MenuUnLoading,		// unloading the menu
	MenuLoadingScene, 	// loading the next scene
	Loading,			// waiting for async loader to finish.
	
	// gameplay loop
	InitializeGameplay, // setting up game
	GameplayToLoading,	//[Gameplay]GoTo[Loading]:	// starting game to loading process
	GameplayUnLoading,	//[Gameplay]--[Unloading]:	// unloading gameplay stuff ie. skater and stuff
	GameplayIntroCamera,//[Gameplay]--[Intro_Camera]:// intro camera stuff
	GameplayWarmup,		//[Gameplay]--[Warmup]:		// countdown before game starts
	Gameplay,			//[Gameplay]--[Gameplay]:	// normal game play state loop
	Paused,				//[Gameplay]--[Paused]:		// doof, you died.  Fire "StopGameplay" to end this state.
	Restart,			//[Gameplay]--[Restart]:		// resetting all managers
	Resuming,			//[Gameplay]<----[Resuming]:	// oh no you didn't!
	ResultsScreen,		//[Gameplay]--[End_Game]:		// screen display of players scores and misc stuff
	
	// cleanup stuuff
	ExitGameplay,
	
	// run time test loop
	Playback,
	PausedPlayback
}
