/*
 * Plays snowboard sound effects as one-shots through SoundManager, picking clips from the
 * TerrainSounds that TerrainSoundManager returns for the board's current terrain. Each public
 * sound event first calls GetMySounds to find the parent Skater, its board and its
 * BoardSoundMachine, and returns early if no Skater is found. Update runs a cooldown that
 * re-enables bail sounds, lowers the pitch of an active power slide, ramps the board pitch after a
 * grind exit and drops the turn sweetener reference once that object is inactive. Most events
 * scale pitch and volume by board speed in bands, with random variation.
 */
using System;
using UnityEngine;
[AddComponentMenu("Audio/Board Animation Events")]
[RequireComponent(typeof(AudioSource))]

public class BoardAnimationSoundEvents : MonoBehaviour
{
	
	/// <summary>
	/// Set by whichever sound event ran last. The grind-exit branch of Update takes its roll clip
	/// from this set.
	/// </summary>
	TerrainSounds boardSounds;
	BoardSoundMachine boardSoundMachine;
	SkateBoard snowBoard;
	Skater skater;
	TerrainType terrain_type;
	internal float landPitch2;
	public float vol = 1f;
	public float minSnowboardRolloff = 5f;
	public float maxSnowboardRolloff = 40f;
	protected float pitch = 1f;
	protected float landingPitch = 1f;
	/// <summary>
	/// Pitch that the grind-exit ramp starts from and never falls below.
	/// </summary>
	float curPitch = 1f;
	float curPct;
	/// <summary>
	/// Seconds spent so far in the grind-exit ramp.
	/// </summary>
	float curTime;
	/// <summary>
	/// Skater speed recorded when the current power slide sound started. Update compares the live
	/// speed against it.
	/// </summary>
	float curSpeed;
	public float timeBetweenBails = 0.4f;
	/// <summary>
	/// Seconds since the last bail or bounce sound. Compared with timeBetweenBails to lift the
	/// cooldown.
	/// </summary>
	float timer;
	bool canPlayBail = true;
	/// <summary>
	/// While true, Update ramps the board pitch. After 0.05 s it swaps the board clip to the
	/// terrain's roll sound.
	/// </summary>
	internal bool exitingGrind = false;
	/// <summary>
	/// Sound object returned by PlayOneShot for the current power slide, kept so Update can bend
	/// its pitch and StopPowerSlide can stop it.
	/// </summary>
	internal GameObject powerSlideBunny = null;
	/// <summary>
	/// Unity audio priority runs from 0 (most important) to 256 (least), so higherPriority outranks
	/// highPriority, which outranks the default 128.
	/// </summary>
	int higherPriority = 30;
	int highPriority = 50;
	int defaultPriority = 128;
	int lowPriority = 160;
	
	public AudioClip landingSweetener;
	Transform landingSweetenerObj;
	AudioClipArray landingSweetenerSound;

	AudioClip powerSlideClip;
	AudioClip bailSlideClip;
	GameObject bailSlideBunny = null;
	GameObject turnSweetenerBunny;

    /// <summary>
    /// Resolves the skater components early. The AudioClipArray is read only if the landing
    /// sweetener asset was found.
    /// </summary>
    private void Awake()
    {
        GetMySounds();
		
		
		if(AssetManager.instance != null)
		{
			landingSweetenerObj = AssetManager.instance.GetAsset<Transform>("brd_landing_sweetener");	
		}
		
		if(landingSweetenerObj != null)
		{
			landingSweetenerSound = (AudioClipArray)landingSweetenerObj.GetComponent(typeof(AudioClipArray));
		}
    }
	// Use this for initialization
	public void Start ()
	{
        
        GetMySounds();
        if (audio != null)
        {
            vol = audio.volume;
        }
	}
	/// <summary>
	/// The skater is looked up from the parent only while it is still null. The board is re-read on
	/// every call. Returns false when no Skater is available, and each sound event then does
	/// nothing.
	/// </summary>
	public bool GetMySounds()
	{
        if ((transform.parent != null) && (skater == null))
		{
            
            skater = transform.parent.GetComponent<Skater>();
		}

        if (skater == null)
		{
            return false;
		}

        snowBoard = skater.board;

        if (boardSoundMachine == null)
        {
            boardSoundMachine = skater.GetComponent<BoardSoundMachine>();
        }

        return true;
	}
	
