/*
 * Drives a board rider through a table of locomotion states, once per frame. The inherited tick
 * calls UpdateSenses, which turns velocity and orientation into sense flags. UpdateTransitions
 * then picks the next Loco value from those flags, or reads it from the replay. UpdateStates runs
 * the exit and enter handlers and then the per-state update, which hands most of the work to the
 * Riding, Jumping, Grinding and Bailing components. Each Loco value maps to an SkState flag set
 * that the properties read through currentState. In LateUpdate the pose is mirrored for the fakey
 * stance, the ground is followed, the rotation is eased toward idealRotation, and the replay is
 * recorded or played.
 */
using UnityEngine;
using System;
	

/// <summary>
/// Init must run before any tick. Update and LateUpdate return early until it sets isInitialized,
/// and most properties below dereference the state table and components that Init fetches.
/// </summary>
public class Skater : ActorBase {
	public bool debug = false;
	/// <summary>
	/// When set, UpdateLocoState logs the frame counter, idealRotation, the current rotation and
	/// idealRotLerpSpeed on every update.
	/// </summary>
	[HideInInspector] public bool buPing = false;		// Debug breakpoint
	public bool bDebugLines = false;


	/// <summary>
	/// Init instantiates this once at the skater's position and rotation, and OnDisable destroys
	/// that instance. Init logs when the field is null but still passes it to Instantiate.
	/// </summary>
	public Transform boardPrefab = null;

	/// <summary>
	/// Init sets up at most one set of trails. It uses the two ski renderers when isSkier is true
	/// and the snowboard renderer otherwise, and it sets up neither on devices that
	/// SystemIdentifier reports as low-end graphics.
	/// </summary>
	public SnowTrailRenderer snowboardTrailRenderer = null;
	public SnowTrailRenderer skiLeftTrailRenderer = null;
	public SnowTrailRenderer skiRightTrailRenderer = null;

	#region StateVariables

	/// <summary>
	/// The integer value of each state indexes the table built by InitializeStates, and NUM_STATES
	/// gives that table's length. A new value has to go before NUM_STATES to fit in the table.
	/// </summary>
	public enum Loco {
		Idling,
		Kicking,
		Coasting,
		Gliding,
		Braking,
		Chatting,
		TurningLeft,
		TurningRight,
		CarvingLeft,
		CarvingRight,
		PowerCarvingLeft,
		PowerCarvingRight,
		PowerCarvingLeftPost,
		PowerCarvingRightPost,
		StandTurningLeft,
		StandTurningRight,
		SkidLeft,
		SkidRight,
		PreFalling,
		VertPreFalling,
		Falling,
		FSGrabCrouch,
		BSGrabCrouch,
		DoubleGrabCrouch,
		OllieCrouch,
		NollieCrouch,
		Ollie,
		Nollie,
		OllieFromGrind,
		NollieFromGrind,
		Prelanding,
		LandingGood,
		LandingBad,
		RunningOut,
		JumpingOut,
		Bailing,
		ToeBouncing,
		ChestBouncing,
		ReflectFS,
		ReflectBS,
		CurbPop,
		Grinding,
		Dismounting,
		SwitchFeet,
		VertJumpPrep,
		VertLaunch,
		VertAir,
		VertLip,
		VertLipDismount,
		VertPrelanding,
		AirSwitchFeet,
		VertSwitchFeet,
		ManualHeel,
		ManualNose,
		ManualOutro,
		Revert,
		AirBouncing,
		StartRun,
		FailRun,
		GoldRun,
		SilverRun,
		BronzeRun,
		NUM_STATES
	}

	/// <summary>
	/// lState is the state in force. lastFrameLstate is the value lState had when this frame's
	/// transitions began, and UpdateStates compares the two to detect a change. lastState keeps the
	/// state before the most recent change and moves only when lState actually changes.
	/// </summary>
	internal Loco lState, lastFrameLstate, lastState;
	private Loco NewLstate;
	internal float locoTimer = 0;			// The amount of time that has passed since the current loco State has started
	/// <summary>
	/// These are per-state time windows. EnterLocoState zeroes them and then sets them through
	/// EnterLocoParams, and the transitions compare locoTimer with them. A max of 0 makes a test
	/// like locoMaxTime &lt; locoTimer pass on the first update. Example: Bailing sets 0 and 2.5,
	/// so it leaves after 2.5 s or as soon as jump is released.
	/// </summary>
	internal float locoMinTime = 0;
	internal float locoMaxTime = 0;

	/// <summary>
	/// The turn-around helpers and RevertTurn toggle this, and Teleport clears it. While it is true
	/// on a non-skier, FixupBonePositions mirrors the animated pose every LateUpdate. It is stored
	/// with each recorded replay transform and restored during playback.
	/// </summary>
	public bool fakey = false;

	internal SkateBoard board;
	internal Transform boardBone;
	internal Transform pelvis;
	internal Transform deck;
	internal Transform hipBoneL;
	internal Transform hipBoneR;
	internal Transform ankleBoneL;
	internal Transform ankleBoneR;
	internal Transform clearanceBone;
	internal Transform skaterRoot;
	internal Transform rotationNode;

	/// <summary>
	/// UpdateLocoState clears this at the end of every update, so any code that raises it has to
	/// raise it again each frame.
	/// </summary>
	internal bool losingRace = false;

	public Transform girlTransform;
	private Transform girlPelvis;
	private BoneTable boneTable;

	internal bool bTeleportedLastFrame = false;
	/// <summary>
	/// This raycast mask covers every layer except 2, 8 and 14. Teleport and the off-board ground
	/// raycast use it.
	/// </summary>
	internal const int collisionMask = ~((1 << 2) | (1 << 8) | (1 << 14));

	/// <summary>
	/// StartRun moves to Falling only once this is true. While it is true, LateUpdateMine advances
	/// timeReady. EndRun and the start-run Teleport clear it.
	/// </summary>
	internal bool	ready = false;  // standinng still in gates
	internal bool	finished = false; // result <-score>
	/// <summary>
	/// When true, the ski trails are used in place of the snowboard trail, and FixupBonePositions
	/// never mirrors the pose.
	/// </summary>
	internal bool	isSkier = false;
	internal int		build = 0;

	// Skate State - will be active in many locoStates
	internal SkState[] state;		// pointer to a pseudo state that defines groundSnapping, etc 
	/// <summary>
	/// state holds one SkState per Loco value and is filled once by InitializeStates. currentState
	/// points at the entry for lState, and EnterLocoState repoints it on every change. Only
	/// groundSnapping and sNoGood check it for null; the other flag properties read it directly.
	/// </summary>
	private SkState currentState;		// pointer to state of current loco state

	internal bool hitSlopeIn = false;	// acceleration into terrain
	internal bool hitSlopeOut = false;
	internal Vector3 velNorm = new Vector3();

	/// <summary>
	/// The storage lives on the Jumping component. UpdateLocoState counts it down to zero, and
	/// while it is positive UpdateSenses raises iPostCrouch.
	/// </summary>
	internal float postCrouchTimer { // pump prevention
		get {return this.jumping.postCrouchTimer;}
		set {this.jumping.postCrouchTimer = value;}
	}
	/// <summary>
	/// UpdateLocoState counts this down by dT each update and never lets it go below zero.
	/// </summary>
	float postPumpTimer = 0;

	/// <summary>
	/// These form a four-slot history of position, velocity and board rotation. Init fills every
	/// slot with the starting pose and zero velocity, and Teleport overwrites slot 3 with the new
	/// pose.
	/// </summary>
	public Vector3[] safePos = null;	// previous recorded position
	public Vector3[] safeVel = null;	// previous recorded velocity
	public Quaternion[] safeRot = null;	// previous recorded board rotation

	/// <summary>
	/// EnterLocoState clears this on every state entry.
	/// </summary>
	internal bool interpBoardRot = false; // determined by animStates in HoldMidAir

	public float characterPitch = 1;

	/// <summary>
	/// EnterLocoState clears this on every entry. Revert leaves for Coasting once it is set, and
	/// EndRun stops the skater once it is set while the skater is grounded.
	/// </summary>
	internal bool animFlag;		// indicator from HoldMidAir

	public int frame = 0;
	public Vector3 lastPos = new Vector3();

	/// <summary>
	/// Init copies the inherited gravity value here after Reset.
	/// </summary>
	internal float originalGravity;

	/// <summary>
	/// These are outputs of UpdateSkaterTransitions. turnLeft through aerialBack are cleared at its
	/// start and set again at its end from the inherited sense flags. pressingForward and landAhoy
	/// are overwritten at its end, and atHighAngle is not touched there.
	/// </summary>
	internal bool turnLeft;
	internal bool turnRight;
	internal bool pressingForward;
	internal bool flipForward;
	internal bool flipBack;
	internal bool aerialForward;
	internal bool aerialBack;
	internal bool landAhoy;
	internal bool atHighAngle;
	#endregion
	#region Calculated Senses & Params
	#region Calculated Senses Variables
	/// <summary>
	/// Reads the current SkState. In the table, Grinding is the only entry built with the GRINDING
	/// flag.
	/// </summary>
	internal bool grindingState
	{
		get { return this.currentState.grinding; }
	}
	internal bool landing
	{
		get { return this.currentState.landing; }
	}
	/// <summary>
	/// The getter answers false before the table exists. The setter adds or removes the flag on the
	/// SkState object that every visit to the current loco state shares, so the change is still
	/// there the next time that state is entered unless something undoes it.
	/// </summary>
	internal bool groundSnapping {
		get {
			if (currentState == null) {
				return false;
			}
			return this.currentState.groundSnapping;
		}
		set {
			if (value) {
				currentState.AddFlag(SkState.Flags.GROUND_SNAPPING);
			} else {
				currentState.RemoveFlag(SkState.Flags.GROUND_SNAPPING);
			}
		}
	}
	/// <summary>
	/// The same shared-object rule applies as for groundSnapping. EnterLocoState sets this when
	/// entering Chatting, whose table entry already carries ON_BACK_WHEELS.
	/// </summary>
	internal bool onBackWheels {
		get {
			return this.currentState.onBackWheels;
		}
		set {
			if (value) {
				currentState.AddFlag(SkState.Flags.ON_BACK_WHEELS);
			} else {
				currentState.RemoveFlag(SkState.Flags.ON_BACK_WHEELS);
			}
		}
	}
	internal bool onFrontWheels {
		get {
			return this.currentState.onFrontWheels;
		}
		set {
			if (value) {
				currentState.AddFlag(SkState.Flags.ON_FRONT_WHEELS);
			} else {
				currentState.RemoveFlag(SkState.Flags.ON_FRONT_WHEELS);
			}
		}
	}


	/// <summary>
	/// These read-only mirrors change only when EnterLocoState switches currentState to another
	/// table entry.
	/// </summary>
	internal bool ignoreGroundSnapCollision {
		get {
			return this.currentState.ignoreGroundSnapCollision;
		}
	}
	internal bool noBoardRotFromColl {
		get {
			return this.currentState.noBoardRotFromColl;
		}
	}
	internal bool noBoardRotFromAnim { // updated HoldMidAir
		get {
			return this.currentState.noBoardRotFromAnim;
		}
	}
	internal bool launching {
		get {
			return this.currentState.launching;
		}
	}
	internal bool vert {
		get {
			return this.currentState.vertical;
		}
	}
	internal bool headTracking {
		get {
			return this.currentState.torsoTracking;
		}
	}

	/// <summary>
	/// Reports true when there is no current state, so CanTeleport refuses before the table is
	/// built. Grinding is the table entry built with S_NO_GOOD.
	/// </summary>
	internal bool sNoGood {
		get {
			if (currentState == null) {
				return true;
			}
			return currentState.sNoGood;
		}
	}

	// External State
	internal bool noGravity {
		// UpdateLocoParams skips UpdateGravity while this is set. The Ollie, Nollie and VertLaunch
		// entries start with NO_GRAV.
		get { return currentState.noGravity; }
		set {
			if (value) {
				currentState.AddFlag(SkState.Flags.NO_GRAV);
			} else {
				currentState.RemoveFlag(SkState.Flags.NO_GRAV);
			}
		}
	}
	internal bool noTurnInput { // no turning input
		get { return currentState.noTurnInput; }
		set {
			if (value) {
				currentState.AddFlag(SkState.Flags.NO_TURN);
			} else {
				currentState.RemoveFlag(SkState.Flags.NO_TURN);
			}
		}
	}
	/// <summary>
	/// Kicking's exit handler clears this. ExitLocoState runs before currentState moves, so the
	/// flag comes off Kicking's own SkState.
	/// </summary>
	internal bool stopIK {
		get { return currentState.turnOffIK; }
		set {

			if (value) {
				currentState.AddFlag(SkState.Flags.STOP_IK);
			} else {
				currentState.RemoveFlag(SkState.Flags.STOP_IK);
			}
		}
	}

	/// <summary>
	/// Chooses how LateUpdateMine follows the ground: board.Late while false, and a raycast under
	/// the skater while true. RunningOut, JumpingOut and Bailing start with OFF_BOARD.
	/// </summary>
	internal bool offBoard {
		get { return this.currentState.amOffBoard; }
		set {
			if (value) {
				currentState.AddFlag(SkState.Flags.OFF_BOARD);
			} else {
				currentState.RemoveFlag(SkState.Flags.OFF_BOARD);
			}
		}
	}

	/// <summary>
	/// These grind properties forward to fields on the Grinding component, so they work only after
	/// Init has fetched it.
	/// </summary>
	internal bool grindOn {
		get { return this.grinding.grindOn; }
		set { this.grinding.grindOn = value; }
	}
	internal bool grindLeft {
		get { return this.grinding.grindLeft; }
		set { this.grinding.grindLeft = value; }
	}

	internal bool killGrinding {
		get { return this.grinding.killGrinding; }
		set { this.grinding.killGrinding = value; }
	}
	internal bool grindJump {
		get { return this.grinding.grindJump; }
		set { this.grinding.grindJump = value; }
	}
	internal GameObject grindObj {
		get { return this.grinding.grindObj; }
		set { this.grinding.grindObj = value; }
	}
	internal Quaternion grindStartRot {
		get { return this.grinding.originalRotation; }
		set { this.grinding.originalRotation = value; }
	}
	internal float grindMinSpeed {
		get { return this.grinding.minSpeed; }
		set { this.grinding.minSpeed = value; }
	}
	internal Vector3 grindVect {
		get { return this.grinding.grindVect; }
		set { this.grinding.grindVect = value; }
	}
	internal Vector3 grindStartCorner {
		get { return this.grinding.grindStartCorner; }
		set { this.grinding.grindStartCorner = value; }
	}

	/// <summary>
	/// Returns the object held by Singleton&lt;Skater&gt;.
	/// </summary>
	public static Skater instance {
		get {
			return Singleton<Skater>.instance;
		}
	}
	#endregion // Calculated Senses Variables
	
	/// <summary>
	/// This is the target orientation that UpdateLateRotation eases toward. The turn-around
	/// helpers, Teleport and OOBPush write it directly. Its up axis is also the plane that
	/// UpdateSenses projects velocity onto for the backward and sideways tests.
	/// </summary>
	internal Quaternion	idealRotation;
	internal float idealRotLerpSpeed;
	/// <summary>
	/// UpdateLocoState resets this to 0 at the start of each update. CarvingLeft then sets -1 and
	/// CarvingRight sets +1 for the rest of that update.
	/// </summary>
	internal float idealTurn;
	private Quaternion lastRot;

