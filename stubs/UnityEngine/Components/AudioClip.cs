// Stands in for UnityEngine.AudioClip: a named sound of a given length, with no samples.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length;
	}
}
