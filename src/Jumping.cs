/*
 * Drives a Skater's airborne movement: ground, grind and curb-pop jumps, vert launches and
 * transfers, drops, falling and landing. Launch and enter methods set the velocity, then raycast
 * ahead (TrajectoryPrediction, DetermineTransfer, LookForDrop) to store landPos, landNorm,
 * landForward, airTime and transferTime, which the update methods steer and rotate toward. A
 * successful TrajectoryPrediction, and SetVelToJumpBox, also call SetAirTime, which turns the
 * flight time and the swipe angle into the spin and flip rates that Turn applies. Shared state
 * lives on the Skater behind forwarding properties, so Awake must cache it before any other method
 * runs.
 */
using System;
using UnityEngine;

public class Jumping : MonoBehaviour
{
	/// <summary>
	/// Gates much of the logging and debug drawing below; bDebugLines separately gates the probe
	/// lines drawn by the edge searches and AlignWithPipe.
	/// </summary>
	public bool debug;

	public float aerialDrag = 0.001f;

	public bool floatRampJumps = true;

	/// <summary>
	/// Upward speed returned by JumpThrustFromCrouchTime: ground and grind jumps add all of it,
	/// while vert launches add half.
	/// </summary>
	public float jumpLaunchSpeedY = 2.25f;

	public float vertJumpPreWindow = 0.3f;

	/// <summary>
	/// Length in seconds of the vert-jump window. Trick releases are only latched once the
	/// countdown is more than 0.05 s in, so for the default 0.2 s they are collected while the
	/// timer runs from 0.15 down to 0.
	/// </summary>
	public float vertJumpTrickWindow = 0.2f;

	/// <summary>
	/// Floor on upward speed that VertLaunch applies after CapVertByStat, so with the defaults a
	/// vert launch leaves at between 5 and the stat cap vertically.
	/// </summary>
	public float vertLaunchSpeed = 5f;

	/// <summary>
	/// Lower and upper bounds on upward speed, blended by the air stat in CapVertByStat.
	/// </summary>
	public float maxVertSpeedLevel1 = 10f;

	public float maxVertSpeedLevel100 = 30f;

	public float jumpThrustLevel1 = 1f;

	public float jumpThrustLevel100 = 4f;

	public float airTurnSpeed = 200f;

	public float ollieTurnSpeed = 400f;

	public float vertTurnSpeed = 180f;

	internal float ollieMinTime = 0.46f;

	/// <summary>
	/// In TrajectoryPrediction, while the rider is in an ollie state, each simulated segment that
	/// starts before this many seconds is pushed along stateVector.
	/// </summary>
	internal float ollieMaxTime = 0.46f;

	public float shoveItMaxTime = 0.3f;

	/// <summary>
	/// Pitch rate in degrees per second. SetAirTime overwrites it from the rotation upgrade and the
	/// flight time, PrelandingEnter zeroes it, and Turn copies it into pitchSpeed.
	/// </summary>
	public float flipRate = 180f;

	public float flipTrickCrouchTime = 0.2f;

	public float trickDebounceTime = 0.2f;

	public float maxLandingSpeedLevel1 = 15f;

	public float maxLandingSpeedLevel100 = 60f;

	/// <summary>
	/// Seconds of horizontal travel ahead of the rider where LookForDrop casts its first downward
	/// probe; the later probes each add a quarter of it.
	/// </summary>
	public float acidDropPredictTime = 1f;

	public float spinMultiplierLevel1 = 0.8f;

	public float spinMultiplierLevel100 = 1.2f;

	/// <summary>
	/// Degree caps used by SetAirTime: pitch degrees are limited by maxFlip before division into
	/// whole 360° flips, so 1080 allows at most three; maxSpin is one of the yaw caps before
	/// division into 180° half spins.
	/// </summary>
	public int maxSpin = 1440;

	public int maxFlip = 1080;

	/// <summary>
	/// Extra length added to probe rays past the surface they are expected to reach, so the edge
	/// searches can see just beyond a lip.
	/// </summary>
	public float edgeDownSeek = 0.5f;

	/// <summary>
	/// LookForDrop rejects a drop whose horizontal distance is under this fraction of the distance
	/// the current flat velocity covers during the fall; with 0.75 and a travel of 8 it accepts
	/// distances from 6 to 8.
	/// </summary>
	public float acidDropVelModTolerance = 0.75f;

	/// <summary>
	/// OllieUpdate zeroes this after 0.25 s in state; VertLaunchUpdate only accepts a late jump
	/// release while it is above 0.1.
	/// </summary>
	internal float postCrouchTimer;

	internal bool trickAdded;

	internal float flipAngle;

	internal bool flipping;

	internal bool flippable;

	internal Vector3 preJumpVel;

	internal Vector3 addedJumpVel;

	/// <summary>
	/// transferOut and acidDrop are set by DetermineTransfer and LookForDrop, cleared on every
	/// grounded UpdateSenses pass, and while either is set Turn applies no pitch.
	/// </summary>
	internal bool transferOut;

	internal bool acidDrop;

	internal bool acidDropLastFrame;

	internal bool transferAccident;

	/// <summary>
	/// Set by DetermineTransfer when the predicted landing surface is steep (normal y under 0.86),
	/// meaning the rider comes back down onto the ramp rather than transferring out.
	/// </summary>
	internal bool vertAirBack;

	/// <summary>
	/// Predicted flight duration and the time elapsed in it; VertPrelandingUpdate and AcidDrop
	/// steer using the remaining difference, and each new prediction resets timeInTransfer to 0.
	/// </summary>
	internal float transferTime;

	internal float timeInTransfer;

	/// <summary>
	/// Result of the latest landing prediction: the hit point, its surface normal, and the travel
	/// direction on that surface. Every prediction method overwrites all three.
	/// </summary>
	internal Vector3 landPos;

	internal Vector3 landNorm;

	internal Vector3 landForward;

	/// <summary>
	/// Predicted total time in the air, including time already spent airborne. The update methods
	/// raise iLandAhoy once timeInAir is within 0.25 s of it, and the HUD trick input opens when it
	/// exceeds 2 s.
	/// </summary>
	internal float airTime;

	/// <summary>
	/// Only ever set to false in this component; CurbPopUpdate skips its correction while it is
	/// true.
	/// </summary>
	internal bool jumpLaunch;

	internal float postReleaseTimer;

	/// <summary>
	/// True while the vert-jump window is open; postVertReleaseTimer counts the window down from
	/// vertJumpTrickWindow.
	/// </summary>
	internal bool vertJumpLaunch;

	internal float postVertReleaseTimer;

	/// <summary>
	/// Extra launch direction that TrajectoryPrediction adds during the ollie window: the up vector
	/// on ground and grind jumps, or the velocity removed by ConvertVelocityToVertical in
	/// VertLaunchUpdate.
	/// </summary>
	internal Vector3 stateVector;

	/// <summary>
	/// Latched trick-release flags: UpdateTrickReleases only sets them, and only FlushTrickInputs
	/// and JumpFromGrind clear them.
	/// </summary>
	internal bool bTrickReleasedUp;

	internal bool bTrickReleasedDown;

	internal bool bTrickReleasedLeft;

	internal bool bTrickReleasedRight;

	/// <summary>
	/// Jump volume whose landing zone shapes the next launch. SetVelToJumpBox consumes it, moving
	/// it to lastBox and nulling it, so each box shapes one jump.
	/// </summary>
	internal Jump jumpBox;

	private Skater skater;

	/// <summary>
	/// Position at the last jump launch; LookForDrop starts its flat-ground height reference here.
	/// </summary>
	private Vector3 lastGroundPos = default(Vector3);

	public bool bDebugLines;

	/// <summary>
	/// Whether the right or left air-control nudge is active. Each is applied once on the first
	/// frame of input and undone when the input stops.
	/// </summary>
	internal bool blowLeft;

	internal bool blowRight;

	/// <summary>
	/// Accumulated yaw since FallEnter, in degrees, built from the frame-to-frame facing change in
	/// FallingUpdate.
	/// </summary>
	private float spinInAir;

	/// <summary>
	/// Vertical speed from the previous FallingUpdate; a change from non-negative to negative marks
	/// the apex.
	/// </summary>
	private float lastVelY;

	/// <summary>
	/// Box consumed by the last SetVelToJumpBox; Landing reports it as a goal hit and then clears
	/// it.
	/// </summary>
	private Jump lastBox;

	private float lastFacing;

	/// <summary>
	/// Speed into the ground at touchdown, the velocity component along the negative ground normal.
	/// </summary>
	internal float landingImpact;

	internal Vector3 landingVel;

	/// <summary>
	/// Spin and flip figures chosen by SetAirTime; Landing passes idealSpins, flips, isFakey and
	/// the negated backFlip to the HUD.
	/// </summary>
	public float idealSpins;

	internal int flips;

	internal bool backFlip;

	private bool isFakey;

	/// <summary>
	/// Horizontal velocity saved before an air-control nudge, restored when the tilt or key is
	/// released. Both directions share it.
	/// </summary>
	internal Vector3 unblownVel;

	/// <summary>
	/// Ray and hit slots reused by the edge and drop searches. Each call overwrites them, so their
	/// contents never carry meaning from one call to the next.
	/// </summary>
	private Ray probeDown;

	private Ray probeParallel;

	private Ray probeAcross;

	private RaycastHit hit;

	private RaycastHit hit1;

	/// <summary>
	/// Each property below forwards straight to the matching Skater field, so reads and writes go
	/// to the shared locomotion state and nothing is cached here.
	/// </summary>
	private Skater.TrickType trickType
	{
		get
		{
			return this.skater.trickType;
		}
		set
		{
			this.skater.trickType = value;
		}
	}

	private Skater.TrickType lastTrick
	{
		get
		{
			return this.skater.lastTrick;
		}
		set
		{
			this.skater.lastTrick = value;
		}
	}

	private Vector3 velocity
	{
		get
		{
			return this.skater.velocity;
		}
		set
		{
			this.skater.velocity = value;
		}
	}

	private Quaternion idealRotation
	{
		get
		{
			return this.skater.idealRotation;
		}
		set
		{
			this.skater.idealRotation = value;
		}
	}

	private bool turnLeft
	{
		get
		{
			return this.skater.turnLeft;
		}
		set
		{
			this.skater.turnLeft = value;
		}
	}

	private bool turnRight
	{
		get
		{
			return this.skater.turnRight;
		}
		set
		{
			this.skater.turnRight = value;
		}
	}

	private bool grindJump
	{
		get
		{
			return this.skater.grindJump;
		}
		set
		{
			this.skater.grindJump = value;
		}
	}

	private SkateBoard board
	{
		get
		{
			return this.skater.board;
		}
		set
		{
			this.skater.board = value;
		}
	}

	private Skater.Loco state
	{
		get
		{
			return this.skater.lState;
		}
		set
		{
			this.skater.lState = value;
		}
	}

	private float timer
	{
		get
		{
			return this.skater.locoTimer;
		}
		set
		{
			this.skater.locoTimer = value;
		}
	}

	private float minTime
	{
		get
		{
			return this.skater.locoMinTime;
		}
		set
		{
			this.skater.locoMinTime = value;
		}
	}

	private float maxTime
	{
		get
		{
			return this.skater.locoMaxTime;
		}
		set
		{
			this.skater.locoMaxTime = value;
		}
	}

	private float gravity
	{
		get
		{
			return this.skater.gravity;
		}
		set
		{
			this.skater.gravity = value;
		}
	}

	/// <summary>
	/// Read-only here; OllieExit restores gravity from the Skater's original value, and
	/// DetermineTransfer computes its apex with this rather than the current gravity.
	/// </summary>
	private float originalGravity
	{
		get
		{
			return this.skater.originalGravity;
		}
	}

	private float dT
	{
		get
		{
			return this.skater.dT;
		}
		set
		{
			this.skater.dT = value;
		}
	}

	private bool iTrickUpReleased
	{
		get
		{
			return this.skater.iTrickUpReleased;
		}
		set
		{
			this.skater.iTrickUpReleased = value;
		}
	}

	private bool iTrickDownReleased
	{
		get
		{
			return this.skater.iTrickDownReleased;
		}
		set
		{
			this.skater.iTrickDownReleased = value;
		}
	}

	private bool iTrickLeftReleased
	{
		get
		{
			return this.skater.iTrickLeftReleased;
		}
		set
		{
			this.skater.iTrickLeftReleased = value;
		}
	}

	private bool iTrickRightReleased
	{
		get
		{
			return this.skater.iTrickRightReleased;
		}
		set
		{
			this.skater.iTrickRightReleased = value;
		}
	}

	private bool iJumpHeld
	{
		get
		{
			return this.skater.iJumpHeld;
		}
		set
		{
			this.skater.iJumpHeld = value;
		}
	}

	private bool iTweakHeld
	{
		get
		{
			return this.skater.iTweakHeld;
		}
		set
		{
			this.skater.iTweakHeld = value;
		}
	}

	private bool iJumpReleased
	{
		get
		{
			return this.skater.iJumpReleased;
		}
		set
		{
			this.skater.iJumpReleased = value;
		}
	}

	/// <summary>
	/// Forwards to the Skater's iSpinHeldThisState field.
	/// </summary>
	private bool iSpinPressedThisState
	{
		get
		{
			return this.skater.iSpinHeldThisState;
		}
		set
		{
			this.skater.iSpinHeldThisState = value;
		}
	}

	private float facingSpeed
	{
		get
		{
			return this.skater.facingSpeed;
		}
		set
		{
			this.skater.facingSpeed = value;
		}
	}

	private float pitchSpeed
	{
		get
		{
			return this.skater.pitchSpeed;
		}
		set
		{
			this.skater.pitchSpeed = value;
		}
	}