	// Longterm vars - Senses
	internal bool	sliding = false;
	/// <summary>
	/// UpdateLocoState copies sliding into slidingLastFrame and then clears sliding, so anything
	/// that sets sliding has to do it every frame. Whenever sliding is false at that point,
	/// slideCatching is cleared too. UpdateLocoParams reads slidingLastFrame when choosing between
	/// skidding and deceleration.
	/// </summary>
	internal bool	slidingLastFrame = false;
	internal bool	slideCatching = false;	// recovering from sliding


	// Clear states based off of these this frame and run switch again
	internal TrickType lastFrameTrick;	// if these are different, do a switchneighborhood
	/// <summary>
	/// lastFrameTrick is copied from trickType at the end of LateUpdateMine. UpdateTransitions
	/// records a replay trick event whenever trickType differs from it.
	/// </summary>
	internal TrickType lastTrick;	// if these are different, do a switchneighborhood
    /// <summary>
    /// The order of these values matters. GrindTrick treats Grind50Frontside through BoardSlideBack
    /// (0 to 5) as grinds, and GrindTrucksTrick accepts only the first four. trickType starts at
    /// NumTricks, and leaving Prelanding puts it back there.
    /// </summary>
    public enum TrickType 
    {
        None = -1,
        Grind50Frontside,
        Grind50Backside,
        Grind50FrontsideReversed,
        Grind50BacksideReversed,
        BoardSlideFront,
        BoardSlideBack,
        Ollie,
        Air,
        Kickflip,
        GrabBS,
        GrabNose,
        GrabMelon,
        GrabMute,
        GrabNuclear,
        GrabFS,
        GrabTail,
        GrabBSTweaked,
        GrabNoseTweaked,
        GrabMelonTweaked,
        GrabMuteTweaked,
        GrabNuclearTweaked,
        GrabFSTweaked,
        GrabTailTweaked,
        GrabStaleFish,
        GrabMethod,
		GrabCrail,
		GrabChickenSalad,
		GrabCanadianBacon,
		GrabRoastBeef,
		GrabJapanAir,
		GrabSuitCase,
		GrabSlob,
		GrabStaleFishTweaked,
		GrabMethodTweaked,
		GrabCrailTweaked,
		GrabChickenSaladTweaked,
		GrabCanadianBaconTweaked,
		GrabRoastBeefTweaked,
		GrabJapanAirTweaked,
		GrabSuitCaseTweaked,
		GrabSlobTweaked,
        NumAirTricks,
        NumTricks,
    }
    internal float losingRaceMultiplier = 2f;

    internal TrickType trickType = TrickType.NumTricks;
	
	internal SkaterAnim animationComponent;
	private SkaterAnimationSoundEvents skaterSounds;

	internal SkaterDebug 		debugSkater;
	internal Bailing 			bailing;
	internal Grinding 			grinding;
	internal Jumping 			jumping;
	internal Riding 			riding;
	internal PlayerInput 		input;
	internal SkaterCam 			cam;
	internal ActorReplay		replay;

	/// <summary>
	/// Init disables this filter.
	/// </summary>
	internal AudioDistortionFilter distortion;
	internal BoardStats			stats;
	internal bool landLeft = false, landRight = false;
	internal float maxAdditiveWeight = 1f;
	internal float maxAdditiveWeightAcceleration = 0;
	#endregion // Calculated Senses & Param

	internal int skaterIndex = 1;

	internal bool isMale = true;	// false = female

	public Transform myTransform = null;

    /// <summary>
    /// Copied from iAir at the end of each UpdateSkaterTransitions pass. InGroundContact and
    /// ShouldDrawTrail therefore see the air sense from the last transition pass.
    /// </summary>
    bool airBorne = false; // accumulated terrain information
    /// <summary>
    /// Grows by dT only while in an AirState and resets to 0 otherwise. CanGrab needs more than 0.5
    /// s. Falling reaches Prelanding only once this is within 0.25 s of jumping.airTime or past it.
    /// </summary>
    internal float timeInAir = 0;			// time spent in the air (accounts for detatching from ground, etc)
    	/// <summary>
	/// Time since the run started; used as the replay clock.
	/// </summary>
	internal float timeReady = 0;

	/// <summary>
	/// These are dot-product thresholds between the board's forward axis and its travel direction
	/// on the ideal plane. Below sidewaysLanding (about 45 degrees off) UpdateSenses raises the
	/// hard sideways flags, and below sidewaysSkid (about 8 degrees off) it raises the soft ones.
	/// sidewaysHardLanding is about 70 degrees.
	/// </summary>
	public float sidewaysSkid = 0.99f, sidewaysLanding = 0.707f, sidewaysHardLanding = 0.34f;
	/// <summary>
	/// Once riding.wallRideSenseTimer exceeds this many seconds, a ground state that no earlier
	/// rule caught goes to VertPreFalling.
	/// </summary>
	private float wallRideSenseTime = 0.5f;
	/// <summary>
	/// While ground snapping, a ground normal whose y magnitude is below this counts as vertical.
	/// 0.2 corresponds to a surface steeper than about 78 degrees.
	/// </summary>
	public float groundVertDelimiter = 0.2f;

	bool  lastFakey = false;
	private RaycastHit hit;

	/// <summary>
	/// Teleport sets this to the spawn speed multiplied by stats.RecoverSpeedPercent(), while
	/// velocity itself is zeroed.
	/// </summary>
	internal float teleportSpeed;
	public float landingSpeed = 10f;

	/// <summary>
	/// These are the ends of the path segment nearest the skater, chosen by FindNearestPathSegment.
	/// OOBPush steers along path1 - path0, and only when pathFound says they were found this pass.
	/// </summary>
	private Vector3 path0;
	private Vector3 path1;
	private bool pathFound = false;

	/// <summary>
	/// True when the previous ClampValues pass pushed the skater; the bonk sound and the analytics
	/// counter fire only on the first such frame.
	/// </summary>
	private bool wasOOB = false;

    /// <summary>
    /// Initializes the mobile skater variables. 
    /// </summary>
    public override void Init()
    {
        // Skater (versus skier)
        myTransform = transform;
        // Board, bones and components are all looked up below, so this order matters:
        // InitializeStates has to follow the component lookups, and EnterLocoState has to follow
        // both.
        base.Init();

		if( null == boardPrefab) {
			GeneratedPlugin.DebugLog("NEED A BOARD PREFAB");
		}

        // Instantiate gets boardPrefab even when the log above fired. The new board is placed at
        // the skater's pose and learns which skater owns it.
        Transform board = (Transform)Instantiate(boardPrefab, myTransform.position, myTransform.rotation);

        this.board = board.GetComponent<SkateBoard>();
        this.board.skater = this;
        this.stats = board.GetComponent<BoardStats>();
        
        // Each of these bones is found by a fixed child path under the model, and Transform.Find
        // returns null when a name on the path is missing.
        girlPelvis = girlTransform.Find("SkaterRoot/SkaterPelvis");
        pelvis = myTransform.Find("Skater/SkaterRoot/SkaterPelvis");
        clearanceBone = myTransform.Find("Skater/SkaterRoot/SkaterPelvis/SkaterClearanceNode");
        hipBoneL = myTransform.Find("Skater/SkaterRoot/SkaterPelvis/SkaterLLeg1");
        hipBoneR = myTransform.Find("Skater/SkaterRoot/SkaterPelvis/SkaterRLeg1");
        skaterRoot = myTransform.Find("Skater/SkaterRoot");
        rotationNode = myTransform.Find("Skater/SkaterRoot/SkaterPelvis/SkaterRotationNode");
        ankleBoneL = myTransform.Find("Skater/SkaterRoot/SkaterPelvis/SkaterLLeg1/SkaterLLeg2/SkaterLLegAnkle");
        ankleBoneR = myTransform.Find("Skater/SkaterRoot/SkaterPelvis/SkaterRLeg1/SkaterRLeg2/SkaterRLegAnkle");
        boardBone =
            myTransform.Find("Skater/SkaterRoot/SkaterPelvis/SkaterBoardRoot");
        deck =
            myTransform.Find("Skater/SkaterRoot/SkaterPelvis/SkaterBoardRoot/SkaterDeck");
        this.board.myTransform.position = myTransform.position;

        bailing = GetComponent<Bailing>();
        jumping = GetComponent<Jumping>();
        grinding = GetComponent<Grinding>();
        riding = GetComponent<Riding>();
        input = GetComponent<PlayerInput>();
        replay = GetComponent<ActorReplay>();
        animationComponent = GetComponent<SkaterAnim>();

        // SetBoneTransforms binds the table's entries to transforms under objectToAnimate.
        // MirrorBoneRotations walks this same table every LateUpdate while the skater is fakey.
        boneTable = animationComponent.objectToAnimate.GetComponent<AnimMirrorData>().BoneTable.Clone();

        boneTable.SetBoneTransforms(animationComponent.objectToAnimate.transform);

        skaterSounds = gameObject.GetComponentInChildren<SkaterAnimationSoundEvents>();
        debugSkater = GetComponent<SkaterDebug>();
        distortion = GetComponent<AudioDistortionFilter>();
        // SkaterCam is found on the main camera. Teleport retargets it only when this skater is
        // the game's skater actor.
        cam = Camera.mainCamera.GetComponent<SkaterCam>();
        distortion.enabled = false;

        if (GetComponent<SnowboardEffects>() != null) 
        {
        	GetComponent<SnowboardEffects>().Init();
        }

        GetComponent<BoardSoundMachine>().Init();

        // performance
        if (!SystemIdentifier.instance.IsLowEndGraphicsDevice()) 
        {
        	if (isSkier) 
        	{
	            skiLeftTrailRenderer.Init();
	            skiRightTrailRenderer.Init();
        	} 
        	else 
        	{
	            snowboardTrailRenderer.Init();
        	}
        }

        // All three arrays hold four slots. The loop further down fills them with the starting
        // pose.
        safePos = new Vector3[4];
        safeRot = new Quaternion[4];
        safeVel = new Vector3[4];

        // Skater
        ready = false;
        // lState has to be StartRun before InitializeStates, so that currentState points at
        // StartRun's entry. Reset and the gravity copy run after that.
        lState = Loco.StartRun;
        InitializeStates();
        Reset();
        idealRotation = myTransform.rotation;
        idealRotLerpSpeed = 1f;

        originalGravity = gravity;

        // lState is set again and the state entered here because UpdateStates only calls
        // EnterLocoState when lState differs from lastFrameLstate, which it does not on the first
        // frame.
        lState = Loco.StartRun;
        EnterLocoState();

        // Ignore all collisions among parts of the character
		Collider[] parts = GetComponentsInChildren<Collider>();
		// Every pair of colliders is ignored in both orders, so n colliders make n*(n-1) calls.
		foreach(Collider p in parts) 
		{
			foreach(Collider q in parts) 
			{
				if (p != q) 
				{
					Physics.IgnoreCollision(p, q);
				}
			}
		}

        for (int i = 0; i < 4; i++)
        {
            safePos[i] = myTransform.position;
            safeRot[i] = myTransform.rotation;
            safeVel[i] = Vector3.zero;
        }
        airBorne = false;
        finished = false;
        // Update and LateUpdate return early until this is set.
        isInitialized = true;
    }

	/// <summary>
	/// Besides the base reset, this zeroes the three turning rates that UpdateLocoState otherwise
	/// sets through the Turn calls.
	/// </summary>
	public override void Reset() {
		base.Reset();
		facingSpeed = 0.0f;
		pitchSpeed = 0.0f;
		rollSpeed = 0.0f;
	}

	public override string GetGameName() {
		return "Skater";
	}

	/// <summary>
	/// Destroys the board instance made in Init and lets Bailing clean up; each step is skipped if
	/// Init never assigned that object.
	/// </summary>
	void OnDisable()
	{
		if (board)
			Destroy(board.gameObject);

		if (bailing)
			bailing.Cleanup();
	}

	#region HelperFunctions
	#region StateHelperFunctions
	/// <summary>
	/// Lists the airborne states. AirState controls timeInAir, the aerial drag in UpdateLocoState,
	/// and whether UpdateLocoParams sets facingSpeed. VertLipDismount is listed here but not in
	/// JumpState.
	/// </summary>
	public bool AirState (Loco s) {
		switch (s) {
		case Loco.Falling:
		case Loco.Ollie:
		case Loco.Nollie:
		case Loco.OllieFromGrind:
		case Loco.NollieFromGrind:
		case Loco.Prelanding:
		case Loco.Dismounting:
		case Loco.VertAir:
		case Loco.VertLipDismount:
		case Loco.VertPrelanding:
		case Loco.AirSwitchFeet:
		case Loco.VertSwitchFeet:

			return true; 
		default: 
			return false;
		}
	}
	public bool AirState () {
		return AirState (lState);
	}

	public bool IsStandTurning (Loco s) {
		switch (s) {
		case Loco.StandTurningLeft:
		case Loco.StandTurningRight:
			return true;
		default: return false;
		}
	}
	public bool IsRiding (Loco s) {
		switch (s) {
		case Loco.Coasting:
		case Loco.Gliding:
		case Loco.TurningLeft:
		case Loco.TurningRight:
			return true;
		default: return false;
		}
	}
	public bool IsCarving (Loco s) {
		switch (s) {
		case Loco.CarvingLeft:
		case Loco.CarvingRight:
			return true;
		default: return false;
		}
	}
	public bool IsPowerSliding (Loco s) {
		switch (s) {
		case Loco.PowerCarvingLeft:
		case Loco.PowerCarvingRight:
			return true;
		default: return false;
		}
	}
	public bool IsGrinding (Loco s) {
		switch (s) {
		case Loco.Grinding:
			return true;
		default: return false;
		}
	}
	/// <summary>
	/// Grabs need an air state and more than half a second since the air timer started.
	/// </summary>
	public bool CanGrab () {
		if (AirState(lState) && timeInAir > 0.5f)
			return true;
		return false;
	}
	public bool VertAirState (Loco s) {
		switch (s) {
		case Skater.Loco.VertAir:
		case Skater.Loco.VertPrelanding:
		case Skater.Loco.VertSwitchFeet:
			return true;
		default: return false;
		}
	}
	/// <summary>
	/// This is AirState's set without VertLipDismount. When a state does not snap to the ground,
	/// UpdateLocoState uses this to hand turning to Jumping.Turn.
	/// </summary>
	public bool JumpState (Loco s) {
		switch (s) {
		case Loco.Falling:
		case Loco.Ollie:
		case Loco.Nollie:
		case Loco.OllieFromGrind:
		case Loco.NollieFromGrind:
		case Loco.Prelanding:
		case Loco.Dismounting:
		case Loco.VertAir:
		case Loco.VertPrelanding:
		case Loco.AirSwitchFeet:
		case Loco.VertSwitchFeet:
			return true;
		default: return false;
		}
	}
	public bool VertState (Loco s) {
		switch (s) {
		case Loco.VertAir:
		case Loco.VertPrelanding:
		case Loco.VertSwitchFeet:
			return true;
		default: return false;
		}
	}
	public bool OllieState (Loco s) {
		switch (s) {
		case Loco.Ollie:
		case Loco.Nollie:
		case Loco.OllieFromGrind:
		case Loco.NollieFromGrind:
		case Loco.Prelanding:
			return true;
		default: return false;
		}
	}
	public bool OllieFromGroundState (Loco s) {
		switch (s) {
		case Loco.Ollie:
		case Loco.Nollie:
		case Loco.Prelanding:
			return true;
		default: return false;
		}
	}
	public bool JumpFromGrind () {
		switch (lState) {
		case Skater.Loco.OllieFromGrind:
		case Skater.Loco.NollieFromGrind:
			return true;
		default: return false;
		}
	}

