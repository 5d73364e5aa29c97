// Stands in for UnityEngine.SkinnedMeshRenderer: holds its mesh and bones, skins nothing.
namespace UnityEngine
{
	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
		public Transform[] bones = new Transform[0];
		public bool updateWhenOffscreen;
	}
}