	// Update is called once per frame
	public void Update ()
	{
		// With timeBetweenBails at 0.4, a bail sound can play again 0.4 s after the last bail or
		// bounce reset the timer.
		timer += Time.deltaTime;
		if ( timer >= timeBetweenBails )
		{
			canPlayBail = true;	
		}
		if(snowBoard == null)
		{
			if (skater == null) return;
			snowBoard = skater.board;
		}
		if (boardSoundMachine == null) return;
        
        // The pitch drops 0.003 per frame, not scaled by time. At 60 frames a second that is about
        // 0.18 per second, for as long as the skater is faster than when the slide began.
        if (boardSoundMachine.isSliding && powerSlideBunny != null && curSpeed < skater.speed)
        {
            powerSlideBunny.audio.pitch = powerSlideBunny.audio.pitch - 0.003f;
        }
		
		if (exitingGrind)
		{
			// Mathf.Lerp clamps its factor to 0..1, so the ramp finishes after 0.01 s. For
			// example, at 0.005 s the factor is 0.5, which gives curPitch + 0.005 at low speed
			// before scaling by terrainPitch and clamping between curPitch and 1.2.
			curPct = curTime / 0.01f;
			
			if (snowBoard.boardVel.magnitude <= 3f)
			{
				snowBoard.audio.pitch = Mathf.Clamp(snowBoard.terrainPitch * 
				                                    Mathf.Lerp((curPitch), (curPitch + 0.01f), curPct), curPitch, 1.2f);
			}
			else
			{
				snowBoard.audio.pitch = Mathf.Clamp(snowBoard.terrainPitch * 
				                                    Mathf.Lerp((curPitch), (curPitch + 0.02f), curPct), curPitch, 1.2f);	
			}
			curTime += Time.deltaTime;
			// Waits for both 0.05 s and the sound machine leaving GrindExit. It swaps the clip
			// without starting playback.
			if (curTime >= 0.05f && boardSoundMachine.soundState != BoardSoundMachine.SoundState.GrindExit)
			{
				snowBoard.audio.Stop();
				snowBoard.audio.clip = boardSounds.roll;
				exitingGrind = false;
				
			}
		}

        if (turnSweetenerBunny != null)
        {
            // Uses the GameObject active flag to notice that the pooled sweetener object has been
            // released.
            if (!turnSweetenerBunny.active)
            {
                turnSweetenerBunny = null;
            }
        }
	}
	