	public bool LaunchState (Loco s) {
		switch (s) {
		case Loco.Ollie:
		case Loco.Nollie:
		case Loco.PreFalling:
			return true;
		default: return false;
		}
	}
	/// <summary>
	/// Compares the enum values as integers. BoardSlideFront (4) passes here but fails
	/// GrindTrucksTrick, whose range ends before it. None (-1) and every grab fail both.
	/// </summary>
	public bool GrindTrick(TrickType t) {
		if ((((int) Skater.TrickType.Grind50Frontside) <= ((int) t)) && (((int) t) <= ((int) Skater.TrickType.BoardSlideBack)))
			return true;
		return false;
	}
	public bool GrindTrucksTrick(TrickType t) {
		if ((((int) Skater.TrickType.Grind50Frontside) <= ((int) t)) && (((int) t) < ((int) Skater.TrickType.BoardSlideFront)))
			return true;
		return false;
	}
	/// <summary>
	/// Refuses in the air, during a grind trick, or in a state flagged S_NO_GOOD, which includes
	/// the case where there is no state table yet.
	/// </summary>
	public bool CanTeleport () {
		if (AirState(lState))
			return false;
		if (GrindTrick(trickType))
			return false;
		if (sNoGood)
			return false;
		return true;
	}
	public bool InGroundContact () {
		return !airBorne;
	}
	/// <summary>
	/// The trail is suppressed in the frame after a teleport, at the start gate, while either slow
	/// turn or the slow hop animation is enabled with weight, and in any air state. On the ground
	/// it is also suppressed over rock terrain.
	/// </summary>
	public bool ShouldDrawTrail () {
		if (bTeleportedLastFrame) return false; // don't draw trail back to starting point

		if (lState == Loco.StartRun)
			return false;

		if (animationComponent.animStateLookup["TurnLeftSlow"].enabled && animationComponent.animStateLookup["TurnLeftSlow"].weight > 0) return false;
		if (animationComponent.animStateLookup["TurnRightSlow"].enabled && animationComponent.animStateLookup["TurnRightSlow"].weight > 0) return false;
		if (animationComponent.animStateLookup["SlowHopForward"].enabled && animationComponent.animStateLookup["SlowHopForward"].weight > 0) return false;
		if (AirState()) return false;

		if (!airBorne && board.GetGroundTerrain () == TerrainType.Rock) return false;// spawn bump lands on terrain type rock
		if (!airBorne) return true;
		return false;
	}

	#endregion // StateHelperFunctions
	#endregion // HelperFunctions

	#region UpdateFunctions


    /// <summary>
    /// Called by the base class before any other logic happens in the objects update loop.
    /// </summary>
    public override void UpdateSenses()
    {
        // Nothing is sensed until InitializeStates has set currentState.
        if (currentState == null)
            return;

        // Update timeInAir - used for gentler landing in case we hit terrain in the first frame
        if (AirState())
        {
            timeInAir += dT;
        }
        else
        {
            timeInAir = 0;
        }

        // This is the velocity with its component along the ideal up axis removed. The backward
        // and sideways tests below compare against it rather than the raw velocity.
        Vector3 speedv = Util.ProjectOntoPlane(velocity, idealRotation * Vector3.up);

        if (postCrouchTimer > 0)
        {
            iPostCrouch = true;
        }

        // The vertical sense uses the ground normal while snapped and the body's up axis
        // otherwise. An up.y magnitude below 0.5 means the body is tilted more than 60 degrees
        // from world up.
        if (groundSnapping)
        {
            // board and ground have a natural bond, so base sense calculations off of board tilt
            if (Mathf.Abs(this.board.GetGroundNormal().y) < groundVertDelimiter)   // board is almost completely vertical
                iVert = true;
        }
        else
        {
            // board might not be tied to ground, so base sense calculations off of how the character is standing
            if (Mathf.Abs(myTransform.up.y) < .5f)// up is close to vertical
                iVert = true;
        }

        // A negative dot means the travel has some component behind the board's nose.
        if (Vector3.Dot(myTransform.forward, speedv) < 0) // b is backwards
        {
            iSlightlyBackward = true;
        }

        // velNorm is the normalised velocity stored at the end of the previous UpdateLocoState.
        // -0.707 is about 135 degrees off, so travel must be more than 135 degrees from forward to
        // count as backward, except on a vertical surface where any rearward component counts.
        // Example: facing +z while moving along -x gives a dot of 0, which is not backward and
        // goes to the sideways tests.
        if (Vector3.Dot(myTransform.forward, velNorm) < -.707f || (iVert && Vector3.Dot(myTransform.forward, velNorm) < 0)) // b is backwards
        { // when the board is vertical, being backwards is more forgiving so we don't lose speed
            iBackward = true;
        }
        else if (speedv.magnitude > .000f) // board is moving possibly backwards

        {

            Vector3 boardF = Util.ProjectOntoPlane(myTransform.forward, idealRotation * Vector3.up).normalized;
            Vector3 boardS = Util.ProjectOntoPlane(myTransform.right, idealRotation * Vector3.up).normalized;

            // Example: an absolute dot of 0.5 (60 degrees off) is below 0.707 and sets a hard
            // sideways flag. 0.9 lies between 0.707 and 0.99 and sets a soft one, and 0.995 sets
            // neither. The sign of the dot with the board's right axis picks the side.
            if (Mathf.Abs(Vector3.Dot(boardF, speedv.normalized)) < sidewaysLanding)
            { // skater is almost completely slipping
                if (Vector3.Dot(boardS, speedv.normalized) > 0)
                {
                    iRightways = true;
                }
                else
                {
                    iLeftways = true;
                }
            }
            else if (Mathf.Abs(Vector3.Dot(boardF, speedv.normalized)) < sidewaysSkid)
            { // skater is slipping a little
                if (Vector3.Dot(boardS, speedv.normalized) > 0)
                {
                    iSoftRightways = true;
                }
                else
                {
                    iSoftLeftways = true;
                }
            }
        }

        // Overall Velocity

        if (velocity.y > 0) // going up
            iUpward = true;

        // The component senses run after this method's own flags are set and before
        // base.UpdateSenses.
        riding.UpdateSenses();
        grinding.UpdateSenses();
        jumping.UpdateSenses();

        // Do not put senes sensetivity changes below this
        base.UpdateSenses();
    }

    /// <summary>
    /// Prelanding always counts as continuing the previous state. Falling and VertAir count as one
    /// when switching either way; every other case reports false.
    /// </summary>
    public override bool isThisStateInSetWithLast()
	{
		if (lState == Loco.Prelanding)
			return true;
		if (lState == Loco.Falling && lastState == Loco.VertAir)
			return true;
		if (lState == Loco.VertAir && lastState == Loco.Falling)
			return true;

		return false;
	}

	
    /// <summary>
    /// Updates the transitions.
    /// </summary>
    public override void UpdateTransitions()
    {
        // This snapshot is taken before the rules run, so the replay check below and UpdateStates
        // can tell whether lState moved this frame.
        lastFrameLstate = lState;

		if (GameManager.instance.IsGameplay() || GameManager.instance.IsResultsScreen()) {
			// Only perform transitions when gameplay True
			if (!replay.runningFromReplay) {
				// Update_States based on last frame's transitions.
				UpdateSkaterTransitions ();

				// Only changes are stored, each stamped with timeReady.
				if (lState != lastFrameLstate) {
					//record state transition for replay
					replay.RecordState (lState, timeReady);
				}

				if (trickType != lastFrameTrick) {
					//record trick execution for replay
					replay.RecordTrick (trickType, timeReady);
				}
			} else {
				// During playback the state and trick come from the recorded timeline at
				// timeReady, and the transition rules are not evaluated.
				lState = replay.RenderState (timeReady);
				trickType = replay.RenderTrick (timeReady);
			}
		}

        // lastState moves only on a real change, so it keeps the previous state across frames
        // spent in the same state.
        if (lastFrameLstate != lState)
        {
            lastState = lastFrameLstate;
        }
    }

