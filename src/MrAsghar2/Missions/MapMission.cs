/*
 * Drives one mission marker on the map. In Awake it subscribes to its map spot's reach and leave
 * events and disables the start button. Reaching the spot selects this mission's index in
 * MapMissionController and enables the button; leaving the spot clears that selection. The
 * controller sets the index and the passed or unlocked state from saved data, and this component
 * updates the pointer and star images to match.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace MrAsghar2.Missions
{
    [Serializable]
    public class MapMission : MonoBehaviour
    {
        public string missionName;
        public int missionSceneNum;

        /***************************************/
        [Space(8)]
        public bool needIndicator;

        /***************************************/
        [Space(13)]
        public bool unlocked;
        [HideInInspector]
        public bool passed;
        /// <summary>
        /// Indices into MapMissionController's missions list; a locked mission is unlocked by
        /// CheckUnlockingNewMissions once all of them are passed. An empty array means that check
        /// never unlocks it.
        /// </summary>
        public int[] passedMissionsRequired;
        [HideInInspector]
        public MissionStarCount starsCount = MissionStarCount.One;

        /***************************************/
        public int myIndex { get; private set; }

        /***************************************/
        [Space(5)]
        public MapSpot myMapSpot;

        /***************************************/
        [Space(13)]
        [Header("Mission Rewards")]
        public int fuelReward_first;
        /// <summary>
        /// The _first rewards are shown for a mission not yet passed, and the _second rewards for a
        /// passed one.
        /// </summary>
        public int coinReward_first;
        public int chancePack_first;
        [Space(5)]
        public int fuelReward_second;
        public int coinReward_second;
        public int chancePack_second;

        /***************************************/
        [Space(13)]
        [Header("UI")]
        public GameObject pointer;
        public Button startButton;
        [Space(5)]
        public Image star_1;
        public Image star_2;
        public Image star_3;
        [Space(5)]
        public Sprite fillStarSpr;
        public Sprite emptyStarSpr;

        /// <summary>
        /// Energy consumed from the player's properties when this mission is started.
        /// </summary>
        [Space(8)]
        public int necessaryEnergy = 2;

        private void Awake()
        {
            if (myMapSpot != null)
                myMapSpot.SubscribeReachHereEvent(onReachHere);

            if (myMapSpot != null)
                myMapSpot.SubscribeUnreachHereEvent(onUnReachHere);

            if(startButton != null)
            {
                startButton.onClick.AddListener(OnMissionButtonClick);

                startButton.interactable = false;
            }
        }

        /// <summary>
        /// openMissionPanel lets the spot decide whether reaching it also opens the confirm panel,
        /// which opens only for an unlocked mission. The start button is enabled even when the
        /// mission is locked.
        /// </summary>
        private void onReachHere(bool openMissionPanel)
        {
            if (MapMissionController.instance != null)
            {
                MapMissionController.instance.SetSelectedMission(myIndex);

                if(unlocked && openMissionPanel)
                    MapMissionController.instance.OpenConfirmMissionPanel();
            }
            else
            {
                Debug.Log("MapMissionController is not exist");
            }

            startButton.interactable = true;
        }

        /// <summary>
        /// Clears the controller's selection with -1, which makes OpenConfirmMissionPanel and
        /// PlaySelectedMission do nothing.
        /// </summary>
        private void onUnReachHere()
        {
            MapMissionController.instance.SetSelectedMission(-1);

            startButton.interactable = false;
        }



        private void OnMissionButtonClick()
        {
            if (MapMissionController.instance != null)
            {
                MapMissionController.instance.OpenConfirmMissionPanel();
            }
            else
            {
                Debug.Log("MapMissionController is not exist");
            }
        }

        public void SetMyIndex(int index)
        {
            myIndex = index;
        }

        /// <summary>
        /// Marks the mission passed and unlocked and keeps the higher of the stored and new star
        /// counts, compared by the enum's underlying values, so replaying with fewer stars never
        /// lowers it.
        /// </summary>
        public void SetPassed(MissionStarCount starCount)
        {
            unlocked = true;

            passed = true;

            if(starCount > starsCount)
                starsCount = starCount;

            pointer.SetActive(true);

            star_1.gameObject.SetActive(true);
            star_2.gameObject.SetActive(true);
            star_3.gameObject.SetActive(true);
            // The first star is filled for any pass; Two also fills the second, and Three fills
            // the second and third.
            star_1.sprite = fillStarSpr;

            if(starsCount == MissionStarCount.Two)
            {
                star_2.sprite = fillStarSpr;
            }
            else if(starsCount == MissionStarCount.Three)
            {
                star_2.sprite = fillStarSpr;
                star_3.sprite = fillStarSpr;
            }
        }

        /// <summary>
        /// Does nothing once the mission is passed, so a passed mission keeps the state SetPassed
        /// gave it.
        /// </summary>
        public void SetUnlock()
        {
            if (!passed)
            {
                unlocked = true;

                pointer.SetActive(true);
            }
        }
    }
}