	private float rollSpeed
	{
		get
		{
			return this.skater.rollSpeed;
		}
		set
		{
			this.skater.rollSpeed = value;
		}
	}

	/// <summary>
	/// Every property in this component dereferences this reference, so no other method works until
	/// Awake has run.
	/// </summary>
	private void Awake()
	{
		this.skater = base.GetComponent<Skater>();
	}

	private void Start()
	{
	}

	/// <summary>
	/// Clears only flipAngle; all other air state is reset by the state enter methods.
	/// </summary>
	public void Reset()
	{
		this.flipAngle = 0f;
	}

	/// <summary>
	/// On the ground it runs the vert-jump window and clears every transfer, drop and grind flag;
	/// in the air it flags a wheel collision when the board end facing the travel direction hits
	/// something.
	/// </summary>
	public void UpdateSenses()
	{
		if (this.skater.groundSnapping)
		{
			if (this.vertJumpLaunch)
			{
				if (this.postVertReleaseTimer > 0f)
				{
					// The first 0.05 s of the window are skipped before releases are latched.
					if (this.postVertReleaseTimer < this.vertJumpTrickWindow - 0.05f)
					{
						this.UpdateTrickReleases();
					}
					this.postVertReleaseTimer -= dT;
				}
				else
				{
					// Once the countdown reaches zero the window closes and the timer is pinned at
					// 0.
					this.postVertReleaseTimer = 0f;
					this.vertJumpLaunch = false;
				}
			}
			else if ((this.iJumpReleased || this.iTrickDownReleased) && (this.skater.iLipApproach && this.skater.iUpward))
			{
				// A jump or trick-down release while approaching a lip and moving upward opens the
				// window at full length and records an Ollie; VertLaunch adds half the jump thrust
				// only while this window is still open.
				this.vertJumpLaunch = true;
				this.postVertReleaseTimer = this.vertJumpTrickWindow;
				this.trickType = Skater.TrickType.Ollie;
			}
			this.transferOut = false;
			// Keeps the previous frame's drop flag before it is cleared.
			this.acidDropLastFrame = this.acidDrop;
			this.acidDrop = false;
			this.transferAccident = false;
			this.timeInTransfer = 0f;
			this.vertAirBack = false;
			this.grindJump = false;
			this.skater.grinding.dismounted = false;
		}
		else
		{
			// Moving forward tests the front of the board, moving backward tests the back; either
			// collision sets the same iFrontWheelCollide flag.
			if (Vector3.Dot(this.velocity, this.skater.myTransform.forward) >= 0f)
			{
				if (this.board.FrontCollided())
				{
					this.skater.iFrontWheelCollide = true;
				}
			}
			else if (this.board.BackCollided())
			{
				this.skater.iFrontWheelCollide = true;
			}
		}
	}

	/// <summary>
	/// Returns jumpLaunchSpeedY unchanged; no crouch time is involved in the result.
	/// </summary>
	public float JumpThrustFromCrouchTime()
	{
		return jumpLaunchSpeedY;
	}

	/// <summary>
	/// Resets the per-state flip and trick flags on entering an air state.
	/// </summary>
	public void StateEnter()
	{
		this.flippable = false;
		this.flipping = false;
		this.trickAdded = false;
		this.jumpLaunch = false;
	}

	/// <summary>
	/// Adds the jump speed along the rider's own up unless a grind jump is already flagged, sets
	/// stateVector to that up vector for the prediction push, then runs the shared launch code.
	/// </summary>
	public void JumpFromGround(Skater.TrickType jump)
	{
		this.jumpLaunch = false;
		if (!this.grindJump)
		{
			this.velocity += this.skater.myTransform.up * this.JumpThrustFromCrouchTime();
		}
		this.stateVector = this.skater.myTransform.up;
		this.OllieEnterCommon(false);
	}

	/// <summary>
	/// Sets the trick, optionally bends the velocity sideways off the rail, adds world-up thrust
	/// unless already flagged as a grind jump, clears all trick releases, then runs the shared
	/// launch code.
	/// </summary>
	public void JumpFromGrind(Skater.TrickType jump)
	{
		this.trickType = jump;
		// For a rail along +x, grindRight is (0,0,-1). A left turn with speed 10 along the rail
		// gives (7.07,0,7.07): 45° off, same speed. With both turn flags set, both bends apply one
		// after the other.
		Vector3 grindRight = Vector3.Cross(Vector3.up, this.skater.grinding.grindVect);
		if (this.turnLeft)
		{
			float speed = this.velocity.magnitude;
			this.velocity = (this.velocity.normalized - grindRight).normalized * speed;
		}
		if (this.turnRight)
		{
			float speed = this.velocity.magnitude;
			this.velocity = (this.velocity.normalized + grindRight).normalized * speed;
		}
		// Unlike JumpFromGround this thrusts along world up; when the grind-jump flag is set, no
		// thrust is added and stateVector keeps its previous value.
		if (!this.grindJump)
		{
			this.velocity += Vector3.up * this.JumpThrustFromCrouchTime();
			this.stateVector = Vector3.up;
		}
		// Clearing both the latched and raw release flags here means releases made during the
		// grind are not seen by the air states.
		this.bTrickReleasedUp = false;
		this.bTrickReleasedDown = false;
		this.bTrickReleasedLeft = false;
		this.bTrickReleasedRight = false;
		this.iTrickDownReleased = false;
		this.iTrickUpReleased = false;
		this.OllieEnterCommon(this.turnLeft || this.turnRight);
	}

	/// <summary>
	/// Shared launch step: clears the grind-jump flag first so AlignWithPredicted works for the
	/// rest of the jump, predicts the landing and, if a jump box is set, retargets the velocity at
	/// it.
	/// </summary>
	public void OllieEnterCommon(bool b)
	{
		this.grindJump = false;
		this.iTrickDownReleased = false;
		this.iTrickUpReleased = false;
		if (this.debug)
		{
			GeneratedPlugin.DebugLog(string.Concat(new object[]
			{
				"jump with vel ",
				this.velocity,
				" timer ",
				this.postCrouchTimer,
				" norm ",
				this.board.GetGroundNormal()
			}));
		}
		// A jump release already registered by now flushes any latched trick releases.
		if (this.iJumpReleased)
		{
			this.FlushTrickInputs();
		}
		// LookForDrop later uses this as its starting flat-ground height.
		this.lastGroundPos = this.skater.myTransform.position;
		this.jumpLaunch = false;
		// airTime here is still from the previous prediction; the matching check after
		// TrajectoryPrediction uses the new value.
		if (this.airTime > 2f && (this.skater == GameManager.skater || this.skater == GameManager.skaterP2))
		{
			GUIHudScreen.instance.ActivateTrickInput();
		}
		// A successful prediction fills landPos and airTime, which SetVelToJumpBox then replaces
		// if a jump box is set.
		if (this.TrajectoryPrediction(false, Vector3.zero))
		{
			this.SetVelToJumpBox();
		}
		else
		{
			GeneratedPlugin.DebugLog("jump trajectory failed");
		}
		if (this.airTime > 2f && (this.skater == GameManager.skater || this.skater == GameManager.skaterP2))
		{
			GUIHudScreen.instance.ActivateTrickInput();
		}
		this.blowLeft = false;
		this.blowRight = false;
	}

	/// <summary>
	/// Trick types ordered before Kickflip are cleared to NumTricks, which serves as the "no trick"
	/// value; flips and grabs survive into the next state.
	/// </summary>
	public void OllieExit()
	{
		if (this.trickType < Skater.TrickType.Kickflip)
		{
			this.trickType = Skater.TrickType.NumTricks;
		}
		this.gravity = this.skater.originalGravity;
		this.FlushTrickInputs();
	}

	/// <summary>
	/// Per-frame ollie step: ends board-rotation blending after 0.25 s or on a wheel hit, and lifts
	/// the rider along the ground normal during the pop.
	/// </summary>
	public void OllieUpdate()
	{
		this.flipAngle = 0f;
		// After a quarter second the board stops blending its rotation and the crouch timer is
		// cleared.
		if (this.timer > 0.25)
		{
			this.skater.interpBoardRot = false;
			this.postCrouchTimer = 0f;
		}
		if (this.skater.iWheelCollided)
		{
			this.skater.interpBoardRot = false;
		}
		// Removes last frame's offset and adds this frame's, so the total lift is always
		// √(2·timer) along the ground normal: 0.5 at 0.125 s, 1.0 at 0.5 s. On the first frame
		// nothing is removed.
		if (!this.grindJump && this.timer < this.maxTime)
		{
			float lastFrameTimer = this.timer - this.dT;
			if (lastFrameTimer > 0f)
			{
				this.skater.myTransform.position -= this.board.GetGroundNormal() * Mathf.Sqrt(lastFrameTimer * 2f);
			}
			this.skater.myTransform.position += this.board.GetGroundNormal() * Mathf.Sqrt(this.timer * 2f);
		}
		// Releasing both turn inputs re-enables turn input.
		if (!this.skater.iLeft && !this.skater.iRight)
		{
			this.skater.noTurnInput = false;
		}
	}

	/// <summary>
	/// Adds the curb-pop boost along the rider's up and guarantees at least 3 units of speed in the
	/// rider's plane, keeping the world vertical speed.
	/// </summary>
	public void CurbPopEnter()
	{
		this.velocity += this.skater.myTransform.up * this.skater.riding.curbPopBoost;
		Vector3 planarVel = Util.ProjectOntoPlane(this.velocity, this.skater.myTransform.up);
		// A planar speed under 3 is scaled up to exactly 3 in the same direction; a zero planar
		// velocity normalizes to zero and stays at zero.
		if (planarVel.magnitude < 3f)
		{
			planarVel = planarVel.normalized * 3f;
			planarVel.y = this.velocity.y;
			this.velocity = planarVel;
		}
		this.jumpLaunch = false;
		this.skater.onBackWheels = true;
	}

	/// <summary>
	/// Once the pop time has run out, each call takes the boost and one pop-time's worth of gravity
	/// back out along the rider's up, unless jumpLaunch is set.
	/// </summary>
	public void CurbPopUpdate()
	{
		if (this.timer > this.maxTime && !this.jumpLaunch)
		{
			this.velocity -= this.skater.myTransform.up * (this.skater.riding.curbPopBoost + this.gravity * this.maxTime);
		}
	}

	/// <summary>
	/// Clamps only the world vertical component; horizontal speed is left as is.
	/// </summary>
	public void CapVertByStat()
	{
		Vector3 vel = this.velocity;
		// Blend factor is √airStat/10, so airStat 0 gives 10, 25 gives 10 + 20·0.5 = 20, and 100
		// gives the full 30 with the defaults.
		float maxVertSpeed = this.maxVertSpeedLevel1 + (this.maxVertSpeedLevel100 - this.maxVertSpeedLevel1) * Mathf.Sqrt(SkaterRPG.airStat) / 10f;
		vel.y = Mathf.Min(maxVertSpeed, this.velocity.y);
		this.velocity = vel;
	}

	/// <summary>
	/// Faces the rider along the current velocity with the board's up, blends there at speed 2, and
	/// turns the velocity into motion along the wall.
	/// </summary>
	public void VertPreFallEnter()
	{
		this.idealRotation = Quaternion.LookRotation(this.velocity, this.board.myTransform.up);
		this.skater.idealRotLerpSpeed = 2f;
		this.ConvertVelocityToVertical();
	}

	/// <summary>
	/// Starts a launch off a vert ramp: adds half the jump thrust if the vert-jump window is open,
	/// flattens velocity onto the wall, caps then floors the vertical speed, and decides between
	/// transferring out, landing back, or dropping over.
	/// </summary>
	public void VertLaunch()
	{
		this.skater.animFlag = false;
		this.jumpLaunch = false;
		if (this.vertJumpLaunch && this.postVertReleaseTimer > 0f)
		{
			this.velocity += this.skater.myTransform.up * this.JumpThrustFromCrouchTime() / 2f;
			if (this.debug)
			{
				GeneratedPlugin.DebugLog("VERT JUMP START Launch " + this.trickType);
			}
		}
		else if (this.debug)
		{
			GeneratedPlugin.DebugLog("VERT Launch no jump " + this.vertJumpLaunch + " timer " + this.postVertReleaseTimer);
		}
		// The cap runs before the floor, so if a low stat put the cap under vertLaunchSpeed the
		// floor would win.
		this.ConvertVelocityToVertical();
		this.CapVertByStat();
		Vector3 vel = this.velocity;
		vel.y = Mathf.Max(this.vertLaunchSpeed, this.velocity.y);
		this.velocity = vel;
		if (this.debug)
		{
			GeneratedPlugin.DebugLog("VERT Launch pretransfer " + this.velocity);
		}
		// DetermineTransfer reads this final velocity, so it must run after the cap and floor.
		this.DetermineTransfer();
		if (this.transferOut)
		{
			if (this.debug)
			{
				GeneratedPlugin.DebugLog(string.Concat(new object[]
				{
					"VERT Launch transfer out ",
					this.velocity,
					" normY ",
					this.landNorm.y
				}));
			}
		}
		else if (this.debug)
		{
			GeneratedPlugin.DebugLog("VERT Launch ! transfer out " + this.velocity);
		}
	}

