/*
 * Lets the player crank the car's forward window by dragging in circles around a handle base. Drag
 * steps in degrees rotate the handle and move the window, but they are dropped once the window is
 * fully open or closed in that direction. Update counts time since the window last reached either
 * end and grows a back layer with that time. It warns when the time runs out and restarts with a
 * new 12 to 17 second limit once the window reaches the other end.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Minigame
{
    public class WindowCrankHandle : WidgetBase, IDragHandler, IBeginDragHandler, IEndDragHandler
    {
        public RectTransform handleBack, handle;
        public float rotatingMultiplyer = 1f;
        float lastAngle;
        bool isOpen;
        /// <summary>
        /// Treats the release point as a last drag step so the final movement is not lost.
        /// </summary>
        public void OnEndDrag(PointerEventData eventData)
        {
            OnDrag(eventData);
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            lastAngle = GetTheAngle(eventData);
        }

        public void OnDrag(PointerEventData eventData)
        {
            var angle = GetTheAngle(eventData);
            float delta = angle - lastAngle;
            // Wraps the step across the 0/360 seam: going from 350 to 10 gives -340, which is
            // corrected to +20.
            if (delta > 180)
            {
                delta -= 360;
            }

            if (delta < -180)
            {
                delta += 360;
            }

            // Updated before the limit checks, so rotation made while blocked is discarded rather
            // than applied later.
            lastAngle = angle;

            // Check if we might go further than what we are supposed to go
            if(delta > 0f && SceneController.Instance.CurrentCar.forwardWindow.GetAbsoluteState() == CarManager.WindowState.Open)
            {
                return;
            }

            if(delta < 0f && SceneController.Instance.CurrentCar.forwardWindow.GetAbsoluteState() == CarManager.WindowState.Closed)
            {
                return;
            }

            

            handle.Rotate(Vector3.forward, delta * rotatingMultiplyer);

            // At multiplier 1, three full turns (1080 degrees) pass 1 to WindowDown. Positive
            // angles, counterclockwise on screen, lower the window.
            SceneController.Instance.CurrentCar.WindowDown(delta * rotatingMultiplyer / 1080f);

        }

        float GetTheAngle(PointerEventData eventData)
        {
            var offset = new Vector2(eventData.position.x - handleBack.position.x, eventData.position.y - handleBack.position.y);
            var angle = Mathf.Atan2(offset.y, offset.x) * Mathf.Rad2Deg;
            return GetTheAngleStraight(angle);
        }

        float GetTheAngleStraight(float angle)
        {
            angle %= 360;
            if (angle < 0) angle += 360;
            return angle;
        }
        
        CarManager.WindowState GetCurrentWindowState()
        {
            return SceneController.Instance.CurrentCar.forwardWindow.GetState();
        }

        float time;
        float duration = 12f;

        public RectTransform backLayer;

        protected override void Update()
        {
            base.Update();

            if (isOpen)
            {
                time += Time.deltaTime;

                ShowBackLayer(time / duration);
                if (time >= duration)
                {
                    Warn();
                }

                if (GetCurrentWindowState() == CarManager.WindowState.Closed)
                {
                    isOpen = false;
                    time = 0;

                    // The integer Random.Range excludes its upper bound, so limits are 12 to 17
                    // whole seconds.
                    duration = UnityEngine.Random.Range(12, 18);
                    if (IsWarning) BackToSafety();
                }
            }
            else
            {
                time += Time.deltaTime;
                ShowBackLayer(time / duration);
                if (time >= duration)
                {
                    Warn();
                }

                var currentState = GetCurrentWindowState();

                if (currentState == CarManager.WindowState.Open)
                {
                    isOpen = true;
                    time = 0;

                    duration = UnityEngine.Random.Range(12, 18);
                    if (IsWarning) BackToSafety();
                }
            }
        }

        void ShowBackLayer(float progress)
        {
            progress = Mathf.Clamp01(progress);
            var size = backLayer.sizeDelta;
            size.y = progress * 140;
            backLayer.sizeDelta = size;
        }
    }
}
