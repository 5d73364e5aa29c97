using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class GUIManager : MonoBehaviour {
	public List<Transform> permanentScreens = new List<Transform>();
	private List<Transform> loadedScreens = new List<Transform>();
	/// <summary>
	/// Set to false while screens are being force-activated, so GUIScreenBase skips OnScreenEnabled
	/// during that pass.
	/// </summary>
	internal static bool areScreensInitialized = false;
	
	public static GUIManager instance
	{
		get { return Singleton<GUIManager>.instance; }
	}

	private void Start()
	{
		// Keeps this object, along with the permanent screen copies parented to it, alive across
		// non-additive scene loads.
		DontDestroyOnLoad(this);
		for(int i=0; i<permanentScreens.Count; ++i)
		{
			Transform screen = Pool.Instantiate(permanentScreens[i], permanentScreens[i].position, permanentScreens[i].rotation);
			screen.parent = transform;
			Util.SetActive(screen.gameObject, false) ;
		}
	}
	
	/// <summary>
	/// Destroys only screens handed in through SetupScreens. The permanent screens created in Start
	/// are kept.
	/// </summary>
	public void ClearScreens()
	{
		for(int i=0; i<loadedScreens.Count; ++i)
		{
			Destroy(loadedScreens[i].gameObject) ;
		}
		loadedScreens.Clear() ;
	}
	
	public void LoadShellUI()
	{
		// -1 means there is no loading dialog to update.
		LoadShellUI(-1) ;
	}
	
	public void LoadShellUI( int dialogId )
	{
		// The shell UI replaces the current scene. The in-game UI below is loaded additively on
		// top of it.
		LoadUIScene("UI_Shell", false, dialogId) ;
	}
	
	public void LoadInGameUI()
	{
		LoadInGameUI(-1) ;
	}
	
	public void LoadInGameUI( int dialogId )
	{
		LoadUIScene("UI_InGame", true, dialogId) ;
	}
	
	private void LoadUIScene( string scene, bool additiveLoad, int dialogId )
	{
		GUIManager.areScreensInitialized = false;
		
		LoadScene( scene, additiveLoad, dialogId ) ;
	}

	
	private void LoadScene( string scene, bool additiveLoad, int dialogId )
	{
		ClearScreens() ;
		
		if ( additiveLoad )
		{
			SimpleBundleManager.instance.LoadLevelAdditiveAsync( scene ) ;
		}
		else
		{
			SimpleBundleManager.instance.LoadLevelAsync( scene ) ;
		}
	}
	
	private IEnumerator LoadLevel_Coroutine( string scene, bool additiveLoad, int dialogId )
	{
		AsyncOperation loadAsync = null ;
		
		if ( additiveLoad )
		{
			loadAsync = Application.LoadLevelAdditiveAsync( scene ) ;
		}
		else
		{
			loadAsync = Application.LoadLevelAsync( scene ) ;
		}
		
		// The bar continues from where the dialog already is. With initialProgress 0.4 and load
		// progress 0.5, it shows 0.4 + 0.5 * 0.6 = 0.7.
		float initialProgress = DialogManager.instance.GetLoadingBarProgress( dialogId ) ;
		float deltaProgress = 1.0f - initialProgress ;
		
		while ( !loadAsync.isDone )
		{
			if ( dialogId != -1 )
			{
				DialogManager.instance.UpdateLoadingBar( dialogId, initialProgress + (loadAsync.progress * deltaProgress) ) ;
			}
			yield return 0;
		}
		
		DialogManager.instance.UpdateLoadingBar( dialogId, 1.0f ) ;
	}
	
	public void SetupScreens( List<Transform> screens )
	{
		//make sure the flag gets set false so that Screens don't animate in
		GUIManager.areScreensInitialized = false;
		StartCoroutine(InitializeScreens(screens));
	}
	
	private IEnumerator InitializeScreens( List<Transform> screens)
	{
		// While the screens are briefly active, they sit 10000 units along z from their usual
		// place.
		Vector3 positionOffset = new Vector3( 0.0f, 0.0f, 10000.0f ) ;
		
		// Recorded before the wait, so a ClearScreens call during setup also destroys these
		// screens.
		loadedScreens.AddRange(screens) ;
		
		for(int i = 0; i < screens.Count; ++i)
		{
			if ( screens[i] == null )
			{
				continue ;
			}
			
			screens[i].position += positionOffset ;
			//turn the screen on temporarly to force the buttons on the screen to initialize
			Util.SetActive(screens[i].gameObject, true);
			//set the new screens parent to be this game object
			screens[i].parent = transform;
		}
		
		//try waiting a little longer with the delay of willrenderobjects
		yield return new WaitForSeconds(0.1f);
		
		//after the screens are forced to initialize, re-deactivate them
		for(int i = 0; i < screens.Count; ++i)
		{
			if ( screens[i] == null )
			{
				continue ;
			}
			
			Util.SetActive(screens[i].gameObject, false);
			// Reparenting above keeps the world position, so subtracting the same offset returns
			// each screen to where it started.
			screens[i].position -= positionOffset ;
		}
		
		//wait the instantiation to fully process
		yield return 0;
		// Waits two frames before setting the flag.
		yield return 0;
		
		//reset areScreensInitialized flag because we want the next screen to initialize fully
		GUIManager.areScreensInitialized = true;
	}
}
