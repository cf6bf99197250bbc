/*
 * Data asset for one mission: its map, number, scene, distance, rewards, optional dialog indices
 * before and after it, and an energy cost that defaults to 2.
 */
using UnityEngine;

namespace MrAsghar2.MissionsVersion2
{
    [CreateAssetMenu(fileName = "MissionV2_00")]
    public class MissionV2 : ScriptableObject
    {
        #region Basic Info
        public MissionMapType mapType;

        [Space(8)]
        public short missionNum;
        public short sceneNum;
        public float distanceToMission;
        public string faName;

        [Space(8)]
        public int coinReward;
        public int fuelReward;
        public int chancePackReward;

        [Space(8)]
        public bool haveBeforeDialog;
        public short beforeDialogIndex;
        public bool haveAfterDialog;
        public short afterDialogIndex;

        [Space(8)]
        public short needEnergy = 2;
        #endregion
    }
}
