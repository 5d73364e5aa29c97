// Stands in for UnityEngine.SphereCollider: a sphere scaled by the largest axis of the transform's scale.
namespace UnityEngine
{
	public class SphereCollider : Collider
	{
		[SerializeField] Vector3 m_Center;
		[SerializeField] float m_Radius = 0.5f;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public float radius { get { return m_Radius; } set { m_Radius = value; } }

		float WorldRadius()
		{
			Vector3 s = transform.lossyScale;
			return m_Radius * MaxAbs(MaxAbs(s.x, s.y), s.z);
		}

		internal override bool Cast(Vector3 o, Vector3 d, out float t, out Vector3 n)
		{
			Vector3 c = transform.TransformPoint(m_Center);
			t = SphereT(o, d, c, WorldRadius());
			n = (o + d * t - c).normalized;
			return t >= 0;
		}

		internal override Bounds GetBounds()
		{
			float r = WorldRadius();
			return new Bounds(transform.TransformPoint(m_Center), new Vector3(r, r, r) * 2f);
		}
	}
}
