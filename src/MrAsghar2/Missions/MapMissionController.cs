/*
 * Holds the missions of one map scene and converts saved trail text into their state and back.
 * Init parses the passed trail (index/stars pairs) and the active trail (indices), marks each
 * MapMission and assigns list indices. It then sets the shared ready flag and runs the unlock
 * checks; most other methods log an error and do nothing while ready is false. At runtime,
 * MapMission components report the reached mission through SetSelectedMission, the confirm panel
 * calls PlaySelectedMission, and the Get...Trail methods rebuild the text for saving.
 */
using MrAsghar2.UI;
using OpenFramework;
using Sky.Audio;
using Sky.Indicator;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace MrAsghar2.Missions
{
    public class MapMissionController : MonoService
    {
        #region Singletone
        /// <summary>
        /// The first controller to wake keeps this field; any later one destroys its own game
        /// object.
        /// </summary>
        public static MapMissionController instance = null;
        #endregion

        /********************************/
        #region Public
        [Space(8)]
        public List<MapMission> missions = new List<MapMission>();
        /// <summary>
        /// Indices into missions that must all be passed before the map exit opens; an empty array
        /// opens it at once.
        /// </summary>
        public int[] unlockExitMapRequirMissions;

        [Space(8)]
        public MainMenuUIContext mainMenuUIContext;

        /// <summary>
        /// Static, so it is shared by every controller and stays true even after this object is
        /// destroyed.
        /// </summary>
        public static bool ready;
        #endregion

        /********************************/
        #region Privates
        private int selectedMissionIndex = -1;

        /// <summary>
        /// Both fields are filled in Start, so PlaySelectedMission depends on Start having run.
        /// </summary>
        private MrAsgharContext asgharContext;
        private TBProductsSettings tbSettings;
        #endregion

        /********************************/
        #region Monobehaviours

        private void Awake()
        {
            if (instance == null)
                instance = this;
            else
                Destroy(gameObject);
        }

        // Use this for initialization
        void Start()
        {
            // context comes from the MonoService base; a non-null context of any other type makes
            // this cast throw InvalidCastException.
            asgharContext = (MrAsgharContext)context;

            tbSettings = new TBProductsSettings();
        }

        #endregion /********************************/

        #region Methods

        /// <summary>
        /// Trail indices are positions in missions. An index past the end of the list throws
        /// ArgumentOutOfRangeException, and a non-numeric part makes int.Parse throw
        /// FormatException. For example, a passed trail of 0/3,1/2 passes missions 0 and 1 with
        /// star values 3 and 2, and an active trail of 2,4 unlocks missions 2 and 4.
        /// </summary>
        public void Init(MapMissionsData mapData)
        {
            if (!string.IsNullOrEmpty(mapData.passedMissionsTrail))
            {
                string[] passedMissionsInfo = mapData.passedMissionsTrail.Split(',');
                int[] passedMissionsIndex = new int[passedMissionsInfo.Length];
                for (int i = 0; i <= passedMissionsInfo.Length - 1; i++)
                {
                    string[] info = passedMissionsInfo[i].Split('/');

                    passedMissionsIndex[i] = int.Parse(info[0]);

                    missions[passedMissionsIndex[i]].SetPassed((MissionStarCount)int.Parse(info[1]));
                }

            }

            if (!string.IsNullOrEmpty(mapData.activeMissionsTrail))
            {
                string[] activeMissions = mapData.activeMissionsTrail.Split(',');
                int[] activeMissionsIndex = new int[activeMissions.Length];

                for (int i = 0; i <= activeMissions.Length - 1; i++)
                {
                    activeMissionsIndex[i] = int.Parse(activeMissions[i]);

                    missions[activeMissionsIndex[i]].SetUnlock();
                }
            }

            //setting data for missions
            for (int i = 0; i <= missions.Count - 1; i++)
            {
                // Indices are assigned only here, after the trails were applied, so each
                // MapMission reports its list position once Init has run.
                missions[i].SetMyIndex(i);

                // Running SetUnlock again for missions already flagged unlocked, for example in
                // the Inspector, shows their pointer; SetUnlock skips passed ones itself.
                if (missions[i].unlocked)
                {
                    missions[i].SetUnlock();
                }
            }

            // Set before the two checks below, which both require it.
            ready = true;

            // check missions for unlocking and unlock map exit if needed
            CheckUnlockingNewMissions();
            CheckUnlockingMapExit();
        }

        /// <summary>
        /// Makes one pass in list order: a locked mission with at least one prerequisite unlocks
        /// when every listed index is passed. Unlocking never marks a mission passed, so one unlock
        /// cannot trigger another. For example, a mission requiring 0 and 1 stays locked while only
        /// 0 is passed.
        /// </summary>
        public void CheckUnlockingNewMissions()
        {
            if (ready)
            {
                bool _unlock = true;

                for (int i = 0; i <= missions.Count - 1; i++)
                {
                    if (!missions[i].unlocked && missions[i].passedMissionsRequired.Length > 0)
                    {
                        _unlock = true;
                        for (int j = 0; j <= missions[i].passedMissionsRequired.Length - 1; j++)
                        {
                            if (!missions[missions[i].passedMissionsRequired[j]].passed)
                            {
                                _unlock = false;
                            }
                        }

                        if (_unlock)
                        {
                            UnlockMission(i);
                        }
                    }
                }
            }
            else
            {
                Debug.LogError("mission controller isn't Inited");
            }
        }


        /// <summary>
        /// Unlike the other checks, this does nothing and logs nothing when not ready. On success
        /// it activates the exit and adds its spot as an indicator target; otherwise it deactivates
        /// the exit.
        /// </summary>
        public void CheckUnlockingMapExit()
        {
            if (ready)
            {
                bool _unlockMapExit = true;

                for (int i = unlockExitMapRequirMissions.Length - 1; i >= 0; i--)
                {
                    if (!missions[unlockExitMapRequirMissions[i]].passed)
                        _unlockMapExit = false;
                }

                if (_unlockMapExit)
                {
                    MapController.instance.SetActiveExitMap(true);
                    IndicatorsController.instance.AddTarget(MapController.instance.exitMapSpot.transform);
                }
                else
                {
                    //just deactive exit map
                    MapController.instance.SetActiveExitMap(false);
                }
            }
        }

        /// <summary>
        /// Produces the format Init reads: mission 0 passed with star value 3 and mission 2 with
        /// value 1 give 0/3,2/1, and no passed missions give an empty string.
        /// </summary>
        public string GetPassedMissionsTrail()
        {
            if(ready)
            {
                string currentPassedMissionTrail = string.Empty;
                for (int i = 0; i <= missions.Count - 1; i++)
                {
                    if (missions[i].passed)
                    {
                        if (string.IsNullOrEmpty(currentPassedMissionTrail))
                        {
                            currentPassedMissionTrail = i.ToString() + "/" + ((int)missions[i].starsCount).ToString();
                        }
                        else
                        {
                            currentPassedMissionTrail = currentPassedMissionTrail + "," + i.ToString() + "/" + ((int)missions[i].starsCount).ToString();
                        }
                    }
                }
                return currentPassedMissionTrail;
            }
            else
            {
                Debug.LogError("mission controller isn't Inited");
                return string.Empty;
            }
        }

        /// <summary>
        /// Lists missions that are unlocked but not passed, for example 1,4, in the comma format
        /// Init reads as the active trail.
        /// </summary>
        public string GetActiveMissionsTrail()
        {
            if (ready)
            {
                string currentActiveMissionTrail = string.Empty;
                for (int i = 0; i <= missions.Count - 1; i++)
                {
                    if (missions[i].unlocked && !missions[i].passed)
                    {
                        if (string.IsNullOrEmpty(currentActiveMissionTrail))
                        {
                            currentActiveMissionTrail = i.ToString();
                        }
                        else
                        {
                            currentActiveMissionTrail = currentActiveMissionTrail + "," + i.ToString();
                        }
                    }
                }
                return currentActiveMissionTrail;
            }
            else
            {
                Debug.LogError("mission controller isn't Inited");
                return string.Empty;
            }
        }

        /// <summary>
        /// Selects the same missions as GetActiveMissionsTrail but returns the components; it
        /// returns null, not an empty array, when not ready.
        /// </summary>
        public MapMission[] GetActiveMissions()
        {
            if (ready)
            {
                List<MapMission> _activeMission = new List<MapMission>();
                for (int i = 0; i <= missions.Count - 1; i++)
                {
                    if (missions[i].unlocked && !missions[i].passed)
                    {
                        _activeMission.Add(missions[i]);
                    }
                }

                return _activeMission.ToArray();
            }
            else
            {
                Debug.LogError("mission controller isn't Inited");

                return null;
            }
        }

        /// <summary>
        /// Unlike Init, this runs neither unlock check afterwards.
        /// </summary>
        public void SetPassedMission(int missionIndex, MissionStarCount starCount)
        {
            if (ready)
            {
                missions[missionIndex].SetPassed(starCount);
            }
            else
            {
                Debug.LogError("mission controller isn't Inited");
            }
        } 

        /// <summary>
        /// -1 means no mission is selected; MapMission sets this when its spot is reached and when
        /// it is left.
        /// </summary>
        public void SetSelectedMission(int missionIndex)
        {
            selectedMissionIndex = missionIndex;
        }

        /// <summary>
        /// The confirm action calls PlaySelectedMission, which reads selectedMissionIndex again at
        /// the moment it is clicked.
        /// </summary>
        public void OpenConfirmMissionPanel()
        {
            if(selectedMissionIndex != -1)
            {
                if(!missions[selectedMissionIndex].passed)
                {
                    mainMenuUIContext.confirmMissionPanelController.SetPanel(delegate { PlaySelectedMission(); }, missions[selectedMissionIndex].necessaryEnergy.ToString(), missions[selectedMissionIndex].missionName, missions[selectedMissionIndex].coinReward_first.ToString(),
                        missions[selectedMissionIndex].chancePack_first.ToString(), missions[selectedMissionIndex].fuelReward_first.ToString());
                }
                else
                {
                    mainMenuUIContext.confirmMissionPanelController.SetPanel(delegate { PlaySelectedMission(); }, missions[selectedMissionIndex].necessaryEnergy.ToString(), missions[selectedMissionIndex].missionName, missions[selectedMissionIndex].coinReward_second.ToString(),
                        missions[selectedMissionIndex].chancePack_second.ToString(), missions[selectedMissionIndex].fuelReward_second.ToString());
                }

                mainMenuUIContext.confirmMissionPanelController.OpenPanel();
            }
        }

        public void PlaySelectedMission()
        {
            if (selectedMissionIndex != -1)
            {
                // Energy is taken before anything else; if the call returns false, nothing else
                // happens and the panel stays open.
                if (asgharContext.playerPropertyService.TryConsumeItValue(tbSettings.energyProductName, missions[selectedMissionIndex].necessaryEnergy))
                {
                    AudioContext2D.Instance.StopDialog();

                    // These are written before the fade starts, so they are set by the time the
                    // mission scene loads.
                    asgharContext.gameService.missionAgent.currentPlayingMissionMapName = asgharContext.gameService.currentSceneName;
                    asgharContext.gameService.missionAgent.currentPlayingMissionIndex = selectedMissionIndex;
                    asgharContext.gameService.missionAgent.currentPlayingMissionPassed = missions[selectedMissionIndex].passed;

                    // The scene loads only after the fade-in completes, and the lambda reads
                    // selectedMissionIndex at that moment.
                    FadeInOutController.Instance.FadeIn(delegate { asgharContext.sceneManagerService.LoadSceneSingle(missions[selectedMissionIndex].missionSceneNum); }, 0.5f);

                    mainMenuUIContext.mainMenuHUDManager.RefreshEnergyCount();

                    mainMenuUIContext.confirmMissionPanelController.ClosePanel();
                }
            }
        }

        private void UnlockMission(int missionIndex)
        {
            if (ready)
            {
                missions[missionIndex].SetUnlock();
            }
            else
            {
                Debug.LogError("mission controller isn't Inited");
            }
        }
        #endregion
    }
}
