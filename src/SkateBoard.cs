using UnityEngine;

/// <summary>
/// The rider's board: after each move (Late) it probes the ground under the rider and under each
/// wheel, keeps the ground point, normals, object and terrain, snaps the rider onto the ground in
/// ground-snapping states, pushes it out of the ground otherwise, and reports contact to the
/// skater (iWheelCollided / iAir) for the next tick's transitions.
/// </summary>
public class SkateBoard : MonoBehaviour
{
	// Wheels in the order front-left, front-right, back-right, back-left; the first half are the
	// front wheels.
	public Wheel[] wheel = new Wheel[0];
	public Vector3 boxSize = new Vector3(0.3f, 0.1f, 1.5f);
	public float terrainPitch = 1f;
	// Height above the wheels that probes start from, and the contact tolerance below them.
	public float probeHeight = 1f;
	public float skin = 0.05f;

	internal Skater skater;
	internal Vector3 groundNormal = Vector3.up;
	internal Transform groundObject;
	internal TerrainType boardTerrain, bodyTerrain, wheelTerrain;
	internal Vector3 boardVel;
	// Snap reach below the board per second of frame time: 100 pulls the board down hard after a
	// landing, 11 is normal riding, 5 lets the board leave a ramp's lip.
	internal float magicFactorOfGroundSnapping = 11f;

	Vector3 groundPoint;
	Vector3 frontNormal = Vector3.up, backNormal = Vector3.up;
	Vector2 lightmapCoords;
	Vector3 lastPos;
	Probe probe = new Probe(Skater.collisionMask);

	internal Transform myTransform
	{
		get { return transform; }
	}

	public Vector3 GetGroundNormal() { return groundNormal; }
	public Vector3 GetGroundNormalFrontWheels() { return frontNormal; }
	public Vector3 GetGroundNormalBackWheels() { return backNormal; }
	public Vector3 GetGroundPoint() { return groundPoint; }
	public TerrainType GetGroundTerrain() { return wheelTerrain; }
	public Vector2 GetGroundLightmapCoords() { return lightmapCoords; }

	public bool FrontCollided()
	{
		return Collided(0, wheel.Length / 2);
	}

	public bool BackCollided()
	{
		return Collided(wheel.Length / 2, wheel.Length);
	}

	bool Collided(int from, int to)
	{
		for (int i = from; i < to; i++)
			if (wheel[i].collidedThisFrame)
				return true;
		return false;
	}

	public void Reset()
	{
		groundNormal = frontNormal = backNormal = myTransform.up;
		groundPoint = lastPos = myTransform.position;
		boardVel = Vector3.zero;
		magicFactorOfGroundSnapping = 11f;
		foreach (Wheel w in wheel)
			w.collidedThisFrame = false;
	}

	/// <summary>
	/// Ground contact after the rider has moved this frame.
	/// </summary>
	public void Late()
	{
		Transform body = skater.myTransform;
		float dt = skater.dT;
		bool snap = skater.groundSnapping;
		bool respond = !skater.ignoreGroundSnapCollision;

		// The turn PhysicsBase gave the body this tick is given to the ideal rotation too, so
		// the late slerp towards it does not undo steering or spins.
		skater.idealRotation = Quaternion.AngleAxis(skater.facingSpeed * dt, body.up) * skater.idealRotation;

		Vector3 up = snap ? groundNormal : Vector3.up;
		float into = Mathf.Max(0f, -Vector3.Dot(skater.velocity, up)) * dt;
		float reach = snap ? skin + magicFactorOfGroundSnapping * dt : skin;
		float start = probeHeight + into;

		myTransform.position = body.position;
		myTransform.rotation = body.rotation;

		if (probe.Cast(body.position + up * start, -up, start + reach, body))
		{
			RaycastHit hit = probe.hit;
			groundPoint = hit.point;
			groundNormal = hit.normal;
			groundObject = hit.transform;
			lightmapCoords = hit.lightmapCoord;
			SetGroundTerrain(hit.collider);
			skater.iWheelCollided = true;

			// Snapping lands the rider on the ground and keeps its motion along it; otherwise
			// the rider is only pushed out when it went below the surface, its velocity kept so
			// the landing can judge the impact.
			if (respond && (snap || Vector3.Dot(hit.point - body.position, up) > 0f))
			{
				body.position = hit.point;
				if (skater.body != null)
					skater.body.position = hit.point;
			}
			if (respond && snap)
			{
				skater.velocity = Util.ProjectOntoPlane(skater.velocity, groundNormal);
				if (!skater.noBoardRotFromColl)
					skater.idealRotation = Quaternion.LookRotation(Util.ProjectOntoPlane(skater.idealRotation * Vector3.forward, groundNormal), groundNormal);
			}
		}
		else
		{
			skater.iAir = true;
		}

		if (snap)
			myTransform.rotation = Quaternion.LookRotation(Util.ProjectOntoPlane(body.forward, groundNormal), groundNormal);
		myTransform.position = body.position;

		frontNormal = backNormal = groundNormal;
		Vector3 front = Vector3.zero, back = Vector3.zero;
		for (int i = 0; i < wheel.Length; i++)
		{
			Wheel w = wheel[i];
			w.lastPos = w.curPos;
			w.curPos = w.myTransform.position;
			w.collidedThisFrame = w.probe.Cast(w.curPos + up * start, -up, start + reach, body);
			if (w.collidedThisFrame)
			{
				w.groundNorm = w.probe.hit.normal;
				w.groundPos = w.probe.hit.point;
				if (i < wheel.Length / 2)
					front += w.groundNorm;
				else
					back += w.groundNorm;
			}
		}
		if (front != Vector3.zero)
			frontNormal = front.normalized;
		if (back != Vector3.zero)
			backNormal = back.normalized;
	}

	/// <summary>
	/// A replayed pose moves the rider directly; the board follows it.
	/// </summary>
	public void LateReplay()
	{
		myTransform.position = skater.myTransform.position;
		myTransform.rotation = skater.myTransform.rotation;
	}

	/// <summary>
	/// After animation: the board's speed over the frame, used by bounces and sounds.
	/// </summary>
	public void PostAnim()
	{
		if (skater.dT > 0f)
			boardVel = (myTransform.position - lastPos) / skater.dT;
		lastPos = myTransform.position;
	}

	public void SetGroundTerrain(Collider c)
	{
		TerrainType type = TerrainType.Default;
		Terrain terrain = c.GetComponent<Terrain>();
		if (terrain != null)
		{
			Vector3 p = skater != null ? skater.myTransform.position : myTransform.position;
			TerrainManager tm = TerrainManager.instance;
			type = tm != null && tm.terrainAlphas != null && tm.terrainAlphas.rock != null && tm.terrainAlphas.rock.Length > 0
				? GetTerrainAlpha.GetTerrainType(terrain, p.x, p.z) : TerrainType.Powder;
		}
		boardTerrain = bodyTerrain = wheelTerrain = type;
	}
}