	/// <summary>
	/// While the vert-jump window is open it latches trick releases; otherwise a late jump release
	/// opens the window and re-decides the transfer; otherwise it checks grabs.
	/// </summary>
	public void VertLaunchUpdate()
	{
		if (this.vertJumpLaunch && this.postVertReleaseTimer > 0f)
		{
			if (this.postVertReleaseTimer < this.vertJumpTrickWindow - 0.05f)
			{
				this.UpdateTrickReleases();
			}
			this.postVertReleaseTimer -= dT;
		}
		else if ((this.iJumpReleased || this.iTrickDownReleased) && this.postCrouchTimer > 0.1f)
		{
			this.vertJumpLaunch = true;
			this.FlushTrickInputs();
			if (this.debug)
			{
				GeneratedPlugin.DebugLog("temp - Jump released in vert launch");
			}
			this.postVertReleaseTimer = this.vertJumpTrickWindow;
			// Half thrust, as in VertLaunch, followed by the same cap and transfer decision.
			this.velocity += this.skater.myTransform.up * this.JumpThrustFromCrouchTime() / 2f;
			this.CapVertByStat();
			this.DetermineTransfer();
			if (this.transferOut)
			{
				if (this.debug)
				{
					GeneratedPlugin.DebugLog("temp - Jump released in vert launch - transfer out");
				}
				// Re-predicts from 0.1 along the ground normal so the first segment starts clear
				// of the ramp surface.
				this.TrajectoryPrediction(false, this.board.groundNormal * 0.1f);
			}
			else
			{
				if (this.debug)
				{
					GeneratedPlugin.DebugLog("temp - Jump released in vert launch - ! transfer out");
				}
				// stateVector ends up as the velocity removed by ConvertVelocityToVertical (zero
				// if it didn't run), which TrajectoryPrediction adds back as a push during the
				// ollie window.
				this.stateVector = this.velocity;
				if (this.skater.iLeftUp)
				{
					this.ConvertVelocityToVertical();
				}
				this.stateVector -= this.velocity;
			}
			this.trickType = Skater.TrickType.Ollie;
		}
		else
		{
			this.DetermineGrab(this.trickType);
		}
		// Counts toward transferTime on every call, whichever branch ran.
		this.timeInTransfer += dT;
	}

	public void VertLaunchExit()
	{
	}

	/// <summary>
	/// Only when arriving from a non-air state are the nudges reset and the landing predicted and
	/// fitted to a jump box; coming from another air state keeps the existing prediction.
	/// </summary>
	public void VertAirEnter()
	{
		this.jumpLaunch = false;
		if (!this.skater.AirState(this.skater.lastState))
		{
			this.blowLeft = false;
			this.blowRight = false;
			if (this.TrajectoryPrediction(false, Vector3.zero))
			{
				this.SetVelToJumpBox();
			}
			else
			{
				GeneratedPlugin.DebugLog("jump trajectory failed");
			}
			if (this.airTime > 2f && (this.skater == GameManager.skater || this.skater == GameManager.skaterP2))
			{
				GUIHudScreen.instance.ActivateTrickInput();
			}
		}
	}

	/// <summary>
	/// Per-frame vert air step: grabs, facing along velocity, drop steering, tilt air control, and
	/// the landing warning.
	/// </summary>
	public void VertAirUpdate()
	{
		this.DetermineGrab(Skater.TrickType.NumTricks);
		if (this.debug)
		{
			Util.DrawCross(this.landPos, Color.blue);
		}
		// Board rotation blending stops after 0.2 s when the previous state was a vert launch.
		if (this.timer > 0.2f && this.skater.lastState == Skater.Loco.VertLaunch)
		{
			this.skater.interpBoardRot = false;
		}
		if (this.skater.iWheelCollided)
		{
			this.skater.stopIK = false;
		}
		// Without spin or flip input the rider faces the velocity with the predicted landing
		// normal as up.
		if (!this.skater.iSpinHeldThisState && !this.skater.iFlipPressedThisState)
		{
			this.skater.idealRotation = Quaternion.LookRotation(this.velocity, this.landNorm);
		}
		this.AcidDrop();
		this.UpdateAirControl();
		// Raises the landing warning once within 0.25 s of the predicted air time.
		if (this.airTime - 0.25f < this.skater.timeInAir)
		{
			this.skater.iLandAhoy = true;
		}
	}

	public void VertAirExit()
	{
		// The trick survives into Falling and VertSwitchFeet; any other next state clears it.
		if (this.state != Skater.Loco.Falling && this.state != Skater.Loco.VertSwitchFeet)
		{
			this.trickType = Skater.TrickType.NumTricks;
		}
		this.FlushTrickInputs();
	}

	/// <summary>
	/// Turns the rider toward the predicted landing at a faster blend (5) and closes the HUD trick
	/// input for player skaters.
	/// </summary>
	public void VertPrelandingEnter()
	{
		this.AlignWithPredicted();
		this.skater.idealRotLerpSpeed = 5f;
		if (this.skater == GameManager.skater || this.skater == GameManager.skaterP2)
		{
			GUIHudScreen.instance.DeactivateTrickInput();
		}
	}

	public void VertPrelandingUpdate()
	{
		// Only after the apex and when not transferring out; the vertical speed is kept. With 3
		// units left and 0.5 s remaining, horizontal speed becomes 6 toward landPos.
		if (!this.transferOut && this.velocity.y <= 0f)
		{
			Vector3 toLand = this.landPos - this.skater.myTransform.position;
			toLand.y = 0f;
			float distance = toLand.magnitude;
			toLand.Normalize();
			// Scales the horizontal direction by the distance to landPos over the remaining time,
			// so the rider reaches landPos as the time runs out. The remaining time is floored at
			// 0.1 s to avoid dividing by zero.
			toLand *= distance / Mathf.Max(0.1f, this.transferTime - this.timeInTransfer);
			Vector3 newVel = this.velocity;
			newVel.x = toLand.x;
			newVel.z = toLand.z;
			this.velocity = newVel;
			if (this.debug)
			{
				GeneratedPlugin.DebugLog(string.Concat(new object[]
				{
					"temp move to land pos ",
					this.landPos,
					" me ",
					base.transform.position,
					" vel ",
					newVel,
					" time ",
					this.transferTime - this.timeInTransfer
				}));
			}
		}
		this.AcidDrop();
	}

	public void VertPrelandingExit()
	{
		// Same √airStat/10 blend as CapVertByStat; the whole velocity is then scaled by 1 + boost,
		// so airStat 100 multiplies it by 1 plus the level-100 boost.
		float boost = this.skater.riding.quarterPipeBoostLevel1 + (this.skater.riding.quarterPipeBoostLevel100 - this.skater.riding.quarterPipeBoostLevel1) * Mathf.Sqrt(SkaterRPG.airStat) / 10f;
		this.velocity *= 1f + boost;
		this.trickType = Skater.TrickType.NumTricks;
		this.FlushTrickInputs();
	}

	/// <summary>
	/// Starts spin tracking from the current yaw and, only when coming from a non-air state, resets
	/// nudges and predicts the landing.
	/// </summary>
	public void FallEnter()
	{
		this.jumpLaunch = false;
		this.lastFacing = base.transform.rotation.eulerAngles.y;
		this.spinInAir = 0f;
		// One frame of the vert-jump window is spent here.
		if (this.vertJumpLaunch && this.postVertReleaseTimer > 0f)
		{
			this.postVertReleaseTimer -= dT;
		}
		if (!this.skater.AirState(this.skater.lastState))
		{
			this.blowLeft = false;
			this.blowRight = false;
			if (this.TrajectoryPrediction(false, Vector3.zero))
			{
				this.SetVelToJumpBox();
			}
			else
			{
				GeneratedPlugin.DebugLog("jump trajectory failed");
			}
			if (this.airTime > 2f && (this.skater == GameManager.skater || this.skater == GameManager.skaterP2))
			{
				GUIHudScreen.instance.ActivateTrickInput();
			}
		}
		this.jumpLaunch = false;
		// Seeds apex detection for FallingUpdate.
		this.lastVelY = this.velocity.y;
	}

	/// <summary>
	/// Requires jumpBox with a landing zone carrying a BoxCollider. Clamps landPos into the zone's
	/// footprint, moves it along the zone by current speed between minSpeed and maxSpeed, then
	/// drops it onto the ground below.
	/// </summary>
	private void ClampLandPosToJumpBox()
	{
		BoxCollider landingBox = this.jumpBox.landingZone.GetComponent<BoxCollider>();
		Vector3 center = landingBox.center;
		Vector3 size = landingBox.size;
		// Clamping happens in the zone's local space, so the footprint follows its rotation;
		// height is left unclamped.
		Vector3 localLandPos = this.jumpBox.landingZone.transform.InverseTransformPoint(this.landPos);
		localLandPos.x = Mathf.Clamp(localLandPos.x, center.x - size.x / 2f, center.x + size.x / 2f);
		localLandPos.z = Mathf.Clamp(localLandPos.z, center.z - size.z / 2f, center.z + size.z / 2f);
		this.landPos = this.jumpBox.landingZone.transform.TransformPoint(localLandPos);
		Util.DrawCross(this.landPos, Color.green);
		Transform zoneTransform = this.jumpBox.landingZone.transform;
		Vector3 fromOrigin = this.landPos - zoneTransform.position;
		fromOrigin.y = 0f;
		float forwardOffset = Vector3.Dot(zoneTransform.forward, fromOrigin);
		// forwardOffset is landPos's forward offset from the zone's origin. Adding the scaled half length
		// gives the distance back to the near end of the zone along its forward axis.
		float distToNearEnd = landingBox.extents.z * zoneTransform.localScale.z + forwardOffset;
		Vector3 nearEnd = this.landPos + zoneTransform.forward * -distToNearEnd;
		// nearEnd is the near end and farEnd the far end, one full scaled length further along
		// the zone's forward axis.
		Vector3 farEnd = nearEnd + zoneTransform.forward * landingBox.extents.z * zoneTransform.localScale.z * 2f;
		Util.DrawCross(nearEnd, Color.cyan);
		Util.DrawCross(farEnd, Color.gray);
		// Speed picks the point linearly: with minSpeed 10, maxSpeed 20 and speed 15, landPos is
		// halfway between the near and far ends; below or above the range it sits at the
		// respective end.
		if (this.skater.speed < this.jumpBox.minSpeed)
		{
			this.landPos = nearEnd;
		}
		else if (this.skater.speed > this.jumpBox.maxSpeed)
		{
			this.landPos = farEnd;
		}
		else
		{
			this.landPos = nearEnd + (farEnd - nearEnd) * (this.skater.speed - this.jumpBox.minSpeed) / (this.jumpBox.maxSpeed - this.jumpBox.minSpeed);
		}
		Util.DrawCross(this.landPos, Color.blue);
		// Casts from 1000 above down 2000 so the point lands on whatever surface is below,
		// wherever its height is. On a miss, landPos stays off the ground and landNorm keeps its
		// previous value.
		if (Physics.Raycast(this.landPos + Vector3.up * 1000f, Vector3.down, out this.hit, 2000f, -16645))
		{
			this.landPos = this.hit.point;
			this.landNorm = this.hit.normal;
			Vector3 toLand = Util.ProjectOntoPlane(this.landPos - base.transform.position, this.landNorm);
			// Too close to derive a direction (0.5 or under), so the rider's forward projected
			// onto the surface is used.
			if (toLand.magnitude > 0.5f)
			{
				this.landForward = toLand.normalized;
			}
			else
			{
				this.landForward = Util.ProjectOntoPlane(this.skater.myTransform.forward, this.landNorm);
			}
		}
		else
		{
			GeneratedPlugin.DebugLog("FAILED: to place clamped pos on ground");
		}
	}

	/// <summary>
	/// Keeps the current launch angle and solves for the speed of a ballistic arc under Unity's
	/// Physics.gravity that reaches landPos, then consumes the box.
	/// </summary>
	public void SetVelToJumpBox()
	{
		if (this.jumpBox != null)
		{
			this.ClampLandPosToJumpBox();
			Vector3 flatVel = this.velocity;
			flatVel.y = 0f;
			float speed = this.skater.speed;
			Vector3 toLand = this.landPos - base.transform.position;
			float distance = Mathf.Sqrt(toLand.x * toLand.x + toLand.z * toLand.z);
			float flatSpeed = flatVel.magnitude;
			// Launch angle above the horizontal, from the vertical and horizontal speeds.
			float launchAngle = Mathf.Atan2(this.velocity.y, flatSpeed);
			// From y = d·tanθ − g·t²/2 with t = d/(v·cosθ). For d 10, θ 45°, y 0 and gravity 9.81:
			// t² = 20/9.81 ≈ 2.04, t ≈ 1.43, speed ≈ 9.9.
			float timeSquared = (2f * distance * Mathf.Tan(launchAngle) - toLand.y * 2f) / -Physics.gravity.y;
			// A negative square means the target lies above the launch line; the method returns
			// with velocity unchanged and the box still set.
			if (timeSquared < 0f)
			{
				return;
			}
			float flightTime = Mathf.Sqrt(timeSquared);
			// Setting the air time here also recomputes spins and flips for the new flight.
			this.SetAirTime(flightTime);
			speed = distance / (flightTime * Mathf.Cos(launchAngle));
			toLand.y = 0f;
			this.velocity = toLand.normalized * speed * Mathf.Cos(launchAngle) + Vector3.up * Mathf.Sin(launchAngle) * speed;
			this.lastBox = this.jumpBox;
			this.jumpBox = null;
		}
		else
		{
			GeneratedPlugin.DebugLog("jumped with no box");
		}
	}

