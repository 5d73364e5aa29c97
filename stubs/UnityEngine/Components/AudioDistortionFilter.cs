// Stands in for UnityEngine.AudioDistortionFilter: holds its level, filters nothing.
namespace UnityEngine
{
	public class AudioDistortionFilter : Behaviour
	{
		public float distortionLevel = 0.5f;
	}
}
