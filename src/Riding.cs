/*
 * Drives a skateboarder's ground movement: state handlers named Enter, Update and Exit for each
 * riding state read and write the sibling Skater component's velocity, state, timers and rotation
 * targets through pass-through properties, so this class keeps almost none of that state itself.
 * Shared helpers project the board's forward axis onto the ground and reshape velocity along it,
 * speeding up, slowing down, capping or blending it into a slide. Turn runs the per-call steering
 * step: it maps carve input to a facing speed, adds roll influence and applies gravity along the
 * slope. Tuning values are interpolated from the RPG speed, air and ground-trick stats or from the
 * movement-speed upgrade.
 */
using UnityEngine;

public class Riding : MonoBehaviour
{
    public bool debug = false;
    
    /// <summary>
    /// Paired Level1/Level100 values are blended by sqrt(stat)/10, so a stat of 0 gives the Level1
    /// value and 100 gives the Level100 value; for a stat of 25 the kick boost is 10 + 5 * 0.5 =
    /// 12.5.
    /// </summary>
    public float kickBoostLevel1 = 10.0f;
    public float kickBoostLevel100 = 15.0f;
    /// <summary>
    /// Derived kick thrust, recomputed in Start and on every UpdateSenses call and overridden by
    /// skater.stats when that is set.
    /// </summary>
    internal float kickBoost = 0;
    public float kickBoostSpeed = 20.0f;
    public float glideSpeedLevel1 = 7.0f;
    public float glideSpeedLevel100 = 12.0f;
    internal float glideSpeed = 0f;
    public float coastAccel = -0.05f;
    public float glideAccelMin = -.075f;
    public float glideAccelMax = -.015f;
    public float manualAccelLevel1 = -0.6f;
    public float manualAccelLevel100 = -0.1f;
    public float glideTurnAccel = -.05f;
    public float brakeAccel = -7.0f;
    public float carveAccelMin = -0.16f;
    public float carveAccelMax = -0.1f;
    public float bounceAccel = 2.0f;
    public float powerCarveAccel = -5.0f;
    public float skidAccel = -1.0f;

	public float quarterPipeBoostLevel1 = 0.1f;
	public float quarterPipeBoostLevel100 = 0.2f;
	internal float normalHighSpeedLevel1 = 20f;
	internal float crouchedHighSpeedLevel1 = 20f;
	internal float normalHighSpeedLevel100 = 35f;
	internal float crouchedHighSpeedLevel100 = 35f;
	internal float highSpeedTurnPercentage = 0.5f;
	internal float downhillPowerslideHighSpeedTurnPercentage = 0.5f;

    /// <summary>
    /// Planar speed at or below this counts as stopped in UpdateSenses, and the same value caps
    /// speed when braking on a slope and during stand turns.
    /// </summary>
    public float epsilonSpeed = 1.3f;
    public float idleTurnSpeed = 180.0f;
    public float manualTurnSpeed = 120.0f;
    public float kickTurnSpeed = 60.0f;
    public float glideTurnSpeed = 60.0f;
    public float subtleTurnSpeed = 15.0f;
    public enum FacingMode { LINEAR, SQRT, SQR };
    internal FacingMode currentfacingMode = FacingMode.SQR;
    /// <summary>
    /// Signed carve input copied from skater.input in Turn; ManualUpdate uses its magnitude to
    /// drain balance time, and ManualEnter and Reset zero it.
    /// </summary>
    internal float turnCommitment = 0.0f;
    //turn rates based on turn touch intensity
    public float carveTurnSpeed = 90.0f;
    public float powerTurnSpeed = 180.0f;
    public float powerCarveMinSpeed = 5.0f; //speed necessary to turn in powercarve

    /// <summary>
    /// Summed fresh on each Turn call from the board's sideways tilt and added to facing speed
    /// scaled by glideTurnSpeed.
    /// </summary>
    internal float rollInfluence;

    public float slideMinTime = 0.5f;
    public float slideTurnTime = 1.0f;
    public float powerSlideFactor = 0.9f;
    public float skidSlideFactor = 0.5f;
    public float slideFriction = 2.0f;
    public float slideAccel = -10.0f;

    public float curbBoardHeight = 0.025f;
    public float curbPredictTime = 0.1f;
    public float curbOverHeight = 0.1f;
    public float curbOverPredictTime = 0.2f;
    public float curbPopBoost = 0.1f;
    public float curbPopTime = 0.35f;
    public float curbPopReflectDot = 0.6f;

    public float turnLength = 0.5f;
    public float reTurnLength = 0.25f;
    public float unTurnLength = 0.25f;

    public float dripPush = 2.0f;

    public float manualBalanceTime = 0.75f;
    internal float currentBalanceTime = 0f;

    public FacingMode defaultFacingMode = FacingMode.SQR;

    public float kickMinTime = 0.35f;
    public float kickMaxTime = 0.6f;
    public float kickInstantSpeed = 1.0f;