	/// <summary>
	/// Per-frame falling step: accumulates yaw, checks grabs, aligns at the apex, and raises the
	/// landing warning.
	/// </summary>
	public void FallingUpdate()
	{
		// Wraps the change into −180..180: a yaw moving from 350 to 10 gives −340, corrected to
		// +20.
		float yawDelta = base.transform.rotation.eulerAngles.y - this.lastFacing;
		if (yawDelta < -180f)
		{
			yawDelta += 360f;
		}
		if (yawDelta > 180f)
		{
			yawDelta -= 360f;
		}
		this.spinInAir += yawDelta;
		this.lastFacing = base.transform.rotation.eulerAngles.y;
		if (this.debug)
		{
			Util.DrawCross(this.landPos, Color.blue);
		}
		// Grabs are checked once the minimum state time has passed, or at any time if grinding
		// isn't being killed.
		if (this.minTime < this.timer || !this.skater.killGrinding)
		{
			this.DetermineGrab(this.skater.trickType);
		}
		if (this.skater.iWheelCollided)
		{
			this.skater.stopIK = false;
		}
		// At the apex, when vertical speed turns negative, the rider turns to match the predicted
		// landing unless a flip is in progress.
		if (this.lastVelY >= 0f && this.velocity.y < 0f && !this.skater.iFlipPressedThisState)
		{
			this.AlignWithPredicted();
		}
		if (this.airTime - 0.25f < this.skater.timeInAir)
		{
			this.skater.iLandAhoy = true;
		}
		this.lastVelY = this.velocity.y;
	}

	/// <summary>
	/// The trick survives into VertAir; any other next state clears it.
	/// </summary>
	public void FallingExit()
	{
		if (this.state != Skater.Loco.VertAir)
		{
			this.trickType = Skater.TrickType.NumTricks;
		}
		this.FlushTrickInputs();
	}

	/// <summary>
	/// Clean landing: plays the sound, reports a jump-box hit, closes trick input, measures impact,
	/// strips the velocity component along the ground normal, and reports the spin result to the
	/// HUD.
	/// </summary>
	public void Landing()
	{
		GameSounds.PlayClip(GameSounds.instance.jumpLanded);
		// Reports the goal only when the jump was shaped by a box; the box is then forgotten.
		if (this.lastBox != null)
		{
			GoalEntry.ObjectHit(GoalTrickObjectType.Jumps);
			GeneratedPlugin.DebugLog(string.Concat(new object[]
			{
				"Land Pos ",
				base.transform.position,
				" box center ",
				this.lastBox.landingZone.bounds.center,
				" box bounds ",
				this.lastBox.landingZone.transform.localScale,
				" IN BOX ",
				this.lastBox.landingZone.bounds.Contains(base.transform.position)
			}));
			this.lastBox = null;
		}
		else
		{
			GeneratedPlugin.DebugLog("landed with no jumpbox");
		}
		GeneratedPlugin.DebugLog(string.Concat(new object[]
		{
			Time.frameCount,
			"landing - air time ",
			this.airTime,
			" facingSpeed ",
			this.facingSpeed,
			" flipRate ",
			this.flipRate,
			" timeInAir ",
			this.skater.timeInAir,
			" pitchSpeed ",
			this.pitchSpeed
		}));
		this.jumpLaunch = false;
		if (this.skater == GameManager.skater || this.skater == GameManager.skaterP2)
		{
			GUIHudScreen.instance.DeactivateTrickInput();
		}
		// Positive when moving into the ground: velocity (5,−3,0) on flat ground gives 3.
		this.landingImpact = Vector3.Dot(this.velocity, -this.board.GetGroundNormal());
		// Removes only the normal component, so speed along the ground is kept.
		this.velocity = Util.ProjectOntoPlane(this.velocity, this.board.GetGroundNormal());
		this.landingVel = this.velocity;
		// Only the first player's landing is reported to the HUD.
		if (this.skater == GameManager.skater)
		{
			GUIHudScreen.instance.JumpLanded(this.isFakey, this.idealSpins, this.flips, !this.backFlip);
		}
		if (this.trickType >= Skater.TrickType.Kickflip)
		{
			this.trickType = Skater.TrickType.NumTricks;
		}
		// Sets the board's ground-snapping factor to 100 on touchdown.
		this.skater.board.magicFactorOfGroundSnapping = 100f;
	}

	/// <summary>
	/// Rough landing: only acts on the first frame after an air state; plays the landing sound and
	/// keeps half of the speed along the ground.
	/// </summary>
	public void BadLanding()
	{
		if (this.skater.AirState(this.skater.lastFrameLstate))
		{
			SoundManager.data.clip = GameSounds.instance.jumpLanded;
			// Places the sound at the camera with near-equal min and max distance, so it plays at
			// the same level wherever the landing is.
			SoundManager.data.pos = Camera.main.transform.position;
			SoundManager.data.minDistance = 499f;
			SoundManager.data.maxDistance = 500f;
			SoundManager.data.bypassFx = true;
			SoundManager.PlayOneShot();
			this.landingImpact = Vector3.Dot(this.velocity, -this.board.GetGroundNormal());
			Vector3 lastVel = this.velocity;
			// Same projection as Landing, but halved: along-ground speed 10 becomes 5.
			this.velocity = Util.ProjectOntoPlane(this.velocity, this.board.GetGroundNormal()) / 2f;
			if (this.debug)
			{
				GeneratedPlugin.DebugLog(string.Concat(new object[]
				{
					"Landing vel ",
					this.velocity,
					" last ",
					lastVel,
					" boardNorm ",
					this.board.GetGroundNormal(),
					" state ",
					this.state,
					" impact ",
					this.landingImpact
				}));
			}
			if (this.trickType >= Skater.TrickType.Kickflip)
			{
				this.trickType = Skater.TrickType.NumTricks;
			}
		}
	}

	/// <summary>
	/// Closes trick input, clears the averaged touch velocity, aligns with a fresh prediction and
	/// stops all spin and flip rates before touchdown.
	/// </summary>
	public void PrelandingEnter()
	{
		if (this.skater == GameManager.skater || this.skater == GameManager.skaterP2)
		{
			GUIHudScreen.instance.DeactivateTrickInput();
		}
		this.jumpLaunch = false;
		this.skater.input.touchVelAvg = Vector2.zero;
		// AlignWithPredicted only fails when a grind jump is flagged; a failed prediction skips
		// the alignment and logs nothing.
		if (this.TrajectoryPrediction(false, Vector3.zero) && !this.AlignWithPredicted())
		{
			GeneratedPlugin.DebugLog("preland could not align with predicted landing normal");
		}
		// flipRate is a public field, so this zero persists until the next SetAirTime.
		this.facingSpeed = 0f;
		this.flipRate = 0f;
		GeneratedPlugin.DebugLog(string.Concat(new object[]
		{
			"preland - air time ",
			this.airTime,
			" facingSpeed ",
			this.facingSpeed,
			" flipRate ",
			this.flipRate,
			" timeInAir ",
			this.skater.timeInAir
		}));
	}

	public void PrelandingUpdate()
	{
	}

	/// <summary>
	/// Steps a ballistic path in 0.1 s segments for up to 20 s, raycasting each segment; the first
	/// hit becomes landPos, landNorm and landForward and sets airTime and transferTime. Returns
	/// false on a no-ride surface or no hit.
	/// </summary>
	public bool TrajectoryPrediction(bool notVelBased, Vector3 offset)
	{
		bool inOllie = this.skater.OllieState(this.state);
		Vector3 simVel = this.velocity;
		// Starts 0.1 along the ground normal plus the caller's offset, so the first ray starts
		// clear of the surface the rider stands on.
		Vector3 segStart = this.skater.myTransform.position + offset + this.board.GetGroundNormal() * 0.1f;
		Vector3 segEnd = segStart;
		float simTime = 0f;
		float timeStep = 0.1f;
		bool firstSegment = true;
		while (simTime < 20f)
		{
			// The push moves the path's position, not its velocity: with ollieMaxTime 0.46 it
			// applies to the segments starting at 0 through 0.4 s, five pushes of 0.2 each, a
			// total shift of stateVector·1.0.
			if (inOllie && simTime < this.ollieMaxTime)
			{
				segEnd += this.stateVector * 2f * timeStep;
			}
			segEnd += simVel * timeStep;
			if (this.debug)
			{
				Debug.DrawLine(segStart, segEnd);
			}
			RaycastHit raycastHit;
			// One ray per segment, from its start to its end, so any surface the path would cross
			// is found.
			if (Physics.Raycast(segStart, (segEnd - segStart).normalized, out raycastHit, (segEnd - segStart).magnitude, -16645))
			{
				// A no-ride hit aborts the prediction without touching landPos, landNorm or
				// airTime.
				if (TagComponent.IsNoRide(raycastHit.collider.gameObject))
				{
					GeneratedPlugin.DebugLog("trajectory goes into no ride ob " + raycastHit.collider.gameObject);
					return false;
				}
				if (this.debug)
				{
					Debug.DrawLine(segStart, segEnd, Color.red);
				}
				this.landPos = raycastHit.point;
				this.landNorm = raycastHit.normal;
				Vector3 velOnLanding = Util.ProjectOntoPlane(simVel, this.landNorm);
				// If the velocity along the surface is too small (0.5 or under), the rider's
				// forward projected onto the surface is used instead.
				if (velOnLanding.magnitude > 0.5f)
				{
					this.landForward = velOnLanding.normalized;
				}
				else
				{
					this.landForward = Util.ProjectOntoPlane(this.skater.myTransform.forward, this.landNorm);
				}
				// simTime is the start of the hitting segment, so a hit in the fifth segment gives
				// 0.4 s. Setting the air time also recomputes spins and flips, so every
				// re-prediction retunes them.
				this.SetAirTime(simTime + this.skater.timeInAir);
				this.timeInTransfer = 0f;
				this.transferTime = simTime;
				// A hit in the very first segment keeps the hit point but takes the board's
				// current ground normal as the landing normal.
				if (firstSegment)
				{
					this.landNorm = this.board.GetGroundNormal();
					if (this.debug)
					{
						GeneratedPlugin.DebugLog("temp trajectory first segment in wall " + raycastHit.collider.name);
					}
				}
				return true;
			}
			else
			{
				// Gravity is added after each segment, so each segment uses the velocity from the
				// start of its step.
				simTime += timeStep;
				simVel += this.gravity * timeStep * Vector3.up;
				segStart = segEnd;
				firstSegment = false;
			}
		}
		// No surface within 20 s; with debug on, the editor is paused.
		GeneratedPlugin.DebugLog("Trajectory fail " + this.airTime);
		if (this.debug)
		{
			Debug.Break();
		}
		return false;
	}

	/// <summary>
	/// Builds a rotation whose up is landNorm and whose forward follows landForward, flipped when
	/// the rider currently faces against it, so a backward landing stays backward.
	/// </summary>
	public bool AlignWithPredicted()
	{
		if (!this.grindJump)
		{
			Vector3 forwardOnLanding = Util.ProjectOntoPlane(this.skater.myTransform.forward, this.landNorm).normalized;
			Vector3 landDir = this.landForward;
			// The comparison uses the rider's forward projected onto the landing surface.
			if (Vector3.Dot(forwardOnLanding, this.landForward) < 0f)
			{
				landDir *= -1f;
			}
			// Two cross products make the forward exactly perpendicular to the normal before the
			// rotation is built.
			Vector3 landRight = Vector3.Cross(this.landNorm, landDir);
			Vector3 forward = Vector3.Cross(landRight, this.landNorm);
			Quaternion newRot = Quaternion.LookRotation(forward, this.landNorm);
			if (this.debug)
			{
				GeneratedPlugin.DebugLog(string.Concat(new object[]
				{
					"AlignWithPredicted ideal Rot set ",
					this.idealRotation.eulerAngles,
					" newRot ",
					newRot.eulerAngles,
					" landNorm ",
					this.landNorm.y
				}));
			}
			this.idealRotation = newRot;
			this.skater.idealRotLerpSpeed = 5f;
			return true;
		}
		return false;
	}

	internal Skater.TrickType TrickInInventory(TrickSlot controlSlot)
	{
		return Skater.TrickType.NumTricks;
	}

