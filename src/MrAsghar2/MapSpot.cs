/*
 * Represents a selectable place on the map. It tracks whether it is pinned or holds the car and
 * forwards pin requests to MapController. On arrival it notifies listeners, then either saves
 * itself as the car's spot or, as an exit spot, sends the car on and loads another map scene after
 * a fade.
 */
using OpenFramework;
using Sky.NodeNav;
using System;
using UnityEngine;

namespace MrAsghar2
{
    public class MapSpot : MonoBehaviour
    {
        public string spotName;
        public string nextMapSceneName = "sce_mapOne";

        [Header("Exit Spot Info")]
        [Space(12)]
        public bool isExitSpot;
        public MapSpot myExitSpot;

        [Space(12)]
        public NodeController myNode;
        public bool ignoreMyReachEvent;

        /// <summary>
        /// Set by MapController from the spot's list position and saved as the current map spot.
        /// </summary>
        public int myIndex { get; private set; }

        /// <summary>
        /// These start as empty lambdas so they can be invoked with no subscribers.
        /// </summary>
        Action<bool> OnReachHere = (bool a) => { };
        Action OnUnreachHere = () => { };
        Action OnPinHere = () => { };

        bool isHere;
        bool isPined;

        void Awake()
        {
            if (myNode == null)
            {
                myNode = GetComponent<NodeController>();
            }
        }

        public void SetMyIndex(int index)
        {
            this.myIndex = index;
        }

        public void SubscribeReachHereEvent(Action<bool> callback)
        {
            OnReachHere += callback;
        }

        public void SubscribeUnreachHereEvent(Action callback)
        {
            OnUnreachHere += callback;
        }

        /// <summary>
        /// Replaces any earlier pin callback, unlike the reach subscriptions, which add to theirs.
        /// </summary>
        public void SubscribeOnPinHereEvent(Action callback)
        {
            this.OnPinHere = callback;
        }

        public void ClearOnPinEvent()
        {
            OnPinHere = () => { };
        }

        public void SetMeStarterSpot()
        {
            Reached(false);
        }

        public void PinHere()
        {
            if (MapController.instance != null)
            {
                // A spot already pinned, or the spot the car is on, cannot be pinned.
                if (!isPined && !isHere)
                {
                    isPined = true;
                    MapController.instance.PutMapPin(this);

                    OnPinHere();
                }
            }
            else
            {
                Debug.LogError("Map Controller Not Found");
            }
        }

        public void Unpin()
        {
            isPined = false;
        }

        public void Unreached()
        {
            isHere = false;
            OnUnreachHere();
        }

        public void Reached(bool openMissionPanel = true)
        {
            isHere = true;
            // Listeners run before the save or exit handling below.
            OnReachHere(openMissionPanel);

            if (!ignoreMyReachEvent)
            {
                if (!isExitSpot)
                {
                    MapController.instance.asgharContext.gameService.SetLastCarSpot(myIndex);
                    MapController.instance.asgharContext.saveLoadService.SaveCurrentMapSpotIndex(myIndex);
                }
                else
                {
                    // Exit spots carry the car on to myExitSpot and load nextMapSceneName from the
                    // fade-in callback; their index is not saved.
                    if (myExitSpot != null)
                    {
                        MapController.instance.MoveCarToSpot(myExitSpot);
                    }

                    FadeInOutController.Instance.FadeIn(() =>
                    {
                        MapController.instance.asgharContext.sceneManagerService.LoadSceneSingle(nextMapSceneName);
                    }, .7f, 1f);
                }
            }
        }
    }
}
