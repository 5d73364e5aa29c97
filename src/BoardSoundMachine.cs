/*
 * Plays the skateboard's sounds each frame based on the skater's locomotion state. Update first
 * turns the skater's current state into a SoundState, firing one-shot board events such as
 * landings, turn sweeteners and power slides along the way. It then crossfades the rolling loop
 * between two audio sources when the terrain changes, and runs the shared fade timers. After that
 * it handles the chosen SoundState: speed-based roll pitch and volume plus wind turbulence while
 * riding, a grind loop, a body-fall sound on bailing, and a delayed vertical wind in the air.
 * Nothing runs until Init has been called after Awake, because Init sets up the board audio
 * sources and the isInitialized flag.
 */
using System;
using ProtoBuf;
using UnityEngine;

/// <summary>
/// Awake reads the Skater through GetComponent, and this attribute makes Unity add one when the
/// component is attached.
/// </summary>
[RequireComponent(typeof(Skater))]
public class BoardSoundMachine : MonoBehaviour
{
    /// <summary>
    /// Update rebuilds the sound state from the skater's locomotion state every frame.
    /// NumSoundStates comes after the last real state, so its value equals the number of states
    /// before it (seven).
    /// </summary>
    public enum SoundState
    {
        None,
        Riding,
        Manual,
        Grinding,
        GrindExit,
        Bailing,
        InAir,
        /// <summary>
        /// Sentinel that counts the states; no case in Update assigns it.
        /// </summary>
        NumSoundStates,
    }

    private Skater skater;
    /// <summary>
    /// The board object whose AudioSource is the first rolling loop ("sound1") and which also
    /// carries the low-pass filter.
    /// </summary>
    private GameObject snowBoard;
    /// <summary>
    /// A scene object found by name in Init; its AudioSource is the second rolling loop ("sound2"),
    /// used so terrain changes can crossfade between two sources.
    /// </summary>
    private GameObject snowBoardChild;
    private AudioLowPassFilter lpf;
    /// <summary>
    /// Every AudioSource on this object and its children. GetComponentsInChildren includes this
    /// object's own source, which plays the speed wind turbulence.
    /// </summary>
    private AudioSource[] audioSources;
    /// <summary>
    /// The child source used for the vertical wind that plays while the skater is in the air.
    /// </summary>
    private AudioSource childAudio;
    private AudioSource boardAudioChild;

    private Transform verticalWindObj;
    private Transform windTurbulenceObj;
    private AudioClipArray verticalWindSound;
    private AudioClipArray windTurbulenceSound;
    private BoardAnimationSoundEvents boardSoundEvents;
    private SkaterAnimationSoundEvents skaterSoundEvents;

    internal SoundState soundState = SoundState.None;
    internal SoundState lastSoundState = SoundState.None;
    internal TerrainType currentTerrain = TerrainType.Default;
    internal TerrainType lastTerrain = TerrainType.Default;
    /// <summary>
    /// Holds the terrain the skater was on before a change, until a crossfade-in finishes and sets
    /// it to the current terrain.
    /// </summary>
    internal TerrainType transitioningTerrain = TerrainType.Default;

    /// <summary>
    /// Cutoff in Hz that counts as "unfiltered"; once lpfCurrent reaches it while riding, the
    /// filter is switched off.
    /// </summary>
    private float lpfFull = 22000;
    private float lpfCurrent = 22000;
    /// <summary>
    /// Amount lpfCurrent rises on each riding frame while the filter is enabled.
    /// </summary>
    private float lpfStepValue = 2000;

    private float windVolume;
    private float windPitch = 1.0f;
    /// <summary>
    /// Turbulence volume that rises 0.02 per frame during the wind fade-in, until it reaches the
    /// speed-based target.
    /// </summary>
    private float fadingInVolume = 0;

    private float landingTimer;

    /// <summary>
    /// Dot product of board forward and velocity direction, computed in rolling states. A value
    /// near 1 means the board points along its travel, and a value near 0 means it is sideways.
    /// </summary>
    private float boardDotVel;
    private float vertWindTimer;
    /// <summary>
    /// Upper bound for the vertical wind volume, recomputed each frame as speed * 0.1 clamped to
    /// 0..1.
    /// </summary>
    private float maxVertWindVolume = 1.0f;

    private float airTimer;
    /// <summary>
    /// Seconds in the air before the vertical wind volume starts ramping up.
    /// </summary>
    private float vertWindDelayTime = 0.5f;
    private bool landing1Played;
    private bool landing2Played;
    private bool windHasFadedIn;
    private bool verticalWind;
    /// <summary>
    /// Set once speed turbulence has been triggered, so TriggerSpeedTurbulence runs only once per
    /// gust until ResetWindSound clears the flag.
    /// </summary>
    private bool speedTurbulence;
    /// <summary>
    /// True while a power slide sound is running; it guards against starting a second slide and
    /// decides whether one needs stopping.
    /// </summary>
    internal bool isSliding;

    private bool isInitialized;

    /// <summary>
    /// Both fade timers are shared by the two rolling sources, so only one fade-in and one fade-out
    /// can be tracked at a time.
    /// </summary>
    private float fadeInTimer;
    private float fadeOutTimer;
    private float fadeTime = 0.1f;
    /// <summary>
    /// Volume that the current crossfade starts from. It is captured when a fade begins, and
    /// otherwise updated from the speed-based roll volume.
    /// </summary>
    private float curVolume;

    /// <summary>
    /// Fade flags for the two rolling sources: sound1 is the board's AudioSource and sound2 is the
    /// roll child's source.
    /// </summary>
    private bool fadeInSound1;
    private bool fadeInSound2;
    private bool fadeOutSound1;
    private bool fadeOutSound2;

