// Stand-in for UnityEngine.LayerMask (Unity 4 API), over a layer-name table the host may extend.
namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Hud", "TrickButton",
			"", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" };

		int m_Mask;

		public int value { get { return m_Mask; } set { m_Mask = value; } }

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }

		public static int NameToLayer(string layerName) { return string.IsNullOrEmpty(layerName) ? -1 : System.Array.IndexOf(s_Names, layerName); }
		public static string LayerToName(int layer) { return layer >= 0 && layer < 32 ? s_Names[layer] : ""; }
		/// <summary>
		/// Unity has no such call; its layer names come from project settings.
		/// </summary>
		public static void SetLayerName(int layer, string name) { s_Names[layer] = name ?? ""; }
	}
}
