/*
 * Runs the radio mission feature. On start it loads the saved mission index, resets it to zero
 * when it is past the last mission, and fills the radio UI with the costs, rewards and mission
 * description. The open and close buttons play and stop that mission's start dialog, switching the
 * minigame's dialog flag off and on. The start button checks energy and fuel, then spends a
 * radioMission token along with the costs. It hands the mission and its rewards to the game
 * service's agent, then fades and loads the mission scene.
 */
using System;
using MrAsghar2.UI;
using Sky.Audio;
using UnityEngine;


namespace MrAsghar2
{
    /// <summary>
    /// One configurable mission: the scene to load, the dialog index played when the radio opens,
    /// and the end index passed on to the agent.
    /// </summary>
    [Serializable]
    public class RadioMission
    {
        public int sceneNumber;

        public int startAudioIndex;
        public int endAudioIndex;

        [Space(8)]
        [TextArea]
        public string missionDescription;
    }
    /// <summary>
    /// Plain holder filled by Init when a mission launches; Init replaces its defaults with the
    /// manager's values.
    /// </summary>
    public class RadioMissionAgent
    {
        public int currentMissionIndex;
        public int endSoundIndex;

        public int fuelReward = 100;
        public int coinReward = 100;
        public int chancePackReward = 1;
        
        public void Init(int currentMissionIndex, int endSoundIndex, int fuelReward, int coinReward, int chancePackReward)
        {
            this.currentMissionIndex = currentMissionIndex;
            this.endSoundIndex = endSoundIndex;

            this.fuelReward = fuelReward;
            this.coinReward = coinReward;
            this.chancePackReward = chancePackReward;
        }
    }
    public class RadioMissionsManager : OpenFramework.MonoService
    {
        public RadioUIController radioUI;
        [Space(5)]
        public RadioMission[] radioMissions;

        [Space(5)]
        public int coinReward = 500;
        public int fuelReward = 50;
        public int chancePackReward = 1;

        [Space(5)]
        public int requireFuel = 20;
        public int requirEnergy = 2;

        private int currentRadioIndex;

        private MrAsgharContext asgharContext;
        private SaveLoadService saveLoadService;
        private PlayerPropertyService propertyService;


        private void Start()
        {
            asgharContext = (MrAsgharContext) context;
            saveLoadService = asgharContext.saveLoadService;
            propertyService = asgharContext.playerPropertyService;
            currentRadioIndex = saveLoadService.LoadCurrentRadioIndex();
            // A saved index past the last mission falls back to the first; with 5 missions, a
            // saved 7 becomes 0.
            currentRadioIndex = currentRadioIndex > radioMissions.Length - 1 ? 0 : currentRadioIndex;
            // The open button is shown only while the player holds at least one radioMission
            // token.
            if (propertyService.GetItValue("radioMission", 0) > 0)
            {
                radioUI.ActiveOpenButton(true);
            }
            else
            {
                radioUI.ActiveOpenButton(false);
            }
            radioUI.SetRequirResources(requirEnergy.ToString(), requireFuel.ToString());
            radioUI.SetRewards(coinReward.ToString(), fuelReward.ToString(), chancePackReward.ToString());
            radioUI.SetDescriptionText(radioMissions[currentRadioIndex].missionDescription);

            radioUI.startMissionButton.onClick.AddListener(PlayRadioMission);
            radioUI.openButton.onClick.AddListener(PlayStartSound);
            radioUI.closeButton.onClick.AddListener(StopStartSound);
        }

        public void PlayStartSound()
        {
            // Cleared while the radio dialog plays; StopStartSound sets it back.
            Minigame.SceneController.canPlayDialog = false;
            AudioContext2D.Instance.PlayDialog("RadioStart", radioMissions[currentRadioIndex].startAudioIndex, true);
        }

        public void StopStartSound()
        {
            Minigame.SceneController.canPlayDialog = true;
            AudioContext2D.Instance.StopDialog(true);
        }
        public void PlayRadioMission()
        {
            AudioContext2D.Instance.PlaySFX("FrequentUI", 0, false);

            // Energy is checked before fuel, so a player short of both sees only the no-energy
            // message.
            bool enoughEnergy = propertyService.GetItValue("energy", 0) >= requirEnergy;
            bool enoughFuel = propertyService.GetFatValue("fuel", 0f) >= requireFuel;

            if (enoughEnergy)
            {
                if (enoughFuel)
                {
                    // The token is the final gate: without one, nothing is spent and no message
                    // opens. Only fuel is saved right after the spend.
                    if (propertyService.TryConsumeItValue("radioMission", 1))
                    {
                        propertyService.TryConsumeItValue("energy", requirEnergy);
                        propertyService.TryConsumeFatValue("fuel", requireFuel);
                        saveLoadService.SaveProperty("fuel", propertyService.GetFatValue("fuel", 0f));

                        StopStartSound();

                        // Copied into a local so the load callback uses the index chosen at click
                        // time.
                        var prevIndex = currentRadioIndex;
                        asgharContext.gameService.radioMissionAgent.Init(
                                                                        prevIndex, 
                                                                        radioMissions[prevIndex].endAudioIndex,
                                                                        fuelReward,
                                                                        coinReward,
                                                                        chancePackReward
                        );
                        asgharContext.gameService.missionAgent.currentPlayingMissionMapName = asgharContext.gameService.currentSceneName;
                        // The mission scene is loaded from the fade-in callback rather than
                        // immediately.
                        FadeInOutController.Instance.FadeIn(() =>
                        {
                            asgharContext.sceneManagerService.LoadSceneSingle(radioMissions[prevIndex].sceneNumber);
                        }, .5f);
                    }
                }
                else
                {
                    MainMenuUIContext.instance.messageBox.OpenNoFuelMessage();
                }
            }
            else
            {
                MainMenuUIContext.instance.messageBox.OpenNoEnergyMessage();
            }
        }
    }
}