    /// <summary>
    /// Picks the next lState from the inherited sense flags, the state timers and component values
    /// through one long if-else chain. The first matching branch wins, so the order sets the
    /// priority. Most branches only assign lState; UpdateStates runs the enter and exit handlers
    /// later. A few branches call UpdateTransitions again to choose a follow-on state in the same
    /// frame.
    /// </summary>
    private void UpdateSkaterTransitions()
    {
        turnLeft = false;
        turnRight = false;
        flipForward = false;
        flipBack = false;
        aerialForward = false;
        aerialBack = false;

        // The board's x Euler angle goes through Util.ClampAngle180 before the 60 degree pitch
        // tests below.
        float boardPitch = 0;
        if (board != null)
            boardPitch = Util.ClampAngle180(board.myTransform.rotation.eulerAngles.x);

        // These end-of-run states are handled before the chain, so the bail sense is already
        // cleared when the chain runs.
        if (lState == Loco.GoldRun || lState == Loco.SilverRun || lState == Loco.BronzeRun || lState == Loco.FailRun)
        {
            // always cancel bail state, if they were bailing, the music is over and we dont want
            // them to keep bailing and emit the distracting grunt sound
            iBail = false;
            jumping.aerialDrag = 1;

            // prevent race cheating by waggle and continued input
            input.touchVelAvg = Vector3.zero;
        }



        // The start gate holds until ready is set, then drops into Falling, so the first touchdown
        // goes through LandOrBail.
        if (lState == Loco.StartRun)
        {
            if (ready)
            {
                lState = Loco.Falling;
            }
        }
        else if (lState == Loco.Bailing)
        {
            // Bailing ends at locoMaxTime, which is 2.5 s from entry, or after locoMinTime once
            // jump is released. With a minimum of 0, the release alone is enough.
            if (locoTimer > locoMaxTime) lState = Loco.Coasting;
            if (locoTimer > locoMinTime && iJumpReleased) lState = Loco.Coasting;
        }
        else if (lState == Loco.JumpingOut)
        {
            // JumpingOut leaves for PreFalling when its animation loops and for Bailing on a bail
            // or bounce sense.
            if (iLocoLooped) lState = Loco.PreFalling;
            else if (iBail || iBounce) lState = Loco.Bailing;
        }
        else if (lState == Loco.RunningOut)
        {
            // RunningOut is checked in this order: an animation loop gives Coasting, air with jump
            // held gives JumpingOut, then pitch over 60 degrees, lost wheel contact or a bail
            // sense give Bailing, and finally any released jump or trick input gives JumpingOut.
            if (iLocoLooped) lState = Loco.Coasting;
            else if (iAir && iJumpHeld) lState = Loco.JumpingOut;
            else if (Mathf.Abs(boardPitch) > 60)
                lState = Loco.Bailing;
            else if (!iWheelCollided) lState = Loco.Bailing;
            else if (iBail) lState = Loco.Bailing;
            else if (iJumpReleased || iTrickDownReleased || iTrickUpReleased) lState = Loco.JumpingOut;
        }
        else if (iBail)
        {
            // iBail overrides every state below, but not StartRun, Bailing, JumpingOut or
            // RunningOut, which are tested first.
            lState = Loco.Bailing;
        }
        else if (lState == Loco.Grinding)
        {
            // A jump release and a trick-down release both leave as OllieFromGrind, and a trick-up
            // release leaves as NollieFromGrind. Bounces and dismounts count only after the 0.05 s
            // minimum set on entry.
            if (iJumpReleased) lState = Loco.OllieFromGrind;
            else if (iTrickUpReleased) lState = Loco.NollieFromGrind;
            else if (iTrickDownReleased) lState = Loco.OllieFromGrind;
            else if (locoTimer > locoMinTime && iBounce)
            {
                lState = Loco.Bailing;
            }
            else if (locoTimer > locoMinTime)
            {
                if (iDismount || !iGrind)
                {
                    GeneratedPlugin.DebugLog("DoNotDelete balance or speed: " + iDismount + " found a rail: " + iGrind + " wheel collided: " + iWheelCollided);
                    lState = Loco.Dismounting;
                }
            }
        }
        else if (lState == Loco.Dismounting)
        {
            // Both tests run, and the second wins. After the minimum time without internal
            // collision, Falling replaces any Coasting chosen by the first test.
            if (!iInternalCollision && !iAir) lState = Loco.Coasting;
            if (!iInternalCollision && locoTimer > locoMinTime) lState = Loco.Falling;
        }
        else if (lState == Loco.AirBouncing)
        {
            // These are tested in order, so a grounded skater goes to Coasting even after the
            // Falling time-out has passed.
            if (locoTimer > locoMinTime) lState = Loco.Falling;
            if (!iAir) lState = Loco.Coasting;
        }
        else
        {
            // Outside the special states above, a grind sense with pitch under 60 degrees outranks
            // every air and ground rule.
            if (iGrind && Mathf.Abs(boardPitch) < 60)
            {
                lState = Loco.Grinding;
            }
            else if (lState == Loco.Ollie || lState == Loco.Nollie)
            {

                // An ollie lands through LandOrBail in three cases: on losing the air sense, on
                // wheel contact after locoMinTime, or on front-wheel contact after locoMaxTime. A
                // backward sense after the minimum time, with no flip and not vertical, turns it
                // into AirSwitchFeet.
                if (iBounce)
                {
                    lState = Loco.AirBouncing;
                }
                else if (!iAir)
                {
                    lState = LandOrBail();
                }
                else if (iWheelCollided && locoTimer > locoMinTime)
                    lState = LandOrBail();
                else if (iGrind && Mathf.Abs(boardPitch) < 60 && !iFlipTrick)
                    lState = Loco.Grinding;
                else if (iFrontWheelCollide && locoMaxTime < locoTimer)
                    lState = LandOrBail();
                else if (iLocoLooped)
                {
                    // safeguard against looping out in either of these two states
                    if (iLandTriggered)
                    {
                        lState = Loco.Prelanding;
                    }
                    else
                    {
                        lState = Loco.Falling;
                    }
                }
                else if (!iFlipPressedThisState && !iFlipTrick && iBackward &&
                 locoTimer > locoMinTime && !iVert)
                {
                    lState = Loco.AirSwitchFeet;
                }
                else if (iLandTriggered && locoMaxTime < locoTimer && velocity.y <= jumping.jumpLaunchSpeedY && !iWheelCollided)
                { // flipped it over
                    // Prelanding needs the land trigger, locoMaxTime passed, vertical speed no
                    // higher than jumpLaunchSpeedY, and no wheel contact.
                    lState = Loco.Prelanding;
                }
            }
            else if (lState == Loco.OllieFromGrind || lState == Loco.NollieFromGrind)
            {
                // Grind jumps land from the air sense only after locoMaxTime, and they can grind
                // again only after that time as well.
                if (iBounce)
                {
                    lState = Loco.AirBouncing;
                }
                else if (!iAir && locoMaxTime < locoTimer)
                {
                    lState = LandOrBail();
                }
                else if (iGrind && Mathf.Abs(boardPitch) < 60 &&
                         locoMaxTime < locoTimer && !iFlipTrick)
                    lState = Loco.Grinding;
                else if (iFrontWheelCollide && locoMaxTime < locoTimer)
                    lState = LandOrBail();
                else if (iLocoLooped)
                {
                    // safeguard against looping out in either of these two states
                    if (iLandTriggered)
                    {
                        lState = Loco.Prelanding;
                    }
                    else
                    {
                        lState = Loco.Falling;
                    }
                }
                // This test sits outside the else chain above. It can replace any result chosen
                // there, including a LandOrBail result, whenever its conditions hold.
                if (iLandTriggered && locoMaxTime < locoTimer && velocity.y <= jumping.jumpLaunchSpeedY && !iWheelCollided)
                { // flipped it over
                    lState = Loco.Prelanding;
                }
            }
            else if (lState == Loco.VertSwitchFeet && iLocoLooped)
            {
                // A looped VertSwitchFeet returns to VertAir unless a bounce sends it to
                // AirBouncing.
                if (iBounce)
                {
                    lState = Loco.AirBouncing;
                }
                else
                {
                    lState = Loco.VertAir;
                }
            }
			else if (lState == Loco.AirSwitchFeet && iLocoLooped) {
				// Once its animation loops, AirSwitchFeet goes to Falling. Before that it shares
				// the Falling rules further down, except the one for Prelanding.
				lState = Loco.Falling;
			}
            else if (lState == Loco.VertLaunch)
            {
                // VertLaunch leaves the wall for VertAir once the minimum time has passed without
                // wheel contact. Before that, a backward sense turns it into VertSwitchFeet, and a
                // grounded skater returns to Coasting.
                if (!iWheelCollided && locoTimer > locoMinTime)
                {
                    lState = Loco.VertAir;
                }
                else if (iBackward)
                {
                    lState = Loco.VertSwitchFeet;
                }
                else if (!iAir && locoTimer > locoMinTime)
                {
                    lState = Loco.Coasting;
                }
            }
            else if (lState == Loco.VertAir || lState == Loco.VertSwitchFeet)
            {
                // Wheel contact ends vert air only once upward travel has stopped. When the body's
                // up axis comes within 45 degrees of world up or down (absolute dot over 0.707),
                // the skater is sent to Falling.
                if (iBounce)
                {
                    lState = Loco.AirBouncing;
                }
                else if (iWheelCollided && !iUpward)
                {
                    lState = LandOrBail();
                }
                else if ((iLandAhoy || (iLandTriggered && lState != Loco.VertSwitchFeet)) && velocity.y <= 0)
                {
                    lState = Loco.VertPrelanding;
                }
                else if (Mathf.Abs(Vector3.Dot(myTransform.up, Vector3.up)) > .707f)
                {
                    // vert air fell too far over,
                    // got whacked and got hit in a weird orientation
                    // reset to fall state
                    lState = Loco.Falling;
                }

            }

            // next section on launches, start state
            else if (lState == Loco.Falling || lState == Loco.AirSwitchFeet)
            {
                if (iBounce)
                {
                    lState = Loco.AirBouncing;
                }
                else if (!iAir)
                {
                    lState = LandOrBail();
                }
                else if (iGrind && Mathf.Abs(boardPitch) < 60)
                    lState = Loco.Grinding;
                else if (iVert) lState = Loco.VertAir;
                else if (velocity.y <= jumping.jumpLaunchSpeedY && !iWheelCollided
                     && !grindJump && !jumping.acidDrop && timeInAir > jumping.airTime - 0.25f && lState != Loco.AirSwitchFeet)
                { // flipped it over
                    // Falling becomes Prelanding only late in the arc. It needs vertical speed at
                    // or below jumpLaunchSpeedY, no wheel contact, no grind jump or acid drop, and
                    // timeInAir past jumping.airTime - 0.25. Example: an airTime of 1.5 allows it
                    // from 1.25 s.
                    lState = Loco.Prelanding;
                }
            }
            else if (lState == Loco.Prelanding || lState == Loco.VertPrelanding)
            {
                if (iBounce)
                {
                    lState = Loco.AirBouncing;
                }
                else if (iWheelCollided)
                {
                    if (iVert && lState != Loco.VertPrelanding)
                    {
                        lState = Loco.VertAir;
                    }
                    else
                    {
                        lState = LandOrBail();
                    }
                }
                else if (timeInAir < jumping.airTime - 1)
                {
                    GeneratedPlugin.DebugLog("Lormetor - funny switch back to falling");
                    // A skater with more than a second left before airTime goes back to Falling.
                    // Example: an airTime of 2 with timeInAir at 0.8 reverts.
                    lState = Loco.Falling;
                }
                // This test is outside the else chain, so a grind sense overrides any landing
                // chosen above.
                if (iGrind && Mathf.Abs(boardPitch) < 60)
                    lState = Loco.Grinding;
            }
            else if (iCurbCollide && velocity.magnitude > 3)
            {
                // A curb hit above 3 units per second starts a curb pop unless the skater is
                // already crouching for an ollie or nollie.
                if (lState != Loco.OllieCrouch && lState != Loco.NollieCrouch)
                    lState = Loco.CurbPop;
            }
            else if (lState == Loco.LandingGood)
            {
                // Nothing leaves a good landing until the animation allows it. After that, if the
                // skater is not even slightly backward, the carve and turn tests after half a
                // second replace the SwitchFeet or Coasting choice made first.
                if (animationComponent.CanExitLanding())
                {
                    if (!iStopped && iBackward && locoTimer > .5f)
                    { // backwards
                        lState = Loco.SwitchFeet;
                    }
                    else if (locoTimer > 0.65f)
                    {
                        lState = Loco.Coasting;
                    }
                    if (!iSlightlyBackward)
                    {
                        if (locoTimer > .5f && iLeft && !iStopped && iCarve)
                        {
                            lState = Loco.CarvingLeft;
                        }
                        else if (locoTimer > .5f && iRight && !iStopped && iCarve)
                        {
                            lState = Loco.CarvingRight;
                        }
                        else if (locoTimer > .5f && iLeft && !iStopped)
                        {
                            lState = Loco.TurningLeft;
                        }
                        else if (locoTimer > .5f && iRight && !iStopped)
                        {
                            lState = Loco.TurningRight;
                        }
                        else if (iGrind && Mathf.Abs(boardPitch) < 60)
                            lState = Loco.Grinding;
                    }
                }
            }
            else if (lState == Loco.LandingBad)
            {
                // The loop and backward tests further down form a separate chain, so an animation
                // loop or a backward sense replaces the Falling or PreFalling choice made here.
                if (!iWheelCollided && locoMinTime < locoTimer)
                {
                    lState = Loco.Falling;
                }
                else if (iAir && locoMinTime < locoTimer)
                {
                    lState = Loco.PreFalling;
                }
                if (iLocoLooped)
                {
                    lState = Loco.Coasting;
                }
                else if (!iStopped && iBackward)
                { // backwards
                    lState = Loco.SwitchFeet;
                }
            }

            // preFalling looks out for flip input by calling this
            else if (lState == Loco.PreFalling)
            {
                // A jump or trick release launches an ollie or nollie. Otherwise the skater
                // settles back onto the ground or, after 0.05 s without wheel contact, goes to
                // VertAir or Falling.
                if (iJumpReleased) lState = Loco.Ollie;
                else if (iTrickDownReleased) lState = Loco.Ollie;
                else if (iTrickUpReleased) lState = Loco.Nollie;
                else if (!iAir)
                { // stopped in preFalling
                    lState = Loco.Coasting;
                    // The nested call runs the rules again from Coasting, so the follow-on ground
                    // state is chosen in the same frame.
                    UpdateTransitions();
                }
                else if (locoTimer > locoMinTime && !iWheelCollided && iVert)
                {
                    lState = Loco.VertAir;
                }
                else if (locoTimer > locoMinTime && !iWheelCollided)
                {
                    lState = Loco.Falling;
                }
                else if (iGrind && Mathf.Abs(boardPitch) < 60)
                    lState = Loco.Grinding;
            }
            else if (lState == Loco.VertPreFalling)
            {
                if (locoTimer > locoMinTime && !iWheelCollided && iVert)
                {
                    lState = Loco.VertAir;
                }
                else if (!iAir)
                { // stopped in preFalling
                    lState = Loco.Coasting;
                    UpdateTransitions();
                }
            }
            else
            {
                if (iGrind == true && Mathf.Abs(boardPitch) < 60)
                {
                    lState = Loco.Grinding;
                }
                else if (lState == Loco.ReflectBS || lState == Loco.ReflectFS || lState == Loco.CurbPop)
                {
                    if (iLocoLooped)
                    {
                        lState = Loco.Coasting;
                        UpdateTransitions();
                    }
                }
                else if (lState == Loco.VertLip)
                {
                    // The skater stays on the lip for at most 1 s, its locoMaxTime. A launch
                    // already under way ollies once locoTimer passes the release timer by 0.05 s.
                    if (locoTimer > locoMaxTime) lState = Loco.VertLipDismount;
                    else if (jumping.jumpLaunch && locoTimer > jumping.postReleaseTimer + .05f)
                        lState = Loco.Ollie;
                    else if (iJumpReleased) lState = Loco.Ollie;
                    else if (iTrickDownReleased) lState = Loco.Ollie;
                    else if (iTrickUpReleased) lState = Loco.Nollie;
                }
                else if (lState == Loco.VertLipDismount)
                {
                    if (iLocoLooped) lState = Loco.Coasting;
                    else if (jumping.jumpLaunch && locoTimer > jumping.postReleaseTimer + .05f)
                        lState = Loco.Ollie;
                    else if (iJumpReleased) lState = Loco.Ollie;
                    else if (iTrickDownReleased) lState = Loco.Ollie;
                    else if (iTrickUpReleased) lState = Loco.Nollie;
                }
                else if (iFail)
                {
                    // Run results outrank the remaining ground rules, and the first of fail, gold,
                    // silver and bronze to be set wins.
                    lState = Loco.FailRun;
                }
                else if (iGold)
                {
                    lState = Loco.GoldRun;
                }
                else if (iSilver)
                {
                    lState = Loco.SilverRun;
                }
                else if (iBronze)
                {
                    lState = Loco.BronzeRun;
                }
                else if (iAir)
                {
                    // Moving upward on a vertical face gives VertLaunch when vertical speed is
                    // above vertLaunchSpeed, iLeftUp is set, or a launch is active. A nose
                    // pointing almost straight up (forward.y over 0.9) with a lip found gives
                    // VertLip. Anything else gives VertPreFalling. Non-vertical air goes to
                    // PreFalling only when no landing is ahead.
                    if (iVert && iUpward)
                    {
                        if (velocity.y > jumping.vertLaunchSpeed || iLeftUp || jumping.jumpLaunch)
                            lState = Loco.VertLaunch;
                        else if (board.myTransform.forward.y > .9f && riding.VertLipFind())
                            lState = Loco.VertLip;
                        else lState = Loco.VertPreFalling;
                    }
                    else if (iVert) lState = Loco.VertPreFalling;
                    else if (!iLandAhoy) lState = Loco.PreFalling;
                }
                // wallride handler
                else if (riding.wallRideSenseTimer > wallRideSenseTime)
                {
                    // The wall-ride test comes after the air tests, so it only fires while the air
                    // sense is off.
                    lState = Loco.VertPreFalling;
                }
                else if (lState == Loco.ToeBouncing || lState == Loco.ChestBouncing)
                {
                    // A bounce ends after its animation loops or after 1 s.
                    if (iLocoLooped || locoTimer > 1)
                    {
                        if (!iStopped && iBackward)
                        { // backwards
                            lState = Loco.SwitchFeet;
                        }
                        else
                        {
                            lState = Loco.Coasting;
                        }
                    }
                }
                else if (iBounce && iChestBounce) lState = Loco.ChestBouncing;
                else if (iBounce && lState != Loco.CurbPop && !iPipeDown && !iPipeUp) lState = Loco.ToeBouncing;
                else if (iReflectBS)
                {
                    lState = Loco.ReflectBS;
                }
                else if (iReflectFS)
                {
                    lState = Loco.ReflectFS;
                }
                else if (jumping.jumpLaunch && !iJumpHeld)
                {
                    lState = Loco.Ollie;
                }
                // revert 
                else if (lState == Loco.Revert)
                {
                    if (animFlag)
                        lState = Loco.Coasting;
                }
				else if (iRevert)
				{
					lState = Loco.Revert;
					// The HUD is told about the revert only for the game's main skater.
					if (this == GameManager.skater)
					{
						GUIHudScreen.instance.Revert(fakey);
					}
				}
				else if (iLeftDown && iLeft && speed > riding.powerCarveMinSpeed && iCanSlide)
                {
                    // A power carve needs iLeftDown, a turn direction, speed above
                    // riding.powerCarveMinSpeed, and the slide sense.
                    lState = Loco.PowerCarvingLeft;
                }
                else if (iLeftDown && iRight && speed > riding.powerCarveMinSpeed && iCanSlide)
                {
                    lState = Loco.PowerCarvingRight;
                }
                else if (lState == Loco.PowerCarvingLeft)
                {
                    // Fell out of steering state
                    if (!iLeftDown || !iLeft || iStopped || iLocoLooped || !iCanSlide)
                    {
                        lState = Loco.CarvingLeft;
                    }
                }
                else if (lState == Loco.PowerCarvingRight)
                {
                    // Fell out of steering state
                    if (!iLeftDown || !iRight || iStopped || iLocoLooped || !iCanSlide)
                    {
                        lState = Loco.CarvingRight;
                    }
                }
                else if (lState == Loco.PowerCarvingLeftPost)
                {
                    if (!iLeftDown || !iLeft || iStopped || iLocoLooped || !iCanSlide)
                        lState = Loco.Coasting;
                }
                else if (lState == Loco.PowerCarvingRightPost)
                {
                    if (!iLeftDown || !iRight || iStopped || iLocoLooped || !iCanSlide)
                        lState = Loco.Coasting;
                }
                else if (iSoftLeftways && !iStopped)
                {
                    lState = Loco.SkidLeft;
                }
                else if (iSoftRightways && !iStopped)
                {
                    lState = Loco.SkidRight;
                }
                else if (lState == Loco.Braking)
                {
                    // Releasing iLeftDown leaves for Coasting, unless the skater is stopped on a
                    // non-vertical surface, where it chats. Staying down while stopped on a
                    // non-vertical surface also chats.
                    if (!iLeftDown)
                    {
                        if (!iStopped || iVert)
                        {
                            lState = Loco.Coasting;
                        }
                        else
                        {
                            lState = Loco.Chatting;
                        }
                    }
                    else if (iStopped && !iVert)
                    {
                        lState = Loco.Chatting;
                    }
                }
                else if (lState == Loco.SwitchFeet)
                {
                    if (iLocoLooped)
                        lState = Loco.Coasting;
                }
                else if (!iStopped && iBackward)
                {
                    lState = Loco.SwitchFeet;
                }
                else if (lState == Loco.OllieCrouch)
                {
                    // The two tests need opposite jumpLaunch values, so at most one of them
                    // applies. Both wait until locoTimer passes the release timer by 0.05 s.
                    if (!iLipApproach && jumping.jumpLaunch && locoTimer > jumping.postReleaseTimer + .05f)
                        lState = Loco.Ollie;

                    if (!jumping.jumpLaunch && locoTimer > jumping.postReleaseTimer + .05f && !iJumpHeld)
                    {
                        lState = Loco.Coasting;
                    }
                }
                else if (lState == Loco.Gliding)
                {
                    // Gliding crouches while jump is held, carves or turns toward a pressed side,
                    // and falls back to Coasting once iLeftUp ends.
                    if (iJumpHeld)
                    {
                        lState = Loco.OllieCrouch;
                    }
                    else if (iLeft && iCarve)
                    {
                        lState = Loco.CarvingLeft;
                    }
                    else if (iRight && iCarve)
                    {
                        lState = Loco.CarvingRight;
                    }
                    else if (iLeft)
                    {
                        lState = Loco.TurningLeft;
                    }
                    else if (iRight)
                    {
                        lState = Loco.TurningRight;
                    }
                    else if (!iLeftUp)
                    {
                        lState = Loco.Coasting;
                    }
                }
                else if (lState == Loco.Coasting)
                {
                    // Coasting with no input stays Coasting. iLeftUp with no turn gives Gliding.
                    if (iJumpHeld)
                    {
                        lState = Loco.OllieCrouch;
                    }
                    else if (iLeftUp && !iLeft && !iRight)
                    {
                        lState = Loco.Gliding;
                    }
                    else if (iLeft && iCarve)
                    {
                        lState = Loco.CarvingLeft;
                    }
                    else if (iRight && iCarve)
                    {
                        lState = Loco.CarvingRight;
                    }
                    else if (iLeft)
                    {
                        lState = Loco.TurningLeft;
                    }
                    else if (iRight)
                    {
                        lState = Loco.TurningRight;
                    }
                    else
                    {
                        lState = Loco.Coasting;
                    }
                }
                else if (iLeft && !iRight && !iStopped && iCarve)
                {
                    // Any other ground state turns or carves only when exactly one side is pressed
                    // and the skater is moving. A stopped skater holding jump crouches unless the
                    // downhill landing animation is playing.
                    lState = Loco.CarvingLeft;
                }
                else if (iRight && !iLeft && !iStopped && iCarve)
                {
                    lState = Loco.CarvingRight;
                }
                else if (iLeft && !iRight && !iStopped)
                {
                    lState = Loco.TurningLeft;
                }
                else if (iRight && !iLeft && !iStopped)
                {
                    lState = Loco.TurningRight;
                }
                else if (iStopped && iJumpHeld && !animationComponent.IsDownHillLandPlaying())
                {
                    lState = Loco.OllieCrouch;
                }
                else
                {
                    lState = Loco.Coasting;
                }
            }
        }

        // Only one side may be sensed for a turn flag to be set; with both sides sensed, neither
        // is set.
        if (iLeft && !iRight)
        {
            turnLeft = true;
        }
        if (iRight && !iLeft)
        {
            turnRight = true;
        }

        // throw forward prep
        if (iLeftUp)
            pressingForward = true;
        else
            pressingForward = false;

        // find flips and stuff
        if (iFlipForward) flipForward = true;
        if (iFlipBack) flipBack = true;
        if (iAerialForward) aerialForward = true;
        if (iAerialBack) aerialBack = true;
        if (iLandAhoy)
            landAhoy = true;
        else landAhoy = false;

        // This caches the air sense for InGroundContact and UpdateGravity until the next
        // transition pass.
        airBorne = iAir;
    }

