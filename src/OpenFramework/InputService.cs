/*
 * Polls Unity's touch input and forwards each touch phase to subscriber delegates, passing the
 * touch's screen position and finger id. Only one finger is followed. Every Began touch fires
 * touchBegan and becomes the tracked finger, and Stationary, Moved, Ended and Canceled are
 * forwarded only for that finger. Nothing is dispatched until Init has set ready. Each IUpdate
 * call then walks every touch Unity reports for the current frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

namespace OpenFramework
{
    public class InputService : IInputService
    {
        public delegate void TouchBeganDelegate(Vector2 touchPos, int touchID);
        public delegate void TouchMovedDelegate(Vector2 touchPos, int touchID);
        public delegate void TouchStationaryDelegate(Vector2 touchPos, int touchID);
        public delegate void TouchEndedDelegate(Vector2 touchPos, int touchID);
        public delegate void TouchCanceledDelegate(Vector2 touchPos, int touchID);

        public TouchBeganDelegate touchBegan;
        public TouchBeganDelegate touchEnded;
        public TouchBeganDelegate touchCanceled;
        public TouchBeganDelegate touchStationary;
        public TouchMovedDelegate touchMoved;
        public Dictionary<string, Button> buttons;

        Touch touch;
        /// <summary>
        /// fingerId holds the finger of the last Began touch. It starts at 0, so before any touch
        /// has begun, later phases of finger 0 are still forwarded.
        /// </summary>
        int touchCounter, fingerId;

        public GameContext context{get;set;}
        public bool ready{get;set;}

        public void StartService()
        {
        }

        public void StopService()
        {
        }

        public IEnumerator Init()
        {
            ready = true;
            yield return null;
        }

        public void IUpdate()
        {
            if (!ready)
                return;
            // If two touches begin in the same frame, both raise touchBegan, but the one later in
            // Input's order ends up tracked. For example, fingers 0 and 1 beginning together leave
            // fingerId at 1, and finger 0's later moves are ignored.
            touchCounter = 0;
            while (Input.touchCount > 0 && touchCounter < Input.touchCount)
            {
                touch = Input.GetTouch(touchCounter);
                switch (touch.phase)
                {
                    case TouchPhase.Began:
                        fingerId = touch.fingerId;
                        // Each dispatch checks its delegate for null first, so a phase with no
                        // subscribers is skipped instead of throwing.
                        if (touchBegan != null)
                            touchBegan(touch.position, fingerId);
                        break;
                    case TouchPhase.Stationary:
                        if (touch.fingerId == fingerId)
                            if (touchStationary != null)
                                touchStationary(touch.position, fingerId);
                        break;
                    case TouchPhase.Ended:
                        if (touch.fingerId == fingerId)
                            if (touchEnded != null)
                                touchEnded(touch.position, fingerId);
                        break;
                    case TouchPhase.Moved:
                        if (touch.fingerId == fingerId)
                            if (touchMoved != null)
                                touchMoved(touch.position, fingerId);
                        break;
                    case TouchPhase.Canceled:
                        if (touch.fingerId == fingerId)
                            if (touchCanceled != null)
                                touchCanceled(touch.position, fingerId);
                        break;
                }
                touchCounter++;
            }

        }
    }
}
