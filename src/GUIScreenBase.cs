/*
 * Base class for GUI screens. On enable it shows or hides low-end-only and high-end-only children
 * according to the device class. It forwards enable and disable to OnScreenEnabled only once
 * GUIManager has marked the screens initialized, so the brief activation during screen setup does
 * not run screen logic.
 */
using UnityEngine;

public class GUIScreenBase : MonoBehaviour {
	
	public GameObject[] lowEndOnlyElements ;
	public GameObject[] highEndOnlyElements ;
	
	//virtuals
	public virtual void OnScreenEnabled( bool on )
	{		
	}
	
	public virtual void SetEnabled( bool on )
	{
		Util.SetActive( this.gameObject, on, false );
	}
	
	public virtual void OnEnable()
	{
		if ( SystemIdentifier.instance != null )
		{
			// Without a SystemIdentifier, both element groups keep their current state.
			EnableQualityElements( !SystemIdentifier.instance.IsLowEndGraphicsDevice() ) ;
		}
		
		if ( GUIManager.areScreensInitialized )
		{
			OnScreenEnabled( true ) ;
		}
	}
	
	public virtual void OnDisable()
	{
		if ( GUIManager.areScreensInitialized )
		{
			OnScreenEnabled( false ) ;
		}
	}
	
	private void EnableQualityElements( bool isHighEnd )
	{
		if ( lowEndOnlyElements != null )
		{
			for ( int i = 0; i < lowEndOnlyElements.Length; ++i )
			{
				Util.SetActive( lowEndOnlyElements[i], !isHighEnd ) ;
			}
		}
		
		if ( highEndOnlyElements != null )
		{
			for ( int i = 0; i < highEndOnlyElements.Length; ++i )
			{
				Util.SetActive( highEndOnlyElements[i], isHighEnd ) ;
			}
		}
	}
	
	public virtual void OnBtnBackClicked( MUIElement elem )
	{
	}
}
