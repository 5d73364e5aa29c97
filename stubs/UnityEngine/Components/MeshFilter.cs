// Stands in for UnityEngine.MeshFilter: sharedMesh, and mesh as this filter's own copy made on first access.
namespace UnityEngine
{
	public class MeshFilter : Component
	{
		[SerializeField] Mesh m_Mesh;

		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }

		public Mesh mesh
		{
			get
			{
				if (m_Mesh != null && (object)m_Mesh.owner != this)
				{
					m_Mesh = m_Mesh.Copy();
					m_Mesh.owner = this;
				}
				return m_Mesh;
			}
			set
			{
				if (value != null)
					value.owner = this;
				m_Mesh = value;
			}
		}
	}
}
