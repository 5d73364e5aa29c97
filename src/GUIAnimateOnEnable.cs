/*
 * Plays a clip from time zero each time the object is enabled and stops it when disabled. Once the
 * clip stops playing, the object deactivates itself. Init also runs from OnEnable because Unity
 * calls OnEnable before Start.
 */
using UnityEngine;

public class GUIAnimateOnEnable : MonoBehaviour {
	public AnimationClip clip ;
	
	private Animation anim ;
	
	private bool isInitialized ;
	
	void Start () {
		Init() ;
	}
	
	void Init()
	{
		if ( isInitialized )
		{
			return ;
		}
		
		anim = animation ;
		
		isInitialized = true ;
	}
	
	void OnEnable()
	{
		Init() ;
		
		if ( anim != null )
		{
			anim.Stop( clip.name );
			anim[clip.name].time = 0.0f ;
			anim.Play( clip.name ) ;
		}
	}
	
	void OnDisable()
	{
		if ( anim != null )
		{
			anim.Stop( clip.name ) ;
		}
	}
	
	void Update()
	{
		if ( !anim.IsPlaying( clip.name ) )
		{
			Util.SetActive( gameObject, false ) ;
		}
	}
}
