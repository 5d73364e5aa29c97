// Stands in for UnityEngine.AnimationClip: a named clip with a length and no curves.
namespace UnityEngine
{
	public class AnimationClip : Motion
	{
		public float length;
		public WrapMode wrapMode;
	}
}
