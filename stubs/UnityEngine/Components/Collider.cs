// Stands in for UnityEngine.Collider: the shape base of the stand-in's ray casts and trigger tests.
using System;

namespace UnityEngine
{
	public abstract class Collider : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] bool m_IsTrigger;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
		public Bounds bounds { get { return GetBounds(); } }

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody r = t.GetComponent<Rigidbody>();
					if (r != null)
						return r;
				}
				return null;
			}
		}

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			float t;
			Vector3 n;
			if (!Cast(ray.origin, ray.direction, out t, out n) || t > distance)
				return false;
			hitInfo.point = ray.origin + ray.direction * t;
			hitInfo.normal = n;
			hitInfo.distance = t;
			hitInfo.collider = this;
			hitInfo.textureCoord = hitInfo.lightmapCoord = TexCoord(hitInfo.point);
			return true;
		}

		// Casts a unit-direction ray from outside the shape: t >= 0 and the world normal of the entry point.
		internal abstract bool Cast(Vector3 o, Vector3 d, out float t, out Vector3 n);
		internal abstract Bounds GetBounds();
		internal virtual Vector2 TexCoord(Vector3 p) { return Vector2.zero; }

		internal static float At(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }

		static Vector3 Unit(int i) { return new Vector3(i == 0 ? 1 : 0, i == 1 ? 1 : 0, i == 2 ? 1 : 0); }

		// Slab test of a ray against the axis box c +- e: entry/exit distances and the entry face (axis, sign).
		internal static bool Slab(Vector3 o, Vector3 d, Vector3 c, Vector3 e, out float tmin, out float tmax, out int axis, out float sign)
		{
			tmin = float.NegativeInfinity;
			tmax = float.PositiveInfinity;
			axis = -1;
			sign = 0;
			for (int i = 0; i < 3; i++)
			{
				float oi = At(o, i) - At(c, i), di = At(d, i), ei = At(e, i);
				if (di == 0)
				{
					if (oi < -ei || oi > ei)
						return false;
					continue;
				}
				float t1 = (-ei - oi) / di, t2 = (ei - oi) / di, s = -1;
				if (t1 > t2)
				{
					float tmp = t1; t1 = t2; t2 = tmp;
					s = 1;
				}
				if (t1 > tmin) { tmin = t1; axis = i; sign = s; }
				if (t2 < tmax) tmax = t2;
				if (tmin > tmax)
					return false;
			}
			return true;
		}

		// An oriented box (local center c, half size e) under a transform, hit from outside.
		internal static bool CastBox(Transform tr, Vector3 c, Vector3 e, Vector3 o, Vector3 d, out float t, out Vector3 n)
		{
			Vector3 lo = tr.InverseTransformPoint(o), ld = tr.InverseTransformPoint(o + d) - lo;
			float tmax, sign;
			int axis;
			n = Vector3.zero;
			if (!Slab(lo, ld, c, e, out t, out tmax, out axis, out sign) || axis < 0 || t < 0)
				return false;
			Vector3 w0 = tr.TransformPoint(c), a = tr.TransformPoint(c + Unit((axis + 1) % 3)) - w0, b = tr.TransformPoint(c + Unit((axis + 2) % 3)) - w0;
			n = Vector3.Cross(a, b).normalized;
			if (Vector3.Dot(n, tr.TransformPoint(c + Unit(axis)) - w0) * sign < 0)
				n = -n;
			return true;
		}

		internal static Bounds BoxBounds(Transform tr, Vector3 c, Vector3 e)
		{
			Vector3 w0 = tr.TransformPoint(c), ext = Vector3.zero;
			for (int i = 0; i < 3; i++)
			{
				Vector3 a = (tr.TransformPoint(c + Unit(i)) - w0) * At(e, i);
				ext += new Vector3(Math.Abs(a.x), Math.Abs(a.y), Math.Abs(a.z));
			}
			return new Bounds(w0, ext * 2f);
		}

		// Distance along a unit ray to a sphere entered from outside, or -1.
		internal static float SphereT(Vector3 o, Vector3 d, Vector3 c, float r)
		{
			Vector3 oc = o - c;
			float b = Vector3.Dot(oc, d), cc = Vector3.Dot(oc, oc) - r * r, h = b * b - cc;
			if (cc < 0 || h < 0)
				return -1;
			return -b - (float)Math.Sqrt(h);
		}

		internal static float MaxAbs(float a, float b) { return Math.Max(Math.Abs(a), Math.Abs(b)); }
	}
}
