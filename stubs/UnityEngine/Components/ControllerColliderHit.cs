// Stands in for UnityEngine.ControllerColliderHit: what a CharacterController touched (nothing sends it here).
namespace UnityEngine
{
	public class ControllerColliderHit
	{
		public Collider collider { get; internal set; }
		public Vector3 normal { get; internal set; }
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}
}
