/*
 * The map's zombie spots, by their index in the list. The saved trail ("0,3,...") holds the
 * indices of the spots whose zombies are dead; a spot cleared by the car is added and saved.
 */
using OpenFramework;
using System.Collections.Generic;

namespace MrAsghar2
{
    public class ZombieSpotsManager : MonoService
    {
        public static ZombieSpotsManager instance;

        public List<MapZombieSpotController> zombieSpots = new List<MapZombieSpotController>();

        string deadTrail = string.Empty;

        void Awake()
        {
            instance = this;
        }

        public void Init(string deadTrail)
        {
            this.deadTrail = deadTrail;
            List<string> deadIndices = new List<string>(deadTrail.Split(','));

            for (int i = 0; i <= zombieSpots.Count - 1; i++)
            {
                zombieSpots[i].Init(i, !deadIndices.Contains(i.ToString()));
            }
        }

        public void OnZombiesKilled(int spotIndex)
        {
            deadTrail = string.IsNullOrEmpty(deadTrail) ? spotIndex.ToString() : deadTrail + "," + spotIndex;
            ((MrAsgharContext)context).saveLoadService.SaveDeadZombieSpotsTrail(deadTrail);
        }
    }
}
