/*=========================================================================
 * FILE: ActorBase.cs
 * PURPOSE: This is the base class for both player and AI controlled snowboarding characters.
 *=========================================================================*/

using UnityEngine;

public class ActorBase : PhysicsBase 
{

	 //values to determine joystick positions
	internal Transform prefabRef;
	 
	 
	 internal bool iLeftUp;
	 internal bool iLeftDown;	 	 	 
	 internal bool iLeft;	 
	 internal bool iRight;
	 
	
	// velocity relative input values
	 
	 internal bool iJumpHeld;
	 internal bool iJumpReleased;
	 internal bool iRevert;
	 internal bool iCarve;

	 internal bool iGrab1;
	 internal bool iGrab2;
	 internal bool iGrab3;
	 internal bool iGrab4;
	 internal bool iGrab5;
	 internal bool iGrab6;
	// these values are batched for per frame
	 internal bool iTrickUpReleased;
	 internal bool iTrickDownReleased;
	 internal bool iTrickLeftReleased;
	 internal bool iTrickRightReleased;
	 
	 internal bool iTrickUpPressed;
	 internal bool iTrickDownPressed;
	 internal bool iTrickLeftPressed;
	 internal bool iTrickRightPressed;
	 
	 
	 // Sense triggers which the states apply their expected results on
	 // these are frame wise inputs
	 
	 internal bool iTrickDownThenUp;

	 internal bool iPostCrouch;
	 
	 internal bool iBounce; // Bounce terrain collide
	 internal bool iChestBounce;
	 internal bool iCurbCollide; // Sandbags and cones
	 internal bool iBail;  //Force applied
	 internal bool iRunOut;  // exceed's distance
	 internal bool iGrind; // on a rail
	 internal bool iDismount; // Dismount off that sucker
	 internal bool iLandAhoy; // Post IASA, flight state
	 internal bool iLandTriggered; // Premature collision depending on si_omni
	 internal bool iWheelCollided; // back wheel
	 
	 internal bool iBackward;
	 internal bool iSlightlyBackward;
	 internal bool iSideways;
	 internal bool iLeftways;
	 internal bool iRightways;
	 internal bool iSoftLeftways;
	 internal bool iSoftRightways;
	 internal bool iLandExceeded;
	 internal bool iUpward;
	 internal bool iVert;
	 internal bool iSlope;

	 	 internal bool iReflectFS;
	 internal bool iReflectBS;
	 internal bool iSkim;
	 internal bool iSteepRollLeft;
	 internal bool iSteepRollRight;
	 internal bool iStopped;
	 internal bool iAir;
	 internal bool iLocoLooped;
	 internal bool iInternalCollision;
	 
	 // Statewise input = set in previous frame and used by several states
	 internal bool iSpinHeldThisState;
	 internal bool iSpinPressedThisState;
	 internal bool iFlipPressedThisState;

	 
	 internal bool iFlipTrick;
	 
	 internal bool iPipeUp;
	 internal bool iPipeDown;
	 
	 internal bool iLipApproach;
	 
	 internal bool iFrontWheelCollide;
	 
	 internal bool iTweakHeld;
	 
	 internal bool iFlipForward;
	 internal bool iFlipBack;
	 
	 internal bool iAerialForward;
	 internal bool iAerialBack;
	 
	 internal bool iReady;
	 internal bool iFail;
	 
	 
	internal bool iGold;
	internal bool iSilver;
	internal bool iBronze;
	internal bool iCanSlide;

	 internal CollisionFlags collisionFlags;
	
    internal bool inShopMode; //this is for when the player enters the SHOP MODE, we treat the skater as an AItype skater at this point, take advantage of the AIinput stuff etc..

	protected GameObject useTarget;
	internal Rigidbody body;
	internal bool paused;
	float curTime;
	float oldTime;
	
	public override void Init()
	{
		base.Init();
		body = GetComponent<Rigidbody>();
		paused = false;
		oldTime = Time.realtimeSinceStartup;
	}
	
	public override void Reset()
	{
		base.Reset();
		// Reset clears every input flag and leaves iCanSlide set to true.
		collisionFlags = (CollisionFlags)0;
		ClearAllInputs();
	}
	
	public void ActorKill()
	{
		audio.clip = null;
	}
	
	
	public override void UpdateTick()
	{
  		if (inShopMode)
		{
			return;
		}
		
		// While paused, dT is 0 but clamping, the base move and the post-move step still run, so
		// no flags are cleared and nothing advances.
		if(!paused && !GameManager.instance.IsPaused())
		{
		
			dT = Time.deltaTime;
		
		
			bRotateThisFrame = true;
    		
			// Pipe flags are cleared before senses run so that UpdateSenses can set them fresh for
			// this tick.
			ClearSensedFramewiseInputs();
			UpdateSenses();
    		
			UpdateTransitions(); // centrally managed on tick
    		
			if(UpdateStates()) // RETURNS TRUE UNLESS THE STATE IS A SET LENGTH ANIMATION WHICH HASN'T BEEN ALLOWED TO FINISH YET
			{	
				ClearStatewiseInputs(); //don't clear action flags whilst in an action loop
			}	

			// Frame-wise flags are cleared at the end of the tick, so flags set by collision
			// callbacks between ticks are kept for the next tick's transitions.
			ClearFramewiseInputs();
		}
		else
		{
			dT = 0f;
		}
		ClampValues();
		base.UpdateTick();
		
		UpdatePostMove();
		
	}
	
	
	
	protected virtual void ClampValues()
	{
	}
	
