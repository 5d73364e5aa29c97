// Stands in for UnityEngine.Renderer: holds materials and lightmap settings, draws nothing.
namespace UnityEngine
{
	public class Renderer : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] Material[] m_Materials = new Material[0];
		[SerializeField] int m_LightmapIndex = -1;
		[SerializeField] Vector4 m_LightmapTilingOffset = new Vector4(1f, 1f, 0f, 0f);

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public int lightmapIndex { get { return m_LightmapIndex; } set { m_LightmapIndex = value; } }
		public Vector4 lightmapTilingOffset { get { return m_LightmapTilingOffset; } set { m_LightmapTilingOffset = value; } }

		public Material[] sharedMaterials
		{
			get { return (Material[])m_Materials.Clone(); }
			set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; }
		}

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set
			{
				if (m_Materials.Length == 0)
					m_Materials = new Material[1];
				m_Materials[0] = value;
			}
		}

		// The first access makes this renderer its own copy of the shared material, as Unity does (a clone makes its own again).
		public Material material
		{
			get
			{
				Material shared = sharedMaterial;
				if (shared != null && (object)shared.owner != this)
				{
					Material copy = new Material(shared);
					copy.name = shared.name + " (Instance)";
					copy.owner = this;
					sharedMaterial = copy;
				}
				return sharedMaterial;
			}
			set
			{
				if (value != null)
					value.owner = this;
				sharedMaterial = value;
			}
		}
	}
}
