/*
 * Shows the first splash image, fades it out, then loads scene index 1. Update waits three frames,
 * fades firstSplash over FADE_TIME seconds, hides it and sets loadLevel, and on a later frame
 * loads the level once; loadedLevel then stops all further work.
 */
using UnityEngine;

public class Preloader : MonoBehaviour
{
	private const float FADE_TIME = 0.01f;
	
	public MUIImage firstSplash;
	public MUIImage secondSplash;
	
	private int framesDelayed = 0;
	private bool isActive = false;
	private bool loadLevel = false;
	private float timer;
	private float alpha = 1.0f;
	private bool loadedLevel = false;
	
	public static Preloader instance
	{
		get { return Singleton<Preloader>.instance; }
	}
	
	// Use this for initialization
	void Start () 
	{
		DontDestroyOnLoad(this);
		isActive = true;
		timer = FADE_TIME;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (loadedLevel)
			return;
		
		// Delay logic for the first frames after a scene reload.
		if (framesDelayed < 3)
		{
			framesDelayed++;
			return;
		}
		
		if (loadLevel)
		{
			// The load happens a frame after the fade ends, because loadLevel is only checked on
			// the following Update.
			Application.LoadLevel(1);
			loadedLevel = true;
		}
		else if (isActive && timer > 0)
		{
			timer -= Time.deltaTime;
			alpha = (timer/FADE_TIME);
			firstSplash.SetAlpha(alpha);

			if (timer <= 0)
			{
				Util.SetActive(firstSplash.gameObject, false);
				alpha = 0;
				loadLevel = true;
			}
		}
	}
}
