/*
 * Switches camera control between the Follower, while the car moves, and touch Pan, once the car
 * has stopped and the camera has caught up; a static instance set in Awake gives other code
 * access.
 */
using UnityEngine;
using Sky.CameraControll;

namespace MrAsghar2{
    public class CameraManager : MonoBehaviour{
        public static CameraManager instance;

        public Follower follower;
        public Pan pan;

        private bool carMove;
        private bool cameraReach = true;

        private void Awake(){
            instance = this;

            follower.OnReachFollowObj += OnCameraReachTarget;
            follower.SetCanFollow(false);
        }

        public void SetCarMove(bool move) {
            carMove = move;
            // A stop before the camera has arrived leaves following on; OnCameraReachTarget hands
            // over later.
            if(!move && cameraReach) {
                follower.SetCanFollow(false);
                pan.SetCanPaning(true);
            }
            else if (move) {
                cameraReach = false;
                follower.SetCanFollow(true);
                pan.SetCanPaning(false);
            }
        }

        /// <summary>
        /// Raised by Follower on reaching its target; panning returns only if the car has stopped
        /// meanwhile.
        /// </summary>
        private void OnCameraReachTarget() {
            cameraReach = true;
            if (!carMove) {
                pan.SetCanPaning(true);
                follower.SetCanFollow(false);
            }
        }

    }
}
