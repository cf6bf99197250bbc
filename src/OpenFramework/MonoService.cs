namespace OpenFramework
{
    /// <summary>
    /// This monobehaviour has a static game context that must be assigned in  Awake method 
    /// and all project MonoBehaviour extend from this class to access GameContext services easily.
    /// </summary>
    public class MonoService : UnityEngine.MonoBehaviour
    {
        public static GameContext context;
    }
}
