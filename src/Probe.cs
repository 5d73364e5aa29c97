using UnityEngine;

/// <summary>
/// A ray cast against a fixed layer mask that keeps its nearest solid hit (triggers and the
/// caster's own colliders are passed through); each Wheel owns one.
/// </summary>
public class Probe
{
	int layerMask;
	internal RaycastHit hit;

	public Probe(int mask)
	{
		layerMask = mask;
	}

	public bool Cast(Vector3 origin, Vector3 direction, float distance, Transform ignore)
	{
		bool found = false;
		foreach (RaycastHit h in Physics.RaycastAll(origin, direction, distance, layerMask))
		{
			if (h.collider.isTrigger || Under(h.transform, ignore) || (found && h.distance >= hit.distance))
				continue;
			hit = h;
			found = true;
		}
		return found;
	}

	static bool Under(Transform t, Transform root)
	{
		for (; t != null && root != null; t = t.parent)
			if (t == root)
				return true;
		return false;
	}
}
