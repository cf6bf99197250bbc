/*
 * A spot on a map road where zombies wait. The car that runs into it while they live
 * kills them and takes DamageAmount; ZombieSpotsManager remembers the spot as dead.
 */
using UnityEngine;

namespace MrAsghar2
{
    public class MapZombieSpotController : MonoBehaviour
    {
        public GameObject zombies;
        public int damageAmount = 10;

        public bool ZombiesIsAlive { get; private set; } = true;

        public int DamageAmount
        {
            get { return damageAmount; }
        }

        int myIndex;

        public void Init(int index, bool alive)
        {
            myIndex = index;
            ZombiesIsAlive = alive;
            zombies.SetActive(alive);
        }

        public void KillZombies()
        {
            ZombiesIsAlive = false;
            zombies.SetActive(false);
            ZombieSpotsManager.instance.OnZombiesKilled(myIndex);
        }
    }
}
