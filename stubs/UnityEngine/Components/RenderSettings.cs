// Stands in for UnityEngine.RenderSettings: the scene's ambient light, applied to nothing.
namespace UnityEngine
{
	public static class RenderSettings
	{
		public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
	}
}