    /// <summary>
    /// Mathf.Lerp clamps the upgrade value to 0..1, so with an upgrade value of 0.5 this gives
    /// -0.075 + 0.06 * 0.5 = -0.045.
    /// </summary>
    public float glideAccel { get {
            return Mathf.Lerp(glideAccelMin, glideAccelMax, Upgrades.GetUpgradeValue(UpgradeTypes.MovementSpeed));
        } }
    public float carveAccel {  get {
            return Mathf.Lerp(carveAccelMin, carveAccelMax, Upgrades.GetUpgradeValue(UpgradeTypes.MovementSpeed));
        } }

    public float vertLipDismountUpBoost = 0.75f;
    public float vertLipDismountOutBoost = 0.5f;

    public float speedCap_min = 30.0f;
    public float speedCap_max = 50.0f;
    public float speedCap {  get {
            return Mathf.Lerp(speedCap_min, speedCap_max, Upgrades.GetUpgradeValue(UpgradeTypes.MovementSpeed));
        } }

    public float powerCarveTimeToBrake = 0.4f;

    public float startRunSpeed = 5.0f;

    public float manualSquirrelinessLevel1 = 0.75f;
    public float manualSquirrelinessLevel100 = 0.25f;

    internal float wallRideSenseTimer = 0;

    
    
    //Component references
    private Skater skater;
    
    #region Skater pass-through variables

    /// <summary>
    /// Every property in this region reads and writes the Skater component directly, so changes
    /// made here are seen at once by the Skater and by other components that use it.
    /// </summary>
    private Vector3 velocity
    {
        get { return skater.velocity; }
        set { skater.velocity = value; }
    }

    private SkateBoard board
    {
        get { return skater.board; }
        set { skater.board = value; }
    }

    private Skater.TrickType trickType
    {
        get { return skater.trickType; }
        set { skater.trickType = value; }
    }

    private Skater.Loco state
    {
        get { return skater.lState; }
        set { skater.lState = value; }
    }

    private float idealTurn
    {
        get { return skater.idealTurn; }
        set { skater.idealTurn = value; }
    }

    private float dT
    {
        get { return skater.dT; }
        set { skater.dT = value; }
    }

    private float timer
    {
        get { return skater.locoTimer; }
        set { skater.locoTimer = value; }
    }

    private float minTime
    {
        get { return skater.locoMinTime; }
        set { skater.locoMinTime = value; }
    }

    private float maxTime
    {
        get { return skater.locoMaxTime; }
        set { skater.locoMaxTime = value; }
    }

    private float gravity
    {
        get { return skater.gravity; }
        set { skater.gravity = value; }
    }

    private float facingSpeed
    {
        get { return skater.facingSpeed; }
        set { skater.facingSpeed = value; }
    }
    #endregion

    /// <summary>
    /// Push used by PreFallEnter; being a field, it keeps its last value between calls.
    /// </summary>
    private Vector3 direction;
    
    /// <summary>
    /// Shared hit result, overwritten by each raycast in VertLipFind and StartRun.
    /// </summary>
    private RaycastHit hit;
    
    private void Awake()
    {
        // Every other method dereferences skater, so a Skater component must sit on the same
        // GameObject.
        skater = GetComponent<Skater>();
    }

    // Use this for initialization
    void Start ()
	{
	    // With speedStat 100 the factor sqrt(100)/10 is 1 and kickBoost becomes 15; with speedStat
	    // 0 it stays at 10.
	    kickBoost = kickBoostLevel1 + (kickBoostLevel100 - kickBoostLevel1) * (Mathf.Sqrt(SkaterRPG.speedStat)/10f);
	    glideSpeed = glideSpeedLevel1 + (glideSpeedLevel100 - glideSpeedLevel1) * (Mathf.Sqrt(SkaterRPG.speedStat) / 10f);
    }

    public void Reset()
    {
        turnCommitment = 0;
    }

    public void UpdateSenses()
    {
        if (debug) {
            Debug.DrawLine(transform.position + transform.up, transform.position + transform.up + transform.forward, Color.gray);
        }
        if (debug) {
            Debug.DrawLine(transform.position + transform.up, transform.position + transform.up + (skater.velNorm), Color.yellow);
        }
        
        if (debug) {
            Debug.DrawLine(transform.position + transform.up, transform.position + transform.up + skater.idealRotation * Vector3.forward, Color.magenta);
        }

        Vector3 snapNormal = skater.myTransform.up;

	    // The same stat blend runs again here so stat changes made after Start take effect; a
	    // present stats object then replaces both values with one kick value.
	    kickBoost = kickBoostLevel1 + (kickBoostLevel100 - kickBoostLevel1) * (Mathf.Sqrt(SkaterRPG.speedStat) / 10f);
	    glideSpeed = glideSpeedLevel1 + (glideSpeedLevel100 - glideSpeedLevel1) * (Mathf.Sqrt(SkaterRPG.speedStat) / 10f);
	    if (skater.stats != null) {
	        kickBoost = skater.stats.SlowToFastAccelerationKick();
	        glideSpeed = kickBoost;
	    }
	    // Cleared here on every call; this method only sets iStopped and iCanSlide to true and
	    // never clears them.
	    skater.atHighAngle = false;
	    // Only the speed across the surface plane counts, so motion along the skater's up axis
	    // does not prevent the stopped flag.
	    if (Util.ProjectOntoPlane(velocity, snapNormal).magnitude <= epsilonSpeed) {
	        skater.iStopped = true;
	    }
        // Sliding is enabled only while left input is held and the board's nose points downward.
        if (skater.iLeftDown && skater.board.myTransform.forward.y < 0)
        {
            skater.iCanSlide = true;
        }
    }