	public void LandingSweetener()
	{
        if (!GetMySounds()) return;
		
		if (landingSweetenerSound != null)
		{
			if(landingSweetenerSound.soundCue != null)
			{
				if (landingSweetenerSound.soundCue.Length > 0)
				{
					// The volume scales 0.08 per unit of board speed. Speed 10 gives 0.8, anything
					// below 7.5 clamps to 0.6, and 12.5 or more gives 1. Only the first clip of
					// the cue is used.
					float p = UnityEngine.Random.Range(0.7f, 1.15f);
					float v = Mathf.Clamp(snowBoard.boardVel.magnitude * 0.08f, 0.6f, 1f);
					AudioClip currentClip = landingSweetenerSound.soundCue[0];
					
					SoundManager.data.clip = currentClip;
					SoundManager.data.pos = snowBoard.myTransform.position;
					SoundManager.data.volume = v;
					SoundManager.data.pitch = p;
					SoundManager.data.master = snowBoard.transform;
					SoundManager.data.priority = defaultPriority;
					SoundManager.data.minDistance = minSnowboardRolloff;
					SoundManager.data.maxDistance = maxSnowboardRolloff;
					
					SoundManager.PlayOneShot();
				}
			}
		}
	}
	
	
	public void DeckLanding ()
	{
        if (!GetMySounds()) return;

		// Uses the wheel terrain. The speed bands trade pitch against volume; for example, speed 7
		// falls in the at-most-10 band, giving pitch terrainPitch × 1–1.2 and volume 0.7–0.8.
		boardSounds = TerrainSoundManager.instance.GetTerrainSounds(snowBoard.wheelTerrain);
		
		if (boardSounds != null)
		{
            if(boardSounds.deckLand != null)
            {
                if (boardSounds.deckLand.Length > 0)
                {
                    if (snowBoard.boardVel.magnitude <= 2.5f)
                    {
                        landingPitch = (snowBoard.terrainPitch) * UnityEngine.Random.Range(1.25f, 1.50f);
                        vol = UnityEngine.Random.Range(0.25f, 0.3f);
                    }
                    else if (snowBoard.boardVel.magnitude <= 5f)
                    {
                        landingPitch = (snowBoard.terrainPitch) * UnityEngine.Random.Range(1.20f, 1.40f);
                        vol = UnityEngine.Random.Range(0.55f, 0.7f);
                    }
                    else if (snowBoard.boardVel.magnitude <= 10f)
                    {
                        landingPitch = (snowBoard.terrainPitch) * UnityEngine.Random.Range(1f, 1.2f);
                        vol = UnityEngine.Random.Range(0.7f, 0.8f);
                    }
                    else if (snowBoard.boardVel.magnitude < 20f)
                    {
                        landingPitch = (snowBoard.terrainPitch) * UnityEngine.Random.Range(0.8f, 1.0f);
                        vol = UnityEngine.Random.Range(0.85f, 1f);
                    }
                    else if (snowBoard.boardVel.magnitude >= 20f)
                    {
                        landingPitch = (snowBoard.terrainPitch) * UnityEngine.Random.Range(0.6f, 0.8f);
                        vol = 1f;
                    }
                    // The integer form of Random.Range excludes its maximum, so the index always
                    // falls inside the array.
                    SoundManager.data.clip = boardSounds.deckLand[UnityEngine.Random.Range(0, boardSounds.deckLand.Length)];
                    SoundManager.data.pos = snowBoard.myTransform.position;
                    SoundManager.data.volume = vol;
                    SoundManager.data.pitch = landingPitch;
                    SoundManager.data.master = snowBoard.transform;
                    SoundManager.data.minDistance = minSnowboardRolloff;
                    SoundManager.data.maxDistance = maxSnowboardRolloff;
                    SoundManager.PlayOneShot();
				
                }
            }
		}
	}
	
	public void PowerSlide ()
	{
        if (!GetMySounds()) return;
		boardSounds = TerrainSoundManager.instance.GetTerrainSounds(snowBoard.wheelTerrain);
		
		if (boardSounds != null)
        {
            if (boardSounds.powerSlide != null)
            {
                if (boardSounds.powerSlide.Length > 0)
                {
                    powerSlideClip = boardSounds.powerSlide[UnityEngine.Random.Range(0, boardSounds.powerSlide.Length)];
                    // For example, speed 9 gives volume 0.6. Below 7.5 the volume clamps to 0.5,
                    // and above 14.25 it clamps to 0.95.
                    float v = Mathf.Clamp(skater.speed / 15f, 0.5f, 0.95f);
                    float p = UnityEngine.Random.Range(0.8f, 1.2f);
                    SoundManager.data.clip = powerSlideClip;
                    SoundManager.data.pos = snowBoard.myTransform.position;
                    SoundManager.data.volume = v;
                    SoundManager.data.pitch = p;
                    SoundManager.data.master = snowBoard.transform;
                    SoundManager.data.priority = highPriority;
                    SoundManager.data.minDistance = minSnowboardRolloff;
                    SoundManager.data.maxDistance = maxSnowboardRolloff;
                    powerSlideBunny = SoundManager.PlayOneShot();
                    curSpeed = skater.speed;
                }
            }
        }
	}
	
