// Stand-in for the Unity engine's UnityEngine.Playables: a PlayableDirector that plays an asset for
// its duration on the engine clock (the timeline asset itself is not written). Not Unity itself.
namespace UnityEngine.Playables
{
    public enum DirectorWrapMode { Hold, Loop, None }
    public enum PlayState { Paused, Playing }

    public class PlayableAsset : ScriptableObject
    {
        /// <summary>The asset's length in seconds (a field, as the timeline asset is not written).</summary>
        public double length = 1.0;
        public virtual double duration { get { return length; } }
    }

    public class PlayableDirector : Behaviour
    {
        public PlayableAsset playableAsset;
        public bool playOnAwake = true;
        public DirectorWrapMode extrapolationMode = DirectorWrapMode.Hold;
        public PlayState state { get; private set; }
        double startedAt;
        double _time;

        public double duration { get { return playableAsset != null ? playableAsset.duration : 0.0; } }
        public double time
        {
            get
            {
                if (state != PlayState.Playing) return _time;
                double t = Time.time - startedAt;
                if (t >= duration)
                {
                    if (extrapolationMode == DirectorWrapMode.Loop && duration > 0) return t % duration;
                    if (extrapolationMode == DirectorWrapMode.None) { state = PlayState.Paused; _time = 0; return 0; }
                    return duration;
                }
                return t;
            }
            set { _time = value; startedAt = Time.time - value; }
        }

        public void Play(PlayableAsset asset) { playableAsset = asset; _time = 0; Play(); }
        public void Play()
        {
            startedAt = Time.time - _time;
            state = PlayState.Playing;
        }
        public void Pause() { _time = time; state = PlayState.Paused; }
        public void Stop() { _time = 0; state = PlayState.Paused; }
    }
}