    public Vector3 BoardForward()
    {
        // The cases below are checked in order: wheelie or nose balance uses the skater's facing,
        // a good landing projects it onto the ground, ground snapping or a vert launch projects
        // the board's own forward onto the wheel contact normal; otherwise the raw board forward
        // is used.
        Vector3 forward = (board.myTransform.forward);

        if (skater.onBackWheels || skater.onFrontWheels)
        {
            forward = skater.myTransform.forward;
        }
        else if (state == Skater.Loco.LandingGood)
        {
            forward = Util.ProjectOntoPlane(skater.myTransform.forward, board.GetGroundNormal());
        }
        else if ((skater.groundSnapping || state == Skater.Loco.VertLaunch))
        {
            Vector3 normal = board.GetGroundNormalFrontWheels();
            // When moving against the board's forward axis, the back wheels lead, so their ground
            // normal is used for the projection.
            if (Vector3.Dot(velocity, forward) < 0)
            {
                normal = board.GetGroundNormalBackWheels();
            }
            forward = Util.ProjectOntoPlane(forward, normal);
        }
        forward.Normalize();

        return forward;
    }

    public void DecelSkaterAlongBoard(float accel)
    {
        // The sign of the along-board speed decides whether the rebuilt velocity points forward or
        // backward along the board.
        float alongVel = Vector3.Dot(velocity, BoardForward());
        float mag = velocity.magnitude;
        // Deceleration grows with the square of speed: at speed 6 with accel -7 and dT 0.02 the
        // factor is 1 + 36/36 = 2, so speed drops by 0.28 to 5.72, while at speed 0 nothing
        // changes.
        if (mag > 0f) mag += accel * dT*(1+mag*mag/6f/6f);
        // Every velocity written here is also clamped to the upgrade-dependent speedCap and laid
        // exactly along the board axis, removing any sideways drift.
        if (mag > speedCap) { mag = speedCap; }

        if (alongVel > 0)
        {
            velocity = BoardForward() * mag;
        }
        else
        {
            velocity = -BoardForward() * mag;
        }
    }

    void AccelSkaterCappedBy(float accel, float toSpeed)
    {
        float alongVel = Vector3.Dot(velocity, BoardForward());
        float mag = velocity.magnitude;

        // Speed is added only when not rolling backward and only up to toSpeed: at speed 3, accel
        // 10, dT 0.02 and toSpeed 10 the result is 3.2; already at or above toSpeed it is left
        // unchanged.
        if (alongVel >= 0)
        {
            if (mag < toSpeed) mag = Mathf.Min(toSpeed, mag + accel * dT);
        }

        // The result always points along the board's forward axis, even when the previous velocity
        // pointed backward along it.
        velocity = BoardForward() * mag;
    }

    void PowerSlide(float accel, float slideFactor)
    {
        float mag = velocity.magnitude;
        Vector3 vel2D = Util.ProjectOntoPlane(velocity, board.GetGroundNormal());
        // A slide moving behind the skater's facing flips the board axis, so the blend below never
        // mixes opposing directions.
        bool slideGoingBackwards = Vector3.Dot(vel2D, skater.myTransform.forward) < 0;
        Vector3 forward = BoardForward();
        if (slideGoingBackwards)
        {
            forward *= -1f;
        }
        // slideFactor weights current travel against board heading; with 0.9, the new direction is
        // 10% board axis and 90% present travel, so the slide turns slowly toward the board.
        Vector3 slideAngle = forward * (1f - slideFactor) + vel2D.normalized * slideFactor;

        // Speed is floored at zero so a strong negative accel stops the slide instead of reversing
        // it.
        mag = Mathf.Max(0, mag + accel*dT);
        vel2D = slideAngle * mag;
        vel2D = Util.ProjectOntoPlane(vel2D, board.GetGroundNormal());
        
        skater.idealRotLerpSpeed = 5; 
        velocity = vel2D;
    }