    private bool sound1Playing;
    private bool sound2Playing;

    /// <summary>
    /// Caches the skater, its animation sound-event components and the audio sources, then loads
    /// the wind clip arrays from the asset manager. It only logs an error if an asset is absent.
    /// </summary>
    private void Awake()
    {
        skater = GetComponent<Skater>();
        boardSoundEvents = GetComponentInChildren<BoardAnimationSoundEvents>();
        skaterSoundEvents = GetComponentInChildren<SkaterAnimationSoundEvents>();
        audioSources = gameObject.GetComponentsInChildren<AudioSource>();
        // childAudio ends up as the last source found on a different GameObject from this one. The
        // source on this object is left for the turbulence wind.
        for (int i = 0; i < audioSources.Length; i++)
        {
            if (audioSources[i].gameObject != gameObject)
            {
                childAudio = audioSources[i];
            }
        }

        if (AssetManager.instance != null)
        {
            verticalWindObj = AssetManager.instance.GetAsset<Transform>("plr_vertical_wind");
            windTurbulenceObj = AssetManager.instance.GetAsset<Transform>("plr_speed_turbulence");
        }

        if (verticalWindObj != null)
        {
            verticalWindSound = (AudioClipArray)verticalWindObj.GetComponent(typeof(AudioClipArray));
        }
        else { GeneratedPlugin.DebugLogError("No verticalWindObj"); }

        if (windTurbulenceObj != null)
        {
            windTurbulenceSound = (AudioClipArray)windTurbulenceObj.GetComponent(typeof(AudioClipArray));
        }
        else { GeneratedPlugin.DebugLogError("No windTurbulenceObj"); }
    }

    /// <summary>
    /// Binds the board and the roll child, makes sure the board has a low-pass filter that starts
    /// fully open, and loads the default terrain's roll clip into both sources. Both loops start
    /// silent, and isInitialized is set, which lets Update run. Init returns this so callers can
    /// chain it.
    /// </summary>
    public BoardSoundMachine Init()
    {
        if (skater.board == null)
        {
            GeneratedPlugin.DebugLog("no board on skater in sound machine");
            Debug.Break();
        }
        snowBoard = skater.board.gameObject;
        // The second roll source is found by object name, so the scene must contain an object
        // named SkateBoardRollChild that has an AudioSource.
        snowBoardChild = GameObject.Find("SkateBoardRollChild");
        boardAudioChild = snowBoardChild.GetComponent<AudioSource>();

        lpf = snowBoard.GetComponent<AudioLowPassFilter>();
        // Reuses an existing filter if the board already has one, so calling Init again does not
        // stack filters.
        if (lpf == null)
            lpf = snowBoard.AddComponent<AudioLowPassFilter>();
        lpf.cutoffFrequency = lpfFull;
        lpfCurrent = lpfFull;

        // Both terrains start equal, so the first frames do not see a terrain change and begin a
        // crossfade.
        currentTerrain = lastTerrain = TerrainType.Default;

        if (TerrainSoundManager.instance)
        {
            TerrainSounds ts = TerrainSoundManager.instance.GetTerrainSounds(currentTerrain);
            if (ts != null)
            {
                snowBoard.audio.clip = ts.roll;
                boardAudioChild.clip = ts.roll;
            }
        }
        else
        {
            GeneratedPlugin.DebugLog("Please add the TerrainSoundManager prefab (masterobject/soundmanager?) to the hierarchy or puppies will cry.");
        }

        if (snowBoard.audio.clip == null || boardAudioChild.clip == null)
        {
            GeneratedPlugin.DebugLog("Error! roll audio is null...");
        }

        // Both roll sources loop and start at volume 0. Update later sets their volume from speed,
        // or fades them in.
        snowBoard.audio.loop = true;
        boardAudioChild.loop = true;
        snowBoard.audio.volume = 0;
        boardAudioChild.volume = 0;

        isInitialized = true;

        return this;
    }

    /// <summary>
    /// Clears the crossfade state so that neither roll source counts as playing or fading. Bailing
    /// and ollies use it so that a later terrain change starts from a clean state.
    /// </summary>
    private void ResetRollVars()
    {
        fadeInTimer = 0;
        fadeOutTimer = 0;
        // Update sets fadeTime to 1.5 every unpaused frame, so this 0.1 only lasts until the next
        // Update.
        fadeTime = 0.1f;

        fadeInSound1 = false;
        fadeInSound2 = false;
        fadeOutSound1 = false;
        fadeOutSound2 = false;

        sound1Playing = false;
        sound2Playing = false;
    }