    /// <summary>
    /// Classifies a touchdown by the velocity component along the board's ground normal. Example:
    /// velocity (0,-10,0) on a flat normal gives bChange -10, and 10 is above 1 and below 200, so
    /// LandingGood. An impact under 1 returns Coasting, and one over 200 (40 on rock) returns
    /// Bailing. Both landing results end the combo; a bail does not.
    /// </summary>
    private Loco LandOrBail()
    {
        // splat = 200 on a normal skater
        // splat = 40 on a rock
        float maxLanding = 200;
        if (this.board.GetGroundTerrain() == TerrainType.Rock)
        {
            maxLanding /= 5;
        }

        float bChange = Vector3.Dot(velocity, this.board.groundNormal);

        if (-bChange < 1)
        {
            GeneratedPlugin.DebugLog("impact " + bChange + " soft land, vel " + velocity + " norm " + this.board.groundNormal);
            GameManager.instance.EndComboEvent();
            return Loco.Coasting;
        }
        if (-bChange > maxLanding)
        {
            GeneratedPlugin.DebugLog("splat impact " + bChange + " maxLanding " + maxLanding + " vel " + velocity + " board normal " + this.board.groundNormal);
            // SPLAT! Big impact, too much for the core to handle them both unscathed 
            return Loco.Bailing;
        }
        GameManager.instance.EndComboEvent();
        return Loco.LandingGood;
    }
	#region SkateState
	void InitializeStates() {
		// The table is indexed by each Loco's integer value, with NUM_STATES as its length. Each
		// flag set decides snapping, gravity, IK and the other behaviour exposed by the properties
		// above.
		state = new SkState[(int)Loco.NUM_STATES];
		
		state[(int)Loco.StandTurningLeft]		= new SkState( SkState.Flags.GROUND_SNAPPING );
		state[(int)Loco.StandTurningRight]		= new SkState( SkState.Flags.GROUND_SNAPPING );
		state[(int)Loco.SkidLeft]				= new SkState( SkState.Flags.GROUND_SNAPPING );
		state[(int)Loco.SkidRight]				= new SkState( SkState.Flags.GROUND_SNAPPING );
		state[(int)Loco.Idling]					= new SkState( SkState.Flags.GROUND_SNAPPING |
		                                                      SkState.Flags.BOARD_HEAD_TRACKING );
		state[(int)Loco.Kicking]				= new SkState( SkState.Flags.GROUND_SNAPPING );
		state[(int)Loco.Coasting]				= new SkState( SkState.Flags.GROUND_SNAPPING );
		state[(int)Loco.Gliding]				= new SkState( SkState.Flags.GROUND_SNAPPING );
		state[(int)Loco.Braking]				= new SkState( SkState.Flags.GROUND_SNAPPING );
		state[(int)Loco.Chatting]				= new SkState( SkState.Flags.ON_BACK_WHEELS |
		                                                      SkState.Flags.STOP_IK );
		state[(int)Loco.TurningLeft]			= new SkState( SkState.Flags.GROUND_SNAPPING );
		state[(int)Loco.TurningRight]			= new SkState( SkState.Flags.GROUND_SNAPPING );
		state[(int)Loco.CarvingLeft]			= new SkState( SkState.Flags.GROUND_SNAPPING );
		state[(int)Loco.CarvingRight]			= new SkState( SkState.Flags.GROUND_SNAPPING );
		state[(int)Loco.PowerCarvingLeft]		= new SkState( SkState.Flags.GROUND_SNAPPING );
		state[(int)Loco.PowerCarvingRight]		= new SkState( SkState.Flags.GROUND_SNAPPING );
		state[(int)Loco.PowerCarvingLeftPost]	= new SkState( SkState.Flags.GROUND_SNAPPING );
		state[(int)Loco.PowerCarvingRightPost]	= new SkState( SkState.Flags.GROUND_SNAPPING );

		state[(int)Loco.PreFalling]			    = new SkState( SkState.Flags.LAUNCHING |
		                                                      SkState.Flags.NO_BOARD_ROT_FROM_COLL );
		state[(int)Loco.VertPreFalling]			= new SkState( SkState.Flags.LAUNCHING |
		                                                      SkState.Flags.NO_BOARD_ROT_FROM_COLL );
		state[(int)Loco.Falling]				= new SkState( SkState.Flags.STOP_IK );
		state[(int)Loco.FSGrabCrouch]			= new SkState( SkState.Flags.GROUND_SNAPPING );
		state[(int)Loco.BSGrabCrouch]			= new SkState( SkState.Flags.GROUND_SNAPPING );
		state[(int)Loco.DoubleGrabCrouch]		= new SkState( SkState.Flags.GROUND_SNAPPING );
		state[(int)Loco.OllieCrouch]			= new SkState( SkState.Flags.GROUND_SNAPPING );
		state[(int)Loco.Ollie]					= new SkState( SkState.Flags.HIO |
		                                                      SkState.Flags.NO_GRAV );
		state[(int)Loco.Nollie]					= new SkState( SkState.Flags.HIO |
		                                                      SkState.Flags.NO_GRAV );
		state[(int)Loco.OllieFromGrind]			= new SkState( SkState.Flags.NO_BOARD_ROT_FROM_COLL |
		                                                      SkState.Flags.IGNORE_GROUND_SNAP_COLLISION );
		state[(int)Loco.NollieFromGrind]		= new SkState( SkState.Flags.NO_BOARD_ROT_FROM_COLL |
		                                                      SkState.Flags.IGNORE_GROUND_SNAP_COLLISION );
		state[(int)Loco.Prelanding]				= new SkState( SkState.Flags.BOARD_HEAD_TRACKING );
		state[(int)Loco.LandingGood]			= new SkState( SkState.Flags.GROUND_SNAPPING |
		                                                      SkState.Flags.BOARD_HEAD_TRACKING );
		state[(int)Loco.LandingBad]				= new SkState( SkState.Flags.GROUND_SNAPPING |
		                                                      SkState.Flags.BOARD_HEAD_TRACKING );
		state[(int)Loco.RunningOut]				= new SkState( SkState.Flags.STOP_IK |
		                                                      SkState.Flags.FOOT_TRACKING |
		                                                      SkState.Flags.OFF_BOARD );
		state[(int)Loco.JumpingOut]				= new SkState( SkState.Flags.STOP_IK |
		                                                      SkState.Flags.OFF_BOARD );
		state[(int)Loco.Bailing]				= new SkState( SkState.Flags.STOP_IK |
		                                                      SkState.Flags.OFF_BOARD );
		state[(int)Loco.ToeBouncing]			= new SkState( SkState.Flags.GROUND_SNAPPING );
		state[(int)Loco.ChestBouncing]			= new SkState( SkState.Flags.GROUND_SNAPPING );
		state[(int)Loco.ReflectBS]				= new SkState( SkState.Flags.GROUND_SNAPPING );
		state[(int)Loco.ReflectFS]				= new SkState( SkState.Flags.GROUND_SNAPPING );
		state[(int)Loco.CurbPop]				= new SkState( SkState.Flags.ON_BACK_WHEELS );
		state[(int)Loco.Grinding]				= new SkState( SkState.Flags.S_NO_GOOD |
		                                                      SkState.Flags.HIO |
		                                                      SkState.Flags.NO_BOARD_ROT_FROM_COLL |
		                                                      SkState.Flags.GRINDING |
		                                                      SkState.Flags.IGNORE_GROUND_SNAP_COLLISION );
		state[(int)Loco.Dismounting]			= new SkState( SkState.Flags.NO_BOARD_ROT_FROM_COLL |
		                                                      SkState.Flags.IGNORE_GROUND_SNAP_COLLISION );
		state[(int)Loco.SwitchFeet]				= new SkState( SkState.Flags.GROUND_SNAPPING );
		state[(int)Loco.VertLaunch]				= new SkState( SkState.Flags.NO_GRAV |
		                                                      SkState.Flags.VERTICAL |
		                                                      SkState.Flags.NO_BOARD_ROT_FROM_COLL |
		                                                      SkState.Flags.IGNORE_GROUND_SNAP_COLLISION |
		                                                      SkState.Flags.LAUNCHING );
		state[(int)Loco.VertAir]				= new SkState( SkState.Flags.BOARD_HEAD_TRACKING |
		                                                      SkState.Flags.VERTICAL |
		                                                      SkState.Flags.NO_BOARD_ROT_FROM_COLL |
		                                                      SkState.Flags.STOP_IK );
		state[(int)Loco.VertLip]				= new SkState( SkState.Flags.HIO | 
		                                                      SkState.Flags.VERTICAL |
		                                                      SkState.Flags.NO_BOARD_ROT_FROM_COLL );
		state[(int)Loco.VertLipDismount]		= new SkState( SkState.Flags.BOARD_HEAD_TRACKING );
		state[(int)Loco.VertPrelanding]			= new SkState( SkState.Flags.BOARD_HEAD_TRACKING );
		state[(int)Loco.AirSwitchFeet]			= new SkState( 0 );
		state[(int)Loco.VertSwitchFeet]			= new SkState( SkState.Flags.VERTICAL );
		state[(int)Loco.ManualHeel]				= new SkState( SkState.Flags.GROUND_SNAPPING |
		                                                      SkState.Flags.ON_BACK_WHEELS |
		                                                      SkState.Flags.STOP_IK );
		state[(int)Loco.ManualNose]				= new SkState( SkState.Flags.GROUND_SNAPPING |
		                                                      SkState.Flags.ON_FRONT_WHEELS |
		                                                      SkState.Flags.STOP_IK );
		state[(int)Loco.ManualOutro]			= new SkState( SkState.Flags.GROUND_SNAPPING |
		                                                      SkState.Flags.BOARD_HEAD_TRACKING );
		state[(int)Loco.Revert]					= new SkState( SkState.Flags.GROUND_SNAPPING );
		state[(int)Loco.AirBouncing]			= new SkState( 0 );
		state[(int)Loco.StartRun]				= new SkState( SkState.Flags.GROUND_SNAPPING );
		state[(int)Loco.FailRun]				= new SkState( SkState.Flags.GROUND_SNAPPING |
		                                                      SkState.Flags.STOP_IK );
		state[(int)Loco.GoldRun]				= new SkState( SkState.Flags.GROUND_SNAPPING |
		                                                      SkState.Flags.STOP_IK );
		state[(int)Loco.SilverRun]				= new SkState( SkState.Flags.GROUND_SNAPPING |
		                                                      SkState.Flags.STOP_IK );
		state[(int)Loco.BronzeRun]				= new SkState( SkState.Flags.GROUND_SNAPPING |
		                                                      SkState.Flags.STOP_IK );
		
		// Points at the entry for the current lState, which Init has already set to StartRun.
		currentState = state[(int)lState];
	}
	#endregion // SkateState

	/// <summary>
	/// Runs the exit handlers for the state left and the enter handlers for the new one, then the
	/// per-state update. Returns true when a new state was entered, except for a switch between
	/// Falling and VertAir. That switch returns false before UpdateLocoState, so that frame gets no
	/// per-state update.
	/// </summary>
	public override bool UpdateStates ()
	{
		bool enterLocoState = false;
		
		if (lState != lastFrameLstate)
		{
			// The exit has to run first, because its handlers switch on lastFrameLstate and any
			// flag setters they call still act on the old currentState.
			ExitLocoState();
			EnterLocoState();
			if((lState == Loco.Falling || lState == Loco.VertAir) && (lastFrameLstate == Loco.Falling || lastFrameLstate == Loco.VertAir))
			{
				return false;
			}
			enterLocoState = true;
		}
		
		UpdateLocoState();
		return enterLocoState;
	}
	
	/// <summary>
	/// True when moving between TurningLeft and CarvingLeft, or between TurningRight and
	/// CarvingRight, in either direction; the timer then carries over. Example: after TurningLeft
	/// has run for 1 s, CarvingLeft starts with locoTimer at 1.
	/// </summary>
	private bool InSharedStateGroup()
	{
		switch (lastState)
		{
			case (Loco.TurningLeft) :
			case (Loco.CarvingLeft) :
				switch (lState)
			{
				case (Loco.TurningLeft) :
				case (Loco.CarvingLeft) :
					return true;
			}
				break;
			case (Loco.TurningRight) :
			case (Loco.CarvingRight) :
				switch (lState)
			{
				case (Loco.TurningRight) :
				case (Loco.CarvingRight) :
					return true;
			}
				break;
		}
		return false;
	}
	
