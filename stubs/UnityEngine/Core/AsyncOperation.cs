// Stands in for UnityEngine.AsyncOperation: done when the stand-in's player loop has carried out the operation.
namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		internal bool done;
		public bool isDone { get { return done; } }
		public float progress { get { return done ? 1f : 0f; } }
	}
}
