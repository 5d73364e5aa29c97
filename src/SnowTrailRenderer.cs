using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The track a board or ski leaves in the snow: a line through the points it passes, one every minSegmentLength,
/// keeping the last maxPoints. Off until Init, which the rider calls on devices that can afford it.
/// </summary>
public class SnowTrailRenderer : MonoBehaviour
{
	public float minSegmentLength = 0.5f;
	public int maxPoints = 64;
	
	private List<Vector3> points = new List<Vector3>();
	private LineRenderer line;
	
	void Awake()
	{
		enabled = false;
	}
	
	public void Init()
	{
		points.Clear();
		line = GetComponent<LineRenderer>();
		enabled = true;
	}
	
	void LateUpdate()
	{
		Vector3 pos = transform.position;
		if (points.Count > 0 && (pos - points[points.Count - 1]).magnitude < minSegmentLength)
			return;
		
		points.Add(pos);
		if (points.Count > maxPoints)
			points.RemoveAt(0);
		
		if (line != null)
		{
			line.SetVertexCount(points.Count);
			for (int i = 0; i < points.Count; i++)
				line.SetPosition(i, points[i]);
		}
	}
}