    /// <summary>
    /// Runs once per frame after Init. While the game or playback is paused it pauses every source.
    /// Otherwise it maps the locomotion state to a sound state, updates the terrain crossfade and
    /// fades, and then applies the per-state audio.
    /// </summary>
    void Update()
    {
        if (!isInitialized)
        {
            return;
        }
        else if (GameManager.instance.IsPaused() || GameManager.instance.IsPausedPlayback())
        {
            if (this.audio.isPlaying)
            {
                this.audio.Pause();
            }

            // Pausing a roll loop also flags it for fade-out. When play resumes, the fade-out path
            // lowers that source's volume and stops it after fadeTime.
            if (snowBoard.audio.isPlaying)
            {
                fadeOutSound1 = true;
                snowBoard.audio.Pause();
            }

            if (boardAudioChild.isPlaying)
            {
                fadeOutSound2 = true;
                boardAudioChild.Pause();
            }
        }
        else
        {
            // Starts each frame at None. Any locomotion state that no case below handles, or a
            // grind trick type that is not listed, leaves the board silent through the None
            // branch.
            soundState = SoundState.None;

            // Remember the terrain we were on before we switched
            if (lastTerrain != currentTerrain)
            {
                transitioningTerrain = lastTerrain;
            }

            switch (skater.lState)
            {
                case Skater.Loco.Braking: 
                    {
                        // Leaving a power carve into braking stops the slide sound, and braking
                        // itself counts as riding.
                        if (skater.lastState == Skater.Loco.PowerCarvingLeft || skater.lastState == Skater.Loco.PowerCarvingRight
                            && skater.speed >= 14.0f)
                        {
                            boardSoundEvents.StopPowerSlide();
                        }

                        soundState = SoundState.Riding;
                        break;
                    }
                case Skater.Loco.StartRun:
                    {
                        // StartRun becomes Riding only from its second consecutive frame, which
                        // leaves the first frame of a run silent.
                        if (skater.lastFrameLstate == Skater.Loco.StartRun)
                        {
                            soundState = SoundState.Riding;
                        }
                        else
                        {
                            soundState = SoundState.None;
                        }
                        break;
                    }
                case Skater.Loco.TurningLeft:
                case Skater.Loco.CarvingLeft:
                    {
                        // Marks the second landing sound as played when a turn follows a good
                        // landing, so it is not counted again until ResetLandingVars.
                        if (skater.lastState == Skater.Loco.LandingGood && !landing2Played)
                        {
                            landing2Played = true;
                        }

                        soundState = SoundState.Riding;

                        // A turn sweetener plays only on the first frame of a left turn or carve
                        // and only at speed 4 or more. Switching between TurningLeft and
                        // CarvingLeft does not retrigger it.
                        if (skater.lastFrameLstate != Skater.Loco.CarvingLeft && skater.lastFrameLstate != Skater.Loco.TurningLeft && skater.speed >= 4.0f)
                        {
                            boardSoundEvents.TurnSweetener();
                        }

                        if (skater.lastState == Skater.Loco.PowerCarvingLeft || skater.lastState == Skater.Loco.PowerCarvingRight)
                        {
                            boardSoundEvents.StopPowerSlide();
                        }
                        isSliding = false;
                        break;
                    }

                case Skater.Loco.TurningRight:
                case Skater.Loco.CarvingRight:
                    {
                        if (skater.lastState == Skater.Loco.LandingGood && !landing2Played)
                        {
                            landing2Played = true;
                        }

                        soundState = SoundState.Riding;

                        // Mirror of the left-turn case: the sweetener plays on entering a right
                        // turn at speed 4 or more.
                        if (skater.lastFrameLstate != Skater.Loco.CarvingRight && skater.lastFrameLstate != Skater.Loco.TurningRight && skater.speed >= 4.0f)
                        {
                            boardSoundEvents.TurnSweetener();
                        }

                        if (skater.lastState == Skater.Loco.PowerCarvingLeft || skater.lastState == Skater.Loco.PowerCarvingRight)
                        {
                            boardSoundEvents.StopPowerSlide();
                        }
                        isSliding = false;
                        break;
                    }

                case Skater.Loco.PowerCarvingLeftPost:
                case Skater.Loco.PowerCarvingRightPost:
                    {
                        boardSoundEvents.StopPowerSlide();
                        soundState = SoundState.Riding;
                        break;
                    }

                // Compress the long list of rolling states into less if statements
                case Skater.Loco.Kicking:
                case Skater.Loco.Coasting:
                case Skater.Loco.Gliding:
                case Skater.Loco.StandTurningLeft:
                case Skater.Loco.StandTurningRight:
                case Skater.Loco.SkidLeft:
                case Skater.Loco.SkidRight:
                case Skater.Loco.FSGrabCrouch:
                case Skater.Loco.BSGrabCrouch:
                case Skater.Loco.DoubleGrabCrouch:
                case Skater.Loco.OllieCrouch:
                case Skater.Loco.NollieCrouch:
                case Skater.Loco.ToeBouncing:
                case Skater.Loco.ChestBouncing:
                case Skater.Loco.ReflectFS:
                case Skater.Loco.ReflectBS:
                case Skater.Loco.SwitchFeet:
                case Skater.Loco.ManualOutro:
                case Skater.Loco.Revert:
                    {
                        if (skater.lState == Skater.Loco.ChestBouncing || skater.lState == Skater.Loco.ToeBouncing)
                        {
                            if (skater.lastFrameLstate != Skater.Loco.ChestBouncing || skater.lastFrameLstate != Skater.Loco.ToeBouncing)
                            {
                                boardSoundEvents.BoardBounceConstant();
                            }
                        }

                        // A slide sound left over from a power carve or braking is stopped when
                        // the skater returns to plain rolling, but only if one is marked as
                        // running.
                        if (skater.lastState == Skater.Loco.PowerCarvingLeft || skater.lastState == Skater.Loco.PowerCarvingRight || skater.lastState == Skater.Loco.Braking)
                        {
                            if (isSliding)
                            {
                                boardSoundEvents.StopPowerSlide();
                            }
                        }
                        isSliding = false;

                        // The first rolling frame after any of these air states counts as a
                        // touchdown: the deck landing sound plays, and a sideways board can start
                        // a power slide.
                        if (skater.lastFrameLstate == Skater.Loco.Prelanding || skater.lastFrameLstate == Skater.Loco.PreFalling
                                || skater.lastFrameLstate == Skater.Loco.AirSwitchFeet || skater.lastFrameLstate == Skater.Loco.Ollie
                                || skater.lastFrameLstate == Skater.Loco.Falling)
                        {
                            boardSoundEvents.DeckLanding();

                            // Uses boardDotVel from an earlier rolling frame, because it is only
                            // recomputed below. For example, a board 75 degrees off its travel
                            // gives about 0.26, which is inside (0, 0.3], so a slide starts unless
                            // playback is running.
                            if (boardDotVel <= 0.3f && boardDotVel > 0.0f && !isSliding && !GameManager.instance.IsPlayback())
                            {
                                boardSoundEvents.PowerSlide();
                                isSliding = true;
                            }
                        }

                        if (skater.lastState == Skater.Loco.VertLipDismount && !landing1Played)
                        {
                            landing1Played = true;
                        }

                        // Moving backward relative to this transform flips board forward, so
                        // riding fakie still gives a dot near 1 when the board is aligned.
                        bool skaterIsReversed = Vector3.Dot(skater.velocity, transform.forward) < 0.0f;
                        Vector3 boardToVelocity = skater.riding.BoardForward();

                        if (skaterIsReversed)
                        {
                            // Reverse boardForward so that our dot product test checks out normally
                            boardToVelocity *= -1;
                        }

                        boardDotVel = Vector3.Dot(boardToVelocity, skater.velocity.normalized);
                        soundState = SoundState.Riding;
                        break;
                    }

                case Skater.Loco.PowerCarvingLeft:
                case Skater.Loco.PowerCarvingRight: 
                    {
                        // The long power slide starts only when the carve was entered from one of
                        // these ground states, and isSliding keeps it from restarting every frame
                        // of the carve.
                        if (skater.lastState == Skater.Loco.CarvingLeft || skater.lastState == Skater.Loco.CarvingRight || skater.lastState == Skater.Loco.Coasting
                                    || skater.lastState == Skater.Loco.Braking || skater.lastState == Skater.Loco.Kicking || skater.lastState == Skater.Loco.TurningLeft
                                    || skater.lastState == Skater.Loco.TurningRight || skater.lastState == Skater.Loco.ManualOutro)
                        {
                            if (!isSliding)
                            {
                                boardSoundEvents.PowerSlideLong();
                                isSliding = true;
                            }
                        }
                        soundState = SoundState.Riding;
                        break;
                    }

                case Skater.Loco.Idling:
                case Skater.Loco.Chatting:
                case Skater.Loco.FailRun:
                case Skater.Loco.GoldRun:
                case Skater.Loco.SilverRun:
                case Skater.Loco.BronzeRun: 
                    {
                        // The slide is stopped only if the board events hold a slide sound object;
                        // isSliding is cleared either way.
                        if (boardSoundEvents.powerSlideBunny != null)
                        {
                            boardSoundEvents.StopPowerSlide();
                        }
                        isSliding = false;
                        soundState = SoundState.Riding;
                        break;
                    }

                case Skater.Loco.Grinding:
                    {
                        // Only 50-50 and board-slide trick types count as Grinding. Any other
                        // trick type leaves the state at None.
                        switch (skater.trickType)
                        {
                            case Skater.TrickType.Grind50Frontside:
                            case Skater.TrickType.Grind50Backside:
                            case Skater.TrickType.Grind50FrontsideReversed:
                            case Skater.TrickType.Grind50BacksideReversed:
                            case Skater.TrickType.BoardSlideFront:
                            case Skater.TrickType.BoardSlideBack:
                                {
                                    soundState = SoundState.Grinding;
                                    isSliding = false;

                                    // Landing on the rail from the air, or rolling onto it, plays
                                    // the deck landing sound on the first grind frame.
                                    if (skater.lastFrameLstate == Skater.Loco.PreFalling || skater.lastFrameLstate == Skater.Loco.Prelanding
                                        || skater.lastFrameLstate == Skater.Loco.Ollie || skater.lastFrameLstate == Skater.Loco.Coasting || skater.lastFrameLstate == Skater.Loco.Kicking)
                                    {
                                        boardSoundEvents.DeckLanding();
                                    }
                                    break;
                                }
                        }
                        break;
                    }

                case Skater.Loco.Dismounting:
                    {
                        soundState = SoundState.GrindExit;
                        isSliding = false;
                        break;
                    }

                case Skater.Loco.Bailing: 
                    {
                        if (boardSoundEvents.powerSlideBunny != null)
                        {
                            boardSoundEvents.StopPowerSlide();
                        }
                        // A bail silences the speed wind and clears the roll crossfade, so no fade
                        // is still in progress when riding resumes.
                        ResetWindSound();
                        ResetRollVars();
                        soundState = SoundState.Bailing;
                        isSliding = false;
                        break;
                    }

                case Skater.Loco.PreFalling:
                case Skater.Loco.Falling:
                case Skater.Loco.Prelanding:
                case Skater.Loco.VertAir:
                case Skater.Loco.VertPrelanding:
                case Skater.Loco.AirSwitchFeet:
                case Skater.Loco.VertSwitchFeet:
                    {
                        soundState = SoundState.InAir;

                        // Handle power slide
                        if (boardSoundEvents.powerSlideBunny != null)
                        {
                            boardSoundEvents.StopPowerSlide();
                        }
                        // Falling or vert air clears the landing flags, which lets the next
                        // touchdown play its landing sounds again.
                        ResetLandingVars();
                        isSliding = false;
                        break;
                    }

                case Skater.Loco.Ollie:
                case Skater.Loco.Nollie:
                    {
                        soundState = SoundState.InAir;

                        // Handle power slide
                        if (boardSoundEvents.powerSlideBunny != null)
                        {
                            boardSoundEvents.StopPowerSlide();
                        }
                        isSliding = false;

                        ResetRollVars();

                        // The landing flags reset only when the ollie came straight from a crouch
                        // or the landing timer has passed 0.25 seconds.
                        if (landingTimer > 0.25f || skater.lastState == Skater.Loco.OllieCrouch || skater.lastState == Skater.Loco.NollieCrouch)
                        {
                            ResetLandingVars();
                        }
                        break;
                    }

                case Skater.Loco.LandingGood: 
                    {
                        // A good landing plays the deck landing sound when the previous frame was
                        // an air or dismount state. It also plays the landing sweetener when the
                        // speed is 7 or more.
                        if (skater.lastFrameLstate == Skater.Loco.VertAir || skater.lastFrameLstate == Skater.Loco.Prelanding || skater.lastFrameLstate == Skater.Loco.Ollie || skater.lastFrameLstate == Skater.Loco.VertPrelanding
                                || skater.lastFrameLstate == Skater.Loco.Dismounting || skater.lastFrameLstate == Skater.Loco.Falling || (skater.lastFrameLstate == Skater.Loco.AirSwitchFeet
                                && skater.lastFrameLstate != Skater.Loco.LandingGood && !landing1Played))
                        {
                            boardSoundEvents.DeckLanding();
                            landing1Played = true;

                            if (skater.speed >= 7.0f)
                            {
                                boardSoundEvents.LandingSweetener();
                            }
                        }
                        isSliding = false;
                        soundState = SoundState.Riding;
                        break;
                    }
            }

            // Starts a crossfade when the terrain under the wheels changed since the last riding
            // frame. Both sources first get the new terrain's roll clip, and then the one not
            // currently playing fades in while the playing one fades out.
            if (soundState == SoundState.Riding || soundState == SoundState.Manual)
            {
                if (currentTerrain != lastTerrain)
                {
                    if (TerrainSoundManager.instance != null)
                    {
                        TerrainSounds ts = TerrainSoundManager.instance.GetTerrainSounds(currentTerrain);
                        if (ts != null)
                        {
                            snowBoard.audio.clip = ts.roll;
                            boardAudioChild.clip = ts.roll;
                        }
                    }

                    // The checks on fadeInTimer and the fade-in flags stop a new crossfade from
                    // starting while one is still running. Because the timers are shared, a
                    // terrain change in the middle of a fade is picked up only after it ends.
                    if (sound1Playing && !fadeInSound2 && fadeInTimer == 0 && currentTerrain != lastTerrain)
                    {
                        fadeInTimer = 0;
                        fadeOutTimer = 0;
                        fadeOutSound1 = true;
                        fadeInSound2 = true;

                        // The fade starts from the outgoing source's current volume, so the
                        // incoming loop rises to match the loudness that is fading away.
                        curVolume = snowBoard.audio.volume;
                    }
                    else if (sound2Playing && !fadeInSound1 && fadeInTimer == 0 && currentTerrain != lastTerrain)
                    {
                        fadeInTimer = 0;
                        fadeOutTimer = 0;
                        fadeOutSound2 = true;
                        fadeInSound1 = true;

                        curVolume = boardAudioChild.audio.volume;
                    }
                }
            }

            //Fade volume
            fadeTime = 1.5f;

            if (fadeInSound1)
            {
                fadeInTimer += Time.fixedDeltaTime;
                // volumeMod simplifies to fadeInTimer / fadeTime, a linear ramp. With curVolume
                // 0.5, the volume is 0.25 at 0.75 seconds and 0.5 at 1.5 seconds.
                float volumeMod = 1 - ((fadeTime - fadeInTimer) / fadeTime);
                snowBoard.audio.volume = Mathf.Clamp(curVolume * volumeMod, 0, 1);

                if (!snowBoard.audio.isPlaying)
                {
                    SoundManager.PlayAudioSource(snowBoard.audio);
                    sound1Playing = true;
                }

                if (fadeInTimer >= fadeTime)
                {
                    fadeInSound1 = false;
                    fadeInTimer = 0;
                    // When the fade-in finishes, the transition ends and the previous terrain is
                    // no longer kept.
                    transitioningTerrain = currentTerrain;
                }
            }

            if (fadeInSound2)
            {
                fadeInTimer += Time.fixedDeltaTime;
                float volumeMod = 1 - ((fadeTime - fadeInTimer) / fadeTime);
                boardAudioChild.volume = Mathf.Clamp(curVolume * volumeMod, 0, 1);

                if (!boardAudioChild.isPlaying)
                {
                    SoundManager.PlayAudioSource(boardAudioChild.audio);
                    sound2Playing = true;
                }

                if (fadeInTimer >= fadeTime)
                {
                    fadeInSound2 = false;
                    fadeInTimer = 0;
                    transitioningTerrain = currentTerrain;
                }
            }

            if (fadeOutSound1)
            {
                fadeOutTimer += Time.deltaTime;
                if (fadeOutTimer <= fadeTime)
                {
                    // curVolume * volumeMod - curVolume simplifies to curVolume * (1 -
                    // fadeOutTimer / fadeTime). With curVolume 0.5, the volume is 0.25 at 0.75
                    // seconds, and the source stops once the timer passes 1.5 seconds.
                    float volumeMod = 1 - ((fadeOutTimer - fadeTime) / fadeTime);
                    snowBoard.audio.volume = Mathf.Clamp(curVolume * volumeMod - curVolume, 0, 1);
                }
                else
                {
                    fadeOutSound1 = false;
                    snowBoard.audio.Stop();
                    sound1Playing = false;
                    fadeOutTimer = 0;
                }
            }

            if (fadeOutSound2)
            {
                fadeOutTimer += Time.fixedDeltaTime;
                if (fadeOutTimer <= fadeTime)
                {
                    float volumeMod = 1 - ((fadeOutTimer - fadeTime) / fadeTime);
                    boardAudioChild.volume = Mathf.Clamp(curVolume * volumeMod - curVolume, 0, 1);
                }
                else
                {
                    fadeOutSound2 = false;
                    boardAudioChild.Stop();
                    sound2Playing = false;
                    fadeOutTimer = 0;
                }
            }

            // Riding: reads the terrain under the wheels, ends any vertical wind, keeps a roll
            // loop playing with speed-based pitch and volume, opens the low-pass filter, and
            // handles the speed wind and camera distortion.
            if (soundState == SoundState.Riding)
            {
                // The terrain is updated here, after the crossfade check, so a change seen on this
                // frame starts its crossfade on the next riding frame.
                lastTerrain = currentTerrain;
                currentTerrain = skater.board.wheelTerrain;

                if (verticalWind)
                {
                    StopVerticalWind();
                }

                // If neither roll source is playing, sound1 is the one restarted.
                if (!snowBoard.audio.isPlaying && !boardAudioChild.isPlaying)
                {
                    SoundManager.PlayAudioSource(snowBoard.audio);
                    sound1Playing = true;
                }

                // lpfCurrent starts at lpfFull in this class and only ever rises, so the first
                // riding frame with the filter enabled clamps the value and switches the filter
                // off.
                if ((lpfCurrent < lpfFull) && (lpf.enabled))
                {
                    lpfCurrent += lpfStepValue;
                }

                if ((lpfCurrent >= lpfFull) && (lpf.enabled))
                {
                    lpfCurrent = lpfFull;
                    lpf.enabled = false;
                }

                if (lpf.enabled)
                {
                    lpf.cutoffFrequency = lpfCurrent;
                }

                // On entering Riding from another sound state, the board source gets the roll clip
                // for the current terrain. This replaces a grind clip or one loaded for a
                // different terrain.
                if (lastSoundState != SoundState.Riding && lastSoundState != SoundState.Manual)
                {
                    if (TerrainSoundManager.instance && TerrainSoundManager.instance.GetTerrainSounds(currentTerrain))
                    {
                        snowBoard.audio.clip = TerrainSoundManager.instance.GetTerrainSounds(currentTerrain).roll;
                        if (!snowBoard.audio.isPlaying && !boardAudioChild.isPlaying)
                        {
                            SoundManager.PlayAudioSource(snowBoard.audio);
                            sound1Playing = true;
                        }
                    }
                }

                if (skater.speed > 0)
                {
                    if (snowBoard.audio.isPlaying)
                    {
                        // Super gross, but basically scales the pitch depending on the skater speed
                        snowBoard.audio.pitch = Mathf.Clamp(skater.board.terrainPitch - 0.35f + (0.30f * (skater.speed / 30)), 0.6f, 1.5f);

                        // While a crossfade is running, the fade controls the volume. Otherwise
                        // the volume is speed * 0.025, for example 0.5 at speed 20 and full volume
                        // from speed 40. That volume becomes curVolume, the starting point for the
                        // next fade.
                        if (!fadeOutSound1 && !fadeInSound1)
                        {
                            snowBoard.audio.volume = Mathf.Clamp(skater.speed * .025f, 0f, 1f);
                            curVolume = snowBoard.audio.volume;
                        }
                    }
                    else if (boardAudioChild.isPlaying)
                    {
                        // Super gross, but basically scales the pitch depending on the skater speed
                        boardAudioChild.pitch = Mathf.Clamp(skater.board.terrainPitch - 0.35f + (0.30f * (skater.speed / 30)), 0.6f, 1.5f);

                        if (!fadeOutSound2 && !fadeInSound2)
                        {
                            boardAudioChild.volume = Mathf.Clamp(skater.speed * .025f, 0f, 1f);
                            curVolume = boardAudioChild.volume;
                        }
                    }
                }
                else
                {
                    // Standing still stops both roll loops outright; they are stopped rather than
                    // faded.
                    if (snowBoard.audio.isPlaying)
                    {
                        snowBoard.audio.Stop();
                    }
                    if (boardAudioChild.isPlaying)
                    {
                        boardAudioChild.Stop();
                    }
                }

                float curDistortion = skater.distortion.distortionLevel;
                // At speed 18 or more, turbulence wind starts on this object's source and fades
                // in. Above speed 22, camera distortion is also switched on.
                if (skater.speed >= 18 && windTurbulenceSound != null)
                {
                    // play the wind turbulence on the skater, checking if it gets played already first.
                    if (!speedTurbulence)
                    {
                        TriggerSpeedTurbulence();
                    }

                    // Fade-in raises the volume 0.02 and the pitch 0.005 per frame toward the
                    // speed targets. At speed 24, the targets are volume 0.48 and pitch 1.1.
                    // Starting from the 0.5 pitch set by TriggerSpeedTurbulence, the pitch needs
                    // about 120 frames, and windHasFadedIn is set only once both targets are
                    // reached.
                    if (!windHasFadedIn)
                    {
                        fadingInVolume += 0.02f;
                        this.audio.volume = fadingInVolume;
                        this.audio.pitch += 0.005f;

                        windPitch = 0.7f + (0.5f * (skater.speed / 30));
                        windVolume = 0.6f * (skater.speed / 30);

                        if (this.audio.volume >= windVolume)
                        {
                            this.audio.volume = windVolume;
                        }

                        if (this.audio.pitch >= windPitch)
                        {
                            this.audio.pitch = windPitch;
                        }

                        if (this.audio.volume >= windVolume && this.audio.pitch >= windPitch)
                        {
                            windHasFadedIn = true;
                        }
                    }
                    else
                    {
                        // After the fade-in, the wind follows speed directly. At speed 24 this
                        // gives volume 0.48 and pitch 1.15, both within their clamps.
                        windPitch = 0.75f + (0.5f * (skater.speed / 30));
                        windVolume = 0.6f * (skater.speed / 30);
                        this.audio.volume = Mathf.Clamp(windVolume, 0.3f, 0.65f);
                        this.audio.pitch = Mathf.Clamp(windPitch, 0.9f, 1.25f);
                    }

                    if (skater.speed > 22)
                    {
                        if (!skater.distortion.enabled)
                            skater.distortion.enabled = true;

                        if (skater.distortion.enabled)
                        {
                            // Example: at speed 25 the level is 1 / 5 + 0.15 = 0.35. Closer to 30
                            // the term grows, and the clamp caps it at 0.7.
                            skater.distortion.distortionLevel = Mathf.Clamp(1 / (30 - skater.speed) + 0.15f, 0f, 0.7f);
                        }
                    }
                }

                // The wind winds down in speed bands, checked in order: below 5 or when running
                // out it resets at once; from 5 to 10 it loses 0.1 volume per frame until it
                // resets; below 14 it resets; from 14 to 18 it is held quiet.
                if (skater.speed < 5 || skater.lState == Skater.Loco.RunningOut)
                {
                    ResetWindSound();
                }
                else if (skater.speed < 10)
                {
                    this.audio.volume -= 0.1f;
                    if (this.audio.volume <= 0.1f)
                    {
                        ResetWindSound();
                    }
                }
                else if (skater.lastSpeed >= 16 && skater.speed <= 10.5f)
                {
                    ResetWindSound();
                }
                else if (skater.speed < 14)
                {
                    // the wind is done for now
                    ResetWindSound();
                }
                else if (skater.speed < 18 && this.audio.isPlaying)
                {
                    // The clamps use windVolume and windPitch from the previous frame, which are
                    // recomputed just below. At speed 16 the new volume is 0.55 * 16 / 18 - 0.1,
                    // about 0.39, and the next frame clamps it to 0.25.
                    this.audio.volume = Mathf.Clamp(windVolume, 0.1f, 0.25f);
                    this.audio.pitch = Mathf.Clamp(windPitch, 0.8f, 1.1f);

                    windVolume = (0.55f * (skater.speed / 18)) - 0.1f;
                    windPitch = 0.8f + (0.5f * (skater.speed / 18));

                    // A volume at or below 0.25 clears windHasFadedIn, so speeding back past 18
                    // runs the gradual fade-in again.
                    if (this.audio.volume <= 0.25f)
                    {
                        windHasFadedIn = false;
                    }

                    if (skater.distortion.enabled)
                    {
                        // Distortion falls 0.1 per frame from the level read at the start of this
                        // block, and is switched off once it is 0.1 or less.
                        skater.distortion.distortionLevel = curDistortion - 0.1f;
                        if (skater.distortion.distortionLevel <= 0.1f)
                        {
                            skater.distortion.distortionLevel = 0;
                            skater.distortion.enabled = false;
                        }
                    }
                }
            }
            else if (soundState == SoundState.Grinding)
            {
                lastTerrain = currentTerrain;
                currentTerrain = skater.board.wheelTerrain;

                if (verticalWind)
                {
                    StopVerticalWind();
                }

                // The grind clip is loaded and restarted on entering a grind or when the rail's
                // terrain changes. On the frames in between, only pitch and volume are updated.
                if (lastSoundState != SoundState.Grinding || currentTerrain != lastTerrain)
                {
                    snowBoard.audio.clip = TerrainSoundManager.instance.GetTerrainSounds(skater.board.wheelTerrain).boardGrind;
                    SoundManager.PlayAudioSource(snowBoard.audio);
                }

                // Pitch rises with speed inside 0.5..1.4. Volume is 0.7 + 0.3 * speed / 10, for
                // example 0.85 at speed 5; from speed 10 upward the expression is 1 or more.
                snowBoard.audio.pitch = Mathf.Clamp(skater.board.terrainPitch - 0.1f + (0.2f * (skater.speed / 15)), 0.5f, 1.4f);
                snowBoard.audio.volume = 0.7f + (0.3f * (skater.speed / 10));
            }
            else if (soundState == SoundState.GrindExit)
            {
                if (verticalWind)
                {
                    StopVerticalWind();
                }

                if (landingTimer > 0.25f)
                {
                    ResetLandingVars();
                }
            }
            else if (soundState == SoundState.None || soundState == SoundState.Bailing)
            {
                lastTerrain = currentTerrain;
                // When the board is silent or bailing, the terrain comes from the body, so the
                // body-fall sound matches the surface the skater hits.
                currentTerrain = skater.board.bodyTerrain;

                if (verticalWind)
                {
                    StopVerticalWind();
                }

                // Only one roll source is paused per frame: the board's source if it is playing,
                // otherwise the child source.
                if (snowBoard.audio.isPlaying)
                {
                    snowBoard.audio.Pause();
                }
                else if (boardAudioChild.isPlaying)
                {
                    boardAudioChild.Pause();
                }

                // The board source is given the roll clip again, so that riding resumes on the
                // body's terrain instead of keeping a grind clip.
                snowBoard.audio.clip = TerrainSoundManager.instance.GetTerrainSounds(currentTerrain).roll;

                if (landingTimer > 0.25f)
                {
                    ResetLandingVars();
                }

                // The body fall plays once, on the first bailing frame. SoundManager.data must be
                // filled before PlayOneShot. The integer Random.Range excludes its upper bound, so
                // any clip in the array can be picked.
                if (skater.lState == Skater.Loco.Bailing && skater.lastFrameLstate != Skater.Loco.Bailing)
                {
                    AudioClip ac = null;
                    ac = TerrainSoundManager.instance.GetTerrainSounds(currentTerrain).bodyfallHeavy[UnityEngine.Random.Range(0, TerrainSoundManager.instance.GetTerrainSounds(currentTerrain).bodyfallHeavy.Length)];
                    SoundManager.data.clip = ac;
                    SoundManager.data.pos = skater.transform.position;
                    SoundManager.data.pitch = UnityEngine.Random.Range(0.8f, 1.1f);
                    SoundManager.data.minDistance = skaterSoundEvents.minSkaterRolloff;
                    SoundManager.data.maxDistance = skaterSoundEvents.maxSkaterRolloff;
                    SoundManager.PlayOneShot();
                }
            }
            else if (soundState == SoundState.InAir)
            {
                // Time in the air feeds the vertical-wind delay, which starts counting from when
                // PlayVerticalWind set the timer to zero.
                vertWindTimer += Time.fixedDeltaTime;

                // Both roll loops are paused and muted in the air, so landing starts them again
                // from silence.
                if (snowBoard.audio.isPlaying)
                {
                    snowBoard.audio.Pause();
                    snowBoard.audio.volume = 0f;
                }
                if (boardAudioChild.isPlaying)
                {
                    boardAudioChild.Pause();
                    boardAudioChild.volume = 0f;
                }
                TerrainSounds ts = null;
                ts = TerrainSoundManager.instance.GetTerrainSounds(currentTerrain);
                if (ts != null)
                {
                    snowBoard.audio.clip = ts.roll;
                }

                if (!verticalWind)
                {
                    PlayVerticalWind();
                }

                if (landingTimer > 0.25f)
                {
                    ResetLandingVars();
                }

                // airTimer is reset on entering the air and then accumulates, but only while the
                // "Music Volume" preference is above zero.
                if (lastSoundState != SoundState.InAir && PlayerPrefs.GetFloat("Music Volume") > 0)
                {
                    airTimer = 0;
                }

                if (PlayerPrefs.GetFloat("Music Volume") > 0)
                {
                    airTimer += Time.deltaTime;
                }
            }

            // Stored after all branches so that next frame can detect entering a sound state, and
            // so the wind band check can compare speeds between frames.
            lastSoundState = soundState;
            skater.lastSpeed = skater.speed;

            // After the delay, the vertical wind rises 0.004 volume and 0.005 pitch per frame,
            // capped by speed. At speed 6 the cap is 0.6, which takes 150 frames to reach.
            if (verticalWind && vertWindTimer >= vertWindDelayTime)
            {
                maxVertWindVolume = Mathf.Clamp(skater.speed * 0.1f, 0, 1);

                childAudio.volume = Mathf.Clamp(childAudio.volume + 0.004f, 0, maxVertWindVolume);
                childAudio.pitch = Mathf.Clamp(childAudio.pitch + 0.005f, 0.7f, 1.2f);
            }
        }
    }