    internal void ManageSkid()
    {
        Vector3 vel2D = Util.ProjectOntoPlane(velocity, board.GetGroundNormal());
        bool slideGoingBackwards = Vector3.Dot(vel2D, skater.myTransform.forward) < 0;
        Vector3 boardForward = BoardForward(); 
        if (slideGoingBackwards)
        {
            boardForward *= -1f;
        }
        // Ground velocity is split into the part along the board and the sideways part; only the
        // sideways part is damped below.
        Vector3 slideTowardsVelVec = Vector3.Project(vel2D, boardForward);
        Vector3 slideTangentVelVec = vel2D - slideTowardsVelVec;

        float timeslow = 1.0f;
        // slideCatching is latched: once the board is at roughly 60 degrees or more to travel (dot
        // at or below 0.5), it stays set and the gentler 0.1 rate keeps applying.
        if (skater.slidingLastFrame)
        {
            timeslow = 0.1f;

            //we may want to slow down tangential velocity, but not at a certain angle
            float dot = Mathf.Abs(Vector3.Dot(BoardForward(), Util.ProjectOntoPlane(velocity.normalized, board.GetGroundNormal())));
            
            if (dot > 0.5f && !skater.slideCatching) 
            {
                //if we are heading at a less-perpendicular angle, use this timeslow instead
                timeslow = (0.2f/10f); 
            }
            else
            {
                skater.slideCatching = true;
            }
        }
        else
        {
            timeslow = (1/20f);
        }
        //apply it to the tangential direction only, keeping the slide direction

        float movePercentAfterOneFrame = 1 - timeslow * 60f * skater.dT;
        slideTangentVelVec *= movePercentAfterOneFrame;

        Vector3 tangentVelVecBeforeAccum = velocity;
        velocity = slideTowardsVelVec + slideTangentVelVec;

        // On continued slides the total speed is restored afterwards, so the damping only bends
        // the direction toward the board instead of shedding speed.
        if (skater.slidingLastFrame)
        {
            velocity = velocity.normalized * tangentVelVecBeforeAccum.magnitude;
        }
    }

	public void UpdateRollInfluence()
    {
        // Contributes only when the board rolls so far that its right axis rises or falls more
        // than 0.5 in height, about 30 degrees; the amount uses the skater's own right axis.
        if (Mathf.Abs(board.myTransform.right.y) > 0.5f) { rollInfluence -= transform.right.y; }
    }
    public void UpdateGravity()
    {
        // Absolute cosine between board heading and ground-plane travel direction; 1 means travel
        // exactly along the board in either direction.
        float slopeMagnitude = Mathf.Abs(Vector3.Dot(BoardForward(), Util.ProjectOntoPlane(velocity.normalized, board.GetGroundNormal())));
        Vector3 surfaceDir = BoardForward();
        // Read as (misaligned by more than about 18 degrees and faster than 2) or slid last frame;
        // in those cases gravity pulls along the travel direction instead of the board axis.
        if (slopeMagnitude < 0.95f && velocity.magnitude > 2f || skater.slidingLastFrame)
        { //if we're not trying to slide in the direction we're telling ourselves.
            //we want to adhere to the surface, and then also force in that direction as if gravity in that direction (the proj of velocity onto it)
            surfaceDir = Util.ProjectOntoPlane(velocity.normalized, board.GetGroundNormal()).normalized;
        }
        // The slope component is the surface direction's vertical part, so flat ground gives zero
        // pull and steeper slopes pull harder.
        float dot = Vector3.Dot(surfaceDir, Vector3.up);
        float fG = gravity;
        if (skater.iLeftUp || state == Skater.Loco.OllieCrouch || state == Skater.Loco.NollieCrouch)
        {
            //boost upwards/downwards to get 'up' a quarter pipe
            float pipeBoost = quarterPipeBoostLevel1 + (quarterPipeBoostLevel100 - quarterPipeBoostLevel1) * Mathf.Sqrt(SkaterRPG.airStat) / 10f;

            if (skater.iPipeUp)
            {
                fG *= 1f - pipeBoost;
            }
            else if (skater.iPipeDown)
            {
                fG *= 1f + pipeBoost;
            }
        }
        velocity += surfaceDir * dot * fG * dT;


        // Sideways tilt past 45 degrees (0.707) adds gravity along the board's right axis, scaled
        // only by the excess: a dot of 0.9 uses 0.193.
        dot = Vector3.Dot(board.myTransform.right, Vector3.up);
        if (dot > .707f)
        {
            dot -= .707f;
            velocity += board.myTransform.right * dot * gravity * dT;
        } 
        else if (dot < -0.707f)
        {
            dot += .707f;
            velocity += board.myTransform.right * dot * gravity * dT;
        }
    }
    public void PreFallEnter()
    {
        float dot = Vector3.Dot(velocity, BoardForward());

        // A near-stationary board (along-board speed under 1) blocked at one end gets pushed away
        // from the blocked end.
        if (dot > 0 && dot < 1 && board.BackCollided())
        {
            direction = BoardForward() * dripPush;
        }
        if (dot < 0 && dot > -1 && board.FrontCollided())
        {
            direction = -BoardForward() * dripPush;
        }

        // Side wheel pairs are checked last and overwrite any end push; both need exactly four
        // wheels, since wheel indices 0 to 3 are read.
        if (board.wheel.Length == 4 && board.wheel[0].collidedThisFrame && board.wheel[3].collidedThisFrame)
        {
            direction = board.myTransform.right * dripPush;
        }
        if (board.wheel.Length == 4 && board.wheel[1].collidedThisFrame && board.wheel[2].collidedThisFrame)
        {
            direction = -board.myTransform.right * dripPush;
        }

        // The push is added only below speed 9, and when no case matched it reuses the direction
        // stored by an earlier call.
        if (velocity.magnitude < 9f)
        {
            velocity += direction;
        }
    }

