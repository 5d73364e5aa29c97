// Stands in for UnityEngine.Gizmos: editor drawing, which draws nothing here.
namespace UnityEngine
{
	public class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawIcon(Vector3 center, string name, bool allowScaling = true) { }
	}
}
