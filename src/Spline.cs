using UnityEngine;

/// <summary>
/// A Catmull-Rom curve through control nodes given in local space; InterpolatedPoints are in
/// world space, `steps` points per segment plus the last node.
/// </summary>
public class Spline : MonoBehaviour
{
	public Vector3[] nodes;
	public int steps = 8;

	public Vector3[] InterpolatedPoints
	{
		get
		{
			if (nodes == null || nodes.Length == 0)
				return new Vector3[0];
			int n = nodes.Length;
			Vector3[] points = new Vector3[(n - 1) * steps + 1];
			for (int i = 0; i < n - 1; i++)
			{
				Vector3 p0 = nodes[Mathf.Max(i - 1, 0)], p1 = nodes[i], p2 = nodes[i + 1], p3 = nodes[Mathf.Min(i + 2, n - 1)];
				for (int j = 0; j < steps; j++)
				{
					float t = (float)j / steps, t2 = t * t, t3 = t2 * t;
					Vector3 p = 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
					points[i * steps + j] = transform.TransformPoint(p);
				}
			}
			points[points.Length - 1] = transform.TransformPoint(nodes[n - 1]);
			return points;
		}
	}
}
