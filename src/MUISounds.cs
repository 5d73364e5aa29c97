/*
 * Plays interface sounds through SoundManager as one-shots at the main camera's position, with
 * bypassFx set. The instance property finds or adds this component on the MUISystem object, whose
 * UpdateData fills in the two clips.
 */
using UnityEngine;


public class MUISounds : MonoBehaviour
{
	private static MUISounds _instance = null;
	
	//run time playing sound.
	[HideInInspector]
	public AudioClip uiMouseOver	= null;
	[HideInInspector]
	public AudioClip uiSelect	= null;

	internal float uiMinDistance = 499.0f;
	internal float uiMaxDistance = 500.0f;

	// ui sound and voice are played as FLat sound.
    public static MUISounds instance
    {
        get 
        {
            if (_instance == null) 
            {	
                // Reading MUISystem.instance may itself create the MUISystem object.
                _instance = MUISystem.instance.GetComponent<MUISounds>();
				if(_instance == null)
				{
                	_instance = MUISystem.instance.gameObject.AddComponent<MUISounds>();
				}
            }
            return _instance;
        }
    }
	
	// use PlayUISound for playing ui sound.
	public void PlayUISound(AudioClip clip)
	{	
		// A null or destroyed clip plays nothing.
		if (clip)
		{	
			// PlayOneShot takes no arguments, so the shared data fields are all set before it is
			// called.
			SoundManager.data.clip = clip;
			SoundManager.data.pos = Camera.main.transform.position;
			SoundManager.data.minDistance = uiMinDistance;
			SoundManager.data.maxDistance = uiMaxDistance;
			SoundManager.data.bypassFx = true;
			
			SoundManager.PlayOneShot();
		}
	}
	
	public void PlayUISoundEvent(string eventName)
	{
	}
}
