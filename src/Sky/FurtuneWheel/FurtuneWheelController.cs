/*
 * The prize wheel. TurnWheel starts a clockwise spin whose speed is the given power times a random
 * share of maxSpeed; the spin slows down on the engine clock, and where it stops the pointer (at
 * the top) picks a sector and its event is raised. sectorEvents run clockwise from the top.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Sky.FurtuneWheel
{
    public class FurtuneWheelController : MonoBehaviour
    {
        public float maxSpeed = 1440f;
        public float deceleration = 360f;
        public UnityEvent[] sectorEvents;

        float angle;
        float speed;
        bool turning;

        public void TurnWheel(float power)
        {
            if (turning)
                return;
            speed = power * maxSpeed * Random.Range(0.75f, 1f);
            turning = speed > 0f;
        }

        void Update()
        {
            if (!turning)
                return;

            angle = (angle + speed * Time.deltaTime) % 360f;
            speed -= deceleration * Time.deltaTime;
            transform.localEulerAngles = new Vector3(0f, 0f, -angle);

            if (speed <= 0f)
            {
                turning = false;
                float sectorAngle = 360f / sectorEvents.Length;
                int sector = (int)(((360f - angle) % 360f) / sectorAngle) % sectorEvents.Length;
                sectorEvents[sector].Invoke();
            }
        }
    }
}
