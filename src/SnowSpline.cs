using UnityEngine;

/// <summary>
/// A level path as world-space nodes; Skater keeps the rider near the nearest segment's downhill
/// line when pushing it back from out of bounds.
/// </summary>
public class SnowSpline : MonoBehaviour
{
	public Vector3[] Nodes;
}
