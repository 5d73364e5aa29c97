// Stands in for UnityEngine.CapsuleCollider: a capsule along the local X, Y or Z axis.
using System;

namespace UnityEngine
{
	public class CapsuleCollider : Collider
	{
		[SerializeField] Vector3 m_Center;
		[SerializeField] float m_Radius = 0.5f;
		[SerializeField] float m_Height = 2f;
		[SerializeField] int m_Direction = 1;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public float radius { get { return m_Radius; } set { m_Radius = value; } }
		public float height { get { return m_Height; } set { m_Height = value; } }
		public int direction { get { return m_Direction; } set { m_Direction = value; } }

		// World segment ends and radius.
		void Segment(out Vector3 pa, out Vector3 pb, out float r)
		{
			Vector3 s = transform.lossyScale, u = new Vector3(m_Direction == 0 ? 1 : 0, m_Direction == 1 ? 1 : 0, m_Direction == 2 ? 1 : 0);
			r = m_Radius * MaxAbs(At(s, (m_Direction + 1) % 3), At(s, (m_Direction + 2) % 3));
			float half = Math.Max(m_Height * Math.Abs(At(s, m_Direction)) * 0.5f - r, 0f);
			Vector3 c = transform.TransformPoint(m_Center), a = (transform.TransformPoint(m_Center + u) - c).normalized * half;
			pa = c - a;
			pb = c + a;
		}

		internal override bool Cast(Vector3 o, Vector3 d, out float t, out Vector3 n)
		{
			Vector3 pa, pb;
			float r;
			Segment(out pa, out pb, out r);
			Vector3 ba = pb - pa, oa = o - pa;
			float baba = Vector3.Dot(ba, ba);
			n = Vector3.zero;
			t = -1;
			if ((oa - ba * (baba > 0 ? Mathf.Clamp01(Vector3.Dot(oa, ba) / baba) : 0)).sqrMagnitude < r * r)
				return false;
			float bard = Vector3.Dot(ba, d), baoa = Vector3.Dot(ba, oa), a = baba - bard * bard;
			float b = baba * Vector3.Dot(d, oa) - baoa * bard, c = baba * Vector3.Dot(oa, oa) - baoa * baoa - r * r * baba, h = b * b - a * c;
			if (a > 1e-6f && h >= 0)
			{
				float tc = (-b - (float)Math.Sqrt(h)) / a, y = baoa + tc * bard;
				if (tc >= 0 && y > 0 && y < baba)
					t = tc;
			}
			foreach (Vector3 e in new[] { pa, pb })
			{
				float ts = SphereT(o, d, e, r);
				if (ts >= 0 && (t < 0 || ts < t))
					t = ts;
			}
			if (t < 0)
				return false;
			Vector3 p = o + d * t;
			n = (p - (pa + ba * (baba > 0 ? Mathf.Clamp01(Vector3.Dot(p - pa, ba) / baba) : 0))).normalized;
			return true;
		}

		internal override Bounds GetBounds()
		{
			Vector3 pa, pb;
			float r;
			Segment(out pa, out pb, out r);
			Vector3 h = (pb - pa) * 0.5f;
			return new Bounds(pa + h, (new Vector3(Math.Abs(h.x), Math.Abs(h.y), Math.Abs(h.z)) + new Vector3(r, r, r)) * 2f);
		}
	}
}
