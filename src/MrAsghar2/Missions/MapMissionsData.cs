/*
 * Saved mission state of one map: passedMissionsTrail holds comma-separated index/stars pairs, and
 * activeMissionsTrail holds comma-separated indices of unlocked missions not yet passed; both
 * start empty.
 */
using UnityEngine;

namespace MrAsghar2.Missions
{
    public class MapMissionsData
    {
        #region Publics
        public string passedMissionsTrail;
        public string activeMissionsTrail;
        #endregion

        public MapMissionsData()
        {
            passedMissionsTrail = string.Empty;
            activeMissionsTrail = string.Empty;
        }

        public MapMissionsData(string passedMissions, string activeMissions)
        {
            passedMissionsTrail = passedMissions;

            activeMissionsTrail = activeMissions;
        }
    }
}