    /// <summary>
    /// Ends the air effects by clearing the air timer and stopping the vertical wind.
    /// </summary>
    private void EndMusicFX()
    {
        airTimer = 0;
        StopVerticalWind();
    }

    public void OnDrawGizmos()
    {
    }

    /// <summary>
    /// Starts the vertical wind loop on the child source at volume 0 and pitch 0.8, so the Update
    /// ramp can bring it in. It does nothing if the child source is already playing or the clip
    /// array is absent.
    /// </summary>
    private void PlayVerticalWind()
    {
        if (childAudio != null && !childAudio.isPlaying && verticalWindSound != null && verticalWindSound.soundCue != null)
        {
            vertWindTimer = 0;
            childAudio.clip = verticalWindSound.soundCue[0];
            childAudio.volume = 0;
            childAudio.pitch = 0.8f;
            childAudio.loop = true;
            if (childAudio.clip != null)
                SoundManager.PlayAudioSource(childAudio.audio);
            // The flag is set whenever the guard above passes, even if the first clip is null and
            // nothing plays.
            verticalWind = true;
        }
    }

    /// <summary>
    /// Acts only while the child source is playing, so verticalWind is cleared only together with
    /// an actual stop.
    /// </summary>
    private void StopVerticalWind()
    {
        if (childAudio != null && childAudio.isPlaying)
        {
            vertWindTimer = 0;
            childAudio.Stop();
            childAudio.volume = 0;
            childAudio.pitch = 0.8f;
            childAudio.loop = false;
            verticalWind = false;
        }
    }