	private void EnterLocoState() {
		// Every entry resets the facing mode, the min and max times, animFlag and interpBoardRot
		// before the per-state settings below.
		riding.currentfacingMode = riding.defaultFacingMode;

		GeneratedPlugin.DebugLog("Enter state " + lState + " boardY " + board.GetGroundNormal().y + " lastTimer " + locoTimer + " vel " + velocity);
		currentState = state[(int)lState];

		locoMinTime = 0;
		locoMaxTime = 0;

		// free timer unless state just switched from one in the same state group
		if (!InSharedStateGroup())
			locoTimer = 0;

		animFlag = false;

		interpBoardRot = false;
		
		// States that snap to the ground clear any leftover kill-grind request.
		if (groundSnapping)
			killGrinding = false;
		
		
		// States not listed here keep both times at 0. The tunable states take their times from
		// the Riding, Jumping and Bailing components.
		switch (lState)
		{
			case Loco.Kicking : EnterLocoParams (riding.kickMinTime, riding.kickMaxTime);  break;
			case Loco.PreFalling : EnterLocoParams (0.05f, 0.0f); break;
			case Loco.VertPreFalling : EnterLocoParams (0.05f, 0.0f); break;
			case Loco.Falling : EnterLocoParams (0.4f, 0.0f); break;
			case Loco.Prelanding : EnterLocoParams (0.0f, 0.25f); break;
			case Loco.VertPrelanding : EnterLocoParams (0.0f, 0.25f); break;
			case Loco.LandingGood : EnterLocoParams (0.25f, 0.25f); break;
			case Loco.LandingBad : EnterLocoParams (0.25f, 0.25f); break;
			case Loco.Grinding : EnterLocoParams (0.05f, 0.0f); break;
			case Loco.Braking : EnterLocoParams (0.3f, 0.0f); break;
			case Loco.Chatting : EnterLocoParams (0.3f, 0.0f); break;
			case Loco.TurningLeft :   break;
			case Loco.TurningRight :   break;
			case Loco.CarvingLeft :   break;
			case Loco.CarvingRight :   break;
			case Loco.PowerCarvingLeft : EnterLocoParams (riding.slideMinTime, riding.slideTurnTime); break;
			case Loco.PowerCarvingRight : EnterLocoParams (riding.slideMinTime, riding.slideTurnTime); break;
			case Loco.PowerCarvingLeftPost : EnterLocoParams (0.0f, 0.3f); break;
			case Loco.PowerCarvingRightPost : EnterLocoParams (0.0f, 0.3f); break;
			case Loco.StandTurningLeft : EnterLocoParams (0.3f, 0.0f); break;
			case Loco.StandTurningRight : EnterLocoParams (0.3f, 0.0f); break;
			case Loco.SkidLeft : EnterLocoParams (0.0f, 0.0f); break;
			case Loco.SkidRight : EnterLocoParams (0.0f, 0.0f); break;
			
			case Loco.FSGrabCrouch :
			case Loco.BSGrabCrouch :
			case Loco.DoubleGrabCrouch :
			case Loco.OllieCrouch :
			case Loco.NollieCrouch : EnterLocoParams (0.2f, 0.0f); break;
			case Loco.OllieFromGrind : EnterLocoParams (jumping.ollieMinTime, jumping.ollieMaxTime); break;
			case Loco.Ollie : EnterLocoParams (jumping.ollieMinTime,jumping.ollieMaxTime); break;
			case Loco.CurbPop : EnterLocoParams (0.0f, riding.curbPopTime); break;
			case Loco.NollieFromGrind : EnterLocoParams (jumping.ollieMinTime,jumping.ollieMaxTime); break;
			case Loco.Nollie : EnterLocoParams (jumping.ollieMinTime,jumping.ollieMaxTime); break;
			case Loco.Bailing : EnterLocoParams (0.0f, 2.5f);break;
			case Loco.RunningOut : EnterLocoParams (0.0f, 0.0f);break;
			case Loco.JumpingOut : EnterLocoParams (0.0f, 0.0f); break;
			case Loco.AirBouncing : EnterLocoParams (0.1f, 0.0f); break;
			case Loco.ToeBouncing : EnterLocoParams (0, bailing.bounceMaxTime); break;
			case Loco.ChestBouncing : EnterLocoParams (0, bailing.bounceMaxTime); break;
			case Loco.Dismounting : EnterLocoParams (0.25f, 0.5f); break;
			case Loco.VertLaunch : EnterLocoParams (0.1f, 0.0f); break;
			case Loco.VertAir : EnterLocoParams (0.5f, 0.0f); break;
			case Loco.VertLip : EnterLocoParams (0.0f, 1.0f); break;
			case Loco.VertLipDismount : EnterLocoParams (0.0f, 1.0f); break;
			case Loco.ManualNose : EnterLocoParams (0.0f, 1.0f); break;
			case Loco.ManualHeel : EnterLocoParams (0.0f, 1.0f); break;
			case Loco.ManualOutro : EnterLocoParams (0.01f, 0.2f); break;
			case Loco.Gliding : EnterLocoParams (0.0f, 0.2f); break;
		}
		
		// This second pass calls the entry hook for the new state after the timers are set, so
		// each hook sees the new locoMinTime and locoMaxTime.
		switch (lState)
		{
			
			case Loco.VertPreFalling : jumping.VertPreFallEnter (); break;
			case Loco.PreFalling : riding.PreFallEnter (); break;	// roll off of something edgeish facing up, upward turn does not matter
			case Loco.LandingGood : jumping.Landing (); break;
			case Loco.LandingBad : jumping.BadLanding (); break;
			case Loco.SkidLeft : jumping.BadLanding();  break;
			case Loco.SkidRight : jumping.BadLanding(); break;
			
			case Loco.Grinding : grinding.GrindStart (); break;
			case Loco.OllieFromGrind : jumping.JumpFromGrind (Skater.TrickType.Ollie); break;
			case Loco.Ollie : jumping.JumpFromGround (Skater.TrickType.Ollie); break;
			case Loco.Falling : jumping.FallEnter (); break;
			case Loco.Prelanding : jumping.PrelandingEnter (); break;
			case Loco.CurbPop : jumping.CurbPopEnter (); break;
			case Loco.Bailing : bailing.Bail (); break;
			case Loco.RunningOut : bailing.RunOutEnter (); break;
			case Loco.JumpingOut : bailing.JumpOutEnter (); break;
			case Loco.ToeBouncing : bailing.Bounce(); break;
			case Loco.ChestBouncing : bailing.Bounce(); break;
			case Loco.AirBouncing : bailing.Bounce(); break;
			case Loco.Dismounting : grinding.Dismount(); break;
			case Loco.VertAir : jumping.VertAirEnter (); break;
			case Loco.VertLaunch : jumping.VertLaunch (); break;
			case Loco.VertLip : riding.VertLipEnter (); break;
			case Loco.VertLipDismount : riding.VertLipDismountEnter (); break;
			case Loco.VertPrelanding : jumping.PrelandingEnter (); break;
			// Both air switch-feet states rotate 180 degrees on entry. Ground SwitchFeet also
			// picks a new state at once through FindNewState.
			case Loco.AirSwitchFeet : AirTurnAround (); break;
			case Loco.VertSwitchFeet : AirTurnAround (); break;
			case Loco.SwitchFeet : TurnAround (); break;
			case Loco.OllieCrouch : riding.CrouchEnter(); break;
			case Loco.NollieCrouch : riding.CrouchEnter(); break;
				
			case Loco.StandTurningLeft : break;
			case Loco.StandTurningRight : break;
				
			case Loco.Gliding : break;
			case Loco.Chatting : onBackWheels = true; break;
				
			case Loco.Coasting : riding.CoastEnter(); break;
				
			case Loco.PowerCarvingLeft : riding.PowerCarveEnter(); break;
			case Loco.PowerCarvingRight : riding.PowerCarveEnter(); break;
			case Loco.PowerCarvingLeftPost : riding.PowerCarvePostEnter(); break;
			case Loco.PowerCarvingRightPost : riding.PowerCarvePostEnter(); break;
		}
		
	}
	
	/// <summary>
	/// Switches on lastFrameLstate, the state being left; by the time this runs, lState already
	/// holds the new state.
	/// </summary>
	private void ExitLocoState() {
		
		switch (lastFrameLstate)
		{
			
			case Loco.StartRun : riding.StartRunExit(); break;
			case Loco.Grinding : grinding.GrindExit(); break;
			case Loco.FSGrabCrouch :
			case Loco.BSGrabCrouch :
			case Loco.DoubleGrabCrouch :
			case Loco.OllieCrouch :
			case Loco.NollieCrouch : riding.CrouchExit(); break;
			case Loco.VertLip : riding.VertLipExit(); break;
			// states that lose track of the board and want to recover it
			case Loco.Bailing : bailing.Recover (); break;
			case Loco.RunningOut : bailing.RunOutExit (); break;
			case Loco.JumpingOut : bailing.JumpOutExit (); break;
			case Loco.Falling : jumping.FallingExit (); break;
			case Loco.VertAir : jumping.VertAirExit (); break;
			case Loco.VertLaunch : jumping.VertLaunchExit (); break;
			case Loco.Ollie :
			case Loco.Nollie :
			case Loco.OllieFromGrind :
			case Loco.NollieFromGrind : jumping.OllieExit (); break;
			// Leaving Prelanding puts trickType back to NumTricks.
			case Loco.Prelanding : trickType = TrickType.NumTricks; break;
			case Loco.Chatting : ChatExit (); break;
			case Loco.Dismounting : grinding.DismountExit (); break;
			case Loco.LandingGood : riding.LandingExit (); break;
			case Loco.LandingBad : riding.LandingExit (); break;
			case Loco.VertPrelanding : jumping.VertPrelandingExit (); break;
			case Loco.ManualHeel : riding.ManualExit (); break;
			case Loco.ManualNose : riding.ManualExit (); break;
			case Loco.Kicking : stopIK = false; break;
				
			case Loco.PowerCarvingLeft :
			case Loco.PowerCarvingRight : riding.PowerCarveExit(); break;	// hitting this state might mean "cancel power slide"

			case Loco.PowerCarvingRightPost :
			case Loco.PowerCarvingLeftPost : riding.PowerCarvePostExit(); break;
			case Loco.Coasting : riding.CoastExit(); break;
		}
	}
	
