// Stands in for UnityEngine.Light: holds its settings, lights nothing.
namespace UnityEngine
{
	public class Light : Behaviour
	{
		public LightType type = LightType.Point;
		public Color color = Color.white;
		public float intensity = 1f;
		public float range = 10f;
		public Flare flare;
	}
}
