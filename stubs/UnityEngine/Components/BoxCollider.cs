// Stands in for UnityEngine.BoxCollider: an oriented box under the transform's rotation and scale.
namespace UnityEngine
{
	/// <summary>
	/// Ray casts and bounds use the center and half size under the transform's rotation and scale.
	/// </summary>
	public class BoxCollider : Collider
	{
		[SerializeField] Vector3 m_Center;
		[SerializeField] Vector3 m_Size = Vector3.one;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 size { get { return m_Size; } set { m_Size = value; } }
		public Vector3 extents { get { return m_Size * 0.5f; } set { m_Size = value * 2f; } }

		internal override bool Cast(Vector3 o, Vector3 d, out float t, out Vector3 n) { return CastBox(transform, m_Center, extents, o, d, out t, out n); }
		internal override Bounds GetBounds() { return BoxBounds(transform, m_Center, extents); }
	}
}
