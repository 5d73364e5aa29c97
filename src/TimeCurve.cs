/*
 * Names five timing curve shapes, with Linear as the zero default.
 */
using UnityEngine;

[ExecuteInEditMode]
public enum TimeCurve { Linear, Sin, Squared, Sqrt, BackEase };