	/// <summary>
	/// Picks a grab trick by priority: tweaked double grabs, plain doubles, tweaked singles, then
	/// plain singles, each by button order. NumTricks from TrickInInventory means no trick for that
	/// slot and lets the next group run.
	/// </summary>
	public void DetermineGrab(Skater.TrickType t)
	{
		// Outside gameplay the trick is left untouched.
		if (GameManager.instance.IsGameplay())
		{
			Skater.TrickType grabTrick = Skater.TrickType.NumTricks;
			if (this.skater.iGrab1 && this.skater.iGrab4 && this.iTweakHeld)
			{
				grabTrick = this.TrickInInventory(TrickSlot.Double_L3_R3_Tweaked);
			}
			else if (this.skater.iGrab1 && this.skater.iGrab5 && this.iTweakHeld)
			{
				grabTrick = this.TrickInInventory(TrickSlot.Double_L3_R2_Tweaked);
			}
			else if (this.skater.iGrab1 && this.skater.iGrab6 && this.iTweakHeld)
			{
				grabTrick = this.TrickInInventory(TrickSlot.Double_L3_R1_Tweaked);
			}
			else if (this.skater.iGrab2 && this.skater.iGrab4 && this.iTweakHeld)
			{
				grabTrick = this.TrickInInventory(TrickSlot.Double_L2_R3_Tweaked);
			}
			else if (this.skater.iGrab2 && this.skater.iGrab5 && this.iTweakHeld)
			{
				grabTrick = this.TrickInInventory(TrickSlot.Double_L2_R2_Tweaked);
			}
			else if (this.skater.iGrab2 && this.skater.iGrab6 && this.iTweakHeld)
			{
				grabTrick = this.TrickInInventory(TrickSlot.Double_L2_R1_Tweaked);
			}
			else if (this.skater.iGrab3 && this.skater.iGrab4 && this.iTweakHeld)
			{
				grabTrick = this.TrickInInventory(TrickSlot.Double_L1_R3_Tweaked);
			}
			else if (this.skater.iGrab3 && this.skater.iGrab5 && this.iTweakHeld)
			{
				grabTrick = this.TrickInInventory(TrickSlot.Double_L1_R2_Tweaked);
			}
			else if (this.skater.iGrab3 && this.skater.iGrab6 && this.iTweakHeld)
			{
				grabTrick = this.TrickInInventory(TrickSlot.Double_L1_R1_Tweaked);
			}
			if (grabTrick != Skater.TrickType.NumTricks)
			{
				this.trickType = grabTrick;
				return;
			}
			if (this.skater.iGrab1 && this.skater.iGrab4)
			{
				grabTrick = this.TrickInInventory(TrickSlot.Double_L3_R3);
			}
			else if (this.skater.iGrab1 && this.skater.iGrab5)
			{
				grabTrick = this.TrickInInventory(TrickSlot.Double_L3_R2);
			}
			else if (this.skater.iGrab1 && this.skater.iGrab6)
			{
				grabTrick = this.TrickInInventory(TrickSlot.Double_L3_R1);
			}
			else if (this.skater.iGrab2 && this.skater.iGrab4)
			{
				grabTrick = this.TrickInInventory(TrickSlot.Double_L2_R3);
			}
			else if (this.skater.iGrab2 && this.skater.iGrab5)
			{
				grabTrick = this.TrickInInventory(TrickSlot.Double_L2_R2);
			}
			else if (this.skater.iGrab2 && this.skater.iGrab6)
			{
				grabTrick = this.TrickInInventory(TrickSlot.Double_L2_R1);
			}
			else if (this.skater.iGrab3 && this.skater.iGrab4)
			{
				grabTrick = this.TrickInInventory(TrickSlot.Double_L1_R3);
			}
			else if (this.skater.iGrab3 && this.skater.iGrab5)
			{
				grabTrick = this.TrickInInventory(TrickSlot.Double_L1_R2);
			}
			else if (this.skater.iGrab3 && this.skater.iGrab6)
			{
				grabTrick = this.TrickInInventory(TrickSlot.Double_L1_R1);
			}
			if (grabTrick != Skater.TrickType.NumTricks)
			{
				this.trickType = grabTrick;
				return;
			}
			if (this.skater.iGrab1 && this.iTweakHeld)
			{
				grabTrick = this.TrickInInventory(TrickSlot.L3_Tweaked);
			}
			else if (this.skater.iGrab2 && this.iTweakHeld)
			{
				grabTrick = this.TrickInInventory(TrickSlot.L2_Tweaked);
			}
			else if (this.skater.iGrab3 && this.iTweakHeld)
			{
				grabTrick = this.TrickInInventory(TrickSlot.L1_Tweaked);
			}
			else if (this.skater.iGrab4 && this.iTweakHeld)
			{
				grabTrick = this.TrickInInventory(TrickSlot.R3_Tweaked);
			}
			else if (this.skater.iGrab5 && this.iTweakHeld)
			{
				grabTrick = this.TrickInInventory(TrickSlot.R2_Tweaked);
			}
			else if (this.skater.iGrab6 && this.iTweakHeld)
			{
				grabTrick = this.TrickInInventory(TrickSlot.R1_Tweaked);
			}
			if (grabTrick != Skater.TrickType.NumTricks)
			{
				this.trickType = grabTrick;
				return;
			}
			if (this.skater.iGrab1)
			{
				grabTrick = this.TrickInInventory(TrickSlot.L3);
			}
			else if (this.skater.iGrab2)
			{
				grabTrick = this.TrickInInventory(TrickSlot.L2);
			}
			else if (this.skater.iGrab3)
			{
				grabTrick = this.TrickInInventory(TrickSlot.L1);
			}
			else if (this.skater.iGrab4)
			{
				grabTrick = this.TrickInInventory(TrickSlot.R3);
			}
			else if (this.skater.iGrab5)
			{
				grabTrick = this.TrickInInventory(TrickSlot.R2);
			}
			else if (this.skater.iGrab6)
			{
				grabTrick = this.TrickInInventory(TrickSlot.R1);
			}
			if (grabTrick != Skater.TrickType.NumTricks)
			{
				this.trickType = grabTrick;
				return;
			}
			// With no grab found, a t in the range from Kickflip up to NumAirTricks is cleared to
			// NumTricks; any other t is kept as the trick.
			if (t >= Skater.TrickType.Kickflip && t < Skater.TrickType.NumAirTricks)
			{
				this.trickType = Skater.TrickType.NumTricks;
				return;
			}
			this.trickType = t;
		}
	}

	/// <summary>
	/// Stores the flight time and, when a swipe angle exists, derives the flip count, half-spin
	/// count and the rates that finish them exactly at the end of the flight; without a swipe it
	/// zeroes all rotation.
	/// </summary>
	private void SetAirTime(float t)
	{
		if (this.airTime < 0f)
		{
			GeneratedPlugin.DebugLogError("negative setair time");
		}
		this.airTime = t;
		int spins = 0;
		this.idealSpins = 0f;
		this.backFlip = false;
		this.isFakey = this.skater.fakey;
		// Asks the input layer to translate touch data when no swipe angle is set yet; the
		// following check then sees the translated angle.
		if (this.skater.input.swipeAngle <= 0f)
		{
			this.skater.input.TranslateTouchAndVelToSkaterInputsWhileJumping();
		}
		if (this.skater.input.swipeAngle > 0f)
		{
			// Spinning stops 0.25 s before the predicted landing.
			float spinTime = this.airTime - 0.25f;
			this.flips = 0;
			this.flipRate = 180f * Upgrades.GetUpgradeValue(UpgradeTypes.RotationSpeed);
			// extraFlip is the pitch still needed to match the landing surface, signed by facing
			// and by the vertical touch direction.
			float extraFlip = Vector3.Angle(this.skater.myTransform.up, this.landNorm);
			if (Vector3.Dot(base.transform.forward, this.landNorm) < 0f)
			{
				extraFlip *= -1f;
			}
			// Negative y in the touch velocity from GetTouchVelBest reverses the extra flip's
			// sign.
			if (this.skater.input.GetTouchVelBest(2).y < 0f)
			{
				extraFlip *= -1f;
			}
			Vector3 forward = this.skater.myTransform.forward;
			forward.y = 0f;
			Vector3 flatVel = this.velocity;
			flatVel.y = 0f;
			this.facingSpeed = 180f * Upgrades.GetUpgradeValue(UpgradeTypes.RotationSpeed);
			// extraSpin is the yaw between the rider's horizontal facing and the horizontal
			// velocity, signed by the board's side and the horizontal touch direction.
			float extraSpin = Vector3.Angle(forward, flatVel);
			if (Vector3.Dot(this.board.transform.right, this.velocity) < 0f)
			{
				extraSpin *= -1f;
			}
			if (this.skater.input.GetTouchVelBest(2).x < 0f)
			{
				extraSpin *= -1f;
			}
			// Every swipe from 22.5° through 337.5° reverses the spin direction; only swipes
			// within 22.5° of 0° keep it positive.
			if (this.skater.input.swipeAngle >= 22.5f && this.skater.input.swipeAngle <= 337.5f)
			{
				this.facingSpeed *= -1f;
			}
			// Eight 45° sectors: near 0° and 180° spin only; 45°, 135°, 225° and 315° scale both
			// rates to 0.66; 90° and 270° flip only. Sectors at 225°, 270° and 315° mark backFlip.
			// A swipe exactly on a boundary such as 67.5° matches none and keeps both at full
			// rate.
			if (this.skater.input.swipeAngle < 22.5f || this.skater.input.swipeAngle > 337.5f)
			{
				this.flipRate = 0f;
			}
			else if (this.skater.input.swipeAngle > 157.5f && this.skater.input.swipeAngle < 202.5f)
			{
				this.flipRate = 0f;
			}
			else if (this.skater.input.swipeAngle > 22.5f && this.skater.input.swipeAngle < 67.5f)
			{
				this.flipRate *= 0.66f;
				this.facingSpeed *= 0.66f;
			}
			else if (this.skater.input.swipeAngle > 112.5f && this.skater.input.swipeAngle < 157.5f)
			{
				this.facingSpeed *= 0.66f;
				this.flipRate *= 0.66f;
			}
			else if (this.skater.input.swipeAngle > 202.5f && this.skater.input.swipeAngle < 247.5f)
			{
				this.flipRate *= 0.66f;
				this.facingSpeed *= 0.66f;
				this.backFlip = true;
			}
			else if (this.skater.input.swipeAngle > 292.5f && this.skater.input.swipeAngle < 337.5f)
			{
				this.flipRate *= 0.66f;
				this.facingSpeed *= 0.66f;
				this.backFlip = true;
			}
			else if (this.skater.input.swipeAngle > 67.5f && this.skater.input.swipeAngle < 112.5f)
			{
				this.facingSpeed = 0f;
			}
			else if (this.skater.input.swipeAngle > 247.5f && this.skater.input.swipeAngle < 292.5f)
			{
				this.facingSpeed = 0f;
				this.backFlip = true;
			}
			// Whole flips that fit in the air time, capped by maxFlip degrees: flipRate 180,
			// airTime 2.5 and extraFlip 0 give 450, one flip. Negative results give 0.
			this.flips = Mathf.Max(0, Mathf.Min((int)(this.flipRate * this.airTime - extraFlip), this.maxFlip) / 360);
			// Rescales the rate so the chosen flips plus extraFlip finish at landing: (360 + 0) /
			// 2.5 = 144 °/s.
			this.flipRate = (this.flips * 360f + extraFlip) / this.airTime;
			// No whole flip fits, so all flip input and direction flags are cleared and the rate
			// is zeroed.
			if (this.flips == 0)
			{
				this.skater.iFlipForward = false;
				this.skater.iFlipPressedThisState = false;
				this.skater.iFlipBack = false;
				this.skater.flipForward = false;
				this.skater.flipBack = false;
				this.flipRate = 0f;
			}
			if (this.flips == this.maxFlip && !GameManager.activeCharacter.IsSammyCarlson())
			{
				// Spins are rounded to half turns (180°) over airTime minus 0.25 s, leaving a
				// quarter second to settle before landing. With facingSpeed 180, spinTime 1.0 and
				// extra 0: 180 → 1 half spin.
				spins = Mathf.Min((int)Mathf.Abs(this.facingSpeed * spinTime - extraSpin), this.maxSpin) / 180;
			}
			else
			{
				spins = Mathf.Min((int)Mathf.Abs(this.facingSpeed * spinTime - extraSpin), 1440) / 180;
			}
			// spinTime is airTime − 0.25. For an airTime of 0.25 or less there is no time left to
			// spin, so no spin is set.
			if (spinTime > 0f)
			{
				// Rate that completes the chosen half spins plus extraSpin at spinTime: two half
				// spins, extraSpin 30 and spinTime 1.5 give (360 + 30) / 1.5 = 260 °/s.
				this.facingSpeed = (spins * 180f + extraSpin) / spinTime;
			}
			else
			{
				spins = 0;
				this.facingSpeed = 0f;
			}
			this.idealSpins = spins;
			GeneratedPlugin.DebugLog(string.Concat(new object[]
			{
				"air time ",
				this.airTime,
				" facingSpeed ",
				this.facingSpeed,
				" flipRate ",
				this.flipRate,
				" extraFlip ",
				extraFlip,
				" extra spin ",
				extraSpin,
				" flips ",
				this.flips,
				" spins ",
				spins,
				" timeinair ",
				this.skater.timeInAir,
				" swipe ",
				this.skater.input.swipeAngle
			}));
		}
		else
		{
			// No swipe: no flips and no rotation rates for this flight.
			this.flips = 0;
			this.flipRate = 0f;
			this.facingSpeed = 0f;
			GeneratedPlugin.DebugLog("no swipe angle " + this.skater.input.swipeAngle + " time " + t);
		}
	}

	/// <summary>
	/// Converts the planned rates into this frame's turn speeds: pitch follows flipRate in the flip
	/// direction, roll is always zero.
	/// </summary>
	public void Turn()
	{
		this.pitchSpeed = 0f;
		this.rollSpeed = 0f;
		// During a drop or transfer, pitch and roll stay zero and facingSpeed is left as it was.
		if (!this.acidDrop && !this.transferOut)
		{
			if (this.state != Skater.Loco.Prelanding)
			{
				// With both flip directions set, flipBack is checked last and wins.
				if (this.skater.flipForward)
				{
					this.pitchSpeed = this.flipRate;
				}
				if (this.skater.flipBack)
				{
					this.pitchSpeed = -this.flipRate;
				}
				// A negative swipe angle means no swipe, so yaw stops too.
				if (this.skater.input.swipeAngle < 0f)
				{
					this.facingSpeed = 0f;
				}
			}
			else
			{
				this.pitchSpeed = 0f;
			}
		}
		else
		{
			GeneratedPlugin.DebugLog("acid " + this.acidDrop + " transferOut " + this.transferOut);
		}
	}