    public void PrefallingUpdate()
    {
        skater.jumping.DetermineGrab(Skater.TrickType.NumTricks);
    }

    public void VertPrefallingUpdate()
    {
        GeneratedPlugin.DebugLog("vert prefall");
        // Turns the skater to face along current travel while keeping the board's up axis.
        skater.idealRotation = Quaternion.LookRotation(velocity, board.myTransform.up);
        skater.idealRotLerpSpeed = 2;
        skater.jumping.DetermineGrab(Skater.TrickType.NumTricks);
    }

    public void BrakingUpdate()
    {
        if (timer > minTime)
        {
            Vector3 snapNormal = board.GetGroundNormal();
            // A normal with height above 0.8 is within about 37 degrees of flat; there the brake
            // decelerates along the board.
            if (snapNormal.y > .8f) {
                DecelSkaterAlongBoard(brakeAccel);
            }
            else {
                Vector3 gravityForce = Vector3.up * gravity * dT;
                Vector3 dir = Util.ProjectOntoPlane(gravityForce, snapNormal);
                // On steeper ground, a fifth of gravity along the slope is added and speed is then
                // clamped to epsilonSpeed, so the skater creeps instead of braking.
                velocity += (dir) / 5f; 
                if (velocity.magnitude > epsilonSpeed) velocity *= epsilonSpeed / velocity.magnitude;
            }
        }
    }

    public void ChatUpdate()
    {
        velocity = Vector3.zero;
    }

    public bool VertLipFind()
    {
        Vector3 norm, pos;
        return VertLipFind(out norm, out pos);
    }

    bool VertLipFind(out Vector3 norm, out Vector3 pos)
    {
        float offset = 0;
        // The probe direction is the board's up axis flattened onto the horizontal and scaled to
        // one board length.
        Vector3 forward = Util.ProjectOntoPlane(board.myTransform.up, Vector3.up).normalized * board.boxSize.z;
        bool found = true; 

        // Binary search over height: iterations 1 through 7 step by boxSize.z * 0.5^i, that is
        // half, a quarter and so on down to 1/128 of the board length.
        int searchIterations = 1;
        int MaxSearchIterations = 8;

        bool foundEdge = false;
        bool foundContact = false;
        pos = skater.myTransform.position;
        norm = skater.myTransform.up;
        while (searchIterations < MaxSearchIterations)
        {
            Vector3 origin = skater.myTransform.position + forward * 0.5f + Vector3.up * offset;
            // The mask excludes layers 2, 8 and 14 from the probe.
            if (Util.Raycast(origin, origin - forward, out hit, ~(1 << 2 | 1 << 8 | 1 << 14), debug))
            {
                // A normal with height below 0.707 is steeper than 45 degrees and counts as the
                // wall face, so the search moves up; a flatter hit or a miss moves it down.
                if (hit.normal.y < .707f)
                {
                    //step forward
                    offset += board.boxSize.z * Mathf.Pow(0.5f, searchIterations);
                    foundEdge = true;
                    norm = Util.ProjectOntoPlane(hit.normal, Vector3.up).normalized; 
                    // The lip point is pushed out from the wall by an eighth of the board length
                    // along its horizontal normal.
                    pos = hit.point + norm * (board.boxSize.z  / 8f);
                }
                else
                {
                    //when you don't see the edge, walk 1/2 step back
                    offset -= (board.boxSize.z * Mathf.Pow(0.5f, searchIterations));
                    foundContact = true;
                }
            }
            else
            {
                //when you don't see the edge, walk 1/2 step back
                offset -= ( board.boxSize.z * Mathf.Pow(0.5f, searchIterations));
                foundContact = true;
            }
            searchIterations++;
        }

        // Success needs both a wall hit and a non-wall outcome, meaning the search bracketed the
        // edge; otherwise the out values keep their starting position and up vector.
        if (!foundContact || !foundEdge)
        {
            found = false;
            GeneratedPlugin.DebugLog("temp lip could find edge");
        }

        return found;
    }
    public void VertLipEnter()
    {
        Vector3 norm, pos;
        // The success flag is ignored here, so a failed search places the skater at its own
        // position and faces it along its own down vector.
        VertLipFind(out norm, out pos);
        
        GeneratedPlugin.DebugLog("vert prelip");
        if(debug)
            Util.DrawCross(pos, Color.magenta);

        // Faces into the wall, opposite the outward normal, and snaps skater and board slightly
        // above the found lip.
        skater.idealRotation = Quaternion.LookRotation(-norm, Vector3.up);
        skater.idealRotLerpSpeed = 5;

        skater.myTransform.position = pos + Vector3.up * 0.08f;
        board.myTransform.position = pos + Vector3.up * 0.08f;
    }

    public void VertLipUpdate()
    {
        velocity = Vector3.zero;
    }

