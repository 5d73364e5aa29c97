// Stands in for UnityEngine.TrackedReference: base of AnimationState.
namespace UnityEngine
{
	public class TrackedReference
	{
	}
}
