using UnityEngine;

/// <summary>
/// Base of every moving actor: it keeps velocity and the spin rates, and each tick turns the
/// actor by the spin rates and moves it along its velocity through MoveIt. Ground contact is the
/// board's job (SkateBoard.Late), done after the move.
/// </summary>
public class PhysicsBase : MonoBehaviour
{
	public float gravity = -9.81f;

	internal Vector3 velocity;
	internal Vector3 oldVelocity;
	internal float speed;
	internal float lastSpeed;
	// Spin rates in degrees per second about the actor's up, right and forward axes.
	internal float facingSpeed;
	internal float pitchSpeed;
	internal float rollSpeed;
	internal float dT;
	internal bool bRotateThisFrame;
	internal bool isInitialized;

	// The moving platform (tag "Mover") stood on, and the pose it had when first touched.
	internal GameObject mover;
	internal GameObject lastMover;
	internal Vector3 lastMoverPos;
	internal Quaternion lastMoverRot;

	public virtual void Init()
	{
	}

	public virtual void Reset()
	{
		velocity = oldVelocity = Vector3.zero;
		speed = lastSpeed = 0f;
		mover = lastMover = null;
	}

	public virtual string GetGameName()
	{
		return "PhysicsBase";
	}

	public virtual void UpdateTick()
	{
		if (bRotateThisFrame)
		{
			transform.rotation = transform.rotation * Quaternion.Euler(pitchSpeed * dT, facingSpeed * dT, rollSpeed * dT);
			bRotateThisFrame = false;
		}

		// A platform carries the actor by its own motion since last frame.
		if (mover != null)
		{
			if (mover == lastMover)
			{
				Quaternion turn = mover.transform.rotation * Quaternion.Inverse(lastMoverRot);
				MoveIt(mover.transform.position + turn * (transform.position - lastMoverPos) - transform.position);
				transform.rotation = turn * transform.rotation;
			}
			lastMoverPos = mover.transform.position;
			lastMoverRot = mover.transform.rotation;
		}
		lastMover = mover;
		mover = null;

		MoveIt(velocity * dT);

		lastSpeed = speed;
		speed = velocity.magnitude;
		oldVelocity = velocity;
	}

	public virtual void LateTick()
	{
	}

	protected virtual void MoveIt(Vector3 move)
	{
		transform.position += move;
	}
}
