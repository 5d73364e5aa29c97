/*
 * Sound choices for UI elements: default, quiet, custom, or a sound event.
 */
using UnityEngine;

public enum MUISoundType
{
	Default,
	Quiet,
	Custom,
	SoundEvent
}
