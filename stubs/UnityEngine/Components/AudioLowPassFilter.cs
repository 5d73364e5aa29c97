// Stands in for UnityEngine.AudioLowPassFilter: holds its cutoff, filters nothing.
namespace UnityEngine
{
	public class AudioLowPassFilter : Behaviour
	{
		public float cutoffFrequency = 5000f;
	}
}
