// Stands in for UnityEngine.ParticleAnimator (legacy particles): holds its settings, animates nothing; with autodestruct
// its object goes once its emitter's particles are spent.
namespace UnityEngine
{
	public class ParticleAnimator : Component
	{
		public Color[] colorAnimation = new Color[5];
		public Vector3 worldRotationAxis, localRotationAxis, rndForce, force;
		public float sizeGrow, damping = 1f;
		public bool autodestruct;

		internal static void Tick(float dt)
		{
			foreach (ParticleAnimator a in FindObjectsOfType(typeof(ParticleAnimator)))
			{
				ParticleEmitter e = a.GetComponent<ParticleEmitter>();
				if (e != null && e.Spend(dt) && a.autodestruct)
					Destroy(a.gameObject);
			}
		}
	}
}