	public void PowerSlideLong ()
	{
        if (!GetMySounds()) return;
		boardSounds = TerrainSoundManager.instance.GetTerrainSounds(snowBoard.wheelTerrain);
		
		
		if (boardSounds != null)
		{
			if (boardSounds.powerSlideLong != null)
			{
                if (boardSounds.powerSlideLong.Length > 0)
                {
                    powerSlideClip = boardSounds.powerSlideLong[UnityEngine.Random.Range(0, boardSounds.powerSlideLong.Length)];
                    SoundManager.data.clip = powerSlideClip;
                    SoundManager.data.pos = snowBoard.myTransform.position;
                    SoundManager.data.volume = UnityEngine.Random.Range(0.8f, 0.95f);
                    SoundManager.data.pitch = UnityEngine.Random.Range(0.8f, 1.2f);
                    SoundManager.data.master = snowBoard.transform;
                    SoundManager.data.priority = highPriority;
                    SoundManager.data.minDistance = minSnowboardRolloff;
                    SoundManager.data.maxDistance = maxSnowboardRolloff;
                    powerSlideBunny = SoundManager.PlayOneShot();
                    curSpeed = skater.speed;
                }
			}
			else if (boardSounds.powerSlideLong == null)
			{
                if (boardSounds.powerSlide != null)
                {
                    if (boardSounds.powerSlide.Length > 0)
                    {
                        powerSlideClip = boardSounds.powerSlide[UnityEngine.Random.Range(0, boardSounds.powerSlide.Length)];
                        SoundManager.data.clip = powerSlideClip;
                        SoundManager.data.pos = snowBoard.myTransform.position;
                        SoundManager.data.volume = UnityEngine.Random.Range(0.8f, 0.95f);
                        SoundManager.data.pitch = UnityEngine.Random.Range(0.8f, 1.2f);
                        SoundManager.data.master = snowBoard.transform;
                        SoundManager.data.priority = highPriority;
                        SoundManager.data.minDistance = minSnowboardRolloff;
                        SoundManager.data.maxDistance = maxSnowboardRolloff;
                        powerSlideBunny = SoundManager.PlayOneShot();
                        curSpeed = skater.speed;
                    }
                }
			}
		}
	}
	public void StopPowerSlide ()
	{
        if (powerSlideBunny != null)
        {
          // Stops only while the sound machine still reports sliding. The object is then handed
          // back through KillBunny with the clip it was playing.
          if (powerSlideBunny.audio.isPlaying && boardSoundMachine.isSliding)
          {
            powerSlideBunny.audio.Stop();
			SoundManager.KillBunny(powerSlideBunny, powerSlideClip);
          }
        }
	}
	
	public void TurnSweetener()
	{
        if (!GetMySounds()) return;

		boardSounds = TerrainSoundManager.instance.GetTerrainSounds(snowBoard.wheelTerrain);
		
		if(boardSounds != null)
		{
            if (boardSounds.turnSweetener != null)
            {
                if (boardSounds.turnSweetener.Length > 0)
                {
                    // Skips the event while the previous sweetener is still playing, so turn
                    // sweeteners never overlap.
                    if (turnSweetenerBunny == null || !turnSweetenerBunny.active)
                    {
                        float v = 1f;
                        float p = 1f;
                        if (snowBoard.boardVel.magnitude <= 5f)
                        {
                            p = (snowBoard.terrainPitch) * UnityEngine.Random.Range(1.2f, 1.30f);
                            v = UnityEngine.Random.Range(0.3f, 0.4f);
                        }
                        else if (snowBoard.boardVel.magnitude <= 10f)
                        {
                            p = (snowBoard.terrainPitch) * UnityEngine.Random.Range(1.05f, 1.20f);
                            v = UnityEngine.Random.Range(0.4f, 0.5f);
                        }
                        else if (snowBoard.boardVel.magnitude < 20f)
                        {
                            p = (snowBoard.terrainPitch) * UnityEngine.Random.Range(0.9f, 1.1f);
                            v = UnityEngine.Random.Range(0.55f, 0.6f);
                        }
                        else if (snowBoard.boardVel.magnitude >= 20f)
                        {
                            p = (snowBoard.terrainPitch) * UnityEngine.Random.Range(0.75f, 0.9f);
                            v = 0.7f;
                        }
                        AudioClip currentClip = boardSounds.turnSweetener[UnityEngine.Random.Range(0, boardSounds.turnSweetener.Length)];
                        SoundManager.data.clip = currentClip;
                        SoundManager.data.pos = snowBoard.myTransform.position;
                        SoundManager.data.volume = v;
                        SoundManager.data.pitch = p;
                        SoundManager.data.master = snowBoard.transform;
                        SoundManager.data.minDistance = minSnowboardRolloff;
                        SoundManager.data.maxDistance = maxSnowboardRolloff;

                        turnSweetenerBunny = SoundManager.PlayOneShot();
                    }
                }
            }
		}
	}
	
	
	public void BoardBailDeck (float force)
	{
        if (!GetMySounds()) return;

		// Bail uses the board terrain, while the bounce events use the body terrain.
		boardSounds = TerrainSoundManager.instance.GetTerrainSounds(snowBoard.boardTerrain);
		if(boardSounds != null && boardSounds.boardBailDeck != null)
		{
			if (boardSounds.boardBailDeck.Length > 0 && canPlayBail)
			{
				// For example, terrainPitch 1 and force 0.5 give 1/0.5 − 0.8 = 1.2. Force 2 gives
				// −0.3, which clamps up to 0.4. A force of 0 divides to infinity and clamps to
				// 1.4.
				pitch = (1f / (snowBoard.terrainPitch * force)) - 0.8f;
				pitch = Mathf.Clamp(pitch, 0.4f, 1.4f);
				// Force 0.5 gives volume 0.6. Any force of 0.9 or more reaches full volume.
				vol = 0.1f + force;
				vol = Mathf.Clamp(vol, 0.3f, 1f);
				// Starts the cooldown, so further bail sounds are skipped until timer reaches
				// timeBetweenBails.
				canPlayBail = false;
				timer = 0f;

				SoundManager.data.clip = boardSounds.boardBailDeck[UnityEngine.Random.Range(0, boardSounds.boardBailDeck.Length)];
				SoundManager.data.pos = snowBoard.myTransform.position;
				SoundManager.data.volume = vol;
				SoundManager.data.pitch = pitch;
				SoundManager.data.master = snowBoard.myTransform;
				SoundManager.data.priority = higherPriority;
				SoundManager.data.minDistance = minSnowboardRolloff;
				// Hearing range is 5 units wider than other board sounds.
				SoundManager.data.maxDistance = maxSnowboardRolloff + 5f;

				SoundManager.PlayOneShot();
			}
		}
	}
	
