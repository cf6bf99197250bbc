// Stands in for the SytaVel on-screen log: ShowLog writes to the engine's log.
using UnityEngine;

namespace SytaVel
{
    public class Debuger
    {
        public static readonly Debuger instance = new Debuger();

        public void ShowLog(string message)
        {
            Debug.Log(message);
        }
    }
}
