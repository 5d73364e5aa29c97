/*
 * Copies the interpolated points of a chosen Spline on this object into an array and finds which
 * points lie closest to a position.
 */
using UnityEngine;

[RequireComponent(typeof(Spline))]
public class SplineRail : MonoBehaviour
{
	private void Awake()
	{
	}

	private void Start()
	{
		// num is 1-based: 1 picks the first Spline component.
		Spline[] components = base.GetComponents<Spline>();
		if (this.num > components.Length)
		{
			GeneratedPlugin.DebugLog("Spline Rail num higher than number of Splines attached");
		}
		else
		{
			this.spline = components[this.num - 1];
		}
		if (this.spline == null)
		{
			GeneratedPlugin.DebugLog("Spline Rail missing spline " + base.gameObject.name);
		}
		else
		{
			// The points are copied once at start, so later edits to the spline are not seen.
			int pointCount = this.spline.InterpolatedPoints.Length;
			this.points = new Vector3[pointCount];
			for (int i = 0; i < pointCount; i++)
			{
				this.points[i] = this.spline.InterpolatedPoints[i];
			}
		}
	}

	/// <summary>
	/// Returns the nearest point's index and sets nextBestIndex to the second nearest. For
	/// distances 3, 1 and 2, point 0 is best first, point 1 then takes over and moves 0 to second,
	/// and point 2 replaces 0 as second, giving 1 and 2.
	/// </summary>
	public int GetClosestIndex(Vector3 point, out int nextBestIndex)
	{
		int result = -1;
		nextBestIndex = -1;
		// Points 100000 or more units away never count, so a rail that far off yields -1 for both
		// indices.
		float closestDistance = 100000f;
		float nextBestDistance = 100000f;
		if (this.points.Length < 2)
		{
			GeneratedPlugin.DebugLog("bad spline too short");
		}
		for (int i = 0; i < this.points.Length; i++)
		{
			float magnitude = (this.points[i] - point).magnitude;
			if (magnitude < closestDistance)
			{
				// The old best becomes the second best when a new closest point is found.
				nextBestIndex = result;
				nextBestDistance = closestDistance;
				result = i;
				closestDistance = magnitude;
			}
			else if (magnitude < nextBestDistance)
			{
				nextBestIndex = i;
				nextBestDistance = magnitude;
			}
		}
		if (result == -1)
		{
			GeneratedPlugin.DebugLog("spline is really far away and function is returning bad value");
		}
		return result;
	}

	public bool top;

	public bool reverse;

	private Spline spline;

	public Vector3[] points;

	public int num = 1;
}
