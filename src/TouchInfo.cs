/*
 * Groups one touch's positions with flags for its press state and handling.
 */
using UnityEngine;

internal struct TouchInfo
{
	public Vector2 position;
	public Vector2 downPosition;
	public Vector2 deltaPosition;
	public bool down;
	public bool pressed;
	public bool up;
	public bool active;
	public bool handled;
}