    /// <summary>
    /// Clears both landing-sound flags and the landing timer, which lets the next touchdown play
    /// its landing sounds. If nothing was set, it does nothing.
    /// </summary>
    private void ResetLandingVars()
    {
        if (landing1Played || landingTimer > 0)
        {
            landing1Played = false;
            landing2Played = false;
            landingTimer = 0;
        }
    }

    /// <summary>
    /// Marks turbulence as triggered before checking whether it can play. A missing clip therefore
    /// does not cause a new attempt every frame until ResetWindSound runs.
    /// </summary>
    private void TriggerSpeedTurbulence()
    {
        speedTurbulence = true;
        if (this.audio != null && !this.audio.isPlaying && windTurbulenceSound != null && windTurbulenceSound.soundCue != null)
        {
            // Starts silent at pitch 0.5, which are the values the fade-in in Update ramps from.
            audio.clip = windTurbulenceSound.soundCue[0];
            audio.loop = true;
            audio.volume = 0;
            audio.pitch = 0.5f;
            SoundManager.PlayAudioSource(audio);
        }
    }
    /// <summary>
    /// Clears the turbulence flag in every case. The source is stopped, the fade-in state reset and
    /// the distortion switched off only if the wind is playing.
    /// </summary>
    private void ResetWindSound()
    {
        speedTurbulence = false;
        if (this.audio.isPlaying)
        {
            this.audio.volume = 0;
            this.audio.pitch = 0.5f;
            this.audio.Stop();
            fadingInVolume = 0;
            windHasFadedIn = false;
            skater.distortion.distortionLevel = 0.1f;
            skater.distortion.enabled = false;
        }
    }
}