    public void VertLipExit()
    {
        // Leaving the lip adds a small push up and a push backward, away from the wall the skater
        // faced on entry.
        velocity += skater.myTransform.up * vertLipDismountUpBoost;

        velocity -= skater.myTransform.forward * vertLipDismountOutBoost;
    }

	public void VertLipDismountEnter()
	{
		// The skater turns around first so the trajectory prediction and alignment work from the
		// new facing.
		skater.TurnAround();
		if (skater.jumping.TrajectoryPrediction(false, Vector3.zero))
		{
			skater.jumping.AlignWithPredicted();
		}
		skater.jumping.FlushTrickInputs();
	}

	public void CoastEnter()
    {
        
    }

    public void CoastExit()
    {
    }

    public void CoastUpdate()
    {
        DetermineGroundGrab();

        // Below stopped speed any leftover facing rotation is cancelled.
        if (skater.speed < epsilonSpeed)
        {
            facingSpeed = 0f;
        }

        // Holding left input while coasting runs the kick logic each update.
        if (skater.iLeftUp)
        {
            KickUpdate();
        }
    }

    public void KickEnter()
    {
        if (skater.lastState == Skater.Loco.Chatting)
        {
            
        }
    }

    public void KickUpdate()
    {
        if (skater.speed < kickBoostSpeed)
        {
            // Only the fractional part of the animation's normalized time is used, so the thrust
            // window repeats each loop: thrust applies between 20% and 80% of the hop cycle.
            float animFlagTime = skater.animationComponent.animStateLookup["SlowHopForward"].normalizedTime;
            animFlagTime -= (int)animFlagTime;
            if (animFlagTime > 0.2f && animFlagTime < 0.8f)
            {
                skater.animFlag = true;
            }
            else
            {
                skater.animFlag = false;
            }
            if (skater.animFlag)
            {
                // A board pitched nose-up by more than about 30 degrees uses a fixed accel and cap
                // of 10 instead of the stat-based kick values.
                if (board.myTransform.forward.y > 0.5)
                { //going up the hill, or on the vert
                    AccelSkaterCappedBy(10, 10);
                }
                else
                {
                    float KICK_BOOST = kickBoost;
                    AccelSkaterCappedBy(KICK_BOOST, glideSpeed );
                }
            }
            else
            {
                // Outside the thrust window a skater rolling backward is stopped outright.
                if (Vector3.Dot(velocity, board.myTransform.forward) < 0)
                    velocity = Vector3.zero;
            }

        }
        else if (velocity.magnitude < kickInstantSpeed)
        {
            AccelSkaterCappedBy(kickBoost, glideSpeed);
        }
        else
        {
            DecelSkaterAlongBoard(glideAccel);

        }
    }

    public void CrouchEnter()
    {
        skater.jumping.jumpLaunch = false;
    }

    public void CrouchExit()
    {
        if (state != Skater.Loco.VertLaunch)
            trickType = Skater.TrickType.NumTricks;
        skater.jumping.jumpLaunch = false;
        skater.jumping.postReleaseTimer = 0;
    }


    /// <summary>
    /// Records the frame a release started the jump so the same release is not also handled as a
    /// trick release on that frame.
    /// </summary>
    int jumpFrame = 0; //often we get a double trigger in our input
    public void CrouchUpdate()
    {
        if (timer < maxTime)
        {

        }

        // Cap for the post-crouch timer, blended from the jumping component's thrust values by air
        // stat; the timer grows at twice real time until it reaches this.
        float timerSpeed = skater.jumping.jumpThrustLevel1 + (skater.jumping.jumpThrustLevel100 - skater.jumping.jumpThrustLevel1) * Mathf.Sqrt(SkaterRPG.airStat) / 10f;
        skater.jumping.postCrouchTimer = Mathf.Min(timerSpeed, skater.jumping.postCrouchTimer + dT * 2f);
		// A launch is triggered by a trick release; later frames then feed further releases to the
		// trick logic.
		if (skater.jumping.jumpLaunch && jumpFrame != skater.frame)
        {
            skater.jumping.UpdateTrickReleases();
        }
        else if ((skater.iTrickDownReleased || skater.iTrickUpReleased))
        {
            skater.jumping.jumpLaunch = true;
            jumpFrame = skater.frame;
            skater.jumping.postReleaseTimer = timer;
            skater.jumping.FlushTrickInputs();
        }
    }