	/// <summary>
	/// Tilt or A/D steering in the air: on the first frame of input the horizontal velocity is
	/// turned toward that side at the same speed and the landing re-predicted; on release the saved
	/// velocity returns.
	/// </summary>
	private void UpdateAirControl()
	{
		if (this.skater.cam != null && !this.skater.cam.bigAirMode)
		{
			// With both land flags set nothing happens, and any active nudge stays in place.
			if (this.skater.landLeft && this.skater.landRight)
			{
				return;
			}
			// side is horizontal and to the left of travel (travel along +z gives −x), so a right
			// nudge uses −side. Near-vertical travel falls back to the predicted landing
			// direction.
			Vector3 side = Vector3.Cross(this.velocity.normalized, Vector3.up);
			if (side.magnitude < 0.1f)
			{
				side = Vector3.Cross(this.landForward, Vector3.up);
			}
			side.Normalize();
			bool tiltRight = false;
			bool tiltLeft = false;
			// Device tilt beyond ±0.3 on the accelerometer's y axis counts as a nudge input, as do
			// the D and A keys.
			if (Input.acceleration.y < -0.3f)
			{
				tiltRight = true;
			}
			else if (Input.acceleration.y > 0.3f)
			{
				tiltLeft = true;
			}
			if (tiltRight || Input.GetKey(KeyCode.D))
			{
				if (!this.blowRight)
				{
					this.blowRight = true;
					this.unblownVel = this.velocity;
					this.unblownVel.y = 0f;
					float velY = this.velocity.y;
					Vector3 flatVel = this.unblownVel;
					float flatSpeed = flatVel.magnitude;
					if (this.skater.speed < 100f)
					{
						// Adds boost times the flat speed sideways, then renormalizes to the
						// original flat speed: a boost of 1 turns the path 45° without changing
						// speed. Riders at speed 100 or more get no nudge.
						flatVel += Util.ProjectOntoPlane(-side, Vector3.up) * this.skater.stats.GetAirControlVelBoost() * flatVel.magnitude;
						flatVel = flatVel.normalized * flatSpeed;
						this.velocity = flatVel + Vector3.up * velY;
						this.TrajectoryPrediction(false, Vector3.zero);
					}
				}
			}
			else if (this.blowRight)
			{
				// Restores the saved horizontal velocity but keeps the current vertical speed,
				// then re-predicts.
				this.blowRight = false;
				float velY = this.velocity.y;
				this.velocity = this.unblownVel + Vector3.up * velY;
				this.TrajectoryPrediction(false, Vector3.zero);
			}
			if (tiltLeft || Input.GetKey(KeyCode.A))
			{
				if (!this.blowLeft)
				{
					this.blowLeft = true;
					this.unblownVel = this.velocity;
					this.unblownVel.y = 0f;
					float velY = this.velocity.y;
					Vector3 flatVel = this.unblownVel;
					float flatSpeed = flatVel.magnitude;
					if (this.skater.speed < 100f)
					{
						flatVel += Util.ProjectOntoPlane(side, Vector3.up) * this.skater.stats.GetAirControlVelBoost() * flatVel.magnitude;
						flatVel = flatVel.normalized * flatSpeed;
						this.velocity = flatVel + Vector3.up * velY;
					}
					this.TrajectoryPrediction(false, Vector3.zero);
				}
			}
			else if (this.blowLeft)
			{
				this.blowLeft = false;
				float velY = this.velocity.y;
				this.velocity = this.unblownVel + Vector3.up * velY;
				this.TrajectoryPrediction(false, Vector3.zero);
			}
		}
	}

	/// <summary>
	/// Latches raw trick releases into the b-flags; it never clears them, so a release stays
	/// recorded until FlushTrickInputs.
	/// </summary>
	public void UpdateTrickReleases()
	{
		if (this.iTrickLeftReleased)
		{
			this.bTrickReleasedLeft = true;
		}
		if (this.iTrickRightReleased)
		{
			this.bTrickReleasedRight = true;
		}
		if (this.iTrickDownReleased)
		{
			this.bTrickReleasedDown = true;
		}
		if (this.iTrickUpReleased)
		{
			this.bTrickReleasedUp = true;
		}
		if (this.debug)
		{
			if (this.bTrickReleasedLeft || this.bTrickReleasedRight || this.bTrickReleasedDown || this.bTrickReleasedUp)
			{
				GeneratedPlugin.DebugLog(string.Concat(new object[]
				{
					"UpdateTrickReleases timer ",
					this.timer,
					" ",
					this.bTrickReleasedDown,
					" ",
					this.bTrickReleasedLeft,
					" ",
					this.bTrickReleasedUp,
					" ",
					this.bTrickReleasedRight,
					" state ",
					this.state
				}));
			}
		}
	}

	/// <summary>
	/// Clears the latched trick releases, not the raw input flags.
	/// </summary>
	public void FlushTrickInputs()
	{
		this.bTrickReleasedUp = false;
		this.bTrickReleasedDown = false;
		this.bTrickReleasedLeft = false;
		this.bTrickReleasedRight = false;
	}

	/// <summary>
	/// Adds dT to timeInTransfer on every call, then, during a drop, steers toward landPos while
	/// moving toward it and brakes when moving past it.
	/// </summary>
	private void AcidDrop()
	{
		this.timeInTransfer += dT;
		if (this.acidDrop)
		{
			Vector3 toLand = this.landPos - this.skater.myTransform.position;
			toLand.y = 0f;
			// Moving toward landPos (non-negative dot) steers the horizontal velocity at it;
			// moving away runs the braking branch.
			if (Vector3.Dot(toLand, this.velocity) >= 0f)
			{
				Vector3 flatVel = this.velocity;
				flatVel.y = 0f;
				float flatSpeed = flatVel.magnitude;
				float timeLeft = this.transferTime - this.timeInTransfer;
				float distLeft = timeLeft * flatSpeed;
				// Scales horizontal speed so the remaining distance is covered 10% early. When the
				// remaining time reaches zero, distLeft is 0 and the division produces infinity or NaN.
				float speedScale = 1.1f * toLand.magnitude / distLeft;
				toLand.Normalize();
				toLand *= flatSpeed * speedScale;
				Vector3 newVel = this.velocity;
				newVel.x = toLand.x;
				newVel.z = toLand.z;
				this.velocity = newVel;
			}
			else
			{
				// Halves horizontal speed and adds that half as extra downward speed: (6,2,0)
				// becomes (3,−1,0).
				Vector3 newVel = this.velocity / 2f;
				newVel.y = 0f;
				newVel.y = this.velocity.y - newVel.magnitude;
				this.velocity = newVel;
			}
		}
	}

	/// <summary>
	/// Takes the wall normal from the wheels, flattens it, nudges the rider 1 cm off the wall, and
	/// projects velocity into the wall's plane so the rider moves along the wall instead of into or
	/// away from it.
	/// </summary>
	private void ConvertVelocityToVertical()
	{
		Vector3 alongWall = this.velocity;
		// With exactly two wheels only the first wheel's normal is used; otherwise the first two
		// are averaged.
		Vector3 wallNormal = (this.board.wheel[0].groundNorm + this.board.wheel[1].groundNorm) / 2f;
		if (this.board.wheel.Length == 2)
		{
			wallNormal = this.board.wheel[0].groundNorm;
		}
		// Only the horizontal direction of the wall normal is kept, so the projection never
		// removes vertical speed.
		wallNormal.y = 0f;
		wallNormal.Normalize();
		this.skater.myTransform.position += 0.01f * wallNormal;
		alongWall = Util.ProjectOntoPlane(this.velocity, wallNormal);
		float speed = alongWall.magnitude;
		this.velocity = alongWall.normalized * speed;
		// Caches the new travel direction, which DetermineTransfer and the far-edge search read.
		this.skater.velNorm = this.velocity.normalized;
	}

	/// <summary>
	/// Decides the outcome of a vert launch: drop over the top to a far wall (acidDrop), land back
	/// on the steep ramp (vertAirBack), or otherwise transferOut with an up-and-back-down flight
	/// time.
	/// </summary>
	private void DetermineTransfer()
	{
		this.transferOut = false;
		this.acidDrop = false;
		// For vertical speed 10 and originalGravity −20: 0.5 s to apex and a rise of 10·0.5 −
		// 0.5·20·0.25 = 2.5.
		float timeToApex = -this.velocity.y / this.originalGravity;
		Vector3 toApex = timeToApex * this.velocity + 0.5f * timeToApex * timeToApex * this.originalGravity * Vector3.up;
		Vector3 apex = this.skater.myTransform.position + toApex;
		if (this.debug)
		{
			Util.DrawCross(apex, Color.cyan);
		}
		// Drop-over is only tried with left-up input and an open vert-jump window.
		if (this.skater.iLeftUp && this.vertJumpLaunch)
		{
			GeneratedPlugin.DebugLog("should never see this in snowboarding");
			this.acidDrop = true;
			Vector3 vector = Vector3.Cross(this.board.GetGroundNormal(), this.skater.velNorm);
			Vector3 a2 = -Vector3.Cross(this.skater.velNorm, vector);
			a2 *= -1f;
			a2.y = 0f;
			a2.Normalize();
			if (this.debug)
			{
				GeneratedPlugin.DebugLog("Transfer Over apex " + apex + " vel " + this.velocity);
			}
			// The far-edge search starts at the rider and probes at apex height.
			if (this.DetectFarEdge2(this.skater.myTransform.position, apex, out this.landPos, out this.landNorm))
			{
				// Time up to the apex plus the free fall from apex to the landing height: a 0.5 s
				// rise and a 5 fall with gravity −20 give 0.5 + √(10/20) ≈ 1.21 s.
				this.transferTime = timeToApex + Mathf.Sqrt(2f * (apex.y - this.landPos.y) / -this.originalGravity);
				this.timeInTransfer = 0f;
				// Moves landPos back by half a board length along the horizontal part of the
				// rider's up.
				this.landPos -= this.board.boxSize.z / 2f * Util.ProjectOntoPlane(this.skater.myTransform.up, Vector3.up);
				// Mirrors the travel direction vertically (up becomes down) and makes it tangent
				// to the landing surface.
				this.landForward = this.skater.velNorm;
				this.landForward.y *= -1f;
				Vector3 landRight = Vector3.Cross(this.landNorm, this.landForward);
				this.landForward = Vector3.Cross(landRight, this.landNorm);
				if (this.debug)
				{
					Util.DrawCross(this.landPos, Color.blue);
				}
				return;
			}
			if (this.debug)
			{
				GeneratedPlugin.DebugLog("timeToApex " + timeToApex);
			}
			// No far edge found: the drop is cancelled and the launch falls through to a plain
			// transfer out.
			this.acidDrop = false;
		}
		else
		{
			// Predicts from 0.1 off the ramp; a landing on a surface with normal y under 0.86
			// means the rider comes back onto the steep ramp.
			if (this.TrajectoryPrediction(false, this.board.groundNormal * 0.1f) && this.landNorm.y < 0.86f)
			{
				this.vertAirBack = true;
				// Shifts landPos half a board length along the horizontal part of the rider's up,
				// the opposite way to the drop-over shift.
				Vector3 boardOffset = this.board.boxSize.z / 2f * Util.ProjectOntoPlane(this.skater.myTransform.up, Vector3.up);
				this.landPos += boardOffset;
				return;
			}
		}
		// Any case not handled above is a transfer out: rising and falling back to launch height
		// takes twice the apex time, e.g. 1.0 s for a 0.5 s rise.
		this.vertAirBack = false;
		this.transferOut = true;
		this.transferTime = timeToApex * 2f;
	}

	/// <summary>
	/// Three-ray edge probe: a ray toward probeAt must hit a flat top (normal y over 0.86); a
	/// parallel ray offset along probeUp must miss; then a crossing ray from the parallel ray's end
	/// back toward just below the first hit must hit a steep face (normal y under 0.5), which
	/// becomes the edge.
	/// </summary>
	private bool DetectPipeTopEdge(Vector3 startPos, Vector3 probeAt, Vector3 probeUp, out Vector3 edgePos, out Vector3 edgeNorm)
	{
		edgePos = Vector3.zero;
		edgeNorm = Vector3.zero;
		float probeLength = probeAt.magnitude;
		// Offset for the parallel ray: 10% of the probe length but at least 1, so a 5-long probe
		// uses 1 and a 20-long one uses 2.
		float parallelDist = probeLength * 0.1f;
		parallelDist = Mathf.Max(1f, parallelDist);
		this.probeDown.origin = startPos - probeUp * 0.25f;
		this.probeDown.direction = probeAt.normalized;
		if (Physics.Raycast(this.probeDown, out this.hit, probeLength, -16645))
		{
			if (this.hit.normal.y > 0.86)
			{
				probeLength = (this.hit.point - this.probeDown.origin).magnitude - Vector3.Dot(this.hit.normal, probeUp) * parallelDist + this.edgeDownSeek;
				if (this.bDebugLines)
				{
					Debug.DrawLine(this.probeDown.origin, this.probeDown.origin + probeAt, Color.cyan);
				}
				this.probeParallel.origin = startPos + probeUp * parallelDist;
				this.probeParallel.direction = this.probeDown.direction;
				// If the offset ray also hits, the surface continues past the offset, so there is
				// no edge here.
				if (Physics.Raycast(this.probeParallel, out this.hit1, probeLength, -16645))
				{
					if (this.debug)
					{
						GeneratedPlugin.DebugLog(string.Concat(new object[]
						{
							"DetectPipeTopEdge -- Paralell probe hit probeUp ",
							probeUp,
							" dsit ",
							parallelDist
						}));
					}
					if (this.bDebugLines)
					{
						Debug.DrawLine(this.probeParallel.origin, this.probeParallel.origin + this.probeParallel.direction * probeLength, Color.yellow);
					}
					return false;
				}
				if (this.bDebugLines)
				{
					Debug.DrawLine(this.probeParallel.origin, this.probeParallel.origin + this.probeParallel.direction * probeLength, Color.red);
				}
				// The crossing ray starts at the far end of the parallel ray and aims edgeDownSeek
				// below the first hit.
				this.probeAcross.origin = this.probeParallel.origin + this.probeParallel.direction * probeLength;
				Vector3 crossTarget = this.hit.point - this.hit.normal * this.edgeDownSeek;
				Vector3 parallelEnd = this.probeParallel.origin + this.probeParallel.direction * probeLength;
				this.probeAcross.direction = crossTarget - parallelEnd;
				if (Physics.Raycast(this.probeAcross, out this.hit1, (crossTarget - parallelEnd).magnitude, -16645) && this.hit1.normal.y < 0.5f)
				{
					if (this.bDebugLines)
					{
						Debug.DrawLine(this.probeAcross.origin, this.probeAcross.origin + this.probeAcross.direction * (crossTarget - parallelEnd).magnitude, Color.yellow);
					}
					edgePos = this.hit1.point;
					edgeNorm = this.hit1.normal;
					return true;
				}
				if (this.bDebugLines)
				{
					Debug.DrawLine(this.probeAcross.origin, this.probeAcross.origin + this.probeAcross.direction * (crossTarget - parallelEnd).magnitude, Color.green);
				}
				if (this.debug)
				{
					GeneratedPlugin.DebugLog("Crossbar missed " + this.hit.normal.y);
				}
				return false;
			}
		}
		if (this.bDebugLines)
		{
			Debug.DrawLine(this.probeDown.origin, this.probeDown.origin + probeAt, Color.red);
		}
		if (this.debug)
		{
			GeneratedPlugin.DebugLog(string.Concat(new object[]
			{
				"DetectPipeTopEdge -- probeDown missed probeUp ",
				probeUp,
				" dsit ",
				parallelDist
			}));
		}
		return false;
	}