	protected override void MoveIt(Vector3 move)
	{
		// The move goes through the Rigidbody, not the transform, so physics interpolation and
		// collisions stay intact.
		body.MovePosition(body.position + move);
	}
	
	public virtual void UpdateSenses()
	{
	}

    public virtual void UpdatePostMove()
    {
    }

	public virtual void UpdateTransitions()
	{
	}

    /// <summary>
    /// The base returns false, so statewise flags are never cleared unless a subclass returns true.
    /// </summary>
    public virtual bool UpdateStates()
	{
        return false;
	}

	public override void LateTick()
	{
		base.LateTick();
	}
	
	void  OnControllerColliderHit (ControllerColliderHit hit)
	{
	    // Only nearly flat surfaces on a Mover count as standing on it; the mover's pose is
	    // recorded only when a new mover is touched.
	    if (hit.gameObject.tag == "Mover")
			if (hit.normal.y > 0.9)
			{
				mover = hit.gameObject;
				
				if (lastMover != hit.gameObject)
				{
					lastMoverPos = hit.transform.position;
					lastMoverRot = hit.transform.rotation;
				}
			}
	}
	
	public virtual bool GroundState()
	{
		return true;
	}

	
	private void ClearAllInputs()
	{
		iLeftUp = false;
		iLeftDown = false;
			
		iLeft = false;
		iRight = false;
		iCarve = false;
		
		iStopped = false;
		iAir = false;
		
		iLocoLooped = false;
		iJumpHeld = false;
		iJumpReleased = false;
		iRevert= false;
		
		iGrab1 = false;
		iGrab2= false;
		iGrab3= false;
		iGrab4= false;
		iGrab5= false;
		iGrab6= false;
		
		iTrickUpReleased = false;
		iTrickDownReleased = false;
		iTrickLeftReleased = false;
		iTrickRightReleased= false;
			
		iTrickUpPressed = false;
		iTrickDownPressed = false;
		iTrickLeftPressed = false;
		iTrickRightPressed= false;		
		
		
		iPostCrouch = false;
		
		iBounce = false;
		iChestBounce = false;
		iCurbCollide = false;

		iBail = false;

		iReady = false;
		
		iRunOut = false;
		iGrind = false;
		iDismount = false;
		
		iLandAhoy = false;
		iLandTriggered = false;
		iWheelCollided = false;
		
		iBackward = false;
		iSlightlyBackward = false;
		iSideways = false;
		iLeftways = false;
		iRightways = false;
		iSoftLeftways = false;
		iSoftRightways = false;
		iLandExceeded = false;
		
		iUpward = false;
		iVert = false;
		iSlope = false;
		
		iSkim = false;
		iReflectFS = false;
		iReflectBS = false;
		
		iSteepRollLeft = false;
		iSteepRollRight = false;
		
		iInternalCollision = false;
		
		iSpinHeldThisState = false;
		iSpinPressedThisState = false;
		iFlipPressedThisState = false;
		
	
		iFlipTrick = false;
		
		iPipeUp = false;
		iPipeDown = false;
		
		iLipApproach = false;
				
		iFrontWheelCollide = false;
		
		iTweakHeld = false;
		
		iFlipForward = false;
		iFlipBack = false;
		
		iAerialForward = false;
		iAerialBack = false;
		
		iCanSlide = true;
    }
	private void ClearFramewiseInputs()
	{
		iStopped = false;
		iAir = false;
		iLocoLooped = false;
		
		iPostCrouch = false;
		
		iBounce = false;
		iChestBounce = false;
		iCurbCollide = false;
		
		iBail = false;
		
		iReady = false;
		
		iRunOut = false;
		iGrind = false;
		iDismount = false;
		
		iLandAhoy = false;
		
		iWheelCollided = false;
		
		iBackward = false;
		iSlightlyBackward = false;
		iSideways = false;
		iLeftways = false;
		iRightways = false;
		iSoftLeftways = false;
		iSoftRightways = false;
		iLandExceeded = false;
		
		iUpward = false;
		iVert = false;
		iSlope = false;
		
		iReflectFS = false;
		iReflectBS = false;
		
		iSkim = false;
		
		iSteepRollLeft = false;
		iSteepRollRight = false;
		
		iInternalCollision = false;
		
		iFlipTrick= false;
		
		iLipApproach = false;
			
		iFrontWheelCollide = false;
		
		iFlipForward = false;
		iFlipBack= false;
		
		iAerialForward = false;
		iAerialBack = false;
		
		// Unlike ClearAllInputs, which sets iCanSlide to true, this sets it to false each tick, so
		// senses must set it again every frame.
		iCanSlide = false;
    }

    /// <summary>
    /// This function allows sub-classes to determine if the value of Input flags should be
    /// persisted across states of the same *type* As long as each state for a given set of
    /// concecutive states returns true to this function, all state dependant Input flags will be
    /// persist for the complete set.
    /// This function has been made public to allow animation states to utilize this functionality.
    /// </summary>
    /// <returns></returns>
    public virtual bool isThisStateInSetWithLast()
    {
        return false;
    }

    /// <summary>
    /// Clears all state dependant flags unless function: isThisStateInSetWithLast() returns true.
    /// </summary>
    private void ClearStatewiseInputs()
    {
        if (isThisStateInSetWithLast())
            return;

        iSpinHeldThisState = false;
        iFlipPressedThisState = false;
        iSpinPressedThisState = false;
    }
	
	private void ClearSensedFramewiseInputs()
	{
		iPipeUp = false;
		iPipeDown = false;
	}
}
