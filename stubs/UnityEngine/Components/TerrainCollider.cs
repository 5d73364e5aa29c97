// Stands in for UnityEngine.TerrainCollider: the TerrainData height field at the transform's position.
using System;

namespace UnityEngine
{
	public class TerrainCollider : Collider
	{
		[SerializeField] TerrainData m_TerrainData;

		public TerrainData terrainData { get { return m_TerrainData; } set { m_TerrainData = value; } }

		// Height of the surface above the ray at distance t (negative once below it).
		float Above(Vector3 o, Vector3 d, float t)
		{
			Vector3 p = o + d * t, pos = transform.position, s = m_TerrainData.size;
			return p.y - pos.y - m_TerrainData.GetInterpolatedHeight((p.x - pos.x) / s.x, (p.z - pos.z) / s.z);
		}

		internal override bool Cast(Vector3 o, Vector3 d, out float t, out Vector3 n)
		{
			float tmax, sign;
			int axis;
			n = Vector3.zero;
			t = 0;
			if (m_TerrainData == null)
				return false;
			Vector3 s = m_TerrainData.size, h = s * 0.5f;
			if (!Slab(o, d, transform.position + h, h, out t, out tmax, out axis, out sign) || tmax < 0)
				return false;
			t = Math.Max(t, 0f);
			if (Above(o, d, t) <= 0)
				return false;
			float step = Math.Max(Math.Min(s.x, s.z) / Math.Max(m_TerrainData.heightmapResolution - 1, 1) * 0.5f, 0.01f);
			for (float lo = t; lo < tmax; lo += step)
			{
				float hi = Math.Min(lo + step, tmax);
				if (Above(o, d, hi) > 0)
					continue;
				float a = lo;
				// Bisection narrows the crossing to the bilinear height surface, whereas Unity's
				// collider intersects the height field's triangles, so hit points between samples
				// can differ slightly.
				for (int i = 0; i < 24; i++)
				{
					float m = (a + hi) * 0.5f;
					if (Above(o, d, m) > 0) a = m; else hi = m;
				}
				t = hi;
				Vector2 uv = TexCoord(o + d * t);
				n = m_TerrainData.GetInterpolatedNormal(uv.x, uv.y);
				return true;
			}
			return false;
		}

		internal override Vector2 TexCoord(Vector3 p)
		{
			Vector3 pos = transform.position, s = m_TerrainData.size;
			return new Vector2((p.x - pos.x) / s.x, (p.z - pos.z) / s.z);
		}

		internal override Bounds GetBounds()
		{
			Vector3 s = m_TerrainData != null ? m_TerrainData.size : Vector3.zero;
			return new Bounds(transform.position + s * 0.5f, s);
		}
	}
}