	/// <summary>
	/// Steps probes at apex height along the horizontal opposite of the rider's up, up to eight
	/// 0.25 steps, until one hits a flat top; then searches for the point where that top ends and
	/// looks back across for a steep face to report as the edge.
	/// </summary>
	private bool DetectFarEdge(Vector3 startPos, Vector3 apex, out Vector3 edgePos, out Vector3 edgeNorm)
	{
		edgePos = Vector3.zero;
		edgeNorm = Vector3.zero;
		// Rays reach from apex height to 1 below the start height.
		float probeLength = apex.y - startPos.y + 1f;
		startPos.y = apex.y;
		this.probeDown.origin = startPos;
		this.probeDown.direction = Vector3.down;
		Vector3 step = -this.skater.myTransform.up;
		step.y = 0f;
		step = step.normalized / 4f;
		for (int i = 0; i < 8; i++)
		{
			if (Physics.Raycast(this.probeDown, out this.hit, probeLength, -16645) && this.hit.normal.y > 0.86)
			{
				if (this.bDebugLines)
				{
					Debug.DrawLine(this.probeDown.origin, this.probeDown.origin + this.probeDown.direction * probeLength, Color.cyan);
				}
				// A short horizontal ray one step long finds a wall in the way, which fails the
				// search.
				if (Physics.Raycast(this.probeDown.origin, step.normalized, step.magnitude, -16645))
				{
					GeneratedPlugin.DebugLog("transfering into wall");
					return false;
				}
				step *= 1.1f;
				// In a drop the probes keep stepping forward, up to 64 times, until one misses the
				// top, then cast back toward the rider for a steep face.
				if (this.acidDrop)
				{
					float searchDistance = probeLength / 1.5f;
					this.probeDown.origin += step;
					probeLength = (this.hit.point - this.probeDown.origin).magnitude - Vector3.Dot(this.hit.normal, step) + this.edgeDownSeek;
					float stepCount = Mathf.Min(searchDistance / step.magnitude, 64f);
					for (int j = 0; j < (int)stepCount; j++)
					{
						if (!Physics.Raycast(this.probeDown, out this.hit, probeLength, -16645))
						{
							if (this.bDebugLines)
							{
								Debug.DrawLine(this.probeDown.origin, this.probeDown.origin + this.probeDown.direction * probeLength, Color.red);
							}
							this.probeAcross.origin = this.probeDown.origin + this.probeDown.direction * probeLength;
							this.probeAcross.direction = -step;
							if (Physics.Raycast(this.probeAcross, out this.hit1, step.magnitude, -16645) && this.hit1.normal.y < 0.5f)
							{
								if (this.bDebugLines)
								{
									Debug.DrawLine(this.probeAcross.origin, this.probeAcross.origin - step, Color.yellow);
								}
								edgePos = this.hit1.point;
								edgeNorm = this.hit1.normal;
								return true;
							}
							if (this.bDebugLines)
							{
								Debug.DrawLine(this.probeAcross.origin, this.probeAcross.origin - step, Color.green);
							}
							if (this.debug)
							{
								GeneratedPlugin.DebugLog("Crossbar missed " + this.hit.normal.y);
							}
							return false;
						}
						this.probeDown.origin += step;
					}
				}
				else
				{
					// Outside a drop the probe steps back one step; a miss there casts forward for
					// the face, anything else fails.
					this.probeDown.origin -= step;
					probeLength = (this.hit.point - startPos).magnitude - Vector3.Dot(this.hit.normal, step) + this.edgeDownSeek;
					if (!Physics.Raycast(this.probeDown, out this.hit, probeLength, -16645))
					{
						if (this.bDebugLines)
						{
							Debug.DrawLine(this.probeDown.origin, this.probeDown.origin + this.probeDown.direction * probeLength, Color.red);
						}
						this.probeAcross.origin = this.probeDown.origin + this.probeDown.direction * probeLength;
						this.probeAcross.direction = step;
						if (Physics.Raycast(this.probeAcross, out this.hit1, step.magnitude, -16645) && this.hit1.normal.y < 0.5f)
						{
							if (this.bDebugLines)
							{
								Debug.DrawLine(this.probeAcross.origin, this.probeAcross.origin + step, Color.yellow);
							}
							edgePos = this.hit1.point;
							edgeNorm = this.hit1.normal;
							return true;
						}
						if (this.bDebugLines)
						{
							Debug.DrawLine(this.probeAcross.origin, this.probeAcross.origin + step, Color.green);
						}
						if (this.debug)
						{
							GeneratedPlugin.DebugLog("Crossbar missed " + this.hit.normal.y);
						}
						return false;
					}
					return false;
				}
				if (this.debug)
				{
					GeneratedPlugin.DebugLog(string.Concat(new object[]
					{
						"failed to find second post - step ",
						step,
						" acid ",
						this.acidDrop
					}));
				}
				return false;
			}
			if (this.bDebugLines)
			{
				Debug.DrawLine(this.probeDown.origin, this.probeDown.origin + this.probeDown.direction * probeLength, Color.red);
			}
			this.probeDown.origin += step;
		}
		if (this.debug)
		{
			GeneratedPlugin.DebugLog("failed to find first post");
		}
		return false;
	}

	/// <summary>
	/// Samples downward rays every 0.5 along the horizontal opposite of the rider's up, from apex
	/// height, looking for a steep, rideable surface facing back toward the rider; then refines its
	/// position with four halving steps. Any miss fails.
	/// </summary>
	private bool DetectFarEdge2(Vector3 startPos, Vector3 apex, out Vector3 edgePos, out Vector3 edgeNorm)
	{
		edgePos = Vector3.zero;
		edgeNorm = Vector3.zero;
		float probeLength = apex.y - startPos.y + 1f;
		startPos.y = apex.y;
		this.probeDown.origin = startPos;
		this.probeDown.direction = Vector3.down;
		float stepLength = 0.5f;
		Vector3 step = -this.skater.myTransform.up;
		step.y = 0f;
		step = step.normalized * stepLength;
		// One sample per 0.5 of height to cover: an apex 4 above the start gives a length of 5 and
		// ten samples from 0 to 4.5 away.
		int sampleCount = (int)(probeLength / stepLength);
		bool found = false;
		for (int i = 0; i < sampleCount; i++)
		{
			this.probeDown.origin = startPos + step * i;
			// A sample that hits nothing within 100 fails the whole search.
			if (!Physics.Raycast(this.probeDown, out this.hit, 100f, -16645))
			{
				if (this.bDebugLines)
				{
					Debug.DrawLine(this.probeDown.origin, this.probeDown.origin + this.probeDown.direction * 100f, Color.red);
				}
				return false;
			}
			// A steep hit (normal y under 0.5) counts only when its horizontal normal points back
			// against the rider's horizontal up (dot under −0.5).
			if (this.hit.normal.y < 0.5f && !TagComponent.IsNoRide(this.hit.collider.gameObject))
			{
				if (Vector3.Dot(Util.ProjectOntoPlane(this.skater.myTransform.up, Vector3.up).normalized, Util.ProjectOntoPlane(this.hit.normal, Vector3.up).normalized) < -0.5f)
				{
					found = true;
					edgePos = this.hit.point;
					edgeNorm = this.hit.normal;
					if (this.bDebugLines)
					{
						Debug.DrawLine(this.probeDown.origin, this.hit.point, Color.green);
					}
					break;
				}
				if (this.bDebugLines)
				{
					Debug.DrawLine(this.probeDown.origin, this.hit.point, Color.magenta);
				}
			}
			else
			{
				if (this.bDebugLines)
				{
					Debug.DrawLine(this.probeDown.origin, this.hit.point, Color.gray);
				}
				// A flat hit more than 1 below the rider means the top has been passed; the probe
				// retries half a step back for the face.
				if (this.hit.point.y < this.skater.myTransform.position.y - 1f)
				{
					this.probeDown.origin -= step * 0.5f;
					if (Physics.Raycast(this.probeDown, out this.hit, 100f, -16645))
					{
						if (this.hit.normal.y < 0.5)
						{
							if (Vector3.Dot(Util.ProjectOntoPlane(this.skater.myTransform.up, Vector3.up).normalized, Util.ProjectOntoPlane(this.hit.normal, Vector3.up).normalized) < -0.5f)
							{
								found = true;
								edgePos = this.hit.point;
								edgeNorm = this.hit.normal;
								if (this.bDebugLines)
								{
									Debug.DrawLine(this.probeDown.origin, this.hit.point, Color.green);
								}
								break;
							}
							if (this.bDebugLines)
							{
								Debug.DrawLine(this.probeDown.origin, this.hit.point, Color.magenta);
							}
						}
						else if (this.bDebugLines)
						{
							Debug.DrawLine(this.probeDown.origin, this.hit.point, Color.white);
						}
					}
					else
					{
						if (this.bDebugLines)
						{
							Debug.DrawLine(this.probeDown.origin, this.probeDown.origin + this.probeDown.direction * 100f, Color.red);
						}
						return false;
					}
				}
			}
		}
		if (!found)
		{
			return false;
		}
		// Refines around the found sample with steps of 0.25, 0.125, 0.0625 and 0.03125, starting
		// back toward the rider; a miss or a hit that isn't steeper reverses direction, and only
		// steeper qualifying hits replace the edge.
		bool stepBack = true;
		int refineStep = 0;
		while (refineStep < 4)
		{
			refineStep++;
			if (stepBack)
			{
				this.probeDown.origin -= step * Mathf.Pow(0.5f, refineStep);
			}
			else
			{
				this.probeDown.origin += step * Mathf.Pow(0.5f, refineStep);
			}
			if (Physics.Raycast(this.probeDown, out this.hit, 100f, -16645))
			{
				if (this.hit.normal.y < edgeNorm.y && Vector3.Dot(Util.ProjectOntoPlane(this.skater.myTransform.up, Vector3.up).normalized, Util.ProjectOntoPlane(this.hit.normal, Vector3.up).normalized) < -0.5f)
				{
					edgePos = this.hit.point;
					edgeNorm = this.hit.normal;
					if (this.bDebugLines)
					{
						Debug.DrawLine(this.probeDown.origin, this.hit.point, Color.green);
					}
				}
				else
				{
					if (this.bDebugLines)
					{
						Debug.DrawLine(this.probeDown.origin, this.hit.point, Color.grey);
					}
					stepBack = !stepBack;
				}
			}
			else
			{
				stepBack = !stepBack;
			}
		}
		return true;
	}

