using UnityEngine;

// Token: 0x02000247 RID: 583
[RequireComponent(typeof(Spline))]
public class SplineRail : MonoBehaviour
{
	// Token: 0x060013A1 RID: 5025 RVA: 0x000685A4 File Offset: 0x000667A4
	private void Awake()
	{
	}

	// Token: 0x060013A2 RID: 5026 RVA: 0x000685A8 File Offset: 0x000667A8
	private void Start()
	{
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
			int pointCount = this.spline.InterpolatedPoints.Length;
			this.points = new Vector3[pointCount];
			for (int i = 0; i < pointCount; i++)
			{
				this.points[i] = this.spline.InterpolatedPoints[i];
			}
		}
	}

	// Token: 0x060013A3 RID: 5027 RVA: 0x00068684 File Offset: 0x00066884
	public int GetClosestIndex(Vector3 point, out int nextBestIndex)
	{
		int result = -1;
		nextBestIndex = -1;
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

	// Token: 0x04000EF4 RID: 3828
	public bool top;

	// Token: 0x04000EF5 RID: 3829
	public bool reverse;

	// Token: 0x04000EF6 RID: 3830
	private Spline spline;

	// Token: 0x04000EF7 RID: 3831
	public Vector3[] points;

	// Token: 0x04000EF8 RID: 3832
	public int num = 1;
}
