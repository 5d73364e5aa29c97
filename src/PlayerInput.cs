/*
 * Reads mouse, touch, keyboard and gamepad state each frame and turns it into input flags and a
 * carve value on the Skater component. Update first clears the last frame's flags, then records
 * jump, runs UpdateTouch, and then reads the tweak button and the escape key. UpdateTouch runs a
 * fixed pipeline: touch state, double-click revert, bail, grabs, carve and velocity sampling, and
 * then translation into riding or airborne inputs. Touch velocity is kept as a shifting history in
 * touchVel, newest first; riding uses a short average of it and airborne swipes use the strongest
 * samples. Input can be suspended through a reference count.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(ActorBase))]
public class PlayerInput : MonoBehaviour
{
	public PlayerInput()
	{
	}

	/// <summary>
	/// Touch mode kept in state; DetermineTouchState returns RIDING in every case, so RIDING is the
	/// only value ever entered.
	/// </summary>
	public enum BoardTouchState
	{
		RIDING,
		CROUCHING,
		GLIDING,
		JUMPING,
		GRINDING
	}

	internal Skater skater;

	internal bool usingMouse;

	private float dT;

	internal bool leftUp;

	internal bool leftDown;

	internal bool leftStill;

	internal bool rightUp;

	internal bool rightDown;

	internal bool rightStill;

	internal PlayerInput.BoardTouchState state;

	/// <summary>
	/// Per-frame touch velocity samples in pixels per second, index 0 newest; allocated in Start
	/// with numTouchSamplesForVel entries.
	/// </summary>
	internal Vector2[] touchVel;

	internal Vector2 touchVelAvg;

	/// <summary>
	/// Previous frame's sampled position; a y of zero marks a frame with no touch, because
	/// DetermineCarveAndVelFromTouch leaves y at zero when nothing is pressed.
	/// </summary>
	private Vector2 lastTouchPos;

	internal float carveValue;

	public float touchJumpMinX = 400f;

	public float touchJumpMinY = 300f;

	public float touchJumpSpinMinY = 100f;

	public float mouseXsimWidth = 2f;

	public bool simulateTouchWithMouseInX;

	public bool simulateTouchWithWASD = true;

	/// <summary>
	/// Read once in Start to size touchVel; the shift and zero loops index by this field, so it
	/// must equal the array length and be at least 3, since Start and GetTouchVelAvg(3) touch the
	/// first three slots.
	/// </summary>
	public int numTouchSamplesForVel = 30;

	public float lineZ = 10f;

	/// <summary>
	/// Read and then cleared on every call of DetermineGrabsFromTouch, so a flag set here is seen
	/// by at most one frame.
	/// </summary>
	internal bool[] grabTouched = new bool[6];

	internal bool[] landTouched = new bool[2];

	/// <summary>
	/// Scales drag distance against screen width: with width 1000, a 100 px drag gives 100 * 5 /
	/// 1000 = 0.5.
	/// </summary>
	public float dragTouchXBound = 5f;

	/// <summary>
	/// Multiplied by screen dpi to get a swipe speed threshold in pixels per second, e.g. 0.05 *
	/// 160 = 8.
	/// </summary>
	public float spinFlipVelThreshold = 0.05f;

	/// <summary>
	/// Fraction of screen width per second; at width 1000 the default 0.15 means a horizontal touch
	/// speed above 150 px/s.
	/// </summary>
	public float slideThreshold = 0.15f;

	internal float swipeAngle = -1f;

	private bool tweakHeldLastFrame;

	private SkaterAnimationSoundEvents skaterSounds;

	private bool moveToCrouchState;

	private float lastTouchDownTime;

	public bool dragOverCenterOffset;

	private float lastCarveAvg;

	/// <summary>
	/// Thresholds on the magnitude of carveValue, tested slide first, then carve, then turn, so the
	/// largest one matched wins.
	/// </summary>
	public float slideTrigger = 0.9f;

	public float carveTrigger = 0.6f;

	public float turnTrigger = 0.3f;

	private bool touchActive;

	private float timeSinceLastTouch;

	private int lastFrame;

	/// <summary>
	/// Input is enabled while this is positive; it starts at 1, so each DecreaseInputEnable needs a
	/// matching IncreaseInputEnable.
	/// </summary>
	private int inputEnabledCount = 1;

	internal static bool singleFingerControls = true;

	internal bool inputEnabled
	{
		get
		{
			return this.inputEnabledCount > 0;
		}
	}

	internal void IncreaseInputEnable()
	{
		this.inputEnabledCount++;
	}

	internal void DecreaseInputEnable()
	{
		this.inputEnabledCount--;
	}

	private void Awake()
	{
		// Update reads skater.ready before its null check, so a Skater must sit on this object.
		this.skater = base.GetComponent<Skater>();
		this.state = PlayerInput.BoardTouchState.RIDING;
		this.skaterSounds = this.skater.gameObject.GetComponentInChildren<SkaterAnimationSoundEvents>();
	}

	private void Start()
	{
		this.usingMouse = false;
		this.touchVel = new Vector2[this.numTouchSamplesForVel];
		// Stores into the first three slots, so this throws if numTouchSamplesForVel is below 3.
		for (int i = 0; i < 3; i++)
		{
			this.touchVel[i] = Vector2.zero;
		}
		this.carveValue = 0f;
	}

	public void Update()
	{
		// Returning before the clear leaves the previous frame's flags on the skater while it is
		// not ready.
		if (!this.skater.ready)
		{
			return;
		}
		// The clear runs before the enable check, so disabled input leaves every per-frame flag
		// false rather than stale.
		this.ClearFrameWiseInputs();
		if (this.skater == null || !this.inputEnabled)
		{
			return;
		}
		if (!GameManager.instance.IsPaused())
		{
			this.timeSinceLastTouch += Time.deltaTime;
		}
		if (InputEx.GetButton("Jump"))
		{
			this.skater.iJumpHeld = true;
		}
		if (InputEx.GetButtonUp("Jump"))
		{
			this.skater.iJumpReleased = true;
		}
		// Runs before the Tweak button read, so tweakHeldLastFrame, set inside it, reflects only a
		// touch or mouse drag tweak.
		this.UpdateTouch();
		if (InputEx.GetButton("Tweak"))
		{
			this.skater.iTweakHeld = true;
		}
		// While Escape is held, fullscreen is dropped and the stored preference is set to 0 on
		// every frame.
		if (InputEx.GetKey(KeyCode.Escape))
		{
			if (Screen.fullScreen)
			{
				Screen.fullScreen = false;
			}
			PlayerPrefs.SetInt("Full Screen", 0);
		}
	}

	/// <summary>
	/// Held directions come from the left axes or WASD and set both a direction flag and a held or
	/// pressed flag; only A and D also set iSpinPressedThisState, and only on the frame the key
	/// goes down.
	/// </summary>
	private void UpdateLocoStick()
	{
		float leftVertical = InputEx.GetAxisRaw("LeftVertical");
		float leftHorizontal = InputEx.GetAxisRaw("LeftHorizontal");
		if (leftVertical > 0f)
		{
			this.skater.iLeftUp = true;
			this.skater.iFlipPressedThisState = true;
		}
		if (leftVertical < 0f)
		{
			this.skater.iLeftDown = true;
			this.skater.iFlipPressedThisState = true;
		}
		if (leftHorizontal > 0f)
		{
			this.skater.iRight = true;
			this.skater.iSpinHeldThisState = true;
		}
		if (leftHorizontal < 0f)
		{
			this.skater.iLeft = true;
			this.skater.iSpinHeldThisState = true;
		}
		if (InputEx.GetKey(KeyCode.W))
		{
			this.skater.iLeftUp = true;
			this.skater.iFlipPressedThisState = true;
		}
		if (InputEx.GetKey(KeyCode.S))
		{
			this.skater.iLeftDown = true;
			this.skater.iFlipPressedThisState = true;
		}
		if (InputEx.GetKey(KeyCode.A))
		{
			this.skater.iLeft = true;
			this.skater.iSpinHeldThisState = true;
		}
		if (InputEx.GetKeyDown(KeyCode.A))
		{
			this.skater.iSpinPressedThisState = true;
		}
		if (InputEx.GetKey(KeyCode.D))
		{
			this.skater.iRight = true;
			this.skater.iSpinHeldThisState = true;
		}
		if (InputEx.GetKeyDown(KeyCode.D))
		{
			this.skater.iSpinPressedThisState = true;
		}
		if (InputEx.GetKey(KeyCode.LeftShift))
		{
			this.skater.iCarve = true;
		}
	}

	/// <summary>
	/// A held button maps to a grab flag, and press or release edges map to trick flags; left and
	/// right report only releases.
	/// </summary>
	private void UpdateTrickStick()
	{
		if (InputEx.GetButton("UpInput"))
		{
			this.skater.iGrab1 = true;
		}
		if (InputEx.GetButtonUp("UpInput"))
		{
			this.skater.iTrickUpReleased = true;
		}
		if (InputEx.GetButtonDown("UpInput"))
		{
			this.skater.iTrickUpPressed = true;
		}
		if (InputEx.GetButton("DownInput"))
		{
			this.skater.iGrab2 = true;
		}
		if (InputEx.GetButtonUp("DownInput"))
		{
			this.skater.iTrickDownReleased = true;
		}
		if (InputEx.GetButtonDown("DownInput"))
		{
			this.skater.iTrickDownPressed = true;
		}
		if (InputEx.GetButton("LeftInput"))
		{
			this.skater.iGrab3 = true;
		}
		if (InputEx.GetButtonUp("LeftInput"))
		{
			this.skater.iTrickLeftReleased = true;
		}
		if (InputEx.GetButton("RightInput"))
		{
			this.skater.iGrab4 = true;
		}
		if (InputEx.GetButtonUp("RightInput"))
		{
			this.skater.iTrickRightReleased = true;
		}
		// If both buttons go down on the same frame, both conditions hold and the second one
		// leaves iTrickDownThenUp false.
		if (InputEx.GetButtonDown("UpInput") && InputEx.GetButton("DownInput"))
		{
			this.skater.iTrickDownThenUp = true;
		}
		if (InputEx.GetButtonDown("DownInput") && InputEx.GetButton("UpInput"))
		{
			this.skater.iTrickDownThenUp = false;
		}
	}

	private void UpdateTouch()
	{
		this.ClearLeftRightStatus();
		this.EnterTouchState(this.DetermineTouchState());
		if (InputEx.GetMouseButtonDown(0))
		{
			// A press within 0.3 s of the recorded press sets revert without updating the time, so
			// presses at 10.0, 10.2 and 10.4 s give a revert at 10.2 and a new reference at 10.4.
			if (Time.realtimeSinceStartup - this.lastTouchDownTime < 0.3f)
			{
				this.skater.iRevert = true;
			}
			else
			{
				this.lastTouchDownTime = Time.realtimeSinceStartup;
			}
		}
		if (InputEx.GetKeyDown(KeyCode.B))
		{
			this.skater.iBail = true;
		}
		this.DetermineGrabsFromTouch();
		this.DetermineCarveAndVelFromTouch();
		this.TranslateCarveStatusToSkaterInputs();
		// Clears the velocity history after a teleport and on the frame of landing, so jumps in
		// position or airborne samples do not feed the riding average.
		if (this.skater.bTeleportedLastFrame)
		{
			this.TouchVelZero();
		}
		if (!this.skater.AirState(this.skater.lState) && this.skater.AirState(this.skater.lastFrameLstate))
		{
			this.TouchVelZero();
		}
	}

	public void TouchVelZero()
	{
		for (int i = 0; i < this.numTouchSamplesForVel; i++)
		{
			this.touchVel[i] = Vector2.zero;
		}
	}

	/// <summary>
	/// Walks from the end toward the front so each slot takes its neighbour's old value; the oldest
	/// sample drops off and tv lands at index 0.
	/// </summary>
	private void TouchVelAdd(Vector2 tv)
	{
		for (int i = 0; i < this.numTouchSamplesForVel - 1; i++)
		{
			this.touchVel[this.numTouchSamplesForVel - 1 - i] = this.touchVel[this.numTouchSamplesForVel - 2 - i];
		}
		this.touchVel[0] = tv;
	}

	public bool HasRightStick()
	{
		return UnityEngine.Input.GetKey(KeyCode.LeftArrow) || UnityEngine.Input.GetKey(KeyCode.RightArrow) || UnityEngine.Input.GetKey(KeyCode.UpArrow) || UnityEngine.Input.GetKey(KeyCode.DownArrow) || GreenThrottle.GetKey(20, this.skater.skaterIndex) || GreenThrottle.GetKey(21, this.skater.skaterIndex) || GreenThrottle.GetKey(18, this.skater.skaterIndex) || GreenThrottle.GetKey(19, this.skater.skaterIndex);
	}

	public Vector2 GetRightStickInput()
	{
		// Large enough to pass any swipe or slide threshold, so a held key behaves like a very
		// fast swipe.
		float pressedVelocity = 100000f;
		Vector2 result = Vector2.zero;
		// With no vertical key, y stays 100: left alone gives (-100000, 100), about 179.9 degrees,
		// which is read as a pure left spin, while up alone gives 90 degrees, a forward flip.
		result.y += 100f;
		if (UnityEngine.Input.GetKey(KeyCode.LeftArrow) || GreenThrottle.GetKey(20, this.skater.skaterIndex))
		{
			result.x = -pressedVelocity;
		}
		else if (UnityEngine.Input.GetKey(KeyCode.RightArrow) || GreenThrottle.GetKey(21, this.skater.skaterIndex))
		{
			result.x = pressedVelocity;
		}
		if (UnityEngine.Input.GetKey(KeyCode.UpArrow) || GreenThrottle.GetKey(18, this.skater.skaterIndex))
		{
			result.y = pressedVelocity;
		}
		else if (UnityEngine.Input.GetKey(KeyCode.DownArrow) || GreenThrottle.GetKey(19, this.skater.skaterIndex))
		{
			result.y = -pressedVelocity;
		}
		return result;
	}

	private Vector2 GetTouchVelAvg(int steps)
	{
		if (this.HasRightStick())
		{
			return this.GetRightStickInput();
		}
		// The error is only logged; the loop below still runs, so steps must not exceed the buffer
		// length.
		if (steps > this.numTouchSamplesForVel)
		{
			GeneratedPlugin.DebugLogError(string.Concat(new object[]
			{
				"can't sample more than we keep ",
				steps,
				"/",
				this.numTouchSamplesForVel
			}));
		}
		Vector2 sum = Vector2.zero;
		for (int i = 0; i < steps; i++)
		{
			sum += this.touchVel[i];
		}
		return sum / steps;
	}

	public Vector2 GetTouchVelBest(int steps)
	{
		if (this.HasRightStick())
		{
			return this.GetRightStickInput();
		}
		// Chooses the steps largest-magnitude samples by zeroing each winner in a copy so it is
		// not picked again, then averages the originals: with magnitudes 3, 9 and 5 and steps 2,
		// the samples of magnitude 9 and 5 are averaged.
		Vector2[] remaining = new Vector2[this.touchVel.Length];
		this.touchVel.CopyTo(remaining, 0);
		int[] bestSlots = new int[steps];
		for (int i = 0; i < steps; i++)
		{
			float bestMagnitude = float.MinValue;
			int bestSlot = -1;
			for (int j = 0; j < remaining.Length; j++)
			{
				float magnitude = remaining[j].magnitude;
				if (magnitude > bestMagnitude)
				{
					bestMagnitude = magnitude;
					bestSlot = j;
				}
			}
			bestSlots[i] = bestSlot;
			// If every remaining magnitude is float.MinValue or NaN, bestSlot stays -1 and this index
			// throws, so steps must be at least 1 and no more than the array length.
			remaining[bestSlot] = Vector2.zero;
		}
		Vector2 sum = Vector2.zero;
		for (int k = 0; k < steps; k++)
		{
			sum += this.touchVel[bestSlots[k]];
		}
		sum /= steps;
		return sum;
	}

	private void ClearLeftRightStatus()
	{
		this.leftUp = false;
		this.leftDown = false;
		this.leftStill = false;
		this.rightUp = false;
		this.rightDown = false;
		this.rightStill = false;
		if (this.simulateTouchWithWASD && !InputEx.GetMouseButton(0) && !UnityEngine.Input.multiTouchEnabled)
		{
			return;
		}
		this.carveValue = 0f;
	}

	private PlayerInput.BoardTouchState DetermineTouchState()
	{
		return PlayerInput.BoardTouchState.RIDING;
	}

	private void EnterTouchState(PlayerInput.BoardTouchState newState)
	{
		// Pushes a zero sample when switching into RIDING or GLIDING with no left flag set;
		// ClearLeftRightStatus has just cleared those flags.
		if (newState != this.state && (newState == PlayerInput.BoardTouchState.RIDING || newState == PlayerInput.BoardTouchState.GLIDING) && !this.leftDown && !this.leftUp && !this.leftStill)
		{
			this.TouchVelAdd(Vector2.zero);
		}
		this.state = newState;
	}

	private void DetermineCarveAndVelFromTouch()
	{
		Vector2 touchPos = Vector2.zero;
		// With no touch the sample point is the screen centre at y 0, the no-touch marker tested
		// below.
		touchPos.x = (float)(Screen.width / 2);
		this.carveValue = 0f;
		if (this.dragOverCenterOffset)
		{
			if (UnityEngine.Input.GetMouseButton(0) && InputEx.mousePosition.y < Screen.height)
			{
				touchPos = InputEx.mousePosition;
				touchPos.x = Mathf.Clamp(touchPos.x, 0f, Screen.width);
				// Relative mode: carve follows the drag from the press point, e.g. width 1000,
				// pressed at 400 and now at 500, with a bound of 5 gives 0.5, clamped to -1..1.
				this.carveValue = (touchPos.x - InputEx.mouseDownPos.x) * this.dragTouchXBound / Screen.width;
				this.carveValue = Mathf.Clamp(this.carveValue, -1f, 1f);
				this.leftDown = true;
			}
		}
		else if (UnityEngine.Input.GetMouseButton(0) && InputEx.mousePosition.y < Screen.height)
		{
			touchPos = InputEx.mousePosition;
			touchPos.x = Mathf.Clamp(touchPos.x, 0f, Screen.width);
			// Absolute mode: the centre gives 0 and the edges ±1, e.g. width 1000 and x 250 gives
			// -(500 - 250) / 500 = -0.5.
			this.carveValue = -(Screen.width / 2f - touchPos.x) / (Screen.width / 2f);
			this.leftDown = true;
		}
		else
		{
			// Keys give ±0.75, which with default triggers lies between carve (0.6) and slide
			// (0.9), so A or D carves without sliding.
			float carveScale = 0.75f;
			if (UnityEngine.Input.GetKey(KeyCode.A))
			{
				this.carveValue = -1f * carveScale;
			}
			else if (UnityEngine.Input.GetKey(KeyCode.D))
			{
				this.carveValue = 1f * carveScale;
			}
			else
			{
				this.carveValue = -GreenThrottle.GetAxis(0, 0, this.skater.skaterIndex) * carveScale;
			}
		}
		// Adds a sample only on the ground and only when this frame and the last are both touched
		// or both untouched, so the first and last touch frames do not add a spike from the centre
		// default.
		if (!this.skater.AirState() && (touchPos.y != 0f || this.lastTouchPos.y == 0f) && (this.lastTouchPos.y != 0f || touchPos.y == 0f))
		{
			this.TouchVelAdd((touchPos - this.lastTouchPos) / Time.deltaTime);
		}
		this.lastTouchPos = touchPos;
	}

	private void TranslateCarveStatusToSkaterInputs()
	{
		// On the ground with a jumpBox set, both branches run; the airborne one zeroes carveValue
		// first, so riding then sees no carve.
		if (this.skater.AirState() || this.skater.jumping.jumpBox != null)
		{
			this.TranslateTouchAndVelToSkaterInputsWhileJumping();
		}
		if (!this.skater.AirState())
		{
			this.TranslateCarveStatusToSkaterInputsWhileRiding();
		}
	}

	private void TranslateCarveStatusToSkaterInputsWhileRiding()
	{
		float carve = this.carveValue;
		// Defaults: |carve| 0.95 slides (iLeftDown plus a direction), 0.7 carves, 0.4 only turns;
		// lastCarveAvg keeps a carve active for one frame after the value drops.
		if (carve <= -this.GetSlideTouchOffset())
		{
			this.skater.iLeftDown = true;
			this.skater.iLeft = true;
		}
		else if (carve >= this.GetSlideTouchOffset())
		{
			this.skater.iLeftDown = true;
			this.skater.iRight = true;
		}
		else if (carve <= -this.GetCarveTouchOffset() || this.lastCarveAvg <= -this.GetCarveTouchOffset())
		{
			this.skater.iLeft = true;
			this.skater.iCarve = true;
		}
		else if (carve >= this.GetCarveTouchOffset() || this.lastCarveAvg >= this.GetCarveTouchOffset())
		{
			this.skater.iRight = true;
			this.skater.iCarve = true;
		}
		else if (carve <= -this.GetTurnTouchOffset())
		{
			this.skater.iLeft = true;
		}
		else if (carve >= this.GetTurnTouchOffset())
		{
			this.skater.iRight = true;
		}
		// Uses touchVelAvg from the previous frame, because it is refreshed only at the end of
		// this method; a fast horizontal drag forces carveValue to ±1 after this frame's flags are
		// set.
		if (Mathf.Abs(this.touchVelAvg.x) > this.slideThreshold * Screen.width)
		{
			if (Mathf.Sign(this.touchVelAvg.x) > 0f)
			{
				this.carveValue = 1f;
			}
			else
			{
				this.carveValue = -1f;
			}
		}
		this.lastCarveAvg = carve;
		this.touchVelAvg = this.GetTouchVelAvg(3);
	}

	public void TranslateTouchAndVelToSkaterInputsWhileJumping()
	{
		this.swipeAngle = -1f;
		float dpi = Screen.dpi;
		if (dpi == 0f)
		{
			// Falls back to one sixth of the screen width when the platform reports no dpi.
			dpi = (float)(Screen.width / 6);
		}
		float velThreshold = this.spinFlipVelThreshold * dpi;
		Vector2 touchVelBest = this.GetTouchVelBest(2);
		if (touchVelBest.magnitude > velThreshold)
		{
			TutorialManager.StageDone(TutorialStage.Spinning);
			// Converts to degrees in 0..360 and splits the circle into eight 45 degree sectors
			// centred on the axes: (100, 100) is 45 degrees, giving a right spin plus a forward
			// flip. An angle exactly on a boundary such as 22.5 matches no sector.
			this.swipeAngle = Mathf.Atan2(touchVelBest.y, touchVelBest.x) * 57.29578f;
			if (this.swipeAngle < 0f)
			{
				this.swipeAngle += 360f;
			}
			if (this.swipeAngle < 22.5f || this.swipeAngle > 337.5f)
			{
				this.skater.iRight = true;
				this.skater.iSpinHeldThisState = true;
			}
			if (this.swipeAngle > 22.5f && this.swipeAngle < 67.5f)
			{
				this.skater.iRight = true;
				this.skater.iSpinHeldThisState = true;
				this.skater.iFlipForward = true;
				this.skater.iFlipPressedThisState = true;
			}
			if (this.swipeAngle > 67.5f && this.swipeAngle < 112.5f)
			{
				this.skater.iFlipForward = true;
				this.skater.iFlipPressedThisState = true;
			}
			if (this.swipeAngle > 112.5f && this.swipeAngle < 157.5f)
			{
				this.skater.iLeft = true;
				this.skater.iSpinHeldThisState = true;
				this.skater.iFlipForward = true;
				this.skater.iFlipPressedThisState = true;
			}
			if (this.swipeAngle > 157.5f && this.swipeAngle < 202.5f)
			{
				this.skater.iLeft = true;
				this.skater.iSpinHeldThisState = true;
			}
			if (this.swipeAngle > 202.5f && this.swipeAngle < 247.5f)
			{
				this.skater.iLeft = true;
				this.skater.iSpinHeldThisState = true;
				this.skater.iFlipBack = true;
				this.skater.iFlipPressedThisState = true;
			}
			if (this.swipeAngle > 247.5f && this.swipeAngle < 292.5f)
			{
				this.skater.iFlipBack = true;
				this.skater.iFlipPressedThisState = true;
			}
			if (this.swipeAngle > 292.5f && this.swipeAngle < 337.5f)
			{
				this.skater.iRight = true;
				this.skater.iSpinHeldThisState = true;
				this.skater.iFlipBack = true;
				this.skater.iFlipPressedThisState = true;
			}
		}
		this.skater.jumping.postReleaseTimer = 0f;
		this.carveValue = 0f;
	}

	private void DetermineGrabsFromTouch()
	{
		// While airborne, any active touch, or the mouse, dragged more than 5 px from its press
		// point sets tweak; the mouse check repeats for each of the five loop passes with the same
		// result.
		if (this.skater.AirState(this.skater.lState))
		{
			for (int i = 0; i < 5; i++)
			{
				if (UnityEngine.Input.multiTouchEnabled)
				{
					if (InputEx.GetTouchPressed(i))
					{
						Vector3 touchDrag = InputEx.GetTouchPos(i) - InputEx.GetTouchDownPos(i);
						if (touchDrag.magnitude > this.GetTweakOffset())
						{
							this.skater.iTweakHeld = true;
						}
					}
				}
				else if (UnityEngine.Input.GetMouseButton(0))
				{
					Vector2 mouseDrag = InputEx.mousePosition - InputEx.mouseDownPos;
					if (mouseDrag.magnitude > this.GetTweakOffset())
					{
						this.skater.iTweakHeld = true;
					}
				}
			}
			if (this.grabTouched[0])
			{
				this.skater.iGrab1 = true;
			}
			if (this.grabTouched[1])
			{
				this.skater.iGrab2 = true;
			}
			if (this.grabTouched[2])
			{
				this.skater.iGrab3 = true;
			}
			if (this.grabTouched[3])
			{
				this.skater.iGrab4 = true;
			}
			if (this.grabTouched[4])
			{
				this.skater.iGrab5 = true;
			}
			if (this.grabTouched[5])
			{
				this.skater.iGrab6 = true;
			}
		}
		// Number keys 1 to 6 map to grabs 1 to 6 whenever multitouch is off, on the ground as well
		// as in the air.
		if (!UnityEngine.Input.multiTouchEnabled)
		{
			if (InputEx.GetKey(KeyCode.Alpha1))
			{
				this.skater.iGrab1 = true;
			}
			if (InputEx.GetKey(KeyCode.Alpha2))
			{
				this.skater.iGrab2 = true;
			}
			if (InputEx.GetKey(KeyCode.Alpha3))
			{
				this.skater.iGrab3 = true;
			}
			if (InputEx.GetKey(KeyCode.Alpha4))
			{
				this.skater.iGrab4 = true;
			}
			if (InputEx.GetKey(KeyCode.Alpha5))
			{
				this.skater.iGrab5 = true;
			}
			if (InputEx.GetKey(KeyCode.Alpha6))
			{
				this.skater.iGrab6 = true;
			}
		}
		for (int j = 0; j < 6; j++)
		{
			this.grabTouched[j] = false;
		}
		if (this.skater.iTweakHeld)
		{
			this.tweakHeldLastFrame = true;
		}
		else
		{
			this.tweakHeldLastFrame = false;
		}
	}

	public float GetSlideTouchOffset()
	{
		return this.slideTrigger;
	}

	public float GetCarveTouchOffset()
	{
		return this.carveTrigger;
	}

	public float GetTurnTouchOffset()
	{
		return this.turnTrigger;
	}

	public float GetTweakOffset()
	{
		return 5f;
	}

	public float GetDeadTouch()
	{
		return 0.01f;
	}

	/// <summary>
	/// Held-style flags are cleared on every Update; press and release edge flags are cleared only
	/// once skater.frame has advanced, so several Updates within one skater frame keep an edge
	/// until the skater's next frame. Flags such as iBail and the spin and flip state flags are not
	/// cleared here.
	/// </summary>
	private void ClearFrameWiseInputs()
	{
		this.skater.iJumpHeld = false;
		this.skater.iLeftUp = false;
		this.skater.iLeftDown = false;
		this.skater.iRight = false;
		this.skater.iLeft = false;
		this.skater.iCarve = false;
		this.skater.iLandTriggered = false;
		this.skater.iRevert = false;
		this.skater.iGrab3 = false;
		this.skater.iGrab4 = false;
		this.skater.iGrab5 = false;
		this.skater.iGrab6 = false;
		this.skater.iGrab1 = false;
		this.skater.iGrab2 = false;
		this.skater.iTweakHeld = false;
		if (this.skater.frame != this.lastFrame)
		{
			this.skater.iTrickDownReleased = false;
			this.skater.iTrickDownPressed = false;
			this.skater.iTrickUpReleased = false;
			this.skater.iTrickUpPressed = false;
			this.skater.iTrickRightReleased = false;
			this.skater.iTrickLeftReleased = false;
			this.skater.iJumpReleased = false;
		}
		this.lastFrame = this.skater.frame;
	}
}
