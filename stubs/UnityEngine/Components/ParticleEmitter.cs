// Stands in for UnityEngine.ParticleEmitter (legacy particles): holds its settings, emits nothing; for its animator, keeps
// how long its last particle lives (maxEnergy): while emit is on, a stream renews it each frame and a one-shot emitter
// (the inspector's One Shot) bursts when none is left.
namespace UnityEngine
{
	public class ParticleEmitter : Component
	{
		public bool emit = true, oneShot;
		public float minSize = 0.1f, maxSize = 0.1f, minEnergy = 3f, maxEnergy = 3f, minEmission = 50f, maxEmission = 50f;
		public float emitterVelocityScale = 0.05f, angularVelocity, rndAngularVelocity;
		public Vector3 worldVelocity, localVelocity, rndVelocity;
		float life;

		// A frame of the particles' lives: true on the frame the last one dies.
		internal bool Spend(float dt)
		{
			bool had = life > 0f;
			life -= dt;
			if (had && life <= 0f)
				return true;
			if (emit && (!oneShot || life <= 0f))
				life = maxEnergy;
			return false;
		}
	}
}
