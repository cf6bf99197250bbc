/*
 * Loads MissionV2 assets from a Resources path and tracks the current mission by number, together
 * with the covered share of the distance to it. It counts as initialised only when at least one
 * asset was found. GoForNextMission then moves to the asset whose number is one higher.
 */
using UnityEngine;

namespace MrAsghar2.MissionsVersion2
{
    public class MissionControllerV2
    {
        #region Publics
        public MissionV2[] missions;
        
        #endregion

        #region Privates
        private bool inited;
        #endregion


        public MissionControllerV2(string missionsAddress)
        {
            missions = Resources.LoadAll<MissionV2>(missionsAddress);

            if(missions.Length > 0)
            {                
                coveredPercentDistanceToCurrentMission = 0f;
                inited = true;
            }
        }

        public MissionV2 currentMission { get; private set; }

        public int currentMissionNum { get; private set; }

        public float coveredPercentDistanceToCurrentMission { get; set; }

        public bool TrySetCurrentMission(int missionNum, float coveredDistance)
        {
            if(inited)
            {
                // Searches from the end, so when two assets share a number the later one in the
                // array wins. An unknown number returns false and leaves the current mission
                // unchanged.
                for (int i = missions.Length - 1; i >= 0; i--)
                {
                    if (missions[i].missionNum == missionNum)
                    {
                        currentMission = missions[i];
                        currentMissionNum = missionNum;
                        coveredPercentDistanceToCurrentMission = coveredDistance;

                        return true;
                    }
                } 
            }
            else
            {
                Debug.LogError("Missions didn't found!");
            }

            return false;
        }

        /// <summary>
        /// Not guarded by inited, but with no missions the loop never runs and false is returned;
        /// on success, progress resets to 0.
        /// </summary>
        public bool GoForNextMission()
        {
            for (int i = missions.Length - 1; i >= 0; i--)
            {
                if (missions[i].missionNum == (currentMissionNum + 1))
                {
                    currentMission = missions[i];
                    currentMissionNum = currentMissionNum + 1;
                    coveredPercentDistanceToCurrentMission = 0f;

                    return true;
                }
            }

            return false;
        }
    }
}
