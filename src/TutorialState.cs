/*
 * Tutorial phases: Idle is the zero default, then Active, CoolingDown.
 */
using UnityEngine;

public enum TutorialState { Idle, Active, CoolingDown };
