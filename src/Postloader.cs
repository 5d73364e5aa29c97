using UnityEngine;

/// <summary>
/// Fades out the preloader's second splash after Deactivate, then disables itself.
/// </summary>
public class Postloader : MonoBehaviour
{	
	internal float alpha = 1.0f;
	public float fadeOutTime = 0.5f;
	
	private bool isActive = false;
	private float timer;
	private int framesDelayed = 0;
	
	public static Postloader instance
	{
		get { return Singleton<Postloader>.instance; }
	}
	
	// Use this for initialization
	void Start () 
	{		
		DontDestroyOnLoad(this);
	}

	public void Deactivate()
	{
		timer = fadeOutTime;
		isActive = true;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (!isActive)
			return;
		
		// Delay logic for the first frames after a scene reload.
		if (framesDelayed < 3)
		{
			framesDelayed++;
			return;
		}
		
		timer -= Time.deltaTime;
		alpha = (timer/fadeOutTime);
		if (Preloader.instance != null)
		{
			Preloader.instance.secondSplash.SetAlpha(alpha);
		}
		// Alpha reaches zero once fadeOutTime seconds have passed after the three-frame delay.
		if (alpha <= 0)
		{
			if (Preloader.instance != null)
			{
				Destroy(Preloader.instance);
			}
			gameObject.active = false;
			isActive = false;
		}
	}
}
