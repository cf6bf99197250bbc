/*
 * Keeps the main camera's x and z inside a box collider's area, shrunk by half the camera view on
 * each side, clamping in LateUpdate only on frames where the camera has moved.
 */
using UnityEngine;

namespace Sky.CameraControll{
    public class CameraBoundry : MonoBehaviour{
        public BoxCollider boundryCollider;

        public bool autoUpdate = true;

        private Camera cam;
        private float cameraW, cameraH;
        private Vector3 startBoundryPos;
        private Vector3 endBoundryPos;
        private Vector3 pos;
        private Vector3 lastPos;

        private void Start(){
            cam = Camera.main;
            // Starting from minus one makes the first LateUpdate clamp unless the camera sits
            // exactly there.
            lastPos = -Vector3.one;
            
            CalculateCameraSizes();
            // The limits come from the collider's position, center and size only, so its rotation
            // and scale are ignored; they are fixed once at Start.
            startBoundryPos = new Vector3(boundryCollider.transform.position.x - boundryCollider.size.x * 0.5f + boundryCollider.center.x, cam.transform.position.y, boundryCollider.transform.position.z - boundryCollider.size.z * 0.5f + boundryCollider.center.z);
            endBoundryPos = new Vector3(boundryCollider.transform.position.x + boundryCollider.size.x * 0.5f + boundryCollider.center.x, cam.transform.position.y, boundryCollider.transform.position.z + boundryCollider.size.z * 0.5f + boundryCollider.center.z);
        }

        /// <summary>
        /// Half the view width and depth, measured between viewport corners at depth 1 from the
        /// camera; public so that it can be run again after the view changes.
        /// </summary>
        public void CalculateCameraSizes() {
            cameraW = Mathf.Abs((cam.ViewportToWorldPoint(Vector3.one) - cam.ViewportToWorldPoint(new Vector3(0, 1, 1))).x) * 0.5f;
            cameraH = Mathf.Abs((cam.ViewportToWorldPoint(Vector3.one) - cam.ViewportToWorldPoint(new Vector3(1, 0, 1))).z) * 0.5f;
        }

        private void LateUpdate() {
            if (cam.transform.position != lastPos) {
                pos.x = Mathf.Clamp(cam.transform.position.x, startBoundryPos.x + cameraW, endBoundryPos.x - cameraW);
                pos.z = Mathf.Clamp(cam.transform.position.z, startBoundryPos.z + cameraH, endBoundryPos.z - cameraH);
                pos.y = cam.transform.position.y;

                cam.transform.position = pos;
            }

            lastPos = cam.transform.position;
        }
    }
}
