// Stands in for UnityEngine.Physics: ray casts against the scene's colliders, rigidbody integration, trigger messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		public const int IgnoreRaycastLayer = 4;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
		internal static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
		// Ordered trigger pairs touching at the last step: (receiver, other).
		static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return Raycast(origin, direction, out hit, distance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			List<RaycastHit> hits = Cast(origin, direction, distance, layerMask);
			hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
			return hits.Count > 0;
		}

		public static bool Raycast(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return Raycast(ray.origin, ray.direction, out hit, distance, layerMask);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask);
		}

		public static RaycastHit[] RaycastAll(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(ray.origin, ray.direction, distance, layerMask).ToArray();
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, direction, distance, layerMask).ToArray();
		}

		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
		{
			if (ignore)
			{
				ignored.Add((collider1, collider2));
				ignored.Add((collider2, collider1));
			}
			else
			{
				ignored.Remove((collider1, collider2));
				ignored.Remove((collider2, collider1));
			}
		}

		// Hits sorted by distance, on enabled colliders of active objects whose layer is in the mask.
		static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float distance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			if (direction.sqrMagnitude == 0)
				return hits;
			Ray ray = new Ray(origin, direction.normalized);
			foreach (Collider c in Colliders())
			{
				RaycastHit hit;
				if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.Raycast(ray, out hit, distance))
					hits.Add(hit);
			}
			// Hits are sorted nearest first, so RaycastAll returns them in that order too, unlike
			// Unity, which leaves the order of RaycastAll results undefined.
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits;
		}

		static List<Collider> Colliders()
		{
			List<Collider> list = new List<Collider>();
			foreach (Object o in Object.FindObjectsOfType(typeof(Collider)))
			{
				Collider c = (Collider)o;
				if (c.enabled)
					list.Add(c);
			}
			return list;
		}

		static int Depth(Transform t)
		{
			int d = 0;
			for (t = t.parent; t != null; t = t.parent)
				d++;
			return d;
		}

		// One physics step (called by the player loop): animations, sounds, free bodies, then trigger messages.
		internal static void Simulate(float dt)
		{
			Animation.Tick(dt);
			AudioSource.Tick(dt);
			List<Rigidbody> bodies = new List<Rigidbody>();
			foreach (Object o in Object.FindObjectsOfType(typeof(Rigidbody)))
				if (!((Rigidbody)o).isKinematic)
					bodies.Add((Rigidbody)o);
			// World poses are computed first and set parents first, since bodies move independently of the hierarchy.
			bodies.Sort((a, b) => Depth(a.transform).CompareTo(Depth(b.transform)));
			Vector3[] pos = new Vector3[bodies.Count];
			Quaternion[] rot = new Quaternion[bodies.Count];
			for (int i = 0; i < bodies.Count; i++)
			{
				Rigidbody b = bodies[i];
				Vector3 v = b.velocity + (b.useGravity ? gravity : Vector3.zero) * dt + b.force / b.mass * dt;
				// Angular velocity is never damped in this stub, unlike Unity, which also applies
				// the body's angular drag each step.
				b.velocity = v * Math.Max(0f, 1f - b.drag * dt);
				b.force = Vector3.zero;
				pos[i] = b.position + b.velocity * dt;
				Vector3 w = b.angularVelocity;
				rot[i] = w.sqrMagnitude > 0 ? Quaternion.AngleAxis(w.magnitude * dt * 57.29578f, w.normalized) * b.rotation : b.rotation;
			}
			for (int i = 0; i < bodies.Count; i++)
			{
				bodies[i].position = pos[i];
				bodies[i].rotation = rot[i];
			}
			Triggers();
		}

		static void Triggers()
		{
			List<Collider> cols = Colliders();
			Bounds[] bounds = new Bounds[cols.Count];
			Rigidbody[] bodies = new Rigidbody[cols.Count];
			for (int i = 0; i < cols.Count; i++)
			{
				bounds[i] = cols[i].bounds;
				bodies[i] = cols[i].attachedRigidbody;
			}
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < cols.Count; i++)
			{
				if (!cols[i].isTrigger)
					continue;
				for (int j = 0; j < cols.Count; j++)
				{
					Rigidbody a = bodies[i], b = bodies[j];
					if (i == j || (a == null && b == null) || a == b || (a != null && !a.detectCollisions) || (b != null && !b.detectCollisions)
						|| ignored.Contains((cols[i], cols[j])) || !Overlap(bounds[i], bounds[j]))
						continue;
					now.Add((cols[i], cols[j]));
					now.Add((cols[j], cols[i]));
				}
			}
			HashSet<(Collider, Collider)> before = contacts;
			contacts = now;
			foreach ((Collider, Collider) p in now)
				Send(p.Item1, before.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter", p.Item2);
			foreach ((Collider, Collider) p in before)
				if (!now.Contains(p) && cols.Contains(p.Item1) && cols.Contains(p.Item2))
					Send(p.Item1, "OnTriggerExit", p.Item2);
		}

		/// <summary>
		/// Triggers compare axis-aligned bounds only, so a sphere trigger fires near its box
		/// corners where the sphere itself never reaches, unlike Unity, which tests the colliders'
		/// true shapes.
		/// </summary>
		static bool Overlap(Bounds a, Bounds b)
		{
			Vector3 d = a.center - b.center, e = a.extents + b.extents;
			return Math.Abs(d.x) <= e.x && Math.Abs(d.y) <= e.y && Math.Abs(d.z) <= e.z;
		}

		// Like Unity, the message goes to the collider's object and to its rigidbody's object when that differs.
		static void Send(Collider to, string message, Collider other)
		{
			if (to == null)
				return;
			GameObject go = to.gameObject;
			MonoBehaviour.SendMessageTo(go, message, other);
			Rigidbody body = to.attachedRigidbody;
			if (body != null && body.gameObject != go)
				MonoBehaviour.SendMessageTo(body.gameObject, message, other);
		}
	}
}