	/// <summary>
	/// Looks along the horizontal velocity for a downward slope to drop onto, refines the spot,
	/// checks it is reachable and matches the current speed, then retargets the velocity there and
	/// sets acidDrop.
	/// </summary>
	public void LookForDrop()
	{
		int probeCount = 4;
		int probeIndex = 1;
		// Probes run at 1, 1.25, 1.5 and 1.75 times acidDropPredictTime of flat travel ahead.
		float predictTime = this.acidDropPredictTime;
		bool found = false;
		Vector3 flatVel = this.velocity;
		flatVel.y = 0f;
		this.probeDown.origin = this.skater.myTransform.position + flatVel * predictTime;
		this.probeDown.direction = Vector3.down;
		Vector3 lastFlatGround = this.lastGroundPos;
		// A miss on the first probe returns at once and leaves acidDrop as it was.
		if (!Physics.Raycast(this.probeDown, out this.hit, 100f, -16645))
		{
			if (this.debug)
			{
				Debug.DrawLine(this.probeDown.origin, this.hit.point, Color.green);
			}
			if (this.debug)
			{
				GeneratedPlugin.DebugLog("Drop probe failed no collision " + probeIndex);
			}
			return;
		}
		// A landing candidate has a normal y under 0.707, a horizontal normal pointing along the
		// travel direction (the slope falls away ahead), and is not tagged no-ride.
		if (this.hit.normal.y < 0.707f && Vector3.Dot(flatVel, this.hit.normal) > 0f && !TagComponent.IsNoRide(this.hit.collider.gameObject))
		{
			if (this.debug)
			{
				Debug.DrawLine(this.probeDown.origin, this.hit.point, Color.red);
			}
			found = true;
			this.landPos = this.hit.point;
			this.landNorm = this.hit.normal;
		}
		else
		{
			if (this.debug)
			{
				Debug.DrawLine(this.probeDown.origin, this.hit.point, Color.blue);
			}
			// lastFlatGround tracks the last flat ground seen before the drop and serves as the height base for
			// reach.
			lastFlatGround = this.hit.point;
		}
		bool moveLater = false;
		while (!found && probeIndex < probeCount)
		{
			// Each later probe moves a quarter of acidDropPredictTime further ahead.
			predictTime += this.acidDropPredictTime / probeCount;
			this.probeDown.origin = this.skater.myTransform.position + flatVel * predictTime;
			this.probeDown.direction = Vector3.down;
			if (!Physics.Raycast(this.probeDown, out this.hit, 100f, -16645))
			{
				if (this.debug)
				{
					Debug.DrawLine(this.probeDown.origin, this.hit.point, Color.green);
				}
				if (this.debug)
				{
					GeneratedPlugin.DebugLog("Drop probe failed no collision " + probeIndex);
				}
				break;
			}
			if (this.hit.normal.y < 0.707f && Vector3.Dot(flatVel, this.hit.normal) > 0f && !TagComponent.IsNoRide(this.hit.collider.gameObject))
			{
				if (this.debug)
				{
					Debug.DrawLine(this.probeDown.origin, this.hit.point, Color.red);
				}
				this.landPos = this.hit.point;
				this.landNorm = this.hit.normal;
				found = true;
			}
			else
			{
				if (this.debug)
				{
					Debug.DrawLine(this.probeDown.origin, this.hit.point, Color.blue);
				}
				lastFlatGround = this.hit.point;
			}
			probeIndex++;
		}
		// Refinement steps of 0.125, 0.0625 and 0.03125 of predict time, trying earlier first: a
		// hit at 1.0 s is retried at 0.875, then 0.8125 if that was steeper or 0.9375 if not.
		if (found)
		{
			probeIndex = 1;
			while (probeIndex < probeCount)
			{
				if (moveLater)
				{
					predictTime += this.acidDropPredictTime / probeCount * Mathf.Pow(0.5f, probeIndex);
				}
				else
				{
					predictTime -= this.acidDropPredictTime / probeCount * Mathf.Pow(0.5f, probeIndex);
				}
				this.probeDown.origin = this.skater.myTransform.position + flatVel * predictTime;
				this.probeDown.direction = Vector3.down;
				if (!Physics.Raycast(this.probeDown, out this.hit, 100f, -16645))
				{
					if (this.debug)
					{
						Debug.DrawLine(this.probeDown.origin, this.hit.point, Color.green);
					}
					if (this.debug)
					{
						GeneratedPlugin.DebugLog("Drop probe failed no collision " + probeIndex);
					}
					break;
				}
				// Only a steeper surface still facing along the travel direction replaces the
				// landing; anything else marks flat ground and moves later.
				if (this.hit.normal.y < this.landNorm.y && Vector3.Dot(flatVel, this.hit.normal) > 0f)
				{
					if (this.debug)
					{
						Debug.DrawLine(this.probeDown.origin, this.hit.point, Color.red);
					}
					moveLater = false;
					this.landPos = this.hit.point;
					this.landNorm = this.hit.normal;
				}
				else
				{
					if (this.debug)
					{
						Debug.DrawLine(this.probeDown.origin, this.hit.point, Color.blue);
					}
					moveLater = true;
					lastFlatGround = this.hit.point;
				}
				probeIndex++;
			}
		}
		Vector3 toLand = this.landPos - this.skater.myTransform.position;
		if (found)
		{
			// Height above the last flat ground seen before the drop.
			float dropHeight = this.skater.myTransform.position.y - lastFlatGround.y;
			float timeToApex = -this.velocity.y / this.gravity;
			// With gravity negative, as the trajectory step uses it, this adds vy²/|gravity|: drop
			// 2, vy 5 and gravity −10 give a reach of 4.5.
			float reach = dropHeight + timeToApex * this.velocity.y;
			toLand.y = 0f;
			if (toLand.magnitude > reach)
			{
				found = false;
				if (this.debug)
				{
					GeneratedPlugin.DebugLog(string.Concat(new object[]
					{
						"Drop probe failed -- further than high ",
						toLand.magnitude,
						" ",
						reach,
						" ",
						reach
					}));
				}
			}
			else
			{
				float heightAboveLand = this.skater.myTransform.position.y - this.landPos.y;
				// Negative means the fall never reaches the landing height, so the drop is
				// rejected.
				float discriminant = this.velocity.y * this.velocity.y - 2f * this.gravity * heightAboveLand;
				if (discriminant < 0f)
				{
					found = false;
				}
				else
				{
					// Later root of the fall: vy 5, height 5 and gravity −10 give (−5 − √125)/−10
					// ≈ 1.62 s; with vy 0 the same drop takes 1 s.
					this.transferTime = (-this.velocity.y - Mathf.Sqrt(discriminant)) / this.gravity;
					Vector3 travel = this.velocity * this.transferTime;
					travel.y = 0f;
					// Accepts only when the landing lies between acidDropVelModTolerance and all
					// of the distance the current flat velocity covers in that time.
					if (toLand.magnitude < travel.magnitude * this.acidDropVelModTolerance || toLand.magnitude > travel.magnitude)
					{
						found = false;
					}
					else
					{
						// Horizontal velocity is set to reach landPos exactly in transferTime;
						// vertical speed is kept.
						Vector3 newVel = toLand / this.transferTime;
						newVel.y = this.velocity.y;
						this.velocity = newVel;
					}
				}
			}
		}
		if (found)
		{
			this.acidDrop = true;
			this.transferOut = false;
			if (this.debug)
			{
				Util.DrawCross(this.landPos, Color.magenta);
			}
			// landForward points straight down the slope: both crosses reduce to the up axis
			// projected onto the surface, reversed.
			Vector3 acrossSlope = Vector3.Cross(this.landNorm, Vector3.up);
			this.landForward = Vector3.Cross(this.landNorm, acrossSlope);
			this.landForward.Normalize();
			// Moves landPos half a board length along the horizontal part of the normal, the
			// direction the slope falls away.
			Vector3 boardOffset = this.board.boxSize.z / 2f * Util.ProjectOntoPlane(this.landNorm, Vector3.up);
			this.landPos += boardOffset;
			if (this.debug)
			{
				GeneratedPlugin.DebugLog(string.Concat(new object[]
				{
					"temp - acid drop found tt ",
					this.transferTime,
					" velY ",
					this.velocity.y,
					" y ",
					toLand.y,
					"gravity ",
					this.gravity
				}));
			}
			this.timeInTransfer = 0f;
			if (this.debug)
			{
				GeneratedPlugin.DebugLog(string.Concat(new object[]
				{
					"temp - acid drop found ",
					this.landPos,
					" norm ",
					this.landNorm,
					" landing ",
					this.landForward,
					" tt ",
					this.transferTime,
					" forward ",
					base.transform.forward
				}));
			}
		}
		else
		{
			if (this.debug)
			{
				GeneratedPlugin.DebugLog("Drop probe failed -- too much steep or flat found");
			}
			this.acidDrop = false;
		}
	}

	/// <summary>
	/// Older drop search: steps probes along a fifth of the flat velocity, finds a flat top, walks
	/// along it until a probe misses, then looks back across for a face and sets the drop landing
	/// and time.
	/// </summary>
	private void LookForDropDEPRACATED()
	{
		Vector3 startPos = this.skater.myTransform.position;
		Vector3 flatVel = this.velocity;
		flatVel.y = 0f;
		Vector3 step = flatVel / 5f;
		float maxDistance = 100f;
		this.probeDown.origin = startPos;
		this.probeDown.direction = Vector3.down;
		for (int i = 0; i < 10; i++)
		{
			if (Physics.Raycast(this.probeDown, out this.hit, maxDistance, -16645))
			{
				// Only hits with normal y over 0.86 start the walk along the top.
				if (this.hit.normal.y > 0.86)
				{
					this.probeDown.origin += step;
					maxDistance = (this.hit.point - this.probeDown.origin).magnitude - Vector3.Dot(this.hit.normal, step) + 0.5f;
					for (i = 0; i < 10; i++)
					{
						this.probeParallel.origin = this.probeDown.origin - step;
						this.probeParallel.direction = step;
						// A blocking surface within 1 ahead ends the search with no drop.
						if (Physics.Raycast(this.probeParallel, 1f, -16645))
						{
							if (this.debug)
							{
								Debug.DrawLine(this.probeParallel.origin, this.probeParallel.origin + step, Color.red);
							}
							return;
						}
						if (this.debug)
						{
							Debug.DrawLine(this.probeParallel.origin, this.probeParallel.origin + step, Color.green);
						}
						if (!Physics.Raycast(this.probeDown, out this.hit, maxDistance, -16645))
						{
							if (this.debug)
							{
								Debug.DrawLine(this.probeDown.origin, this.probeDown.origin + this.probeDown.direction * maxDistance, Color.red);
							}
							this.probeAcross.origin = this.probeDown.origin + this.probeDown.direction * maxDistance;
							this.probeAcross.direction = -step;
							if (Physics.Raycast(this.probeAcross, out this.hit1, step.magnitude, -16645) && this.hit1.normal.y < 0.86f)
							{
								if (this.debug)
								{
									Debug.DrawLine(this.probeAcross.origin, this.probeAcross.origin - step, Color.yellow);
								}
								this.landPos = this.hit1.point;
								this.landNorm = this.hit1.normal;
								Vector3 acrossSlope = Vector3.Cross(Vector3.down, this.landNorm);
								this.landForward = Vector3.Cross(this.landNorm, acrossSlope);
								float heightDiff = this.landPos.y - base.transform.position.y;
								// Fall time from the current vertical speed to the landing height,
								// then offset by the time already spent in the transfer.
								float fallTime = this.velocity.y / this.gravity + Mathf.Sqrt(this.velocity.y * this.velocity.y / (this.gravity * this.gravity) + 2f * heightDiff / this.gravity);
								this.transferTime = fallTime + this.timeInTransfer;
								this.acidDrop = true;
								this.transferOut = false;
								return;
							}
							if (this.debug)
							{
								Debug.DrawLine(this.probeAcross.origin, this.probeAcross.origin - step, Color.green);
							}
							if (this.debug)
							{
								GeneratedPlugin.DebugLog("Crossbar missed " + this.hit.normal.y);
							}
							return;
						}
						else
						{
							if (this.debug)
							{
								Debug.DrawLine(this.probeDown.origin, this.probeDown.origin + this.probeDown.direction * maxDistance, Color.yellow);
							}
							this.probeDown.origin += step;
						}
					}
					return;
				}
			}
			if (this.debug)
			{
				Debug.DrawLine(this.probeDown.origin, this.probeDown.origin + this.probeDown.direction * maxDistance, Color.red);
			}
			this.probeParallel.origin = this.probeDown.origin;
			this.probeParallel.direction = step;
			if (Physics.Raycast(this.probeParallel, 1f, -16645))
			{
				if (this.debug)
				{
					Debug.DrawLine(this.probeParallel.origin, this.probeParallel.origin + step, Color.red);
				}
				return;
			}
			if (this.debug)
			{
				Debug.DrawLine(this.probeParallel.origin, this.probeParallel.origin + step, Color.green);
			}
			this.probeDown.origin += step;
		}
	}

	/// <summary>
	/// While descending, casts along the velocity for a floor; if a raised ray over it is clear and
	/// a downward ray from its end finds a steep face, the velocity is turned toward just above
	/// that face when the turn is under 30°.
	/// </summary>
	private void AlignWithPipe()
	{
		if (this.velocity.y <= 0f)
		{
			Vector3 vel = this.velocity;
			Vector3 origin = this.skater.myTransform.position - this.skater.myTransform.up * 0.25f;
			float distance = vel.magnitude;
			RaycastHit raycastHit;
			float riseFraction = 0.2f;
			if (this.bDebugLines)
			{
				Debug.DrawLine(origin, origin + vel, Color.cyan);
			}
			// Only a floor (normal y over 0.9) within one second of travel starts the check.
			if (Physics.Raycast(origin, vel.normalized, out raycastHit, distance, -16645) && raycastHit.normal.y > 0.9f)
			{
				distance = (raycastHit.point - origin).magnitude + 0.05f;
				// The raised ray sits at least 1 above, or 20% of the distance to the floor hit if
				// larger.
				float rise = Mathf.Max(1f, distance * riseFraction);
				Vector3 raisedEnd = origin + distance * vel.normalized + base.transform.up * rise;
				if (this.bDebugLines)
				{
					Debug.DrawLine(origin + base.transform.up * rise, raisedEnd, Color.cyan);
				}
				// A hit on the raised ray means something blocks the way over the floor, so there
				// is no escape.
				if (!Physics.Raycast(origin + this.skater.myTransform.up * rise, vel.normalized, distance, -16645))
				{
					if (this.bDebugLines)
					{
						Debug.DrawLine(raisedEnd, raisedEnd - this.skater.myTransform.up * rise, Color.cyan);
					}
					// This downward ray uses a different layer mask from the other casts, and only
					// a steep face (normal y under 0.5) counts.
					if (Physics.Raycast(raisedEnd, -this.skater.myTransform.up, out raycastHit, rise, -261) && raycastHit.normal.y < 0.5f)
					{
						float speed = this.velocity.magnitude;
						Vector3 point = raycastHit.point;
						Vector3 newVel = speed * (point + this.skater.myTransform.up * 0.1f - this.skater.myTransform.position).normalized;
						// The speed is kept; only turns under 30° are applied.
						if (Mathf.Abs(Util.ClampAngle180(Vector3.Angle(this.velocity, newVel))) < 30f)
						{
							this.velocity = newVel;
							GeneratedPlugin.DebugLog(string.Concat(new object[]
							{
								"Align with pipe vel ",
								this.velocity,
								" distance ",
								distance
							}));
						}
						else
						{
							GeneratedPlugin.DebugLog(string.Concat(new object[]
							{
								"Align failed -- > 30 ",
								this.velocity,
								" distance ",
								distance
							}));
						}
					}
					else
					{
						GeneratedPlugin.DebugLog("Align with pipe escape but no landing point");
					}
				}
				else
				{
					GeneratedPlugin.DebugLog("Align with pipe no escape ");
				}
			}
			else
			{
				GeneratedPlugin.DebugLog("Flying free");
			}
		}
	}
}
