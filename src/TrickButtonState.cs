/*
 * Names five trick button states; Disabled is the zero default.
 */
using UnityEngine;

public enum TrickButtonState { Disabled, Active, Inactive, Locked, Error }