	/// <summary>
	/// Runs on every frame a state is active. It counts down the timers, applies the per-state
	/// acceleration and facing through UpdateLocoParams, runs the state's own update, turns,
	/// applies aerial drag and senses slopes. It advances locoTimer last, so next frame's
	/// transitions see the time spent including this update.
	/// </summary>
	private void UpdateLocoState() {
		postCrouchTimer = Mathf.Max(0f, postCrouchTimer - this.dT);	// go down each frame
		postPumpTimer = Mathf.Max(0f, postPumpTimer - this.dT);
		idealTurn = 0;

		// Interpolates between the two manual accelerations by sqrt(groundTrickStat)/10. Example:
		// a stat of 25 gives 0.5, halfway between them; 100 gives 1, the level-100 value; 0 gives
		// the level-1 value.
		float manualAccel = riding.manualAccelLevel1 + (riding.manualAccelLevel100 - riding.manualAccelLevel1) * Mathf.Sqrt(SkaterRPG.groundTrickStat)/10f;
		
		if (sliding)
		{
		}
		else
		{
			slideCatching = false;
		}
		slidingLastFrame = sliding;
		sliding = false;
		
		// Revert, Bailing and the states not listed get no gravity, deceleration or facing update
		// from this switch.
		switch (lState)
		{
				// this is mostly for how accelerating will react when transitioning between these states
			case Loco.Idling : UpdateLocoParams (riding.glideAccel, riding.idleTurnSpeed); break;
			case Loco.OllieCrouch : UpdateLocoParams (riding.glideAccel, riding.carveTurnSpeed); break;
			// Blends from glideAccel toward carveAccel by the magnitude of input.carveValue. A
			// value of 0.5 lands halfway between the two.
			case Loco.TurningLeft : UpdateLocoParams (riding.glideAccel + (riding.carveAccel - riding.glideAccel) * Mathf.Abs(input.carveValue), riding.glideTurnSpeed); break;
			case Loco.TurningRight : UpdateLocoParams (riding.glideAccel + (riding.carveAccel - riding.glideAccel) * Mathf.Abs(input.carveValue), riding.glideTurnSpeed); break;
			case Loco.StandTurningLeft : UpdateLocoParams (riding.glideTurnAccel, riding.idleTurnSpeed); break;
			case Loco.StandTurningRight : UpdateLocoParams (riding.glideTurnAccel, riding.idleTurnSpeed); break;
			case Loco.CarvingLeft : UpdateLocoParams (riding.glideAccel + (riding.carveAccel - riding.glideAccel) * Mathf.Abs(input.carveValue), riding.carveTurnSpeed); break;
			case Loco.CarvingRight : UpdateLocoParams (riding.glideAccel + (riding.carveAccel - riding.glideAccel) * Mathf.Abs(input.carveValue), riding.carveTurnSpeed); break;
			case Loco.SkidLeft : UpdateLocoParams (1, riding.carveTurnSpeed); break;
			case Loco.SkidRight : UpdateLocoParams (1, riding.carveTurnSpeed); break;
			case Loco.PowerCarvingLeft : UpdateLocoParams (1, riding.powerTurnSpeed); break;
			case Loco.PowerCarvingRight : UpdateLocoParams (1, riding.powerTurnSpeed); break;
			case Loco.PowerCarvingLeftPost : UpdateLocoParams (1, riding.powerTurnSpeed); break;
			case Loco.PowerCarvingRightPost : UpdateLocoParams (1, riding.powerTurnSpeed); break;
			case Loco.Gliding : UpdateLocoParams (riding.glideAccel, riding.glideTurnSpeed); break;
			case Loco.Prelanding : UpdateLocoParams (1, 0); break;
			case Loco.VertPrelanding : UpdateLocoParams (1, jumping.airTurnSpeed); break;
			case Loco.LandingGood : UpdateLocoParams (1, riding.carveTurnSpeed); break;
			case Loco.LandingBad : UpdateLocoParams (1, riding.carveTurnSpeed); break;
			case Loco.Coasting : UpdateLocoParams (riding.glideAccel, riding.glideTurnSpeed); break;
			case Loco.Revert : break;
			case Loco.SwitchFeet : UpdateLocoParams (riding.glideAccel, riding.glideTurnSpeed); break;
			case Loco.Braking : UpdateLocoParams (1, riding.glideTurnSpeed); break;
			case Loco.Chatting : UpdateLocoParams (0, 0); break;
			// Grinding and Dismounting use a fixed facing speed of 180.
			case Loco.Grinding : UpdateLocoParams (1, 180); break;
			case Loco.OllieFromGrind : UpdateLocoParams (1, jumping.airTurnSpeed); break;
			case Loco.NollieFromGrind : UpdateLocoParams (1, jumping.airTurnSpeed); break;
			case Loco.Ollie : UpdateLocoParams (1, jumping.ollieTurnSpeed); break;
			case Loco.Nollie : UpdateLocoParams (1, jumping.ollieTurnSpeed); break;
			case Loco.Bailing : break;
			case Loco.RunningOut : UpdateLocoParams (1, jumping.airTurnSpeed); break;
			case Loco.JumpingOut : UpdateLocoParams (1, jumping.airTurnSpeed); break;
			case Loco.CurbPop : UpdateLocoParams (1, riding.glideTurnSpeed); break;
			case Loco.ToeBouncing : UpdateLocoParams (riding.coastAccel, riding.glideTurnSpeed); break;
			case Loco.ChestBouncing : UpdateLocoParams (riding.coastAccel, riding.glideTurnSpeed); break;
			case Loco.ReflectBS : UpdateLocoParams (riding.coastAccel, riding.glideTurnSpeed); break;
			case Loco.ReflectFS : UpdateLocoParams (riding.coastAccel, riding.glideTurnSpeed); break;
			case Loco.PreFalling : UpdateLocoParams (1, jumping.airTurnSpeed); break;
			case Loco.VertPreFalling : UpdateLocoParams (1, jumping.airTurnSpeed); break;
			case Loco.Falling : UpdateLocoParams (1, jumping.airTurnSpeed); break;
			case Loco.AirSwitchFeet : UpdateLocoParams (1, jumping.airTurnSpeed); break;
			case Loco.VertSwitchFeet : UpdateLocoParams (1, jumping.vertTurnSpeed); break;
			case Loco.Dismounting : UpdateLocoParams (1, 180); break;
			case Loco.VertLaunch : UpdateLocoParams (1, 0); break;
			case Loco.VertAir : UpdateLocoParams (1, jumping.vertTurnSpeed); break;
			case Loco.VertLip : UpdateLocoParams (1, 0); break;
			case Loco.VertLipDismount : UpdateLocoParams (1, 0); break;
			case Loco.ManualNose : UpdateLocoParams (manualAccel, riding.manualTurnSpeed); break;
			case Loco.ManualHeel : UpdateLocoParams (manualAccel, riding.manualTurnSpeed); break;
			case Loco.ManualOutro : UpdateLocoParams (manualAccel, riding.manualTurnSpeed); break;
			case Loco.GoldRun : UpdateLocoParams(riding.powerCarveAccel, 0); break;
			case Loco.SilverRun : UpdateLocoParams(riding.powerCarveAccel, 0); break;
			case Loco.BronzeRun : UpdateLocoParams(riding.powerCarveAccel, 0); break;
			case Loco.FailRun : UpdateLocoParams(riding.powerCarveAccel, 0); break;
		}
		
	switch (lState)
		{
			case Loco.Braking : riding.BrakingUpdate(); break;
			case Loco.Chatting : riding.ChatUpdate(); break;
			case Loco.Idling : riding.CoastUpdate(); break;
			case Loco.Gliding : riding.CoastUpdate(); break;
			case Loco.Coasting : riding.CoastUpdate(); break;
			case Loco.Kicking : riding.KickUpdate(); break;
			case Loco.FSGrabCrouch : riding.CoastUpdate(); break;
			case Loco.BSGrabCrouch : riding.CoastUpdate(); break;
			case Loco.DoubleGrabCrouch : riding.CoastUpdate(); break;
			case Loco.StandTurningLeft : riding.StandTurnUpdate(); break;
			case Loco.StandTurningRight : riding.StandTurnUpdate(); break;
			case Loco.PowerCarvingLeft : riding.PowerCarveUpdate(); break;
			case Loco.PowerCarvingRight : riding.PowerCarveUpdate(); break;
			case Loco.PowerCarvingLeftPost : riding.PowerCarvePostUpdate(); break;
			case Loco.PowerCarvingRightPost : riding.PowerCarvePostUpdate(); break;
			case Loco.SkidLeft : riding.SkidUpdate (); break;
			case Loco.SkidRight : riding.SkidUpdate (); break;
			case Loco.CarvingLeft : idealTurn = -1; break;
			case Loco.CarvingRight : idealTurn = 1; break;
			case Loco.Prelanding : jumping.PrelandingUpdate (); break;
			case Loco.VertPrelanding : jumping.PrelandingUpdate (); break;
			// The grind works against the rail object stored on the Grinding component, read
			// through grindObj.
			case Loco.Grinding : grinding.GrindRail (grindObj); break;
			case Loco.Nollie : jumping.OllieUpdate (); break;
			case Loco.NollieFromGrind : jumping.OllieUpdate (); break; 
			case Loco.OllieFromGrind : jumping.OllieUpdate (); break;
			case Loco.Ollie : jumping.OllieUpdate (); break;
			case Loco.CurbPop : jumping.CurbPopUpdate (); break;
			// Bailing passes the skater's velocity to the Bailing component and zeroes it here on
			// every frame of the bail.
			case Loco.Bailing :  bailing.velocity = velocity; velocity = Vector3.zero; break;
			case Loco.RunningOut : bailing.RunOutUpdate (); break;
			case Loco.JumpingOut : bailing.JumpOutUpdate (); break;
			case Loco.ToeBouncing : bailing.BounceUpdate(); break;
			case Loco.ChestBouncing : bailing.BounceUpdate(); break;
			case Loco.AirBouncing: bailing.BounceUpdate(); break;
			case Loco.LandingGood : riding.LandUpdate (); break;
			case Loco.LandingBad : riding.LandUpdate (); break;
			case Loco.PreFalling : riding.PrefallingUpdate (); break;
			case Loco.VertPreFalling : riding.VertPrefallingUpdate (); break;
			case Loco.Falling : jumping.FallingUpdate (); break;
			case Loco.Dismounting : grinding.DismountingUpdate (); break;
			case Loco.VertAir : jumping.VertAirUpdate (); break;
			case Loco.VertSwitchFeet : jumping.VertAirUpdate (); break;
			case Loco.VertLaunch : jumping.VertLaunchUpdate (); break;
			case Loco.VertLip : riding.VertLipUpdate ();  break;
			case Loco.OllieCrouch : riding.CrouchUpdate(); break;
			case Loco.NollieCrouch : riding.CrouchUpdate(); break;
			case Loco.ManualOutro : riding.ManualOutroUpdate (); break;
			case Loco.ManualNose : riding.ManualUpdate (); break;
			case Loco.ManualHeel : riding.ManualUpdate (); break;
			case Loco.StartRun : riding.StartRun (); break;
			case Loco.GoldRun : EndRun (); break;
			case Loco.SilverRun : EndRun (); break;
			case Loco.BronzeRun : EndRun (); break;
			case Loco.FailRun : EndRun (); break;
		}

		// Turning goes to Riding when the state snaps to the ground, to Jumping for jump states,
		// and to Grinding while grinding. Every other state zeroes the three rotation rates.
		if (groundSnapping)
		{
			riding.Turn ();
		}
		else if	(JumpState(lState))
		{
			jumping.Turn ();
		}
		else if (lState == Loco.Grinding) {
			grinding.Turn();
		}
		else
		{
			facingSpeed = 0;
			pitchSpeed = 0;
			rollSpeed = 0;
		}

		// Stored before drag, so the drag keeps the direction. UpdateSenses reads this value next
		// frame.
		velNorm = velocity.normalized;

		if (AirState(this.lState))
		{
			float vel = velocity.magnitude;
			// Quadratic drag is applied in the air. Example: with aerialDrag 0.001, speed 20 and
			// dT 0.02, the drag is 0.4 and the speed drops to 19.992.
			float dragForce = jumping.aerialDrag * vel * vel;
			vel -= dragForce * dT;
			
			velocity = velNorm * vel;
		}
		// This is the velocity change this frame in the skater's local frame, with w set to 0 so
		// translation is left out. A change of more than 1 along local up sets hitSlopeOut, and
		// one below -1 sets hitSlopeIn.
		Vector3 dv = (Vector3)(myTransform.worldToLocalMatrix * new Vector4(velocity.x - oldVelocity.x, velocity.y - oldVelocity.y, velocity.z - oldVelocity.z, 0));
		if (dv.y > 1) {
			hitSlopeOut = true;
		} else if (dv.y < -1) {
			hitSlopeIn = true;
		}

		if (buPing) {
			GeneratedPlugin.DebugLog(frame + " idealRotation " + idealRotation.eulerAngles + " rot " + myTransform.rotation.eulerAngles + " time " + idealRotLerpSpeed);
		}

		losingRace = false;

		// update this state's timer
		locoTimer += dT;
	}
	
	private void EnterLocoParams (float min, float max) {
		locoMinTime = min;
		locoMaxTime = max;
	}
	
	/// <summary>
	/// The decel argument reaches Riding only when it is 0 or below; among the literal values
	/// passed here, only Chatting's 0 qualifies. facingSpeed is set only outside air states.
	/// </summary>
	private void UpdateLocoParams (float decel, float facing) {
		if (!noGravity) UpdateGravity();

        if (decel <= 0)
        {
            // The absolute dot of the board's forward axis with the travel direction projected on
            // the ground is 1 when rolling along the board and 0 when sideways.
            var boardOrienation = Mathf.Abs(Vector3.Dot(riding.BoardForward(), Util.ProjectOntoPlane(velocity.normalized, board.GetGroundNormal())));

            // Skids when the previous frame was not LandingGood and either the board is more than
            // about 18 degrees off the travel line at over 2 units per second or the skater slid
            // last frame. Otherwise it decelerates along the board. Example: an orientation of 0.9
            // at speed 3 skids.
            if (!(lastFrameLstate != Loco.LandingGood && (boardOrienation < 0.95f && velocity.magnitude > 2f || slidingLastFrame)))
            {
                riding.DecelSkaterAlongBoard(decel);
            }
            else
            {
                riding.ManageSkid();
            }
               
        }


        if (!AirState())
            facingSpeed = facing;
        
	}
	
	/// <summary>
	/// Runs the transition rules again and, if lState changed, enters the new state directly. No
	/// exit handler runs for the state left, and the nested UpdateTransitions overwrites
	/// lastFrameLstate.
	/// </summary>
	public void FindNewState() {
		Loco stateCheck = lState;
		UpdateTransitions();
		if (stateCheck == lState)
		{
			GeneratedPlugin.DebugLog("Hub state did not change");
		}
		else
			EnterLocoState();
	}
	#endregion // StateFunctions

    /// <summary>
    /// Clears the teleport flag before the inherited tick, so the flag stays true only until the
    /// next frame's Update.
    /// </summary>
    public void Update()
    {
        if (!isInitialized)
        {
            return;
        }

        RefreshStatus();
        base.UpdateTick();
    }

	/// <summary>
	/// The animation component is ticked after movement; the debug view stores its states only
	/// while SkaterDebug is enabled.
	/// </summary>
	public override void UpdatePostMove() {
		animationComponent.Tick();
		// After the skater has moved, it is safe to update values
		if (debugSkater.enabled)
		{
			debugSkater.StoreDebugAnimationStatesInfo(animationComponent);
		}
	}

    public override void LateTick()
    {
        if (inShopMode)
            return;

        LateUpdateMine();
    }
	
	/// <summary>
	/// The order here is the UV tiling for the fakey stance, then mirroring the animated pose, then
	/// the late terrain and replay work, then the board's post-animation step. All of it is skipped
	/// while paused or before Init.
	/// </summary>
	public void LateUpdate() 
	{
		if(GameManager.instance.IsPaused() || isInitialized == false)
			return;
		
		ActorStats.UpdateUVTiling(this.fakey);

		FixupBonePositions();

		LateTick();
		board.PostAnim();
	}

    /// <summary>
    /// The path search runs first, so OOBPush sees a fresh pathFound and segment.
    /// </summary>
    protected override void ClampValues()
    {
        ClampRotationDownHill();
        OOBPush();
    }

    /// <summary>
    /// Advances the run timer, follows the terrain, updates rotation and records or plays back the replay.
    /// </summary>
    private void LateUpdateMine()
    {

        // The run clock starts advancing once the skater is ready, and replay events are stamped
        // with it.
        if (ready)
			timeReady += dT;
		// Do a state update at the end of the frame (after transitions are updated) since the game could be paused
        if (GameManager.instance.IsGameplay() || GameManager.instance.IsResultsScreen())
        {
            base.LateTick();

			// Off-board states have no board following the ground, so a raycast under the skater
			// does that job.
			if (!offBoard) {
				board.Late();
			} else {
				OffBoardLateTerrainFollowing();
			}
			
			UpdateLateRotation();

			// Playback overwrites the pose, velocity, turn commitment and fakey from the recording
			// at timeReady. Outside playback the same values are recorded.
			if (replay.runningFromReplay) {
				Vector3 pos;
				Quaternion rot;
				Vector3 vel;
				float turnCommit;
				
				replay.RenderTransform(out pos, out rot, out vel, out turnCommit, out fakey, timeReady);

				myTransform.position = pos;
				myTransform.rotation = rot;
				velocity = vel;
				riding.turnCommitment = turnCommit;
				board.LateReplay();
			} else {
				replay.RecordTransform(myTransform.position, myTransform.rotation, riding.turnCommitment, fakey, timeReady);
			}

		}

		// UpdateTransitions compares trickType with this next frame to decide whether to record a
		// trick event.
		lastFrameTrick = trickType;
    }

	/// <summary>
	/// Eases toward idealRotation by idealRotLerpSpeed * dT per frame; with a speed of 1 and dT of
	/// 0.02, 2% of the gap closes each frame. The easing is skipped in the air while the pitch or
	/// roll rate is non-zero. Outside grinds, the board bone is snapped to the board's world pose.
	/// </summary>
	void UpdateLateRotation() 
	{
		if ((pitchSpeed != 0 || rollSpeed != 0) && iAir) {
			// do nothing
		} else {
			myTransform.rotation = Quaternion.Slerp (myTransform.rotation, idealRotation, idealRotLerpSpeed * dT);
		}
		if (!grindingState) {
			boardBone.position = board.myTransform.position;
			boardBone.rotation = board.myTransform.rotation;
		}
	}
	
	public void RevertTurn() {
		fakey = !fakey;
	}

	/// <summary>
	/// Spins the skater, the ideal rotation and the board 180 degrees about the ideal up axis,
	/// picks a new state, and flips fakey only after FindNewState returns.
	/// </summary>
	public void TurnAround () {
		Quaternion yRot = Quaternion.AngleAxis(180, idealRotation * Vector3.up);
		idealRotation = yRot * idealRotation;
		myTransform.rotation = yRot * myTransform.rotation;
		board.myTransform.rotation = yRot * board.myTransform.rotation;
		FindNewState();
		fakey = !fakey;
	}

	// Used when turning around in state
	public void AirTurnAround () {
		// Rotates about the body's own up axis rather than the ideal one, and leaves the state
		// unchanged.
		Quaternion yRot = Quaternion.AngleAxis(180, myTransform.up);
		idealRotation = yRot * idealRotation;
		myTransform.rotation = yRot * myTransform.rotation;
		board.myTransform.rotation = yRot * board.myTransform.rotation;
		fakey = !fakey;
	}

	/// <summary>
	/// Turns only the body, about the ideal up axis, and then sets idealRotation to the body's
	/// rotation; the board is not rotated.
	/// </summary>
	public void SkiAirTurnAround () {
		Quaternion yRot = Quaternion.AngleAxis(180, idealRotation * Vector3.up);
		myTransform.rotation = yRot * myTransform.rotation;
		idealRotation = myTransform.rotation;
		fakey = !fakey;
		GeneratedPlugin.DebugLog ("ski air turn around");
	}

    /// <summary>
    /// Counts moves in frame and keeps the pre-move position in lastPos. When a rigidbody is
    /// present, it gets both a MovePosition request and a direct position write.
    /// </summary>
    protected override void MoveIt(Vector3 move)
    {
        frame++;
		lastPos = myTransform.position;

		if (body != null)
		{
			body.MovePosition (body.position + move);
		}
		
		myTransform.position += move;
		
		if (body != null)
		{
			body.position = myTransform.position;				// MUST call this on a forced movement post animation for collision consistency (ain't collision fun!)
		}
    }

	/// <summary>
	/// Adds gravity * dT to vertical velocity unless the state snaps to the ground and the last
	/// transition pass found ground contact. Example: with dT at 0.02, each call adds a fiftieth of
	/// gravity.
	/// </summary>
	public void UpdateGravity () {
		if (!groundSnapping || !InGroundContact())
		{
			velocity.y += gravity * dT;
		}
	}

	

	
	/// <summary>
	/// Copies local positions recursively from a matching hierarchy by child name. The pelvis,
	/// board root and skis root keep their positions, and the copy does not descend below the board
	/// or skis roots. Each child is matched to the first child on the other side with the same
	/// name.
	/// </summary>
	private static void CopyBonePositions(Transform mine, Transform theirs)
	{
		if (mine.name != "SkaterPelvis" && mine.name != "SkaterBoardRoot" && mine.name != "SkaterSkisRoot")
			mine.localPosition = theirs.localPosition;
		
		if (mine.name != "SkaterBoardRoot" && mine.name != "SkaterSkisRoot")
		{
			for(int i = 0 ; i < mine.GetChildCount() ; ++i)
				for (int j = 0 ; j < theirs.GetChildCount() ; ++j)
				if (mine.GetChild(i).name == theirs.GetChild(j).name)
			{
				CopyBonePositions(mine.GetChild(i), theirs.GetChild(j));
				break;
			}
		}
	}
	
