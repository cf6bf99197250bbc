/*
 * A service that starts and stops a particle effect.
 */
namespace OpenFramework
{
	public interface IParticleService : IService
	{
		void Play();
		void Stop();
	}
}