	public void BoardBounce (float force)
	{
        if (!GetMySounds()) return;
		boardSounds = TerrainSoundManager.instance.GetTerrainSounds(snowBoard.bodyTerrain);
		if(boardSounds != null && boardSounds.boardBounce != null)
		{
			if (boardSounds.boardBounce.Length > 0)
			{
				pitch = (1f / (snowBoard.terrainPitch * force)) - 0.8f;
				pitch = Mathf.Clamp(pitch, 0.4f, 1.4f);
				vol = 0.1f + force;
				vol = Mathf.Clamp(vol, 0.3f, 1f);
				// A bounce also restarts the bail cooldown, so it silences bail sounds for
				// timeBetweenBails.
				canPlayBail = false;
				timer = 0f;

				SoundManager.data.clip = boardSounds.boardBounce[UnityEngine.Random.Range(0, boardSounds.boardBounce.Length)];
				SoundManager.data.pos = snowBoard.myTransform.position;
				SoundManager.data.volume = vol;
				SoundManager.data.pitch = pitch;
				SoundManager.data.master = snowBoard.myTransform;
				SoundManager.data.minDistance = minSnowboardRolloff;
				SoundManager.data.maxDistance = maxSnowboardRolloff;

				SoundManager.PlayOneShot();
			}
		}
	}
	
	/// <summary>
	/// Uses fixed random pitch and volume ranges instead of a force. It sets no position, only the
	/// master transform.
	/// </summary>
	public void BoardBounceConstant ()
	{
        if (!GetMySounds()) return;

		boardSounds = TerrainSoundManager.instance.GetTerrainSounds(snowBoard.bodyTerrain);
		if(boardSounds != null && boardSounds.boardBounce != null)
		{
			if (boardSounds.boardBounce.Length > 0)
			{
				pitch = UnityEngine.Random.Range(0.75f, 1.2f);
				vol = UnityEngine.Random.Range(0.6f, 0.8f);
				canPlayBail = false;
				timer = 0f;
				
				SoundManager.data.clip = boardSounds.boardBounce[UnityEngine.Random.Range(0, boardSounds.boardBounce.Length)];
				SoundManager.data.volume = vol;
				SoundManager.data.pitch = pitch;
				SoundManager.data.master = snowBoard.myTransform;
				
				SoundManager.data.minDistance = minSnowboardRolloff;
				SoundManager.data.maxDistance = maxSnowboardRolloff;
				
				SoundManager.PlayOneShot();
			}
		}
	}
}
