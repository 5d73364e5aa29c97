// Stands in for UnityEngine.ParticleRenderer (legacy particles): holds its settings, draws nothing.
namespace UnityEngine
{
	public class ParticleRenderer : Renderer
	{
		public float cameraVelocityScale, velocityScale, lengthScale = 2f, maxParticleSize = 0.25f;
	}
}
