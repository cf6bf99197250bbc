/*
 * Sets or clears the shared zombie's lookAtPlayer flag, which the player controller checks each
 * frame to decide whether an exposed player is caught.
 */
using UnityEngine;

namespace MrAsghar2.Cinematic
{
    public class StoryZombieAnimationLinker : MonoBehaviour
    {
        public void SetLookingAtPlayer()
        {
            StoryZombieController.instance.lookAtPlayer = true;
        }
        public void UnsetLookingAtPlayer()
        {
            StoryZombieController.instance.lookAtPlayer = false;
        }
    }
}
