using UnityEngine;

/// <summary>
/// A jagged line through fixedPoints (local space): numZigs kinks between each pair, pushed sideways by a random
/// amplitude; a tracer shows a random share of the path. Its sound fades and drops in pitch with the main camera's
/// distance between minDistance and maxDistance.
/// </summary>
[RequireComponent(typeof(LineRenderer))]
public class LineEffect : MonoBehaviour
{
	public Vector3[] fixedPoints = new Vector3[2];
	public float lineStartWidth = 1.0f;
	public float lineEndWidth = 1.0f;
	public Color lineStartColor = Color.white;
	public Color lineEndColor = Color.white;
	public int numZigs;
	public float minZigScale;
	public float maxZigScale;
	public float minZigAmp;
	public float maxZigAmp;
	public float minTracerLength = 1.0f;
	public float maxTracerLength = 1.0f;
	public float lineVolume = 1.0f;
	public float minPitch = 1.0f;
	public float maxPitch = 1.0f;
	public float minDistance = 5.0f;
	public float maxDistance = 50.0f;
	
	void Update()
	{
		LineRenderer line = GetComponent<LineRenderer>();
		line.SetWidth(lineStartWidth, lineEndWidth);
		line.SetColors(lineStartColor, lineEndColor);
		
		int segments = Mathf.Max(fixedPoints.Length - 1, 0);
		int total = segments * (numZigs + 1) + 1;
		int shown = Mathf.Clamp(Mathf.RoundToInt(total * Mathf.Clamp01(Random.Range(minTracerLength, maxTracerLength))), Mathf.Min(total, 2), total);
		line.SetVertexCount(shown);
		
		int v = 0;
		for (int s = 0; s <= segments && v < shown; s++)
		{
			Vector3 from = transform.TransformPoint(fixedPoints[s]);
			line.SetPosition(v++, from);
			if (s == segments)
				break;
			Vector3 to = transform.TransformPoint(fixedPoints[s + 1]);
			Vector3 side = Vector3.Cross(to - from, Vector3.up).normalized;
			for (int z = 1; z <= numZigs && v < shown; z++)
			{
				float amp = Random.Range(minZigAmp, maxZigAmp) * Random.Range(minZigScale, maxZigScale) * (z % 2 == 0 ? 1.0f : -1.0f);
				line.SetPosition(v++, Vector3.Lerp(from, to, (float)z / (numZigs + 1)) + side * amp);
			}
		}
		
		if (audio != null && Camera.main != null)
		{
			float dist = (Camera.main.transform.position - transform.position).magnitude;
			float t = Mathf.Clamp01((dist - minDistance) / Mathf.Max(maxDistance - minDistance, 0.001f));
			audio.volume = lineVolume * (1.0f - t);
			audio.pitch = Mathf.Lerp(maxPitch, minPitch, t);
		}
	}
}
