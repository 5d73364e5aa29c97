// Stands in for UnityEngine.ParticleAnimator (legacy particles): holds its settings, animates nothing.
namespace UnityEngine
{
	public class ParticleAnimator : Component
	{
		public Color[] colorAnimation = new Color[5];
		public Vector3 worldRotationAxis, localRotationAxis, rndForce, force;
		public float sizeGrow, damping = 1f;
	}
}
