using UnityEngine;

namespace MrAsghar2.GamePlay
{
    /// <summary>
    /// Pairs a scene part object with the address string of its background.
    /// </summary>
    [System.Serializable]
    public struct ScenePart
    {
        public GameObject part;
        public string backgroundAddress;
    }    
}
