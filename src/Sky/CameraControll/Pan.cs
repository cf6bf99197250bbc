/*
 * Drags the camera on x and z with the first touch while SetCanPaning allows it. A drag counts
 * only if the touch began outside UI elements; each move turns the finger's pixel delta into a
 * screen fraction, reverses it so the view moves against the finger, scales it by panSpeed and,
 * when boundCamera is set, clamps the camera into the collider box shrunk by half its view.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Sky.CameraControll{
    public class Pan : MonoBehaviour{
        public Camera cam;

        [Space(8)]
        public bool boundCamera = true;
        public BoxCollider boundryCollider;
        
        private Vector3 deltaViewPos;
        private Vector3 panMove;
        private Vector3 pos;
        private Vector3 startBoundryPos;
        private Vector3 endBoundryPos;
        private float cameraW, cameraH;
        /// <summary>
        /// Set when a touch begins outside UI and cleared when it ends or is canceled; while
        /// canPaning is false touches are not read, so it keeps its last value.
        /// </summary>
        private bool pan;
        private bool canPaning = true;
        private Touch touch;

        [Space(8)]
        public float panSpeed = 10;
        [Space(8)]
        public float ignorePan = 0.1f;

        private void Start(){
            if (cam == null) { cam = Camera.main; }
            CalculateCameraSizes();
            if (boundCamera) { FindBoundryBorders(); }
        }

        public void SetCanPaning(bool can) {
            canPaning = can;
        }

        public void CalculateCameraSizes() {
            cameraW = Mathf.Abs((cam.ViewportToWorldPoint(Vector3.one) - cam.ViewportToWorldPoint(new Vector3(0, 1, 1))).x) * 0.5f;
            cameraH = Mathf.Abs((cam.ViewportToWorldPoint(Vector3.one) - cam.ViewportToWorldPoint(new Vector3(1, 0, 1))).z) * 0.5f;
        }

        private void FindBoundryBorders() {
            startBoundryPos = new Vector3(boundryCollider.transform.position.x - boundryCollider.size.x * 0.5f + boundryCollider.center.x, cam.transform.position.y, boundryCollider.transform.position.z - boundryCollider.size.z * 0.5f + boundryCollider.center.z);
            endBoundryPos = new Vector3(boundryCollider.transform.position.x + boundryCollider.size.x * 0.5f + boundryCollider.center.x, cam.transform.position.y, boundryCollider.transform.position.z + boundryCollider.size.z * 0.5f + boundryCollider.center.z);
        }

        /// <summary>
        /// Same limits as Follower: box edges offset inward by half the camera view, so the view
        /// stays inside the box.
        /// </summary>
        private void BoundCamera() {
            pos.x = Mathf.Clamp(cam.transform.position.x, startBoundryPos.x + cameraW, endBoundryPos.x - cameraW);
            pos.z = Mathf.Clamp(cam.transform.position.z, startBoundryPos.z + cameraH, endBoundryPos.z - cameraH);
            pos.y = cam.transform.position.y;

            cam.transform.position = pos;
        }

        private void LateUpdate(){
            if (canPaning) {
                if (Input.touchCount > 0) {
                    touch = Input.touches[0];
                    if (touch.phase == TouchPhase.Began) {
                        // Needs an EventSystem in the scene, or EventSystem.current is null and
                        // this call throws.
                        if (!EventSystem.current.IsPointerOverGameObject(touch.fingerId)) { pan = true; }
                        else { pan = false; }
                    }
                    else if (pan && touch.phase == TouchPhase.Moved) {
                        deltaViewPos = cam.ScreenToViewportPoint(touch.deltaPosition);

                        // E.g. a move of a tenth of the screen width to the right gives viewport x
                        // 0.1 and panMove.x -1 at panSpeed 10; ignorePan is compared with the
                        // squared length, so 0.1 skips moves shorter than about 0.32 units.
                        panMove = new Vector3(-deltaViewPos.x * panSpeed, 0, -deltaViewPos.y * panSpeed);

                        if (panMove.sqrMagnitude >= ignorePan) {
                            cam.transform.Translate(panMove, Space.World);

                            if (boundCamera) {
                                BoundCamera();
                            }
                        }
                    }
                    else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
                        pan = false;
                    }
                }
            }
        }
    }
}
