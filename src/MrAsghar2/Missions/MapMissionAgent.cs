/*
 * Keeps each map's saved mission data in memory, keyed by map name, along with details of the
 * mission being played. AddData stores a map's data and marks the agent ready.
 * InitMapMissionController later hands that data to the scene's MapMissionController and registers
 * an indicator for each active mission that needs one. InjectToPassedMissionsTrail merges a
 * finished mission's star result into the stored trail text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MrAsghar2.Missions
{
    public class MapMissionAgent
    {
        #region Private
        private Dictionary<string, MapMissionsData> datas = new Dictionary<string, MapMissionsData>();
        #endregion

        #region Publics
        /// <summary>
        /// Becomes true on the first AddData and is never reset to false; the methods below refuse
        /// to work until then.
        /// </summary>
        public bool ready { get; private set; }

        //for passing data between scenes
        public int currentPlayingMissionIndex;
        public bool currentPlayingMissionPassed;
        public string currentPlayingMissionMapName = string.Empty;
        #endregion

        #region Methods
        public bool GetMapMissionData(string mapName, out MapMissionsData mData)
        {
            return datas.TryGetValue(mapName, out mData);
        }

        /// <summary>
        /// A second AddData for a name already stored is ignored, so the first data for that name
        /// is kept.
        /// </summary>
        public void AddData(string mapName, MapMissionsData data)
        {
            if (!datas.ContainsKey(mapName))
            {
                datas.Add(mapName, data);

                ready = true;
            }
        }

        public void InitMapMissionController(string mapName)
        {
            if (ready)
            {
                MapMissionsData mData;
                bool _success = datas.TryGetValue(mapName, out mData);

                if (_success)
                {
                    // Both singletons must exist in the loaded scene; if either is missing,
                    // nothing is initialised.
                    if (MapMissionController.instance == null || Sky.Indicator.IndicatorsController.instance == null)
                    {
                        Debug.LogError("MapMissionController or IndicatorController not exist in scene");
                        return;
                    }

                    // Init must run before GetActiveMissions, because it sets the controller's
                    // ready flag that GetActiveMissions checks.
                    MapMissionController.instance.Init(mData);

                    var missions = MapMissionController.instance.GetActiveMissions();

                    foreach (var mission in missions)
                    {
                        if(mission.needIndicator)
                            Sky.Indicator.IndicatorsController.instance.AddTarget(mission.transform);
                    }
                }
                else
                {
                    Debug.LogError("requested map data is not exist");
                }
            }
            else
            {
                Debug.LogError("Mission Agent is not inited (no data exists)");
            }
        }


        /// <summary>
        /// A trail is a comma-separated list of index/stars pairs, with stars written as the enum's
        /// integer value. With a stored trail of 0/1,2/2, index 0 with star value 3 gives 0/3,2/2,
        /// and index 5 with value 1 gives 0/1,2/2,5/1. A map with no stored data first gets an
        /// empty data object.
        /// </summary>
        public void InjectToPassedMissionsTrail(string mapName,int missionIndex, MissionStarCount missionStar)
        {
            if (ready)
            {
                MapMissionsData mData = new MapMissionsData();
                bool _success = datas.TryGetValue(mapName, out mData);
                if(!_success)
                {
                    mData = new MapMissionsData();
                    datas.Add(mapName, mData);
                }

                if (string.IsNullOrEmpty(mData.passedMissionsTrail))
                {
                    mData.passedMissionsTrail = missionIndex.ToString()+"/"+ ((int)missionStar).ToString();
                }
                else
                {
                    bool _newMission = true;
                    string[] missionInfos = mData.passedMissionsTrail.Split(',');
                    string[] info = new string[2];
                    string missionTrailCollect = string.Empty;

                    for (int i = 0; i <= missionInfos.Length - 1; i++)
                    {
                        // Each entry is split at its slash; an entry without a slash leaves info
                        // with one element, and the later info[1] reads then throw.
                        info = missionInfos[i].Split('/');

                        // Indices are matched as text, so an entry must hold exactly the digits
                        // that missionIndex.ToString() produces.
                        if (info[0] == missionIndex.ToString())
                        {
                            _newMission = false;
                            // compare current star-count of mission (in progress mission) to previous star-count of mission (already saved) and take greater
                            if (int.Parse(info[1]) < (int)missionStar)
                            {
                                info[1] = ((int)missionStar).ToString();
                            }
                        }

                        // collecting new trail of missions to update mService data
                        if (string.IsNullOrEmpty(missionTrailCollect))
                        {
                            missionTrailCollect = info[0] + "/" + info[1];
                        }
                        else
                        {
                            missionTrailCollect = missionTrailCollect + "," + info[0] + "/" + info[1];
                        }
                    }


                    // check if is new mission (new mission mean has not played before) so add this as new data in trail else just update data
                    if (_newMission)
                    {
                        if (!string.IsNullOrEmpty(mData.passedMissionsTrail))
                        {
                            datas[mapName].passedMissionsTrail = datas[mapName].passedMissionsTrail + "," + missionIndex.ToString() + "/" + ((int)missionStar).ToString();
                        }
                        else
                        {
                            datas[mapName].passedMissionsTrail = missionIndex.ToString() + "/" + ((int)missionStar).ToString();
                        }
                    }
                    else
                    {
                        datas[mapName].passedMissionsTrail = missionTrailCollect;
                    }
                }
            }
            else
            {
                Debug.LogError("Mission Agent is not inited (no data exists)");
            } 
        }
        #endregion
    }
}