	/// <summary>
	/// Example: FlipAxis.XY gives a scale of (-1,-1,1), so a 90 degree turn about x becomes a 90
	/// degree turn about -x.
	/// </summary>
	public static Quaternion MirrorRotation(Quaternion rot, FlipAxis rotationMirrorAxis)
	{
		Vector3 scale;
		
		scale = new Vector3();
		// A mirror across a plane keeps the rotation angle and flips the axis components that lie
		// in the plane. For FlipAxis.YZ the scale is (1, -1, -1), matching MirrorPosition, which
		// negates only x.
		scale.x = rotationMirrorAxis == FlipAxis.YZ ? 1f : -1f;
		scale.y = rotationMirrorAxis == FlipAxis.XZ ? 1f : -1f;
		scale.z = rotationMirrorAxis == FlipAxis.XY ? 1f : -1f;
		
		Vector3 axis;
		float angle;
		
		rot.ToAngleAxis(out angle, out axis);
		axis = Vector3.Scale(axis, scale);
		return Quaternion.AngleAxis(angle, axis);
	}
	
	/// <summary>
	/// Negates the one coordinate normal to the plane. Example: XY flips z, so (1,2,3) becomes
	/// (1,2,-3).
	/// </summary>
	public static Vector3 MirrorPosition(Vector3 pos, FlipAxis positionMirrorAxis)
	{
		Vector3 scale;
		
		scale = new Vector3();
		scale.x = positionMirrorAxis == FlipAxis.YZ ? -1 : 1;
		scale.y = positionMirrorAxis == FlipAxis.XZ ? -1 : 1;
		scale.z = positionMirrorAxis == FlipAxis.XY ? -1 : 1;

		return Vector3.Scale(pos, scale);
	}
	
	/// <summary>
	/// Walks the bone table. A bone listed as its own mirror is mirrored in place; a left and right
	/// pair swap their mirrored rotations and positions. The pelvis, board bone and deck use fixed
	/// axis sequences instead of the table's axes.
	/// </summary>
	private void MirrorBoneRotations(Transform trans)
	{

		for(int i = 0 ; i < boneTable.GetNumElements() ; ++i)
		{
			if (boneTable[i].BoneLeft == boneTable[i].BoneRight)
			{
				Transform mirroredBone = boneTable[i].BoneLeft;

				if (mirroredBone == pelvis)
				{
					mirroredBone.localRotation = MirrorRotation(mirroredBone.localRotation, FlipAxis.XY);
					mirroredBone.localPosition = MirrorPosition(mirroredBone.localPosition, FlipAxis.XY);
					// We don't know exactly why this is needed, but it has to do with flipping the center of rotational pivot in the right direction
					mirroredBone.localRotation = Quaternion.AngleAxis(180, Vector3.up) * mirroredBone.localRotation;
				}
				else if (mirroredBone == boardBone)
				{
					mirroredBone.localRotation = Quaternion.AngleAxis(180, Vector3.up) * mirroredBone.localRotation;
					mirroredBone.localPosition = MirrorPosition(mirroredBone.localPosition, FlipAxis.XY);
					mirroredBone.localRotation = MirrorRotation(mirroredBone.localRotation, FlipAxis.XY);
					mirroredBone.localRotation = MirrorRotation(mirroredBone.localRotation, FlipAxis.XZ);
				}
				else if (mirroredBone == deck)
				{
					mirroredBone.localRotation = MirrorRotation(mirroredBone.localRotation, FlipAxis.XY);
					mirroredBone.localRotation = MirrorRotation(mirroredBone.localRotation, FlipAxis.XZ);
				}
				else
				{
					mirroredBone.localRotation = MirrorRotation(mirroredBone.localRotation, boneTable[i].LeftToRightFlipRotation);
					mirroredBone.localPosition = MirrorPosition(mirroredBone.localPosition, boneTable[i].LeftToRightFlipPosition);
				}
			}
			else
			{
				Transform bone1 = boneTable[i].BoneRight;
				Transform bone2 = boneTable[i].BoneLeft;
				
				// The temporaries keep the left bone's original values, so the right bone gets the
				// mirror of the original rather than of the value just written.
				Quaternion tmp = bone2.localRotation;
				
				bone2.localRotation = MirrorRotation(bone1.localRotation, boneTable[i].LeftToRightFlipRotation);
				bone1.localRotation = MirrorRotation(tmp, boneTable[i].RightToLeftFlipRotation);
				
				Vector3 tmpV = bone2.localPosition;
				
				bone2.localPosition = MirrorPosition(bone1.localPosition, boneTable[i].LeftToRightFlipPosition);
				bone1.localPosition = MirrorPosition(tmpV, boneTable[i].RightToLeftFlipPosition);
			}
		}
	}
	/// <summary>
	/// Runs each LateUpdate after animation, so the mirror applies to this frame's animated pose.
	/// Skiers are never mirrored.
	/// </summary>
	internal void FixupBonePositions () {
		if (fakey && !isSkier) {
			MirrorBoneRotations( animationComponent.objectToAnimate.transform );
		}
		lastFakey = fakey;
	}
	
	private void RefreshStatus()
	{
		bTeleportedLastFrame = false;
	}
	
	/// <summary>
	/// A start-run teleport out of a bail first restores the visible skater and board. It then puts
	/// the skater back in StartRun, not ready and paused.
	/// </summary>
	public void Teleport(Transform t, bool startRun)
	{
		if (startRun)
		{
			if (lState == Loco.Bailing) {
				bailing.RevealSkaterAndBoard();
				bailing.HideDoll ();
				bailing.HideBoard();
			}
			lState = Loco.StartRun;
			ready = false;
			paused = true; // wait until start screen done to apply normal physics
		}
		Teleport(t);
	}

	/// <summary>
	/// A SpawnPoint on the target supplies the starting speed; any other transform spawns at 0.
	/// </summary>
	public void Teleport (Transform t)
	{  			// can have position, rotation, and speed
		if (t == null) {
			GeneratedPlugin.DebugLogError ("Teleporting to missing transform");
			return;
		}
		SpawnPoint sp = (SpawnPoint)t.GetComponent (typeof(SpawnPoint));
		if (sp != null) {
			Teleport (t.position, t.rotation, sp.speed);
		} else {
			Teleport (t.position, t.rotation, 0);
		}
	}
	
	
	
	// hard teleport to a point
	// upate all rotation and sets all motion to zero
	public void Teleport (Vector3 pos, Quaternion rot, float speed) {

		// Replay playback skips the respawn sound and the combo and respawn notifications.
		if (!replay.runningFromReplay)
		{
			GameSounds.PlayClip(GameSounds.instance.respawn);

			GameManager.instance.ClearCombo();
			GameManager.instance.Respawning();
		}


		// Casts down from 100 units above over 200 units, so ground within 100 units above or
		// below pos is found. The spawn point is then raised 0.05 along the hit normal.
		if (Physics.Raycast(pos + Vector3.up * 100f, Vector3.down, out hit, 200f, collisionMask)) {
			pos = hit.point + hit.normal * 0.05f;

			if (this.lState != Loco.StartRun)
			{
				// These two cross products project the requested forward onto the surface.
				// Example: on flat ground with forward (0,0,1), x comes out as (-1,0,0) and z as
				// (0,0,1), so the heading is kept.
				Vector3 x = Vector3.Cross(rot * Vector3.forward, hit.normal);
				Vector3 z = Vector3.Cross(hit.normal, x);

			rot = Quaternion.LookRotation(z, hit.normal);

			// The contact senses are forced to grounded only when the skater is not in StartRun.
			this.iWheelCollided = true;
			this.iAir = false;
		}
			}
		else
		{
			GeneratedPlugin.DebugLog("spawn way underground or in the sky?");
		}
		
		myTransform.position = pos;
		myTransform.rotation = rot;
		idealRotation = rot;
		fakey = false; // resetting all of them to not fakey
		if (this.board != null)
			this.board.myTransform.position = pos;
		if (this.board != null)
			this.board.myTransform.rotation = rot;
		if (this.board != null)
			this.board.Reset();
		if (boardBone !=null)
			boardBone.position = pos;
		if (boardBone !=null)
			boardBone.rotation = rot;
		// Only slot 3 of the history gets the new pose; the other slots keep their old values.
		safePos[3] = pos;
		safeRot[3] = rot;
		bTeleportedLastFrame = true;
		teleportSpeed = speed * stats.RecoverSpeedPercent();
		// The camera is retargeted only when this skater is the game's skater actor.
		if (GameManager.skaterActorBase == this)
		{
			cam.SetTarget(myTransform);
		}
		// All motion and any pending side blow or jump launch are cleared; the spawn speed is kept
		// in teleportSpeed rather than in velocity.
		velocity = Vector3.zero;
		jumping.blowRight = false;
		jumping.blowLeft = false;
		
		jumping.jumpLaunch = false;
		
		ActorStats.instance.SetMaterialsNormal();
		
		// Forces a full garbage collection on every teleport.
		System.GC.Collect();
	}
	
	/// <summary>
	/// Returns false when there is no game manager, no spline path, or no gameplay. Otherwise it
	/// finds the path node nearest the skater across every path and stores the segment beside it in
	/// path0 and path1.
	/// </summary>
	private bool FindNearestPathSegment () {
		if (GameManager.instance == null)
			return false;
		if (GameManager.activeLevel.splinePaths == null)
			return false;
		if (GameManager.activeLevel.splinePaths.Count < 1)
			return false;
		// Find the closest path to the Skater
		if (!GameManager.instance.IsGameplay())
			return false;
		SnowSpline closestPath = null;
		int close = -1;
		float dist = float.MaxValue;
		Vector3 pos = myTransform.position;
		
		foreach (SnowSpline path in GameManager.activeLevel.splinePaths)
		{
			for (int i = 0; i < path.Nodes.Length; i++)
			{
				// Squared distance is enough for the comparison, so no square root is taken.
				float newDist = (pos - path.Nodes[i]).sqrMagnitude;
				if (newDist < dist)
				{
					dist = newDist;
					close = i;
					closestPath = path;
				}
			}
		}
		if (close < 0)
		{
			return false;
		}
		
		// Ignore Skater drift near endpoints for clamping purposes
		if (close == 0)
		{
			// Node 0 uses the segment to node 1, and the last node uses the final two nodes,
			// whichever side the skater is on.
			path0 = closestPath.Nodes[0];
			path1 = closestPath.Nodes[1];
		}
		else if (close == closestPath.Nodes.Length - 1)
		{
			path0 = closestPath.Nodes[closestPath.Nodes.Length - 2];
			path1 = closestPath.Nodes[closestPath.Nodes.Length - 1];
		}
		else
		{
			// For an interior node, the sign of the offset along the next segment picks which
			// neighbouring segment the skater is beside. Example: with node 3 nearest, a positive
			// dot uses nodes 3 to 4, otherwise nodes 2 to 3.
			Vector3 v = pos - closestPath.Nodes[close];
			float sameSide = Vector3.Dot(v, closestPath.Nodes[close+1] - closestPath.Nodes[close]);
			if (sameSide > 0)
			{
				path0 = closestPath.Nodes[close];
				path1 = closestPath.Nodes[close+1];
			}
			else
			{
				path0 = closestPath.Nodes[close-1];
				path1 = closestPath.Nodes[close];
			}
		}
		
		return true;
	}
	
	//called in the event of a skater being pushed out of bounds. kicks them back into valid territory.
	private void OOBPush ()
	{
		// Acts only on the wheel terrain value tested here, outside air states, jump boxes and
		// grinds, and only after a path segment was found this pass.
		if (this.board.wheelTerrain == TerrainType.FuckYou
		    && !AirState()
            && jumping.jumpBox == null // don't do OOB bounce (and bonk sound) if we're in the middle of a big air ramp jump
            && !IsGrinding(this.lState))
		{
			if (pathFound == false) return;
			
			// For preview
			if (GameManager.activeLevel.terrainManager != null) {
				GameManager.activeLevel.terrainManager.Blink();
			}

			if (!wasOOB)
			{
				AnalyticsManager.LevelAndSessionCounter("OutOfBounds");
				GameSounds.PlayClip(GameSounds.instance.outOfBoundsBonk);
			}
			
			// left is dir crossed with world up, which points left of dir. A skater on the left
			// side gets 2*dir - left, and one on the right gets 2*dir + left. For a horizontal dir
			// this heads about 27 degrees back toward the path line.
			Vector3 dir = path1 - path0;
			Vector3 left = Vector3.Cross(dir, Vector3.up);
			Vector3 v = myTransform.position - path0;
			Vector3 oldvel = velocity;
			
			// The push speed is at least 20 units per second.
			speed = Mathf.Max(velocity.magnitude, 20);
			
			if (Vector3.Dot(v, left) > 0)
			{
				velocity = (2 * dir - left).normalized * speed;
			} 
			else 
			{
				velocity = (2 * dir + left).normalized * speed;
			}
			
			// The body, idealRotation and the board all face the new velocity on the ground
			// normal, so the rotation easing does not turn the skater back.
			myTransform.rotation = Quaternion.LookRotation(velocity, board.GetGroundNormal());
			idealRotation = myTransform.rotation;
			board.transform.rotation = myTransform.rotation;
			
			wasOOB = true; //prevents the OOBPush from firing over and over
		}
		else
		{
			wasOOB = false;
		}
	}
	
	/// <summary>
	/// Refreshes pathFound and the segment ends; the method does nothing further.
	/// </summary>
	void ClampRotationDownHill () {
		// Push Board toward direction closest to heading
		pathFound = FindNearestPathSegment();
		if (!pathFound) return;
	}

	private void ChatExit () {
	}

	/// <summary>
	/// Called on every frame of the four result states, and each call lowers input enablement. When
	/// animFlag is set and the skater is grounded, velocity is zeroed and ready cleared, which also
	/// stops timeReady.
	/// </summary>
	private void EndRun () {
		input.DecreaseInputEnable();
		// if the animation is back to the run loop and we are touching the ground
		if (animFlag && InGroundContact()) {
			velocity.x = velocity.y = velocity.z = 0;
			ready = false;
		}
	}

	/// <summary>
	/// Casts from 1 unit above along the body's down axis for 1.75 units, reaching 0.75 below the
	/// feet. A surface facing down or tagged no-ride, or no hit at all, sets the air sense. Any
	/// other hit sets the board's ground normal and terrain, and moves the skater onto the hit
	/// point when it is no more than 0.1 below.
	/// </summary>
	private void OffBoardLateTerrainFollowing ()
	{
		if (Physics.Raycast(myTransform.position + 1 * myTransform.up, -myTransform.up, out hit, 1.75f, Skater.collisionMask))
		{
			if (hit.normal.y > 0.01 && !TagComponent.IsNoRide(hit.collider.gameObject))
			{
				if (hit.point.y > myTransform.position.y - 0.1f)
				{
					myTransform.position = hit.point;
					iWheelCollided = true;
				}
				board.groundNormal = hit.normal;
				board.SetGroundTerrain(hit.collider);
			}
			else
				iAir = true;
		}
		else
			iAir = true;
	}
}