    public void StandTurnUpdate()
    {
        float animFlagTime = 0;

        // Fakey mirrors the animations: turning left uses the right-turn clip when riding fakey,
        // and the right turn does the reverse.
        if ((state == Skater.Loco.StandTurningLeft && !skater.fakey) ||
            (state == Skater.Loco.StandTurningRight && skater.fakey))
        {
            animFlagTime = skater.animationComponent.animStateLookup["TurnLeftSlow"].normalizedTime;
            animFlagTime -= (int)animFlagTime;
            if (animFlagTime > 0.3f && animFlagTime < 0.7f)
            {
                skater.animFlag = true;
            }
            else
            {
                skater.animFlag = false;
            }
        }

        if ((state == Skater.Loco.StandTurningLeft && skater.fakey) ||
            (state == Skater.Loco.StandTurningRight && !skater.fakey))
        {
            animFlagTime = skater.animationComponent.animStateLookup["TurnRightSlow"].normalizedTime;
            animFlagTime -= (int)animFlagTime;
            if (animFlagTime > 0.3f && animFlagTime < 0.7f)
            {
                skater.animFlag = true;
            }
            else
            {
                skater.animFlag = false;
            }
        }

        // Outside the 30% to 70% window of the turn clip the skater stops rotating and brakes;
        // inside it, it rotates at idle speed and creeps forward just under epsilonSpeed.
        if (!skater.animFlag)
        {
            facingSpeed = 0;
            DecelSkaterAlongBoard(-5f);
        }
        else
        {
            facingSpeed = idleTurnSpeed;
            AccelSkaterCappedBy(epsilonSpeed, epsilonSpeed * 0.9f);
        }
    }

    public void PowerCarveEnter()
    {
    }

    public void PowerCarveUpdate()
    {
        // For the first powerCarveTimeToBrake seconds of the state the carve slides; after that it
        // brakes along the board.
        if (skater.locoTimer > powerCarveTimeToBrake)
        {
            DecelSkaterAlongBoard(powerCarveAccel);
        }
        else
        {
            PowerSlide(carveAccel, powerSlideFactor);
        }
    }

    public void PowerCarveExit()
    {
        // Halfway blend toward the same speed along the board, so exiting does not snap fully to
        // the board heading.
        velocity = Vector3.Lerp(velocity, BoardForward() * velocity.magnitude, 0.5f);
    }


    public void PowerCarvePostEnter()
    {
        // Faces along current travel with a slow rotation lerp while the post-carve slide bleeds
        // speed.
        skater.idealRotation = Quaternion.LookRotation(skater.velocity, skater.myTransform.up);
        skater.idealRotLerpSpeed = 1;
    }
    public void PowerCarvePostUpdate()
    {
        PowerSlide(powerCarveAccel, powerSlideFactor);
        GeneratedPlugin.DebugLog("powercarvepostupdate");
        facingSpeed = 0f;
    }
    public void PowerCarvePostExit()
    {
    }

    public void LandUpdate()
    {
        // Any soft sideways input during landing cancels the pending trick.
        if (skater.iSoftLeftways || skater.iSoftRightways)
        {
            trickType = Skater.TrickType.NumTricks;
        }
    }
    public void LandingExit()
    {
        skater.idealRotation = skater.myTransform.rotation;
        skater.board.magicFactorOfGroundSnapping = 11;
    }
    
    public void DetermineGroundGrab()
    {

    }

    public void SkidUpdate()
    {
        Vector3 vel2D = Util.ProjectOntoPlane(velocity, board.GetGroundNormal());
        bool slideGoingBackwards = Vector3.Dot(vel2D, skater.myTransform.forward) < 0;
        Vector3 forward = BoardForward();
        if (slideGoingBackwards)
        {
            forward *= -1f;
        }
        // Cosine between facing and travel: fully aligned gives only coastAccel (-0.05),
        // perpendicular adds the full skidAccel for -1.05.
        float slideFactor = Vector3.Dot(forward, vel2D.normalized);
        float totalAccel = coastAccel + skidAccel * (1 - slideFactor);
        // Speed is floored at zero, and the resulting velocity lies in the ground plane along the
        // current travel direction.
        float mag = Mathf.Max(0, vel2D.magnitude + totalAccel * dT);
        velocity = mag * vel2D.normalized;
        skater.idealRotation = Quaternion.LookRotation(velocity, board.GetGroundNormal());
        skater.idealRotLerpSpeed = 1;
    }


    public void ManualEnter()
    {
        turnCommitment = 0.0f;

        skater.jumping.Landing();
        // A manual starts in square-root facing mode with the full balance time.
        currentfacingMode = FacingMode.SQRT;
        currentBalanceTime = manualBalanceTime;
    }

    public void ManualUpdate()
    {
        float manualSquirreliness = manualSquirrelinessLevel1 + (manualSquirrelinessLevel100 - manualSquirrelinessLevel1) * Mathf.Sqrt(SkaterRPG.groundTrickStat) / 10f;

        if (Mathf.Abs(turnCommitment) > 0.1f)
        { 
            // Steering while in a manual drains balance time at manualBalanceTime * squirreliness
            // / 4 per second, never below a quarter of the full time: with 0.75 and ground-trick
            // stat 100 (squirreliness 0.25) it drains about 0.047 per second down to 0.1875.
            currentBalanceTime = Mathf.Max(manualBalanceTime / 4f, currentBalanceTime - dT * manualBalanceTime * manualSquirreliness / 4f);
        }
    }

    public void ManualExit()
    {
        trickType = Skater.TrickType.NumTricks;
        // A looped manual costs a quarter of the speed on exit.
        if (skater.iLocoLooped)
        {
            velocity *= 0.75f;
        }
    }

