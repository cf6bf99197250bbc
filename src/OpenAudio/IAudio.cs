/*
 * Controls a single sound: play, stop, set its volume, and query playback.
 */
namespace OpenAudio
{
	public interface IAudio
	{
		void Play();
		void Stop();
		void SetVolume(float vol);
		bool isplaying();
	}
}
