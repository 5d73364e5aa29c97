// Stands in for UnityEngine.MeshCollider: hit and bounded as the box of its mesh's bounds.
namespace UnityEngine
{
	public class MeshCollider : Collider
	{
		[SerializeField] Mesh m_Mesh;

		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }

		Mesh ActiveMesh()
		{
			if (m_Mesh != null)
				return m_Mesh;
			MeshFilter f = GetComponent<MeshFilter>();
			return f != null ? f.sharedMesh : null;
		}

		internal override bool Cast(Vector3 o, Vector3 d, out float t, out Vector3 n)
		{
			Mesh m = ActiveMesh();
			if (m == null)
			{
				t = 0;
				n = Vector3.zero;
				return false;
			}
			// Hits the box of the mesh bounds, unlike Unity, which hits the mesh triangles.
			return CastBox(transform, m.bounds.center, m.bounds.extents, o, d, out t, out n);
		}

		internal override Bounds GetBounds()
		{
			Mesh m = ActiveMesh();
			return m == null ? new Bounds(transform.position, Vector3.zero) : BoxBounds(transform, m.bounds.center, m.bounds.extents);
		}
	}
}
