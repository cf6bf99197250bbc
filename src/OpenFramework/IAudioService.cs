/*
 * A service that plays and stops sounds keyed by an enum type.
 */
namespace OpenFramework
{
	public interface IAudioService<TEnum> : IService
	{
		void Play(TEnum type, bool loop);
		void Stop(TEnum type);
	}
}
