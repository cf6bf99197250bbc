/*
 * Turns transforms by a fixed angle at a fixed speed over several frames. Rotate resets the
 * remaining angle and queues the transform. RotateUpdate must be called every frame. It applies
 * speed times frame time about the chosen axis and ends with the exact leftover, so the total turn
 * equals rotationAmount. The list is cleared only once every entry has expired.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Sky.RotatorTool
{
    [System.Serializable]
    public class RotatingObject
    {
        public RotatingObject(RotatorSettings settings, Transform rObject)
        {
            this.rObject = rObject;
            this.settings = settings;
            expire = false;
        }

        public Transform rObject { get; private set; }
        public RotatorSettings settings { get; private set; }
        public bool expire;
    }

    public class Rotator
    {
        List<RotatingObject> rotatingObjects = new List<RotatingObject>();

        private float deltaSpeed;

        private int expireCounter;

        private RotatingObject tempRObject;

        public void Rotate(RotatorSettings settings, Transform rotatingObject)
        {
            // Init refills the public remainingRotation counter that RotateUpdate drains; two
            // transforms queued with the same settings object share and drain one counter.
            settings.Init();
            tempRObject = new RotatingObject(settings, rotatingObject);
            rotatingObjects.Add(tempRObject);
        }

        public void RotateUpdate()
        {
            expireCounter = 0;
            // The loop runs backwards although nothing is removed inside it; expired entries stay
            // in the list until all are done.
            for (int i = rotatingObjects.Count - 1; i >= 0; i--)
            {
                if (!rotatingObjects[i].expire)
                {
                    deltaSpeed = rotatingObjects[i].settings.rotationSpeed * Time.deltaTime;

                    // Example: 90 degrees at 60 per second with 0.02 s frames turns 1.2 degrees
                    // per frame; if 0.6 remains, the else branch turns exactly 0.6 and expires the
                    // entry.
                    if ((rotatingObjects[i].settings.remainingRotation - deltaSpeed) > 0f)
                    {
                        rotatingObjects[i].rObject.Rotate(rotatingObjects[i].settings.vectAxis, rotatingObjects[i].settings.dir * deltaSpeed, rotatingObjects[i].settings.space);
                        rotatingObjects[i].settings.remainingRotation -= deltaSpeed;
                    }
                    else
                    {
                        rotatingObjects[i].rObject.Rotate(rotatingObjects[i].settings.vectAxis, rotatingObjects[i].settings.dir * rotatingObjects[i].settings.remainingRotation, rotatingObjects[i].settings.space);
                        rotatingObjects[i].expire = true;
                        expireCounter++;
                    }
                }
                else
                {
                    expireCounter++;
                }
            }
            // Entries that finish early are skipped every frame but still counted, so the clear
            // waits for the slowest one.
            if (rotatingObjects.Count > 0 && expireCounter == rotatingObjects.Count)
            {
                rotatingObjects.Clear();
            }
        }
    }

    public class RotatorSettings
    {
        public RotatorSettings(Axis axis, float rotationAmount, float rotationSpeed, bool clockWise, Space space)
        {
            this.axis = axis;
            // Taking absolute values makes the sign of the inputs irrelevant; direction comes only
            // from clockWise through dir.
            this.rotationAmount = Mathf.Abs(rotationAmount);
            this.rotationSpeed = Mathf.Abs(rotationSpeed);
            this.clockWise = clockWise;
            this.space = space;

            switch (axis)
            {
                case Axis.X:
                    vectAxis = Vector3.right;
                    break;
                case Axis.Y:
                    vectAxis = Vector3.up;
                    break;
                case Axis.Z:
                    vectAxis = Vector3.forward;
                    break;
                // Any other Axis value leaves vectAxis at Vector3.zero.
                default:
                    break;
            }

            // dir is +1 when clockWise is true and -1 otherwise; it multiplies the angle passed to
            // Transform.Rotate every frame.
            if (!clockWise)
            {
                dir = -1;
            }
            else
            {
                dir = 1;
            }
        }

        //Rotation Settings
        public Axis axis { get; private set; }
        public float rotationAmount { get; private set; }
        public float rotationSpeed { get; private set; }
        public bool clockWise { get; private set; }
        public Space space { get; private set; }
        public int dir { get; private set; }
        public Vector3 vectAxis { get; private set; }

        //Reference Setting
        public float remainingRotation;

        public void Init()
        {
            remainingRotation = rotationAmount;
        }
    }
}
