/*
 * Drives travel on the world map. A touch that hits a MapSpot pins it, and the pin shows the fuel
 * needed for the node path from the car's current spot. Confirming the pin spends that fuel and
 * moves the car along the path with NodeNavManager, until ReachedTargetSpot records the new spot
 * and saves the fuel total. The path computed for the fuel estimate is cached, reused by the next
 * move to the same spot, then discarded. While enabled, a self-rescheduling coroutine occasionally
 * plays crew chatter; inMove blocks new pins and moves while the car travels.
 */
using OpenFramework;
using MrAsghar2.UI;
using Sky.Audio;
using Sky.NodeNav;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MrAsghar2
{
    public class MapController : MonoService
    {
        /// <summary>
        /// Set in Awake; MapSpot reaches the controller through it.
        /// </summary>
        public static MapController instance;

        /// <summary>
        /// Forwards the minigame scene controller's dialog flag.
        /// </summary>
        public static bool canPlayDialog { get { return Minigame.SceneController.canPlayDialog; } }

        public MapSpot beginSpot;
        public MapSpot endSpot;

        [Space(5)]
        public MapSpot exitMapSpot;

        [Space(5)]
        public NodeNavManager nodeNavManager;
        public SpotPinController pin;
        [Space(8)]
        public Transform car;

        [HideInInspector]
        public MrAsgharContext asgharContext;

        /// <summary>
        /// Each spot's myIndex is its position in this list, assigned in Awake and used when saving
        /// the car's spot.
        /// </summary>
        public List<MapSpot> mapSpots = new List<MapSpot>();

        [Space(8)]
        public float carRotatingSpeed = 5;

        [Space(8)]
        public float guysTalkInterval = 8;
        public float chanceGuysTalk = .25f;
        private string fuelPropName = "fuel";

        float speed;

        MapSpot pinedSpot;
        MapSpot currentReachedSpot;
        MapSpot targetSpot;
        MapSpot lastCheckTargetSpot;

        List<NodeController> lastCheckedPath;

        InputService inputService;
        PlayerPropertyService playerPropService;

        /// <summary>
        /// True from a successful departure until ReachedTargetSpot; touches and pin confirmation
        /// are ignored meanwhile.
        /// </summary>
        bool inMove;

        /// <summary>
        /// When false, tapping empty map space keeps the current pin.
        /// </summary>
        [HideInInspector]
        public bool canUnSelect = true;

        /// <summary>
        /// Fuel cost of the pinned trip, computed in PutMapPin and charged in MoveCarToPinedSpot.
        /// </summary>
        float travelRequiredFuel;

        void Awake()
        {
            instance = this;

            inputService = (InputService)context.GetService<IInputService>();
            playerPropService = (PlayerPropertyService)context.GetService<IPlayerPropertyService>();
            asgharContext = (MrAsgharContext)context;
            if (pin != null)
            {
                // The pin's confirm button triggers the move.
                pin.SetOnClick(MoveCarToPinedSpot);
            }

            for (int i = 0; i <= mapSpots.Count - 1; i++)
            {
                mapSpots[i].SetMyIndex(i);
            }
        }

        void OnEnable()
        {
            // Started by name so OnDisable can stop it by name; each run schedules the next one.
            StartCoroutine("cGuysTalk", guysTalkInterval);

            inputService.touchEnded += OnTouchEnd;
        }

        void OnDisable()
        {
            StopCoroutine("cGuysTalk");

            inputService.touchEnded -= OnTouchEnd;
        }

        public void SetActiveExitMap(bool active)
        {
            if (exitMapSpot)
            {
                exitMapSpot.gameObject.SetActive(active);
            }
        }

        public void OnTouchEnd(Vector2 pos, int id)
        {

            // Touches over UI elements are ignored, so map buttons do not change the pin.
            if (!EventSystem.current.IsPointerOverGameObject(id))
            {
                if (!inMove)
                {
                    Ray ray = Camera.main.ScreenPointToRay(pos);
                    RaycastHit hit;

                    // This is a 3D physics raycast, so spots need 3D colliders tagged MapSpot.
                    if (Physics.Raycast(ray, out hit) && hit.collider.tag == "MapSpot")
                    {
                        MapSpot spot = hit.transform.GetComponent<MapSpot>();
                        // Tapping the spot the car is already on clears any pin instead of
                        // pinning.
                        if (currentReachedSpot != spot)
                        {
                            spot.PinHere();
                        }
                        else
                        {
                            UnpinSpot();
                        }
                        AudioContext2D.Instance.PlaySFX("FrequentUI", 0);
                    }
                    else if (canUnSelect)
                    {
                        UnpinSpot();
                    }
                }
            }
        }

        public void SetCarSpot(int spotIndex)
        {
            // Reached(false) marks the spot as current and passes false to reach listeners. For
            // normal spots it also records and saves the index.
            mapSpots[spotIndex].SetMeStarterSpot();

            car.position = mapSpots[spotIndex].myNode.transform.position;

            currentReachedSpot = mapSpots[spotIndex];
        }

        public void SetCarSpot(MapSpot spot)
        {
            spot.SetMeStarterSpot();

            car.position = spot.myNode.transform.position;

            currentReachedSpot = spot;
        }

        /// <summary>
        /// Called from MapSpot.PinHere. Clears the previous spot's pinned flag, prices the trip,
        /// and shows the pin at the spot's node.
        /// </summary>
        public void PutMapPin(MapSpot spot)
        {
            if (pinedSpot != null)
                pinedSpot.Unpin();
            pinedSpot = spot;

            travelRequiredFuel = GetRequiredFuelToSpot(spot);

            pin.gameObject.SetActive(true);
            pin.Set(travelRequiredFuel, spot.myNode.transform.position);
        }

        public void MoveCarToPinedSpot()
        {
            if (pinedSpot != null && !inMove)
            {
                // Fuel is deducted only if enough is held; otherwise the pin is just dismissed.
                // The new total is saved later, on arrival.
                if (playerPropService.TryConsumeFatValue(fuelPropName, travelRequiredFuel))
                {
                    AudioContext2D.Instance.PlaySFX("FrequentUI", 0);

                    if (MainMenuUIContext.instance != null)
                    {
                        MainMenuUIContext.instance.mainMenuHUDManager.RefreshFuelCount();
                    }
                    else
                    {
                        Debug.LogError("MainMenuUIContext instance not exist");
                    }

                    //--- move bus to target by path
                    currentReachedSpot.Unreached();
                    // The path starts at currentReachedSpot, which Unreached leaves unchanged. It
                    // reuses the path cached by the fuel estimate when the target matches.
                    MoveCarToSpot(pinedSpot, ReachedTargetSpot);
                    UnpinSpot();

                    inMove = true;

                    if (CameraManager.instance != null)
                    {
                        CameraManager.instance.SetCarMove(true);
                    }
                }
                else
                {
                    UnpinSpot();
                }
            }
        }

        /// <summary>
        /// Arrival callback from the navigation manager: targetSpot becomes current, reach
        /// listeners get true, and the fuel total is saved.
        /// </summary>
        public void ReachedTargetSpot()
        {
            currentReachedSpot = targetSpot;
            currentReachedSpot.Reached(true);
            inMove = false;
            asgharContext.saveLoadService.SaveProperty(fuelPropName, playerPropService.GetFatValue("fuel", 0));

            if (CameraManager.instance != null)
            {
                CameraManager.instance.SetCarMove(false);
            }
        }

        public int GetCurrentMapSpotIndex()
        {
            return currentReachedSpot.myIndex;
        }

        public void StopMovigCar()
        {
            nodeNavManager.StopMovingNavObject();
        }

        public void ResumeMovingCar()
        {
            nodeNavManager.ResumeMovingCar();
        }

        /// <summary>
        /// Same as the overload below but with no arrival callback; MapSpot uses it to carry the
        /// car on from an exit spot.
        /// </summary>
        public void MoveCarToSpot(MapSpot spot)
        {
            targetSpot = spot;

            // The path from GetRequiredFuelToSpot is reused only if it was computed for this spot.
            // Both cache fields are cleared afterwards, so the next estimate recomputes.
            if (lastCheckedPath == null || lastCheckTargetSpot != spot)
            {
                lastCheckedPath = nodeNavManager.FindPath(currentReachedSpot.myNode, spot.myNode);
            }
            // Nav speed is the selected car's speed option scaled by 0.05; a speed of 20 moves at
            // 1.
            speed = asgharContext.gameService.carsDatas.currentSelectedCar.currentOptions.speed * 0.05f;
            nodeNavManager.MoveNavObject(car, lastCheckedPath, speed, true, carRotatingSpeed);

            lastCheckTargetSpot = null;
            lastCheckedPath = null;
        }

        public void MoveCarToSpot(MapSpot spot, Action reachSpotCallBack)
        {
            targetSpot = spot;

            if (lastCheckedPath == null || lastCheckTargetSpot != spot)
            {
                lastCheckedPath = nodeNavManager.FindPath(currentReachedSpot.myNode, spot.myNode);
            }
            speed = asgharContext.gameService.carsDatas.currentSelectedCar.currentOptions.speed * 0.05f;
            nodeNavManager.MoveNavObject(car, lastCheckedPath, speed, true, carRotatingSpeed, reachSpotCallBack);

            lastCheckTargetSpot = null;
            lastCheckedPath = null;
        }

        /// <summary>
        /// Cost is edges times per-edge usage: a 5-node path with fuelUsage 2 costs (5 - 1) × 2 =
        /// 8. The path and target are cached for the next MoveCarToSpot.
        /// </summary>
        public float GetRequiredFuelToSpot(MapSpot spot)
        {
            if (lastCheckedPath == null || lastCheckTargetSpot != spot)
            {
                lastCheckTargetSpot = spot;
                lastCheckedPath = nodeNavManager.FindPath(currentReachedSpot.myNode, spot.myNode);
            }
            return (lastCheckedPath.Count - 1) * asgharContext.gameService.carsDatas.currentSelectedCar.currentOptions.fuelUsage;
        }

        /// <summary>
        /// Rebuilds the list from every MapSpot in the scene; indexes are assigned only in Awake,
        /// not here.
        /// </summary>
        public void FindMapSpots()
        {
            mapSpots.Clear();

            MapSpot[] spots = FindObjectsOfType<MapSpot>();
            mapSpots = new List<MapSpot>(spots);
        }

        /// <summary>
        /// Waits, then, if dialogs are allowed, rolls against chanceGuysTalk. With an interval of
        /// 8, a played line waits 32 s before the next try, a failed roll waits 8 s, and blocked
        /// dialogs wait 16 s.
        /// </summary>
        IEnumerator cGuysTalk(float delay)
        {
            yield return new WaitForSeconds(delay);

            if (canPlayDialog)
            {
                float chance = UnityEngine.Random.Range(0f, 1f);

                if (chance <= chanceGuysTalk)
                {
                    // The line set depends on whether HeshmatOnBoard is set in the game service.
                    if (asgharContext.gameService.HeshmatOnBoard)
                    {
                        AudioContext2D.Instance.PlayDialog("MapGuys", AudioSelectType.Random, true);
                    }
                    else
                    {
                        AudioContext2D.Instance.PlayDialog("MapGuys_NoHeshmat", AudioSelectType.Random, true);
                    }

                    StartCoroutine("cGuysTalk", guysTalkInterval * 4);
                }
                else
                {
                    StartCoroutine("cGuysTalk", guysTalkInterval);
                }
            }
            else
            {
                StartCoroutine("cGuysTalk", guysTalkInterval * 2);
            }
        }

        /// <summary>
        /// Hides the pin and clears the pinned spot's flag; does nothing when no spot is pinned.
        /// </summary>
        void UnpinSpot()
        {
            if (pinedSpot != null)
            {
                pinedSpot.Unpin();
                pinedSpot = null;
                pin.gameObject.SetActive(false);
            }
        }
    }
}