    public void ManualOutroEnter()
    {
    }
    public void ManualOutroUpdate()
    {
        // After 0.05 seconds with a trick pending, a jump release is simulated and the state
        // re-chosen, keeping the loco timer across the re-evaluation.
        if (skater.locoTimer > 0.05f && trickType != Skater.TrickType.NumTricks)
        {
            skater.iJumpReleased = true;
            float lastTimer = skater.locoTimer;
            skater.FindNewState();
            skater.locoTimer = lastTimer;
        }
    }

    public void StartRun()
    {
        if (!skater.ready)
        {
            velocity = Vector3.zero;
        }

        if (skater.ready)
        {
            
        }
        // Casts from 100 units above down 200 units, finding ground within 100 units above or
        // below the skater, with layers 2, 8 and 14 excluded.
        if (Physics.Raycast(skater.myTransform.position + Vector3.up * 100f, Vector3.down, out hit, 200f, ~(1 << 2 | 1 << 8 | 1 << 14)))
        {
            // Two cross products rebuild the facing so it keeps the skater's heading but lies on
            // the ground plane with the hit normal as up.
            Vector3 pointerRight = Vector3.Cross(skater.myTransform.forward, hit.normal);
            Vector3 pointerForward = Vector3.Cross(hit.normal, pointerRight);

            skater.idealRotation = Quaternion.LookRotation(pointerForward, hit.normal);
            skater.transform.rotation = skater.idealRotation;

            skater.idealRotLerpSpeed = 5;
            skater.board.transform.rotation = skater.idealRotation;

            // Only a skater that is not ready and sits below the ground is lifted onto the hit
            // point.
            if (skater.myTransform.position.y < hit.point.y && !skater.ready)
            {
                skater.myTransform.position = hit.point;

            }
        }
        else
        {
            GeneratedPlugin.DebugLog("startrace way underground or in the sky?");
        }
    }

    public void StartRunExit()
    {
        // Launch velocity is startRunSpeed along the board plus one unit along the board's up
        // axis.
        velocity = skater.board.transform.forward * startRunSpeed + skater.board.transform.up;
    }

    public void Turn()
    {
        // Order matters: facing speed is set from input first, roll influence is then added to it,
        // and gravity runs last on the resulting velocity.
        skater.pitchSpeed = 0;
        skater.rollSpeed = 0;

        turnCommitment = skater.input.carveValue;
        TouchTurningByState();

        rollInfluence = 0;

        if (skater.groundSnapping && !welnedexHatesSlopeRollInfluence)
        {
            UpdateRollInfluence();
        }

        facingSpeed += rollInfluence * glideTurnSpeed;

        if (!skater.noGravity)
        {
            UpdateGravity();
        }

        // A pending teleport speed is applied once on ground contact and then cleared.
        if (skater.InGroundContact() && skater.teleportSpeed > 0)
        {
            skater.velocity = skater.myTransform.forward * skater.teleportSpeed;
            skater.teleportSpeed = 0;
        }
    }
    public bool welnedexHatesSlopeRollInfluence = false; 
    void TouchTurningByState()
    {
        // Outside riding, carving and power-sliding states the existing facing speed is scaled by
        // the ideal turn.
        if (!skater.IsRiding(skater.lState) && (!skater.IsCarving(skater.lState) && !skater.IsPowerSliding(skater.lState)))
        {
            facingSpeed *= idealTurn;
        }
        else
        {
            if (skater.IsPowerSliding(skater.lState))
            {
                if (skater.lState == Skater.Loco.PowerCarvingLeft)
                {
                    facingSpeed = -powerTurnSpeed;
                }
                else
                {
                    facingSpeed = powerTurnSpeed;
                }
            }
            else
            {
                facingSpeed = 0f;
                float candTurnRate = skater.input.carveValue; 

                // Carve input magnitude picks a band by the input thresholds: subtle, glide and
                // carve bands scale their turn speed by the input, while past the slide threshold
                // the full power turn speed is used with only the input's sign.
                if (Mathf.Abs(candTurnRate) >= skater.input.GetDeadTouch() && Mathf.Abs(candTurnRate) < skater.input.GetTurnTouchOffset())
                {
                    facingSpeed = subtleTurnSpeed * candTurnRate;
                }
                else if (Mathf.Abs(candTurnRate) >= skater.input.GetTurnTouchOffset() && Mathf.Abs(candTurnRate) < skater.input.GetCarveTouchOffset())
                {
                    facingSpeed = glideTurnSpeed * candTurnRate;
                }
                else if (Mathf.Abs(candTurnRate) >= skater.input.GetCarveTouchOffset() && Mathf.Abs(candTurnRate) < skater.input.GetSlideTouchOffset())
                {
                    facingSpeed = carveTurnSpeed * candTurnRate;
                }
                else if (Mathf.Abs(candTurnRate) > skater.input.GetSlideTouchOffset())
                {
                    facingSpeed = powerTurnSpeed * Mathf.Sign(candTurnRate);
                }
            }
        }
    }
}
