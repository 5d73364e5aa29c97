using UnityEngine;

/// <summary>
/// Rails: senses a rail (a TagComponent rail with a SplineRail) under the board, and while in the
/// Grinding state carries the rider along the rail's points until it runs off an end or too slow.
/// </summary>
public class Grinding : MonoBehaviour
{
	public float minSpeed = 4f;
	public float dismountHop = 2f;
	// How far below the feet a rail is still taken.
	public float senseReach = 0.3f;

	internal bool grindOn;
	internal bool grindLeft;
	internal bool grindJump;
	internal bool killGrinding;
	internal bool dismounted;
	internal GameObject grindObj;
	internal Vector3 grindVect;
	internal Vector3 grindStartCorner;
	internal Quaternion originalRotation;
	internal bool wasFakey;

	Skater skater;
	SplineRail rail;
	float railSpeed;
	float grindTime;
	Probe probe = new Probe(Skater.collisionMask);

	void Awake()
	{
		skater = GetComponent<Skater>();
	}

	public void UpdateSenses()
	{
		if (skater.lState == Skater.Loco.Grinding)
		{
			skater.iGrind = grindOn;
			if (killGrinding || railSpeed < minSpeed)
				skater.iDismount = true;
			return;
		}
		// After a grind, rails are ignored until the rider is back on the ground; in the air
		// they are taken only on the way down.
		if (killGrinding || dismounted || (skater.AirState() && skater.velocity.y > 0f))
			return;
		Transform body = skater.myTransform;
		float start = 1f + Mathf.Max(0f, -skater.velocity.y) * skater.dT;
		if (probe.Cast(body.position + Vector3.up * start, Vector3.down, start + senseReach, body)
			&& TagComponent.IsRail(probe.hit.collider.gameObject))
		{
			SplineRail r = probe.hit.collider.GetComponent<SplineRail>();
			if (r != null && r.points != null && r.points.Length > 1)
			{
				grindObj = r.gameObject;
				skater.iGrind = true;
			}
		}
	}

	public void GrindStart()
	{
		rail = grindObj.GetComponent<SplineRail>();
		Transform body = skater.myTransform;
		wasFakey = skater.fakey;
		originalRotation = body.rotation;
		grindTime = 0f;
		grindOn = true;
		killGrinding = false;

		Vector3 tangent;
		bool off;
		grindStartCorner = Nearest(body.position, out tangent, out off);
		float along = Vector3.Dot(skater.velocity, tangent);
		grindVect = along < 0f ? -tangent : tangent;
		railSpeed = Mathf.Max(Mathf.Abs(along), minSpeed);
		grindLeft = Vector3.Dot(grindStartCorner - body.position, body.right) < 0f;

		// Board along the rail is a 50/50 (reversed when riding backwards), across it a slide.
		float facing = Vector3.Dot(Util.ProjectOntoPlane(body.forward, Vector3.up).normalized, grindVect);
		if (facing > 0.707f)
			skater.trickType = grindLeft ? Skater.TrickType.Grind50Backside : Skater.TrickType.Grind50Frontside;
		else if (facing < -0.707f)
			skater.trickType = grindLeft ? Skater.TrickType.Grind50BacksideReversed : Skater.TrickType.Grind50FrontsideReversed;
		else
			skater.trickType = grindLeft != wasFakey ? Skater.TrickType.BoardSlideBack : Skater.TrickType.BoardSlideFront;

		GoalEntry.ObjectHit(GoalTrickObjectType.Rails);
	}

	public void GrindRail(GameObject obj)
	{
		if (rail == null || obj != rail.gameObject)
			return;
		float dT = skater.dT;
		grindTime += dT;
		// Gravity along the rail speeds the rider down a sloped rail and slows it going up.
		railSpeed += Vector3.Dot(Vector3.up * skater.gravity, grindVect) * dT;

		Vector3 tangent;
		bool off;
		Vector3 point = Nearest(skater.myTransform.position, out tangent, out off);
		if (off)
		{
			grindOn = false;
			return;
		}
		grindVect = Vector3.Dot(tangent, grindVect) < 0f ? -tangent : tangent;
		skater.myTransform.position = point;
		if (skater.body != null)
			skater.body.position = point;
		skater.velocity = grindVect * railSpeed;
		skater.board.myTransform.position = point;
		skater.board.myTransform.rotation = skater.myTransform.rotation;
	}

	/// <summary>
	/// The rider keeps the stance it came in with: along the rail for a 50/50, across it for a
	/// slide, facing the side it was facing when the grind began.
	/// </summary>
	public void Turn()
	{
		skater.facingSpeed = 0f;
		skater.pitchSpeed = 0f;
		skater.rollSpeed = 0f;
		if (grindVect == Vector3.zero)
			return;
		Vector3 dir = skater.GrindTrucksTrick(skater.trickType) ? grindVect : Vector3.Cross(Vector3.up, grindVect);
		if (Vector3.Dot(originalRotation * Vector3.forward, dir) < 0f)
			dir = -dir;
		skater.idealRotation = Quaternion.LookRotation(dir, Vector3.up);
		skater.idealRotLerpSpeed = 10f;
	}

	public void GrindExit()
	{
		grindOn = false;
		killGrinding = true;
		if (skater.lState != Skater.Loco.Bailing && skater == GameManager.skater)
			GUIHudScreen.instance.RailLanded(wasFakey, skater.trickType, grindTime);
		skater.idealRotation = Quaternion.LookRotation(grindVect, Vector3.up);
		skater.idealRotLerpSpeed = 5f;
	}

	public void Dismount()
	{
		dismounted = true;
		skater.velocity += Vector3.up * dismountHop;
	}

	public void DismountingUpdate()
	{
		Vector3 flat = Util.ProjectOntoPlane(skater.velocity, Vector3.up);
		if (flat.sqrMagnitude > 0.01f)
			skater.idealRotation = Quaternion.LookRotation(flat, Vector3.up);
	}

	public void DismountExit()
	{
		skater.trickType = Skater.TrickType.NumTricks;
	}

	/// <summary>
	/// Nearest point on the rail's polyline to p, the rail direction there, and whether p lies
	/// beyond an end of the rail.
	/// </summary>
	Vector3 Nearest(Vector3 p, out Vector3 tangent, out bool off)
	{
		Vector3[] pts = rail.points;
		Vector3 best = pts[0];
		tangent = (pts[1] - pts[0]).normalized;
		off = false;
		float bestDist = float.MaxValue;
		for (int i = 0; i < pts.Length - 1; i++)
		{
			Vector3 seg = pts[i + 1] - pts[i];
			float t = Vector3.Dot(p - pts[i], seg) / Mathf.Max(seg.sqrMagnitude, 0.0001f);
			Vector3 q = pts[i] + seg * Mathf.Clamp01(t);
			float d = (p - q).sqrMagnitude;
			if (d < bestDist)
			{
				bestDist = d;
				best = q;
				tangent = seg.normalized;
				off = (i == 0 && t < 0f) || (i == pts.Length - 2 && t > 1f);
			}
		}
		return best;
	}
}
