/*
 * Tracks one trick button's state and mirrors it onto its visuals. SetState stores the value,
 * shows only the image matching it (idle for Inactive, touched for Active, lockedIn for Locked,
 * error for Error) and hides the others. The constructor and Reset both go through SetState, so
 * each new or reset button starts Inactive with only its idle image showing.
 */
using System;
using UnityEngine;

[Serializable]
public class TrickButtonData
{
	public MUIImage idleImage;

	public MUIImage lockedInImage;

	public MUIImage touchedImage;

	public MUIImage errorImage;

	public GameObject collisionObject;

	/// <summary>
	/// The constructor's Reset overwrites this starting value.
	/// </summary>
	private TrickButtonState state = TrickButtonState.Inactive;

	public TrickButtonData(MUIImage touchedImage, MUIImage idleImage, MUIImage lockedInImage, MUIImage errorImage, GameObject collisionObject)
	{
		this.touchedImage = touchedImage;
		this.idleImage = idleImage;
		this.lockedInImage = lockedInImage;
		this.collisionObject = collisionObject;
		this.errorImage = errorImage;
		Reset();
	}

	public void Reset()
	{
		SetState(TrickButtonState.Inactive);
	}

	public bool IsActive()
	{
		return state == TrickButtonState.Active;
	}

	public bool IsInactive()
	{
		return state == TrickButtonState.Inactive;
	}

	public bool IsDisabled()
	{
		return state == TrickButtonState.Disabled;
	}

	public bool IsLocked()
	{
		return state == TrickButtonState.Locked;
	}

	public bool isError()
	{
		return state == TrickButtonState.Error;
	}

	public TrickButtonState GetState()
	{
		return state;
	}

	public void SetState(TrickButtonState newState)
	{
		state = newState;
		// A null image is skipped, so a button may leave out any of these visuals.
		if (idleImage != null)
		{
			Util.SetActive(idleImage.gameObject, state == TrickButtonState.Inactive);
		}
		if (touchedImage != null)
		{
			Util.SetActive(touchedImage.gameObject, state == TrickButtonState.Active);
		}
		if (lockedInImage != null)
		{
			Util.SetActive(lockedInImage.gameObject, state == TrickButtonState.Locked);
		}
		if (errorImage != null)
		{
			Util.SetActive(errorImage.gameObject, state == TrickButtonState.Error);
		}
		// Locked and Error still keep the collision object active. Only Disabled turns it off, and
		// Disabled also hides all four images.
		Util.SetActive(collisionObject, state != TrickButtonState.Disabled);
	}
}
