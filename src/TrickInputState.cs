/*
 * Steps of trick input handling, with Disabled as the zero default.
 */
using UnityEngine;

public enum TrickInputState { Disabled, Idle, Active, EvaluateInput, DrawingPath, Complete }
