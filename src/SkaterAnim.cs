/*
 * Drives the legacy Animation component of a skater or skier from the Skater component's
 * locomotion state, one UpdateLoco per Tick. Each tick first manages the additive layers: slope
 * reactions, downhill landings and grind balance. It then checks whether the state left its group
 * of related states, dispatches on the state to a helper that plays clips through the base class's
 * play helpers, and fades out the turn-set idles once the rider leaves the riding states. Riding
 * states go through the nested TurnSet. It blends straight, left and right idle clips while the
 * smoothed turn value is settled, and otherwise scrubs turn clips whose normalized time tracks
 * that value. Start builds the turn sets, so it must run before Tick.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Skater supplies all of the state read here; Awake fetches it with GetComponent, and
/// RequireComponent keeps one on the same object.
/// </summary>
[RequireComponent(typeof(Skater))]
public class SkaterAnim : AnimBase
{
    /// <summary>
    /// Fetched in Awake only when this component is enabled; while it is null, Tick does nothing.
    /// </summary>
    Skater skater;

    /// <summary>
    /// State seen on the previous tick, written at the end of UpdateLoco and compared with
    /// skater.lState at the start of the next. Start sets it to NUM_STATES so that the first tick
    /// counts as a transition.
    /// </summary>
    Skater.Loco lastFrameState;
    /// <summary>
    /// State that came before the current one. It changes only on the tick the state changes, so it
    /// keeps naming the prior state for as long as the current one lasts; SkidLeft and SkidRight
    /// pass it to skater.AirState to choose the skid clip.
    /// </summary>
    Skater.Loco lastState;
    float timeInState;
    bool transitionedThisFrame;

    /// <summary>
    /// Input snapshots taken at the end of the previous UpdateLoco; a change in either one during a
    /// crouch state counts as a transition.
    /// </summary>
    bool pressingLeftLastFrame;
    bool pressingRightLastFrame;

    bool atHighAngleLastFrame;
    bool atSlowSpeedLastFrame;
    bool atHighSpeedLastFrame;

    Skater.TrickType lastFrameTrick;
    Skater.TrickType outgoingTrick;

    bool grabInIntro;
    bool grabInTransition;

    /// <summary>
    /// Turn set with no name prefix. Non-skiers always use it; skiers use it whenever they are not
    /// fakey.
    /// </summary>
    TurnSet regularTurns;
    TurnSet ollieTurns;
    TurnSet tuckTurns;
    TurnSet downhillTurns;
    TurnSet lastTurnSet;

    /// <summary>
    /// Turn set with the Backwards prefix, built only for skiers, in Start or lazily in Tick; every
    /// use of it is guarded by isSkier.
    /// </summary>
    TurnSet backwardTurns;

    /// <summary>
    /// Found among the children and initialized at the very start of Awake, before base.Awake runs.
    /// </summary>
    internal AnimationSetManager animationSetManager;
	/// <summary>
	/// Names set up through InitializeAdditiveAnimList. Awake adds only the slope-react and
	/// downhill-landing clips here, and only when the component is enabled.
	/// </summary>
	internal List<string> additiveAnimNames = new List<string>();

    /// <summary>
    /// Cache filled by _Spine; Start stores the result of the lookup here as well.
    /// </summary>
    Transform spine;

    /// <summary>
    /// Smoothed turn value from -1 (full left) to 1 (full right), read and written by whichever
    /// turn set is active. TurnSet.Update either steps it toward the input at 4 units per second or
    /// reads it back from the normalized time of the turn clip it is playing.
    /// </summary>
    internal float interpolatedTurn;

    enum ManualState
    {
        Middle,
        MidToLow,
        LowToIdle,
        MidToHigh,
        HighToIdle,
        LowToMid,
        HighToMid,
    }

    ManualState manualState;
    ManualState lastManualState = ManualState.Middle;
    /// <summary>
    /// When the input turn is within this distance of interpolatedTurn, TurnSet.Update blends the
    /// idle clips; otherwise it plays a turn clip. With 0.05, an input of 0.5 against a smoothed
    /// 0.47 blends idles, and against 0.4 it plays a turn clip.
    /// </summary>
    public float turnUpdateStableZone = 0.05f;
    /// <summary>
    /// Seconds TurnSet uses both for its crossfades and for the linear fade of the idle weights in
    /// and out.
    /// </summary>
    public float carveInterp = 0.1f;

    /// <summary>
    /// Makes the intro branch of Revert act once per Revert. It is cleared on the first tick of
    /// each Revert.
    /// </summary>
    bool revertTurnAround;
    bool noTransitionTime;

    /// <summary>
    /// Active trick seen by the previous Falling call; a change to a different non-null trick
    /// restarts the play sequence.
    /// </summary>
    TrickEntry lastTrick;

    /// <summary>
    /// Trick whose grab clips GrabIfApplicable plays. It is taken from the active character only
    /// when that trick's id is above zero, and cleared after its end clip reports true.
    /// </summary>
    TrickEntry currentTrickEntry;
    /// <summary>
    /// Entry seen on the previous GrabIfApplicable call; a difference from currentTrickEntry
    /// reports the hold time and restarts trickStartTime.
    /// </summary>
    TrickEntry lastTrickEntry;
    /// <summary>
    /// Seconds a grab loop may keep playing, and also the cap on the duration sent to the HUD.
    /// </summary>
    public float trickMaxHoldTime = 2f;
    /// <summary>
    /// Time.timeSinceLevelLoad at the moment the current trick entry was first seen.
    /// </summary>
    float trickStartTime;

	/// <summary>
	/// Records the name before setting the clip up as additive, so the name is listed even when the
	/// clip is absent from animStateLookup.
	/// </summary>
	public void InitializeAdditiveAnimList(string anim)
	{
		additiveAnimNames.Add(anim);
		InitializeAdditiveAnim(anim);
	}
	
	/// <summary>
	/// Same additive setup, but the name is not added to additiveAnimNames. Awake uses it for the
	/// grind balance clips, which are set up whether or not the component is enabled.
	/// </summary>
	public void InitializeAdditiveAnimNoList(string anim)
	{
		InitializeAdditiveAnim(anim);
	}


    /// <summary>
    /// Replaces a playing clip with another that takes over its weight and time, so the pose
    /// carries on. Both names must already be keys of animStateLookup. Weight and time are read
    /// before Stop, because stopping a legacy animation state rewinds it.
    /// </summary>
    public void SwitchAnim(string oldAnim, String newAnim)
    {
        float starting_weight = animStateLookup[oldAnim].weight;
        float time = animStateLookup[oldAnim].time;
        objectToAnimate.animation.Stop(oldAnim);
        objectToAnimate.animation.Play(newAnim);
        animStateLookup[newAnim].weight = starting_weight;
        animStateLookup[newAnim].time = time;
    }

	/// <summary>
	/// Puts the clip on layer 5 in additive blend mode. That is above the partial-body clips on
	/// layer 4 and the turn idles on layers 1 to 3. An absent or null entry is only logged, so
	/// setup goes on.
	/// </summary>
	public void InitializeAdditiveAnim(string anim)
	{
		if(!animStateLookup.ContainsKey(anim))
		{
			GeneratedPlugin.DebugLog(" FAILED TO FIND: "+anim);
		}
        if (animStateLookup.ContainsKey(anim) && animStateLookup[anim] != null)
        {
            animStateLookup[anim].layer = 5;
            animStateLookup[anim].blendMode = AnimationBlendMode.Additive;
        }
        else
        {
			GeneratedPlugin.DebugLogWarning(objectToAnimate.name + " is missing anim: " + anim);
        }
    }

    /// <summary>
    /// Limits a clip to the spine bone and its child transforms, then puts it on layer 4. The name
    /// must already be a key of animStateLookup; the null check covers only an entry that is
    /// present but null.
    /// </summary>
    public void InitializePartialBodyAnim(string anim)
    {
        // Reading _Spine fills the spine field when it is still empty. If no bone is named
        // SkaterSpine1, the result is null.
        Transform _spine = _Spine; // force access;
        if (animStateLookup[anim] != null)
        {
            animStateLookup[anim].AddMixingTransform(_spine);
            animStateLookup[anim].layer = 4;
        }
        else
        {
			GeneratedPlugin.DebugLogWarning(objectToAnimate.name + " is missing anim: " + anim);
        }
    }

    float turnCommitment
    {
        get
        {
            if (skater.fakey && !skater.isSkier)
		    {
                return -skater.riding.turnCommitment;
                
		    }
            else
            {
                return skater.riding.turnCommitment;
            }
		}
	}
	
	
	//for running backwards
	bool turningLeft
	{
        get
        {
            if (skater.fakey && !skater.isSkier)
            {
                return turnCommitment > 0f;
            }
            else
            {
			    return turnCommitment<0f;
            }
		}
	}
	
	bool turningRight
	{
        get
        {
            if (skater.fakey && !skater.isSkier)
            {
                return turnCommitment < 0f;
            }
            else
            {
			    return turnCommitment>0f;
            }
		}
	}
	
	/// <summary>
	/// Input mapped into the rider's own frame: when fakey, the left and right inputs swap.
	/// pressingRight mirrors this.
	/// </summary>
	bool pressingLeft
	{
        get
        {
            if (!skater.fakey)
		    {
			    return skater.turnLeft;
		    }
		    else
		    {
			    return skater.turnRight;
		    }
		}
	}
	
	bool pressingRight
	{
        get
        {
            if (!skater.fakey)
            {
                return skater.turnRight;
            }
            else
            {
                return skater.turnLeft;
            }
		}
	}
	
    /// <summary>
    /// Speed at or below which ManageAdditiveAnims caps the downhill landing additives.
    /// </summary>
    float epsilonSpeed
    {
        get
        {
            return skater.riding.epsilonSpeed;
        }
    }

    /// <summary>
    /// Initializes the animation set manager first, then the base class; all the setup that reads
    /// animStateLookup comes after base.Awake. The slope and downhill clips are set up only when
    /// this component is enabled, while the grind balance clips are set up in every case.
    /// </summary>
    public override void Awake()
    {
        animationSetManager = GetComponentInChildren<AnimationSetManager>();
		animationSetManager.Init();

        base.Awake();

        if (enabled)
        {
            // Left null when the component is disabled at Awake, which keeps Tick inert.
            skater = GetComponent<Skater>();

            InitializeAdditiveAnimList("SlopeReact");
            InitializeAdditiveAnimList("SlopeReactUp");

            InitializeAdditiveAnimList("DownHillLandBSAdd");
            InitializeAdditiveAnimList("DownHillLandFSAdd");
            InitializeAdditiveAnimList("DownHillLandAdd");

        }

        // always needed
        InitializeAdditiveAnimNoList("SlideBSBalanceLeft");
        InitializeAdditiveAnimNoList("SlideBSBalanceRight");
        InitializeAdditiveAnimNoList("SlideFSBalanceLeft");
        InitializeAdditiveAnimNoList("SlideFSBalanceRight");
        InitializeAdditiveAnimNoList("GrindBalanceLeft");
        InitializeAdditiveAnimNoList("GrindBalanceRight");

        InitializeAdditiveAnimNoList("SlideBSBalanceLeft");
        InitializeAdditiveAnimNoList("SlideBSBalanceRight");
        InitializeAdditiveAnimNoList("SlideFSBalanceLeft");
        InitializeAdditiveAnimNoList("SlideFSBalanceRight");
        InitializeAdditiveAnimNoList("GrindBalanceLeft");
        InitializeAdditiveAnimNoList("GrindBalanceRight");
    }
	
	/// <summary>
	/// Resets the frame-tracking fields and builds the turn sets; the TurnSet constructor checks
	/// each clip name it will use.
	/// </summary>
	public override void Start()
	{
        base.Start();
        // NUM_STATES matches none of the groups in IsMemberOfLastLocoSet and equals no real state,
        // so the first UpdateLoco treats its state as new.
        lastState = Skater.Loco.NUM_STATES;
        lastFrameState = Skater.Loco.NUM_STATES;
        timeInState = 0;
        transitionedThisFrame = false;

        // With an empty prefix, the set uses TurnRight, TurnLeft, ReTurnRight and so on, with
        // SkatingIdle as its straight idle.
        regularTurns = new TurnSet(string.Empty, string.Empty, "SkatingIdle", objectToAnimate, animStateLookup);
        if (skater.isSkier)
        {
            backwardTurns = new TurnSet("Backwards", string.Empty, "BackwardsSkatingIdle", objectToAnimate, animStateLookup);
        }

        spine = _Spine;

        // ClampForever holds the last frame of each result clip, which GoldRun, SilverRun,
        // BronzeRun and FailRun loop after BrakeIdle.
        animStateLookup["SuccessGold"].wrapMode = WrapMode.ClampForever;
        animStateLookup["SuccessSilver"].wrapMode = WrapMode.ClampForever;
        animStateLookup["SuccessBronze"].wrapMode = WrapMode.ClampForever;
        animStateLookup["Failure"].wrapMode = WrapMode.ClampForever;
    }

    /// <summary>
    /// Returns the cached spine bone. Otherwise it walks every Transform under objectToAnimate and
    /// caches and returns the first one named SkaterSpine1. When none matches it returns null, and
    /// the next read searches again.
    /// </summary>
    internal Transform _Spine
    {
        get
        {
            if (spine != null)
            {
                return spine;
            }
            else
            {
                Component[] transforms = objectToAnimate.GetComponentsInChildren(typeof(Transform));
                foreach (Transform t in transforms)
                {
                    if (t.name == "SkaterSpine1")
                    {
                        spine = t;
                        return spine;
                    }
                }
                return spine;
            }
        }
    }
	
    /// <summary>
    /// Tells UpdateLoco whether the current state continues the previous tick's group, so that
    /// moving inside a group does not restart the play sequence. The groups are air states, left
    /// turns, right turns and straight riding. Any other state continues only when it equals
    /// lastFrameState; that fallback compares skater.lState, which is also the only value callers
    /// pass. Example: Ollie after Falling returns true, and TurningLeft after Coasting returns
    /// false.
    /// </summary>
    bool IsMemberOfLastLocoSet(Skater.Loco state)
    {
        switch (state)
        {
            case Skater.Loco.PreFalling:
            case Skater.Loco.VertPreFalling:
            case Skater.Loco.Falling:
                // A falling state continues the group after any air or vertical state,
                // VertSwitchFeet included.
                if ((lastFrameState == Skater.Loco.PreFalling || lastFrameState == Skater.Loco.VertPreFalling || lastFrameState == Skater.Loco.Falling))
                {
                    return true;
                }
                if (lastFrameState == Skater.Loco.VertAir || lastFrameState == Skater.Loco.VertLaunch)
                {
                    return true;
                }
                if (lastFrameState == Skater.Loco.VertSwitchFeet || lastFrameState == Skater.Loco.VertPrelanding)
                {
                    return true;
                }
                if (lastFrameState == Skater.Loco.Ollie || lastFrameState == Skater.Loco.Nollie || lastFrameState == Skater.Loco.Prelanding)
                {
                    return true;
                }
                return false;
            case Skater.Loco.Ollie:
            case Skater.Loco.Nollie:
            case Skater.Loco.Prelanding:
            // VertSwitchFeet continues an air group when it was the previous state, but as the
            // current state it falls to the equality check at the end.
            case Skater.Loco.VertLaunch:
            case Skater.Loco.VertAir:
            case Skater.Loco.VertPrelanding:
                if (lastFrameState == Skater.Loco.PreFalling || lastFrameState == Skater.Loco.VertPreFalling || lastFrameState == Skater.Loco.Falling)
                {
                    return true;
                }
                if (lastFrameState == Skater.Loco.VertAir || lastFrameState == Skater.Loco.VertLaunch)
                {
                    return true;
                }
                if (lastFrameState == Skater.Loco.VertSwitchFeet || lastFrameState == Skater.Loco.VertPrelanding)
                {
                    return true;
                }
                if (lastFrameState == Skater.Loco.Ollie || lastFrameState == Skater.Loco.Nollie || lastFrameState == Skater.Loco.Prelanding)
                {
                    return true;
                }
                return false;
            case Skater.Loco.TurningLeft:
            case Skater.Loco.CarvingLeft:
            case Skater.Loco.StandTurningLeft:
                if (lastFrameState == Skater.Loco.TurningLeft || lastFrameState == Skater.Loco.CarvingLeft || lastFrameState == Skater.Loco.StandTurningLeft)
                {
                    return true;
                }
                return false;
            case Skater.Loco.TurningRight:
            case Skater.Loco.CarvingRight:
            case Skater.Loco.StandTurningRight:
                if (lastFrameState == Skater.Loco.TurningRight || lastFrameState == Skater.Loco.CarvingRight || lastFrameState == Skater.Loco.StandTurningRight)
                {
                    return true;
                }
                return false;
            case Skater.Loco.Idling:
            case Skater.Loco.Coasting:
            case Skater.Loco.Gliding:
                if (lastFrameState == Skater.Loco.Gliding || lastFrameState == Skater.Loco.Coasting || lastFrameState == Skater.Loco.Idling)
                {
                    return true;
                }
                return false;
        }
        return (skater.lState == lastFrameState);
    }

	/// <summary>
	/// Per-frame entry point. It does nothing while skater is null or the game is paused. Otherwise
	/// it copies the skater's time step into dT, which every fade in this class uses, and runs
	/// UpdateLoco.
	/// </summary>
	public void Tick()
	{
		if(skater && (!GameManager.instance.IsPaused()))
		{

            // Covers a rider who is a skier now but was not one when Start ran.
            if (skater.isSkier && backwardTurns == null)
            {
                backwardTurns = new TurnSet("Backwards", string.Empty, "BackwardsSkatingIdle", objectToAnimate, animStateLookup);
            }

            // Switched on every tick, so the component animates even if it was disabled elsewhere.
            objectToAnimate.animation.enabled = true;

            dT = skater.dT;

            UpdateLoco();

		}
	} 

    /// <summary>
    /// True while any of the five named additive clips plays. Riding checks it so that a new slope
    /// reaction does not start over one already running.
    /// </summary>
    public bool IsAdditivePlaying()
    {
        if (objectToAnimate.animation.IsPlaying("SlopeReact"))
        {
            return true;
        }
        if (objectToAnimate.animation.IsPlaying("SlopeReactUp"))
        {
            return true;
        }
        if (objectToAnimate.animation.IsPlaying("DownHillLandBSAdd"))
        {
            return true;
        }
        if (objectToAnimate.animation.IsPlaying("DownHillLandFSAdd"))
        {
            return true;
        }
        if (objectToAnimate.animation.IsPlaying("DownHillLandAdd"))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same check, limited to the three downhill landing additives.
    /// </summary>
    public bool IsDownHillLandPlaying()
    {
        if (objectToAnimate.animation.IsPlaying("DownHillLandBSAdd"))
        {
            return true;
        }
        if (objectToAnimate.animation.IsPlaying("DownHillLandFSAdd"))
        {
            return true;
        }
        if (objectToAnimate.animation.IsPlaying("DownHillLandAdd"))
        {
            return true;
        }
        return false;
    }
	
	/// <summary>
	/// Runs first in UpdateLoco. Finished slope and downhill clips fade out, and the grind balance
	/// clips are stopped outside Grinding. The downhill landing additives are capped to
	/// skater.maxAdditiveWeight in the cases below; the slope reactions are never capped here.
	/// </summary>
	private void ManageAdditiveAnims()
	{
        StopAdditiveAnimIfStopped("SlopeReact");
        StopAdditiveAnimIfStopped("SlopeReactUp");
        StopAdditiveAnimIfStopped("DownHillLandBSAdd");
        StopAdditiveAnimIfStopped("DownHillLandFSAdd");
        StopAdditiveAnimIfStopped("DownHillLandAdd");

		// Balance additives may only play while grinding; every other state stops them at once,
		// with no fade.
		if(skater.lState != Skater.Loco.Grinding)
		{
			Stop("SlideBSBalanceLeft");
            Stop("SlideBSBalanceRight");
            Stop("SlideFSBalanceLeft");
            Stop("SlideFSBalanceRight");
            Stop("GrindBalanceLeft");
            Stop("GrindBalanceRight");
            Stop("SlideBSBalanceLeft");
            Stop("SlideBSBalanceRight");
            Stop("SlideFSBalanceLeft");
            Stop("SlideFSBalanceRight");
            Stop("GrindBalanceLeft");
            Stop("GrindBalanceRight");
		}


        // The cap moves by the acceleration times dT each tick and is floored at zero; no upper
        // bound is applied here. Example: with acceleration -2 and dT 0.02, a cap of 0.5 becomes
        // 0.46.
        skater.maxAdditiveWeight = Mathf.Max(0, skater.maxAdditiveWeight + skater.maxAdditiveWeightAcceleration * dT);

        float constrainTo = skater.maxAdditiveWeight;

        // adjust the maximum additive weights in special situations
        switch (skater.lState)
        {
            // SwitchFeet leaves the downhill additives at whatever weight they already have.
            case Skater.Loco.SwitchFeet:
                break;
            case Skater.Loco.Kicking:
                ConstrainAdditiveAnim("DownHillLandBSAdd", constrainTo);
                ConstrainAdditiveAnim("DownHillLandFSAdd", constrainTo);
                ConstrainAdditiveAnim("DownHillLandAdd", constrainTo);
                break;
            default:
                // In all other states the cap applies when the rider is nearly stopped, faster
                // than twice glideSpeedLevel1, at a high angle, or in any state other than
                // Coasting or carving. Only coasting or carving at moderate speed on a low angle
                // keeps full weight.
                if (skater.speed <= epsilonSpeed || skater.speed > skater.riding.glideSpeedLevel1 * 2 || skater.atHighAngle ||
                    (skater.lState != Skater.Loco.Coasting && skater.lState != Skater.Loco.CarvingLeft && skater.lState != Skater.Loco.CarvingRight))
                {
                    ConstrainAdditiveAnim("DownHillLandBSAdd", constrainTo);
                    ConstrainAdditiveAnim("DownHillLandFSAdd", constrainTo);
                    ConstrainAdditiveAnim("DownHillLandAdd", constrainTo);
                }
                break;
        }
	}

    /// <summary>
    /// Order matters. Additives come first, then transition detection and lastState bookkeeping,
    /// then the state dispatch, then the turn-set fade. Last, this tick's values are copied into
    /// the last-frame fields, which the next tick and several helpers read.
    /// </summary>
    private void UpdateLoco()
    {              

        ManageAdditiveAnims();

        transitionedThisFrame = false;
        // Leaving the group resets the base-class fields bStopped, LocoCounter and LocoTimer to
        // their start values and flags the tick as a transition; Falling does the same reset when
        // the active trick changes.
        if (!IsMemberOfLastLocoSet(skater.lState))
        {
            bStopped = false;
            LocoCounter = 1;
            LocoTimer = -1f;
            transitionedThisFrame = true;
        }
        // In the crouch states, a change in either direction input counts as a transition even
        // though the state is unchanged.
        if(skater.lState == Skater.Loco.OllieCrouch || skater.lState==Skater.Loco.NollieCrouch || skater.lState==Skater.Loco.FSGrabCrouch || skater.lState == Skater.Loco.BSGrabCrouch || skater.lState==Skater.Loco.DoubleGrabCrouch)
        {
            if(pressingLeftLastFrame != pressingLeft || pressingRightLastFrame != pressingRight)
            {
                bStopped = false;
                LocoCounter = 1;
                LocoTimer = -1f;
				transitionedThisFrame = true;
            }
        }	

        if (skater.lState != lastFrameState)
        {
            timeInState = 0;
        }

        // lastState moves only on a state change, while timeInState grows by dT on every tick the
        // state holds.
        if(skater.lState != lastFrameState)
        {
            lastState = lastFrameState;
        }
        else
        {
            timeInState += dT;
        }

        // Cleared before the dispatch plays this tick's clips.
        numLocoAnims = 0;

        switch (skater.lState)
        {
            case Skater.Loco.RunningOut:
                PlaySingleLocoThenLooped("RunOut", 0.1f, 1f);
                break;
            case Skater.Loco.JumpingOut:
                PlaySingleLocoThenLooped("RunOutJump", 0.1f, 1f);
                break;
            case Skater.Loco.Bailing:
                break;
            case Skater.Loco.Chatting:
                Chatting();
                break;
            // Riding fakey swaps the side, so a left power carve uses the right-hand handler; the
            // other three power-carve cases follow the same rule.
            case Skater.Loco.PowerCarvingLeft:
                {
                    if (!skater.fakey)
                    {
                        PowerCarvingLeft();
                    }
                    else
                    {
                        PowerCarvingRight();
                    }
                    break;
                }
            case Skater.Loco.PowerCarvingRight:
                {
                    if (!skater.fakey)
                    {
                        PowerCarvingRight();
                    }
                    else
                    {
                        PowerCarvingLeft();
                    }
                    break;
                }
            case Skater.Loco.PowerCarvingLeftPost:
                {
                    if (!skater.fakey)
                    {
                        PowerCarvingLeftPost();
                    }
                    else
                    {
                        PowerCarvingRightPost();
                    }
                    break;
                }
            case Skater.Loco.PowerCarvingRightPost:
                {
                    if (!skater.fakey)
                    {
                        PowerCarvingRightPost();
                    }
                    else
                    {
                        PowerCarvingLeftPost();
                    }
                    break;
                }
            case Skater.Loco.SwitchFeet:
                PlaySingleLocoThenLooped("SkatingIdle2Fakey", 0f, 1f);
                break;
            case Skater.Loco.AirSwitchFeet:
                PlaySingleLocoThenLooped("AirIdle2Fakey", 0f, 1f);
                break;
            case Skater.Loco.VertSwitchFeet:
                PlaySingleLocoThenLooped("AirIdle2Fakey", 0f, 1f);
                break;
            // All straight, turning, carving and stand-turning states share Riding, which drives a
            // turn set.
            case Skater.Loco.Idling:
            case Skater.Loco.Coasting:
            case Skater.Loco.Gliding:
            case Skater.Loco.TurningLeft:
            case Skater.Loco.TurningRight:
            case Skater.Loco.CarvingLeft:
            case Skater.Loco.CarvingRight:
            case Skater.Loco.StandTurningLeft:
            case Skater.Loco.StandTurningRight:
				
                {
                    Riding();
                    break;
                }
            case Skater.Loco.StartRun:
                StartRun();
                break;
            case Skater.Loco.GoldRun:
                GoldRun();
                break;
            case Skater.Loco.SilverRun:
                SilverRun();
                break;
            case Skater.Loco.BronzeRun:
                BronzeRun();
                break;
            case Skater.Loco.FailRun:
                FailRun();
                break;
            case Skater.Loco.Revert:
                Revert();
                break;
            // Every ollie, nollie, bounce, fall and vertical air state goes through Falling, which
            // picks among ollie, grab and air clips.
            case Skater.Loco.OllieFromGrind:
                Falling();
                break;
            case Skater.Loco.Ollie:
                Falling();
                break;
            case Skater.Loco.NollieFromGrind:
                Falling();
                break;
            case Skater.Loco.Nollie:
                Falling();
                break;
            case Skater.Loco.AirBouncing:
                Falling();
                break;
            case Skater.Loco.Falling:
                Falling();
                break;
            case Skater.Loco.VertPreFalling:
                Falling();
                break;
            case Skater.Loco.PreFalling:
				// A skier riding fakey leaves the ground with the backward transition clip;
				// everyone else uses the forward one.
				if(skater.fakey && skater.isSkier)
				{
                    PlaySingleLocoThenLooped("BackwardsSkating2AirIdle", 0.05f, 1f);
				}
				else
				{
                	PlaySingleLocoThenLooped("Skating2AirIdle", 0.05f, 1f);
				}
                break;
            case Skater.Loco.VertLaunch:
                Falling();
                break;
            case Skater.Loco.VertAir:
                Falling();
                break;
            case Skater.Loco.VertLip:
                PlaySingleLocoThenLooped("LipStall", 0.25f, 1f);
                break;
            case Skater.Loco.VertLipDismount:
                PlaySingleLocoThenLooped("LipStallRelease", 0f, 1f);
                break;
            case Skater.Loco.LandingGood:
                Landing();
                break;
            case Skater.Loco.LandingBad:
                PlaySingleLocoThenLooped("LandingSquirrely", 0.05f, 1f);
                break;
            case Skater.Loco.Prelanding:
                JumpTrickLand();
                break;
            case Skater.Loco.VertPrelanding:
                JumpTrickLand();
                break;
            case Skater.Loco.SkidLeft:
                // The skid clip plays only when the state before the skid was an air state, as
                // judged by skater.AirState; otherwise the rider just holds the matching idle.
                // Riding fakey swaps the side of the clip.
                if (skater.AirState(lastState))
                {
                    if (!skater.fakey)
                    {
                        PlaySingleLocoThenLooped("SkidLeft", 0.05f, 1f);
                    }
                    else
                    {
                        PlaySingleLocoThenLooped("SkidRight", 0.05f, 1f);
                    }
                }
                else
                {
					if(skater.fakey && skater.isSkier)
					{
                    	PlaySingleLocoThenLooped("BackwardsSkatingIdle", 0.05f, 1f);
					}
					else
					{
                    	PlaySingleLocoThenLooped("SkatingIdle", 0.05f, 1f);
					}
                }
                break;
            case Skater.Loco.SkidRight:
                if (skater.AirState(lastState))
                {
                    if (!skater.fakey)
                    {
                        PlaySingleLocoThenLooped("SkidRight", 0.05f, 1f);
                    }
                    else
                    {
                        PlaySingleLocoThenLooped("SkidLeft", 0.05f, 1f);
                    }
                }
                else
                {
					if(skater.fakey && skater.isSkier)
				 	{
                    	PlaySingleLocoThenLooped("BackwardsSkatingIdle", 0.05f, 1f);
				 	}
					else
				 	{
                    	PlaySingleLocoThenLooped("SkatingIdle", 0.05f, 1f);
				 	}
                }
                break;
            case Skater.Loco.Grinding:
                this.Grinding();
                break;
            case Skater.Loco.Dismounting:
                Dismounting();
                break;
            case Skater.Loco.CurbPop:
				if(skater.fakey && skater.isSkier)
				{
                    PlaySingleLocoThenLooped("BackwardsSkatingIdle", 0.05f, 1f);
				}
				else
				{
                	PlaySingleLocoThenLooped("SkatingIdle", 0.05f, 1f);
				}
                break;

            case Skater.Loco.ToeBouncing:
                PlaySingleLocoThenLooped("ToeSlam", 0.05f, 1f, 0f);
                break;
            case Skater.Loco.ChestBouncing:
                PlaySingleLocoThenLooped("WallReactFront", 0.05f, 1f, 0f);
                break;
            case Skater.Loco.ReflectBS:
                PlaySingleLocoThenLooped("WallReactBS", 0.05f, 1f, 0f);
                break;
            case Skater.Loco.ReflectFS:
                PlaySingleLocoThenLooped("WallReactFront", 0.05f, 1f, 0f);
                break;
            // An unhandled state falls back to looping SkatingIdle and logs the state as an error.
            default:
                LoopAnim("SkatingIdle");
                GeneratedPlugin.DebugLogError("missing state " + skater.lState);
                break;
        }

        // While grinding, the fakey value recorded at the start of the grind picks which turn set
        // fades, not the current value.
        bool fakey = skater.fakey;
        if(skater.lState == Skater.Loco.Grinding)
        {
            fakey = skater.grinding.wasFakey;
        }

        // Outside the riding states, the turn idles fade out. On the first tick after the riding
        // group, StartFadeFromSet snapshots their weights; on later ticks, FadeFromSet continues
        // the fade.
        switch (skater.lState)
        {
            case Skater.Loco.Idling:
            case Skater.Loco.Coasting:
            case Skater.Loco.Gliding:

            case Skater.Loco.TurningLeft:
            case Skater.Loco.TurningRight:
            case Skater.Loco.CarvingLeft:
            case Skater.Loco.CarvingRight:
            case Skater.Loco.StandTurningLeft:
            case Skater.Loco.StandTurningRight:
            case Skater.Loco.StartRun:
                break;
            default:
                #region allow current turn set to continue (must be in a new turn set)
                switch (lastFrameState)
                {
                    case Skater.Loco.Idling:
                    case Skater.Loco.Coasting:
                    case Skater.Loco.Gliding:
                    case Skater.Loco.TurningLeft:
                    case Skater.Loco.TurningRight:
                    case Skater.Loco.CarvingLeft:
                    case Skater.Loco.CarvingRight:
                    case Skater.Loco.StandTurningLeft:
                    case Skater.Loco.StandTurningRight:
                    case Skater.Loco.StartRun:
                        {
                            if(fakey && skater.isSkier)
                            {
                                backwardTurns.StartFadeFromSet(this);
                            }
                            else
                            {
                                regularTurns.StartFadeFromSet(this);
                            }
                        }
                        break;
                    default:
                        if (fakey && skater.isSkier)
                        {
                            backwardTurns.FadeFromSet(this);
                        }
                        else
                        {
                            regularTurns.FadeFromSet(this);
                        }
                        break;
                }
                #endregion
                break;

        }
        // Bookkeeping for the next tick. hitSlopeIn and hitSlopeOut are cleared here after Riding
        // has read them, so they act as one-tick signals.
        lastFrameState = skater.lState;
        lastFrameTrick = skater.trickType;
        skater.hitSlopeIn = false;
        skater.hitSlopeOut = false;
        pressingLeftLastFrame = pressingLeft;
        pressingRightLastFrame = pressingRight;
    }

    private void PowerCarvingRight()
    {
        PowerSlideRight();
    }
    /// <summary>
    /// After a power carve, settles into the right-turn idle of the set that matches the rider's
    /// direction. The left-side Post handler below mirrors this.
    /// </summary>
    private void PowerCarvingRightPost()
    {
        if (skater.fakey && skater.isSkier)
        {
            ThenPlayLocoLoop(backwardTurns.mRightIdle, 0.05f, 1f);
        }
        else
        {
            ThenPlayLocoLoop(regularTurns.mRightIdle, 0.05f, 1f);
        }
    }
    /// <summary>
    /// Above twice glideSpeedLevel1 it plays the downhill slide; at or below that speed it plays
    /// the power slide.
    /// </summary>
    private void PowerCarvingLeft()
    {
        if (skater.speed > skater.riding.glideSpeedLevel1 * 2)
        {
            DownhillSlideLeft();
        }
        else
        {
            PowerSlideLeft();
        }
    }
    private void PowerCarvingLeftPost()
    {
        if (skater.fakey && skater.isSkier)
        {
            ThenPlayLocoLoop(backwardTurns.mLeftIdle, 0.05f, 1f);
        }
        else
        {
            ThenPlayLocoLoop(regularTurns.mLeftIdle, 0.05f, 1f);
        }
    }

    /// <summary>
    /// A skier riding fakey uses the backward clip. In each case, a true result from
    /// PlaySingleLocoThenLooped sets skater.animFlag; PowerSlideLeft does the same.
    /// </summary>
    private void PowerSlideRight()
    {
        if (skater.fakey && skater.isSkier)
        {
            if (PlaySingleLocoThenLooped("BackwardsPowerSlideRight", 0.2f, 1f))
            {
                skater.animFlag = true;
            }
        }
        else
        {
            if (PlaySingleLocoThenLooped("PowerSlideRight", 0.2f, 1f))
            {
                skater.animFlag = true;
            }
        }
    }

    private void PowerSlideLeft()
    {
				if(skater.fakey && skater.isSkier)
				{
                    if (PlaySingleLocoThenLooped("BackwardsPowerSlideLeft", 0.2f, 1f))
                    {
                        skater.animFlag = true;
                    }
				}
				else
				{
                    if (PlaySingleLocoThenLooped("PowerSlideLeft", 0.2f, 1f))
                    {
                        skater.animFlag = true;
                    }
				}
    }


    private void DownhillSlideRight()
    {
        if (PlaySingleLocoThenLooped("DownhillSlideRight", 0.2f, 1f))
        {
            skater.animFlag = true;
        }
    }

    private void DownhillSlideLeft()
    {
        if (PlaySingleLocoThenLooped("DownhillSlideLeft", 0.2f, 1f))
        {
            skater.animFlag = true;
        }
    }

    private void Kicking()
    {
        //transition to a kick from chat
        if (lastState == Skater.Loco.Chatting)
        {
            skater.stopIK = true;
            GeneratedPlugin.DebugLogError("KICKING!");
            if (ThenPlayLocoStopAll("Chat2Kick", 0.05f, 1f))
            {
                skater.stopIK = false;
                skater.iLocoLooped = true;
            }
        }
        //everything else
        else
        {
            if (ThenPlayLocoStopAll("Kick", 0.1f, 1f))
            {
                skater.iLocoLooped = true;
            }
        }

        //then we continue to the kicking loop
        ThenPlayLocoLoop("KickLoop", 0.05f, 1f);
    }

    /// <summary>
    /// Plays the turnaround in two steps: an intro with a 0.25 s blend, then an outro with none.
    /// Skiers set animFlag and call RevertTurn when the outro step reports true. Non-skiers call
    /// RevertTurn once, when the intro step reports true, and set animFlag on the outro.
    /// </summary>
    private void Revert()
    {
        // skater.lastFrameLstate differs only on the first Revert tick, which re-arms the intro
        // branch.
        if (skater.lastFrameLstate != Skater.Loco.Revert)
        {
            revertTurnAround = false;
        }

        if (skater.isSkier)
        {
            if (skater.fakey)
            {
                if (ThenPlayLoco("Backwards2SkatingIdleIntro", 0.25f, 1f) && !revertTurnAround)
                {
                    revertTurnAround = true;
                    Debug.Log("revert turnaround");
                }
                if (ThenPlayLoco("Backwards2SkatingIdleOutro", 0f, 1f))
                {
                    skater.animFlag = true;
                    skater.RevertTurn();
                }
            }
            else
            {
                if (ThenPlayLoco("SkatingIdle2BackwardsIntro", 0.25f, 1f) && !revertTurnAround)
                {
                    revertTurnAround = true;
                    Debug.Log("revert turnaround");
                }
                if (ThenPlayLoco("SkatingIdle2BackwardsOutro", 0f, 1f))
                {
                    skater.animFlag = true;
                    skater.RevertTurn();
                }
            }
        }
        else
        {
            if (ThenPlayLoco("SkatingIdleJump2FakeyIntro", 0.25f, 1f) && !revertTurnAround)
            {
                skater.RevertTurn();
                revertTurnAround = true;
                Debug.Log("revert turnaround");
            }
            if (ThenPlayLoco("SkatingIdleJump2FakeyOutro", 0f, 1f))
            {
                skater.animFlag = true;
            }
        }
    }

    /// <summary>
    /// The blend into chat idle is instant when coming straight from RunningOut and takes 0.3 s
    /// from any other state; the looping ChatIdle follows it.
    /// </summary>
    private void Chatting()
    {
        //transition from firing off into chatting idle
        if (lastFrameState == Skater.Loco.RunningOut)
        {
            ThenPlayLoco("Brake2ChatIdle", 0f, 1f);
        }
        else
        {
            ThenPlayLoco("Brake2ChatIdle", 0.3f, 1f);
        }
        //Chatting idle
        ThenPlayLocoLoop("ChatIdle", 0f, 1f);
    }

    /// <summary>
    /// Stops a clip only when it is playing; TurnSet also calls this for its idles.
    /// </summary>
    private void Stop(string anim)
    {
		if (objectToAnimate.animation.IsPlaying(anim)) {
			objectToAnimate.animation.Stop(anim);
		}
    }
    /// <summary>
    /// Fades a finished additive clip instead of cutting it off. Once normalizedTime reaches 1, the
    /// weight falls by 5 per second of fixedDeltaTime rather than dT; once it is at or below zero,
    /// it is set to zero and stopped. From weight 1 with a fixedDeltaTime of 0.02, that takes about
    /// 10 calls plus one to stop.
    /// </summary>
    private void StopAdditiveAnimIfStopped(string anim)
    {
        if (objectToAnimate.animation.IsPlaying(anim) && animStateLookup[anim].normalizedTime >= 1)
        {
            if (animStateLookup[anim].weight > 0f)
            {
                animStateLookup[anim].weight -= Time.fixedDeltaTime * 5;
			}
			else 
			{
                animStateLookup[anim].weight = 0f;
                objectToAnimate.animation.Stop(anim);
			}
        }
    }

    /// <summary>
    /// Only ever lowers a playing clip's weight to the cap; it never raises it, and stopped clips
    /// are left alone.
    /// </summary>
    private void ConstrainAdditiveAnim(string anim, float weight)
    {
        if (objectToAnimate.animation.IsPlaying(anim) && animStateLookup[anim].weight > weight)
        {
            animStateLookup[anim].weight = weight;
        }
    }
    /// <summary>
    /// Drives the matching turn set. It then starts a slope reaction when a slope flag was raised
    /// this tick, none of the listed additives is playing and the state is not LandingGood.
    /// hitSlopeIn takes precedence over hitSlopeOut.
    /// </summary>
    private void Riding()
    {

        //Turning
        {
			// A skier riding fakey uses the backward set; every other rider uses the regular set.
			if(skater.fakey && skater.isSkier)
			{
                backwardTurns.Update(this);
			}
			else
			{
                regularTurns.Update(this);
			}
        }

        if (!IsAdditivePlaying() && skater.lState != Skater.Loco.LandingGood)
        {
            if(skater.hitSlopeIn)
            {
				if(skater.fakey && skater.isSkier)
				{
                    objectToAnimate.animation.Play("BackwardsSlopeReact");
				}
				else
				{
					objectToAnimate.animation.Play("SlopeReact");
				}
            }
            else if(skater.hitSlopeOut)
            {
				if(skater.fakey && skater.isSkier)
				{
                    objectToAnimate.animation.Play("BackwardsSlopeReactUp");
				}
				else
				{
                     objectToAnimate.animation.Play("SlopeReactUp");
				}
            }
        }
    }

    /// <summary>
    /// Plays an intro followed by a looping clip, chosen by trick type; any other trick type plays
    /// nothing here. For a grind begun fakey, a skier gets the backward intro with the same-side
    /// loop, while a non-skier gets the opposite side's intro and loop.
    /// </summary>
    private void Grinding()
    {
        switch (skater.trickType)
        {
            case Skater.TrickType.Grind50Frontside:
            case Skater.TrickType.Grind50Backside:
            case Skater.TrickType.Grind50FrontsideReversed:
            case Skater.TrickType.Grind50BacksideReversed:
                ThenPlayLoco("RailSlide5050Intro", 0f, 1f);
                ThenPlayLocoLoop("RailSlide5050Loop", 0f, 1f);
                break;
            case Skater.TrickType.BoardSlideFront:
                if(skater.grinding.wasFakey)
                {
                    if (skater.isSkier)
                    {
                        ThenPlayLoco("BackwardsRailSlideFrontsideIntro", 0f, 1f);
                        ThenPlayLocoLoop("RailSlideFrontsideLoop", 0f, 1f);
                    }
                    else
                    {
                        ThenPlayLoco("RailSlideBacksideIntro", 0f, 1f);
                        ThenPlayLocoLoop("RailSlideBacksideLoop", 0f, 1f);
                    }
                }
                else
                {
                    ThenPlayLoco("RailSlideFrontsideIntro", 0f, 1f);
                    ThenPlayLocoLoop("RailSlideFrontsideLoop", 0f, 1f);
                }
                break;
            case Skater.TrickType.BoardSlideBack:
                if (skater.grinding.wasFakey)
                {
                    if (skater.isSkier)
                    {
                        ThenPlayLoco("BackwardsRailSlideBacksideIntro", 0f, 1f);
                        ThenPlayLocoLoop("RailSlideBacksideLoop", 0f, 1f);
                    }
                    else
                    {
                        ThenPlayLoco("RailSlideFrontsideIntro", 0f, 1f);
                        ThenPlayLocoLoop("RailSlideFrontsideLoop", 0f, 1f);
                    }
                }
                else
                {
                    ThenPlayLoco("RailSlideBacksideIntro", 0f, 1f);
                    ThenPlayLocoLoop("RailSlideBacksideLoop", 0f, 1f);
                }
                break;
        }
    }

    /// <summary>
    /// Plays the outro that matches the grind's trick type; other trick types play nothing.
    /// </summary>
    private void Dismounting()
    {
        switch (skater.trickType) 
        {
            case Skater.TrickType.Grind50Frontside:
            case Skater.TrickType.Grind50Backside:
            case Skater.TrickType.Grind50FrontsideReversed:
            case Skater.TrickType.Grind50BacksideReversed:
                PlaySingleLocoThenLooped("RailSlide5050Outro", 0f, 1f);
                break;
            case Skater.TrickType.BoardSlideFront:
                PlaySingleLocoThenLooped("RailSlideFrontsideOutro", 0f, 1f);
                break;
            case Skater.TrickType.BoardSlideBack:
                PlaySingleLocoThenLooped("RailSlideBacksideOutro", 0f, 1f);
                break;
        }
    }

    /// <summary>
    /// Handles the Ollie state on behalf of Falling, returning false in every other state so that
    /// Falling goes on to grabs and air clips. On the first Ollie tick, a skier riding fakey is
    /// turned around with SkiAirTurnAround. The Ollie clip is followed by the looping AirIdle.
    /// </summary>
    private bool JumpTrick()
    {      
        float speed = 1f;

        if (skater.lState == Skater.Loco.Ollie)
        {
            if (skater.lastFrameLstate != Skater.Loco.Ollie)
            {
                if(skater.isSkier)
                {
                    if(skater.fakey)
                    {
                        skater.SkiAirTurnAround();
                    }
                }
            }

				// When the Ollie step reports true, skater.iLocoLooped is set.
				if (ThenPlayLoco("Ollie", 0.05f, speed)) {
					skater.iLocoLooped = true;
				}
			ThenPlayLocoLoop("AirIdle", 0f, 1f);
			return true;
		}

		return false;
    }


    /// <summary>
    /// Blocks leaving a landing only while LandingSquirrely is playing and has not reached
    /// normalized time 1; if it is stopped or finished, the exit is allowed.
    /// </summary>
    public bool CanExitLanding()
    {
        if (objectToAnimate.animation.IsPlaying("LandingSquirrely") && animStateLookup["LandingSquirrely"].normalizedTime < 1f)
        {
            return false;
        }
        return true;
	}
	
    float calculateAdditiveWeight()
    {
        //once legs are apart and knees are bent, additive weight needs to be at maximum
        float knee_displacement = Mathf.Min((skater.ankleBoneL.position - skater.hipBoneL.position).magnitude, (skater.ankleBoneR.position - skater.hipBoneR.position).magnitude);
        return Mathf.Max(0, Mathf.Min(1f, knee_displacement * 2.0f - 0.4f));
    }

    /// <summary>
    /// Judges whether the landing is backward. The board's forward vector and the velocity
    /// direction are both projected onto the ground plane; a negative dot means travel against the
    /// board's nose. Example: a velocity opposite to the board's forward gives a dot near -1.
    /// </summary>
    private void Landing()
    {
        	float dot = Vector3.Dot(Util.ProjectOntoPlane(skater.board.transform.forward, skater.board.GetGroundNormal()), Util.ProjectOntoPlane(skater.velocity.normalized, skater.board.GetGroundNormal()));
			// Backward or fakey landings use BackwardsLanding for skiers. A skier landing backward
			// while not fakey is turned around once, on the first LandingGood tick. Non-skiers use
			// the normal Landing clip in every case.
			if(skater.fakey || dot < 0)
			{
				if(skater.isSkier)
				{
                    PlaySingleLoco("BackwardsLanding", 0.05f, 1.5f);					
                    if (lastFrameState != Skater.Loco.LandingGood)
                    {
                        if (!skater.fakey)
                        {
                            GeneratedPlugin.DebugLog("switch foot last frame " + lastFrameState);
                            skater.SkiAirTurnAround();
                        }

                    }
				}
				else
				{
                    PlaySingleLoco("Landing", 0.05f, 1.5f);
				}
			}
			else
			{
                PlaySingleLoco("Landing", 0.05f, 1.5f);
			}
    }

    /// <summary>
    /// A grab takes precedence. The prep clip blends in instantly when skater.lastState, the
    /// Skater's own field rather than this class's lastState, is an ollie state other than
    /// Prelanding; otherwise it blends over 0.2 s. landAhoy picks OllieLandPrep over
    /// LandingReadyIdle.
    /// </summary>
    private void JumpTrickLand()
    {
        if (!GrabIfApplicable())
        {
            float transitionRate = 0.2f;
            if (skater.OllieState(skater.lastState) && skater.lastState != Skater.Loco.Prelanding)
            {
                transitionRate = 0f;

            }
            bStopped = false;
            if (skater.landAhoy)
            {
                PlaySingleLocoThenLooped("OllieLandPrep", transitionRate, 1f);
            }
            else
            {
                PlaySingleLocoThenLooped("LandingReadyIdle", transitionRate, 1f);
            }
        }
    }

    /// <summary>
    /// Shared handler for the air states. It zeroes the turn-set weights and restarts the sequence
    /// when a new non-null trick appears. It then takes the first match: ollie, grab, fakey skier
    /// transition, pitch flips, rolls, a straight AirIdle, or a rotation in the direction of
    /// facingSpeed's sign.
    /// </summary>
    private void Falling()
    {
        #region Turn Set Exits
        regularTurns.ExitSet();
        if (skater.isSkier)
        {
            backwardTurns.ExitSet();
        }
        #endregion

        // A null trick after a real one does not reset; only a switch to a non-null trick does.
        if (GameManager.activeCharacter.activeTrick != lastTrick)
        {
            if (GameManager.activeCharacter.activeTrick != null)
            {
                bStopped = false;
                LocoCounter = 1;
                LocoTimer = -1f;
            }            
        }

        if (!JumpTrick())
        {
            if (!GrabIfApplicable())
            {
                if (skater.isSkier && skater.fakey)
                {
                    // When the backward take-off step reports true, the skier is turned around
                    // with SkiAirTurnAround.
                    if (ThenPlayLoco("BackwardsSkating2AirIdle", 0.2f, 1f))
                    {
                        skater.SkiAirTurnAround();
                    }
                }
                else if (skater.flipForward && skater.jumping.flipRate != 0)
                {
                    LoopAnim("AirPitchForward", 0.2f, 1f);
                    noTransitionTime = false;
                }
                else if (skater.flipBack && skater.jumping.flipRate != 0)
                {
                    LoopAnim("AirPitchBackward", 0.2f, 1f);
                    noTransitionTime = false;
                }
                else if (skater.aerialForward)
                {
                    LoopAnim("AirRollForward", 0.2f, 1f);
                    noTransitionTime = false;
                }
                else if (skater.aerialBack)
                {
                    LoopAnim("AirRollBackward", 0.2f, 1f);
                    noTransitionTime = false;
                }
                else if (skater.facingSpeed == 0)
                {
                    //don't aerialTransition straight out of a fakey ski because we still need the switch
                    if (!(skater.isSkier && skater.fakey))
                    {
                        ThenPlayLoco("Skating2AirIdle", 0.2f, 1f);
                    }
                    if(noTransitionTime)
                    {
                        ThenPlayLocoLoop("AirIdle", 0f, 1f);
                    }
                    else
                    {
                        ThenPlayLocoLoop("AirIdle", 0.2f, 1f);
                    }
                }
                else if (skater.facingSpeed > 0)
                {
                        LoopAnim("AirRotateRight", 0.2f, 1f);
                    noTransitionTime = false;
                }
                else
                {
                        LoopAnim("AirRotateLeft", 0.2f, 1f);
                    noTransitionTime = false;
                }
            }
        }
        // Recorded after the choice, so the next Falling call can compare against this tick's
        // trick.
        lastTrick = GameManager.activeCharacter.activeTrick;
    }

    private bool TrickChanged()
    {
        if(skater.trickType == lastFrameTrick)
        {
            return false;
        }

        // account for tweak
        if(skater.trickType == Skater.TrickType.GrabBSTweaked && lastFrameTrick == Skater.TrickType.GrabBS)
        {
            return false;
        }
        if (skater.trickType == Skater.TrickType.GrabBS && lastFrameTrick == Skater.TrickType.GrabBSTweaked)
        {
            return false;
        }
        if (skater.trickType == Skater.TrickType.GrabFSTweaked && lastFrameTrick == Skater.TrickType.GrabFS)
        {
            return false;
        }
        if(skater.trickType == Skater.TrickType.GrabFS && lastFrameTrick == Skater.TrickType.GrabFSTweaked)
        {
            return false;
        }
        if (skater.trickType == Skater.TrickType.GrabNoseTweaked && lastFrameTrick == Skater.TrickType.GrabNose)
        {
            return false;
        }
        if (skater.trickType == Skater.TrickType.GrabNose && lastFrameTrick == Skater.TrickType.GrabNoseTweaked)
        {
            return false;
        }
        if (skater.trickType == Skater.TrickType.GrabTailTweaked && lastFrameTrick == Skater.TrickType.GrabTail)
        {
            return false;
        }
        if (skater.trickType == Skater.TrickType.GrabTail && lastFrameTrick == Skater.TrickType.GrabTailTweaked)
        {
            return false;
        }
        if (skater.trickType == Skater.TrickType.GrabMuteTweaked && lastFrameTrick == Skater.TrickType.GrabMute)
        {
            return false;
        }
        if (skater.trickType == Skater.TrickType.GrabMute && lastFrameTrick == Skater.TrickType.GrabMuteTweaked)
        {
            return false;
        }
        if (skater.trickType == Skater.TrickType.GrabMelonTweaked && lastFrameTrick == Skater.TrickType.GrabMelon)
        {
            return false;
        }
        if (skater.trickType == Skater.TrickType.GrabMelon && lastFrameTrick == Skater.TrickType.GrabMelonTweaked)
        {
            return false;
        }
        if (skater.trickType == Skater.TrickType.GrabStaleFishTweaked && lastFrameTrick == Skater.TrickType.GrabStaleFish)
        {
            return false;
        }
        if (skater.trickType == Skater.TrickType.GrabStaleFish && lastFrameTrick == Skater.TrickType.GrabStaleFishTweaked)
        {
            return false;
        }
        if (skater.trickType == Skater.TrickType.GrabMethodTweaked && lastFrameTrick == Skater.TrickType.GrabMethod)
        {
            return false;
        }
        if (skater.trickType == Skater.TrickType.GrabMethod && lastFrameTrick == Skater.TrickType.GrabMethodTweaked)
        {
            return false;
        }
        if (skater.trickType == Skater.TrickType.GrabCrailTweaked && lastFrameTrick == Skater.TrickType.GrabCrail)
        {
            return false;
        }
        if (skater.trickType == Skater.TrickType.GrabCrail && lastFrameTrick == Skater.TrickType.GrabCrailTweaked)
        {
            return false;
        }
        if (skater.trickType == Skater.TrickType.GrabChickenSaladTweaked && lastFrameTrick == Skater.TrickType.GrabChickenSalad)
        {
            return false;
        }
        if (skater.trickType == Skater.TrickType.GrabChickenSalad && lastFrameTrick == Skater.TrickType.GrabChickenSaladTweaked)
        {
            return false;
        }
        if (skater.trickType == Skater.TrickType.GrabCanadianBaconTweaked && lastFrameTrick == Skater.TrickType.GrabCanadianBacon)
        {
            return false;
        }
        if (skater.trickType == Skater.TrickType.GrabCanadianBacon && lastFrameTrick == Skater.TrickType.GrabCanadianBaconTweaked)
        {
            return false;
        }
        if (skater.trickType == Skater.TrickType.GrabRoastBeefTweaked && lastFrameTrick == Skater.TrickType.GrabRoastBeef)
        {
            return false;
        }
        if (skater.trickType == Skater.TrickType.GrabRoastBeef && lastFrameTrick == Skater.TrickType.GrabRoastBeefTweaked)
        {
            return false;
        }
        if (skater.trickType == Skater.TrickType.GrabJapanAirTweaked && lastFrameTrick == Skater.TrickType.GrabJapanAir)
        {
            return false;
        }
        if (skater.trickType == Skater.TrickType.GrabJapanAir && lastFrameTrick == Skater.TrickType.GrabJapanAirTweaked)
        {
            return false;
        }
        if (skater.trickType == Skater.TrickType.GrabSuitCaseTweaked && lastFrameTrick == Skater.TrickType.GrabSuitCase)
        {
            return false;
        }
        if (skater.trickType == Skater.TrickType.GrabSuitCase && lastFrameTrick == Skater.TrickType.GrabSuitCaseTweaked)
        {
            return false;
        }
        if (skater.trickType == Skater.TrickType.GrabSlobTweaked && lastFrameTrick == Skater.TrickType.GrabSlob)
        {
            return false;
        }
        if (skater.trickType == Skater.TrickType.GrabSlob && lastFrameTrick == Skater.TrickType.GrabSlobTweaked)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Plays the current grab's start, loop and end clips and reports the hold time to the HUD. It
    /// returns true whenever a trick entry with a nonzero id is held, which tells callers to skip
    /// their own clips.
    /// </summary>
    private bool GrabIfApplicable()
    {
		
		// Only an active trick with an id above zero replaces the entry; otherwise the previous
		// entry is kept.
		if(GameManager.activeCharacter != null && GameManager.activeCharacter.activeTrick != null)
		{
	        if(GameManager.activeCharacter.activeTrick.id > 0)
	        {
	            currentTrickEntry = GameManager.activeCharacter.activeTrick;
	        }
		}
		
        bool isSkater = skater == GameManager.skater;
        // On a change of entry, if the new entry is set and this is GameManager.skater, the time
        // since trickStartTime goes to the HUD, capped at trickMaxHoldTime and flagged true when
        // capped. Example with a cap of 2: 2.5 s reports (2, true), and 1.2 s reports (1.2,
        // false). The timer then restarts.
        if (lastTrickEntry != currentTrickEntry)
        {
            if (currentTrickEntry != null && currentTrickEntry.id != 0 && isSkater)
            {
                if (Time.timeSinceLevelLoad - trickStartTime > trickMaxHoldTime)
                {
                    GUIHudScreen.instance.TrickComplete(trickMaxHoldTime,true);
                }
                else
                {
                    GUIHudScreen.instance.TrickComplete(Time.timeSinceLevelLoad - trickStartTime,false);
                }
            }

            trickStartTime = Time.timeSinceLevelLoad;
            lastTrickEntry = currentTrickEntry;
        }

        if (currentTrickEntry != null && currentTrickEntry.id != 0)
        {
            // An entry with no start clip is treated as handled without playing anything.
            if (String.IsNullOrEmpty(currentTrickEntry.animStart))
            {
                return true;
            }
            
            ThenPlayLoco(currentTrickEntry.animStart, 0.15f, 1f);
            // The loop plays only while the entry has a loop clip, more than one second of air
            // time remains, and the hold is under trickMaxHoldTime; otherwise the end clip is
            // tried.
            if (currentTrickEntry.animLoop != null && skater.timeInAir < skater.jumping.airTime - 1f && Time.timeSinceLevelLoad - trickStartTime < trickMaxHoldTime)
            {
                // Speed stretches the loop to fill the air time minus one second. Example: a 1.5 s
                // loop with 4 s of air time plays at 1.5 / 3 = 0.5.
                float modifiedSpeed = animStateLookup[currentTrickEntry.animLoop].length / (skater.jumping.airTime - 1f);
                ThenPlayLoco(currentTrickEntry.animLoop, 0f, modifiedSpeed);
            }
            else if (ThenPlayLoco(currentTrickEntry.animEnd, 0.15f, 1f))
            {
                if (isSkater)
                {
                    if (Time.timeSinceLevelLoad - trickStartTime > trickMaxHoldTime)
                    {
                        GUIHudScreen.instance.TrickComplete(trickMaxHoldTime,true);
                    }
                    else
                    {
                        GUIHudScreen.instance.TrickComplete(Time.timeSinceLevelLoad - trickStartTime,false);
                    }
                    
                }
                currentTrickEntry = null;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Loops SkatingIdle with no blend; StartRun is also in the riding group that skips the
    /// turn-set fade.
    /// </summary>
    private void StartRun()
    {
        LoopAnim("SkatingIdle", 0f, 1f);
    }

    /// <summary>
    /// BrakeIdle plays first, setting animFlag when that step reports true, followed by the gold
    /// clip, which Start set to clamp on its last frame. SilverRun, BronzeRun and FailRun follow
    /// the same pattern.
    /// </summary>
    private void GoldRun()
    {
        if (ThenPlayLoco("BrakeIdle", 0.15f, 1f))
        {
            skater.animFlag = true;
        }
        ThenPlayLocoLoop("SuccessGold", 0f, 1f);
    }

    private void SilverRun()
    {
        if (ThenPlayLoco("BrakeIdle", 0.15f, 1f))
        {
            skater.animFlag = true;
        }
        ThenPlayLocoLoop("SuccessSilver", 0f, 1f);
    }

    private void BronzeRun()
    {
        if (ThenPlayLoco("BrakeIdle", 0.15f, 1f))
        {
            skater.animFlag = true;
        }
        ThenPlayLocoLoop("SuccessBronze", 0f, 1f);
    }

    private void FailRun()
    {
        if (ThenPlayLoco("BrakeIdle", 0.15f, 1f))
        {
            skater.animFlag = true;
        }
        ThenPlayLocoLoop("Failure", 0f, 1f);
    }

    /// <summary>
    /// Animates riding turns from one family of clips named by a prefix. Three idles (straight,
    /// left and right) are blended by weight, and six turn clips (turn, return and unturn for each
    /// side) are scrubbed. Every method here reads and writes the owner's interpolatedTurn, so the
    /// two sets share one turn value.
    /// </summary>
    private class TurnSet
    {
        /// <summary>
        /// References handed in by the owner, so weights set here act on the same animation states
        /// SkaterAnim uses.
        /// </summary>
        GameObject objectToAnimate;
        Dictionary<string, AnimationState> animStateLookup;

        string mEnter;
        string mIdle;
        string mTurnRight;
        string mTurnLeft;
        string mReturnRight;
        string mReturnLeft;
        string mUnturnRight;
        string mUnturnLeft;
        internal string mRightIdle;
        internal string mLeftIdle;

        float mTurnAnimationLength;
        float mUnTurnAnimationLength;
        float mReTurnAnimationLength;

        /// <summary>
        /// Records which clip or blend Update drove on its last call. A turn clip's normalized time
        /// is seeded from interpolatedTurn only when its state is entered, and read back while
        /// Update stays in it.
        /// </summary>
        public enum TurnState
        {
            NONE,
            STRAIGHT_IDLE,
            LEFT_IDLE,
            RIGHT_IDLE,
            TURN_LEFT,
            TURN_RIGHT,
            UNTURN_LEFT,
            UNTURN_RIGHT,
            RETURN_LEFT,
            RETURN_RIGHT
        }

        /// <summary>
        /// Starts as NONE, which Update treats like any non-idle state.
        /// </summary>
        TurnState turnState;

        /// <summary>
        /// Builds clip names from the prefix, while the idle name is passed in whole. With the
        /// prefix Backwards, the right turn is BackwardsTurnRight and the right idle is
        /// BackwardsTurnRightIdle.
        /// </summary>
        public TurnSet(string prefix, string enterName, string idleName, GameObject objectToAnimate, Dictionary<string, AnimationState> animStateLookup)
        {
            mIdle = idleName;
            mTurnRight = prefix + "TurnRight";
            mTurnLeft = prefix + "TurnLeft";
            mReturnRight = prefix + "ReTurnRight";
            mReturnLeft = prefix + "ReTurnLeft";
            mUnturnRight = prefix + "UnTurnRight";
            mUnturnLeft = prefix + "UnTurnLeft";

            mRightIdle = prefix + "TurnRightIdle";
            mLeftIdle = prefix + "TurnLeftIdle";

            this.objectToAnimate = objectToAnimate;
            this.animStateLookup = animStateLookup;

            Validate();
        }

        /// <summary>
        /// Logs a clip name that animStateLookup lacks and, when asked, pauses the editor with
        /// Debug.Break; nothing is thrown.
        /// </summary>
        void ValidateAnim(GameObject objectToAnimate, string anim,bool breakOnError)
        {
            if (!animStateLookup.ContainsKey(anim))
            {
                GeneratedPlugin.DebugLogError("Can't find " + anim);
                if (breakOnError)
                {
                    Debug.Break();
                }
            }
        }
        void Validate()
        {
            ValidateAnim(objectToAnimate, mIdle,true);
            ValidateAnim(objectToAnimate, mTurnRight,true);
            ValidateAnim(objectToAnimate, mTurnLeft,true);
            ValidateAnim(objectToAnimate, mReturnRight, true);
            ValidateAnim(objectToAnimate, mReturnLeft,true);
            ValidateAnim(objectToAnimate, mUnturnRight, true);
            ValidateAnim(objectToAnimate, mUnturnLeft, true);
            ValidateAnim(objectToAnimate, mRightIdle, true);
            ValidateAnim(objectToAnimate, mLeftIdle, true);
        }
        /// <summary>
        /// Seconds spent in the idle blend; while it is below carveInterp, the idle weights are
        /// scaled up from zero.
        /// </summary>
        float idleTime;
        /// <summary>
        /// One tick of turn animation. When the input is close to interpolatedTurn, the three idles
        /// are blended by weight. Otherwise the idles fade out and a turn, return or unturn clip
        /// plays, its normalized time tied to interpolatedTurn.
        /// </summary>
        public void Update(SkaterAnim anim)
        {
            // The input is clamped to a magnitude of 1 and keeps its sign. Example: a raw
            // commitment of -1.7 gives currentTurn -1, and a non-skier riding fakey flips it to 1.
            float turnCommitment = Mathf.Min(1f, Mathf.Abs(anim.skater.riding.turnCommitment) / 1.0f);
            float currentTurn = turnCommitment * Mathf.Sign(anim.skater.riding.turnCommitment);
            if (anim.skater.fakey && !anim.skater.isSkier)
            {
                currentTurn *= -1;
            }
            float carveInterp = anim.carveInterp;

            //check if the interp value is close enough to the target value, if so, use single animation, otherwise use crossfade
            if (Mathf.Abs(currentTurn - anim.interpolatedTurn) < anim.turnUpdateStableZone)
            {
                //increment the interpolation value to meet turning value
                if (anim.interpolatedTurn < currentTurn)
                {
                    // The value steps 4 units per second toward the input without overshooting.
                    // With dT 0.02 the step is 0.08, and since only gaps under the stable zone
                    // reach this point, the step usually lands right on currentTurn.
                    anim.interpolatedTurn = Mathf.Min(currentTurn, anim.interpolatedTurn + anim.skater.dT * 4);
                }
                else if (anim.interpolatedTurn > currentTurn)
                {
                    anim.interpolatedTurn = Mathf.Max(currentTurn, anim.interpolatedTurn - anim.skater.dT * 4);
                }
                //set the animation lookup layers. Note: if the weight of the left and right is ever set, this needs to be changed to always set the slope reaction on layer 1, otherwise it will not work
                anim.animStateLookup[mIdle].layer = 1;
                // The straight, right and left idles sit on layers 1, 2 and 3, so they can all
                // play at once and be mixed by weight.
                anim.animStateLookup[mRightIdle].layer = 2;
                anim.animStateLookup[mLeftIdle].layer = 3;
                //cross fade the skatingIdle up out of 0 so that transitions work
//LastFrameState is not updated at this point

                if(!anim.skater.IsCarving(anim.lastFrameState) && !anim.skater.IsRiding(anim.lastFrameState))
                {
                    //if were not in idle from before
                    idleTime = 0;
                    // Coming from a state that is neither riding nor carving, the fade-in restarts
                    // from zero and the straight idle is crossfaded in with every other clip
                    // stopped.
                    objectToAnimate.animation.CrossFade(mIdle, carveInterp, PlayMode.StopAll);
                }
                else if(turnState == TurnState.STRAIGHT_IDLE || turnState == TurnState.RIGHT_IDLE || turnState == TurnState.LEFT_IDLE)
                {
                    //if we are, start fading towards the idle, which we are
                    idleTime += anim.skater.dT;
                }
                else
                {
                    //if not, initiate a fade to the idle that will parse the idleTime over carveInterp sec
                    idleTime = 0;
                    objectToAnimate.animation.CrossFade(mIdle, carveInterp, PlayMode.StopAll); 
                }

                // Each idle is then made the only clip on its own layer by a zero-time crossfade,
                // so the weights set below decide the mix.
                objectToAnimate.animation.CrossFade(mIdle, 0, PlayMode.StopSameLayer);
                objectToAnimate.animation.CrossFade(mRightIdle, 0, PlayMode.StopSameLayer);
                objectToAnimate.animation.CrossFade(mLeftIdle, 0, PlayMode.StopSameLayer);
                //if we are turning right
                if (anim.interpolatedTurn > 0)
                {
                    // The right idle takes the turn amount and the straight idle takes the rest.
                    // Example: 0.3 gives right 0.3, straight 0.7 and left 0; the left branch
                    // mirrors this with the sign flipped.
                    anim.animStateLookup[mLeftIdle].weight = 0;
                    anim.animStateLookup[mRightIdle].weight = anim.interpolatedTurn;
                    anim.animStateLookup[mIdle].weight = 1 - anim.interpolatedTurn;
                    turnState = TurnState.RIGHT_IDLE;
                }
                else if (anim.interpolatedTurn < 0)
                {
                    anim.animStateLookup[mRightIdle].weight = 0;
                    anim.animStateLookup[mLeftIdle].weight = -anim.interpolatedTurn;
                    anim.animStateLookup[mIdle].weight = 1 + anim.interpolatedTurn;
                    turnState = TurnState.LEFT_IDLE;
                }
                else
                {
                    anim.animStateLookup[mLeftIdle].weight = 0;
                    anim.animStateLookup[mRightIdle].weight = 0;
                    anim.animStateLookup[mIdle].weight = 1;
                    turnState = TurnState.STRAIGHT_IDLE;
                }
                // All three weights are scaled by the fraction of the fade-in elapsed. Example:
                // with carveInterp 0.1 and idleTime 0.04, they are multiplied by 0.4.
                if(idleTime < carveInterp)
                {
                    anim.animStateLookup[mLeftIdle].weight *= idleTime / carveInterp;
                    anim.animStateLookup[mRightIdle].weight *= idleTime / carveInterp;
                    anim.animStateLookup[mIdle].weight *= idleTime / carveInterp;
                    
                }
            }
            else
            {
                //if we are in an idle or starting a new set
                if(turnState == TurnState.STRAIGHT_IDLE || turnState == TurnState.RIGHT_IDLE || turnState == TurnState.LEFT_IDLE)
                {
                    //reset the timer for the fade out of the idlet
                    nonIdleTime = 0f;
                    // The weights at the moment the blend is left are stored so they can fall
                    // linearly to zero over carveInterp. Example: straight 0.7, 0.05 s into a 0.1
                    // s fade, gives 0.35.
                    straightWeightOnExit = anim.animStateLookup[mIdle].weight;
                    leftWeightOnExit = anim.animStateLookup[mLeftIdle].weight;
                    rightWeightOnExit = anim.animStateLookup[mRightIdle].weight;
                }
                else
                {
                    nonIdleTime += anim.skater.dT;
                }
                //fade out the idles if we've just turned
                if(nonIdleTime < carveInterp)
                {
                    anim.animStateLookup[mIdle].weight = straightWeightOnExit * (1 - nonIdleTime / carveInterp);
                    anim.animStateLookup[mLeftIdle].weight = leftWeightOnExit * (1 - nonIdleTime / carveInterp);
                    anim.animStateLookup[mRightIdle].weight = rightWeightOnExit * (1 - nonIdleTime / carveInterp);
                }
                else
                {
                    // Once the fade has run its course, the idles are stopped rather than kept at
                    // zero weight.
                    anim.Stop(mIdle);
                    anim.Stop(mLeftIdle);
                    anim.Stop(mRightIdle);
                }
                //if we have stopped turning
                if (Mathf.Abs(currentTurn) == 0)
                {
                    //if we're off to the right, then cross fade to unturnRight starting back to unturn time on the way back, if in an unturn set
                    //this needs to be a greater definition of unturning or unturning time based on total unturnalble length, of which the total is determinable by checking if intTurn stops increasing at TurnRight and Turn Right quits decreasing
                    if (anim.interpolatedTurn > 0)
                    {
                        // Unturning from the right, the clip time is set to 1 minus the turn, so
                        // 0.7 starts 0.3 into the clip. While the state holds, the turn is read
                        // back from the clip, reaching 0 as the clip ends.
                        objectToAnimate.animation.CrossFade(mUnturnRight, carveInterp);
                        if (turnState != TurnState.UNTURN_RIGHT)
                        {
                            animStateLookup[mUnturnRight].normalizedTime = 1 - anim.interpolatedTurn;
                        }
                        else
                        {
                            anim.interpolatedTurn = 1-animStateLookup[mUnturnRight].normalizedTime;
                        }
                        turnState = TurnState.UNTURN_RIGHT;
                    }
                    else
                    {
                        
                        // Left mirror of the unturn: a turn of -0.6 starts the clip at 0.4, and
                        // the read-back gives a turn that rises toward 0.
                        objectToAnimate.animation.CrossFade(mUnturnLeft, carveInterp);
                        if (turnState != TurnState.UNTURN_LEFT)
                        {
                            animStateLookup[mUnturnLeft].normalizedTime = 1+anim.interpolatedTurn;
                        }
                        else
                        {
                            anim.interpolatedTurn = -(1-animStateLookup[mUnturnLeft].normalizedTime);
                        }
                        
                        turnState = TurnState.UNTURN_LEFT;
                    }
                    
                }
                //if we were straef right and have started to turn left
                else if (currentTurn < anim.interpolatedTurn && anim.interpolatedTurn <= 0)
                {
                    //if the interpolation hasn't changed, just start right where you left off
                    objectToAnimate.animation.CrossFade(mTurnLeft, carveInterp);
                    // Turning further left from straight or the left side sets the clip time to
                    // the left amount, so -0.25 starts a quarter of the way in; while the state
                    // holds, the turn becomes the negated clip time.
                    if (turnState != TurnState.TURN_LEFT)
                    {
                        animStateLookup[mTurnLeft].normalizedTime = -anim.interpolatedTurn;
                        
                    }
                    else
                    {
                        anim.interpolatedTurn = -animStateLookup[mTurnLeft].normalizedTime;
                    }
                    turnState = TurnState.TURN_LEFT;
                }
                else if (currentTurn < anim.interpolatedTurn && anim.interpolatedTurn > 0)
                {
                    //if the interpolation hasn't changed on the way back, just start right where you left off
                    objectToAnimate.animation.CrossFade(mReturnRight, carveInterp);
                    // Easing back from a right turn uses ReTurnRight, which runs from right toward
                    // straight, so a turn of 0.8 starts the clip at 0.2.
                    if (turnState != TurnState.RETURN_RIGHT)
                    {
                        animStateLookup[mReturnRight].normalizedTime = 1-anim.interpolatedTurn;
                        
                    }
                    else
                    {
                        anim.interpolatedTurn = 1-animStateLookup[mReturnRight].normalizedTime;
                    }
                    turnState = TurnState.RETURN_RIGHT;
                }

                else if (currentTurn > anim.interpolatedTurn && anim.interpolatedTurn >= 0)
                {
                    //if the interpolation hasn't changed, just start right where you left off
                    objectToAnimate.animation.CrossFade(mTurnRight, carveInterp);                    
                    // Turning further right from straight or the right side makes the clip time
                    // equal to the turn, in both directions.
                    if (turnState != TurnState.TURN_RIGHT)
                    {
                        animStateLookup[mTurnRight].normalizedTime = anim.interpolatedTurn;
                        
                    }
                    else
                    {
                        anim.interpolatedTurn = animStateLookup[mTurnRight].normalizedTime;
                    }

                    turnState = TurnState.TURN_RIGHT;
                }
                else if (currentTurn > anim.interpolatedTurn && anim.interpolatedTurn < 0)
                {

                    // Easing back from a left turn: -0.8 starts ReTurnLeft at 0.2, and the
                    // read-back rises toward 0.
                    objectToAnimate.animation.CrossFade(mReturnLeft, carveInterp);
                    if (turnState != TurnState.RETURN_LEFT)
                    {
                        animStateLookup[mReturnLeft].normalizedTime = 1+anim.interpolatedTurn;
                        
                    }
                    else
                    {
                        anim.interpolatedTurn = -(1-animStateLookup[mReturnLeft].normalizedTime);
                    }
                    turnState = TurnState.RETURN_LEFT;
                }

            }
            
        }
        /// <summary>
        /// Exit-fade state shared by Update's turn branch and by the StartFadeFromSet and
        /// FadeFromSet pair.
        /// </summary>
        float nonIdleTime;
        float straightWeightOnExit;
        float leftWeightOnExit;
        float rightWeightOnExit;
        /// <summary>
        /// Only snapshots the current idle weights and restarts the fade clock; no weight changes
        /// on this call.
        /// </summary>
        public void StartFadeFromSet(SkaterAnim anim)
        {
            nonIdleTime = 0.0f;
            straightWeightOnExit = anim.animStateLookup[mIdle].weight;
            leftWeightOnExit = anim.animStateLookup[mLeftIdle].weight;
            rightWeightOnExit = anim.animStateLookup[mRightIdle].weight;
        }

        /// <summary>
        /// Advances the exit fade by dT. Example: with a snapshot straight weight of 0.8 and
        /// carveInterp 0.1, the weight is 0.4 after 0.05 s. At or past carveInterp, the idles are
        /// stopped.
        /// </summary>
        public void FadeFromSet(SkaterAnim anim)
        {
            nonIdleTime += anim.skater.dT;
            if (nonIdleTime < anim.carveInterp)
            {
                anim.animStateLookup[mIdle].weight = straightWeightOnExit * (1 - nonIdleTime / anim.carveInterp);
                anim.animStateLookup[mLeftIdle].weight = leftWeightOnExit * (1 - nonIdleTime / anim.carveInterp);
                anim.animStateLookup[mRightIdle].weight = rightWeightOnExit * (1 - nonIdleTime / anim.carveInterp);
            }
            else
            {
                anim.Stop(mIdle);
                anim.Stop(mLeftIdle);
                anim.Stop(mRightIdle);
            }
        }

        /// <summary>
        /// Zeroes all nine clip weights without stopping the clips; Falling calls it on every air
        /// tick.
        /// </summary>
        public void ExitSet()
        {
            animStateLookup[mTurnLeft].weight = 0f;
            animStateLookup[mTurnRight].weight = 0f;
            animStateLookup[mReturnLeft].weight = 0f;
            animStateLookup[mReturnRight].weight = 0f;
            animStateLookup[mUnturnLeft].weight = 0f;
            animStateLookup[mUnturnRight].weight = 0f;
            animStateLookup[mLeftIdle].weight = 0f;
            animStateLookup[mRightIdle].weight = 0f;
            animStateLookup[mIdle].weight = 0f;
        }
    }
}
