// Stands in for UnityEngine.Mesh: vertex arrays and bounds, no GPU data.
namespace UnityEngine
{
	public class Mesh : Object
	{
		Vector3[] m_Vertices = new Vector3[0];
		// The filter whose own mesh this is (see MeshFilter.mesh).
		internal MeshFilter owner;

		public Vector3[] vertices
		{
			get { return (Vector3[])m_Vertices.Clone(); }
			set
			{
				m_Vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0];
				RecalculateBounds();
			}
		}
		/// <summary>
		/// uv and uv2 hand out the stored array itself in this stub, unlike Unity, whose getters
		/// return a copy.
		/// </summary>
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Vector2[] uv2 { get; set; } = new Vector2[0];
		public Bounds bounds { get; set; }
		public int vertexCount { get { return m_Vertices.Length; } }

		public void RecalculateBounds()
		{
			if (m_Vertices.Length == 0)
			{
				bounds = new Bounds();
				return;
			}
			Vector3 lo = m_Vertices[0], hi = lo;
			foreach (Vector3 v in m_Vertices)
			{
				lo = Vector3.Min(lo, v);
				hi = Vector3.Max(hi, v);
			}
			bounds = new Bounds((lo + hi) * 0.5f, hi - lo);
		}

		internal Mesh Copy()
		{
			return new Mesh { name = name + " Instance", m_Vertices = m_Vertices, uv = (Vector2[])uv.Clone(), uv2 = (Vector2[])uv2.Clone(), bounds = bounds };
		}
	}
}
