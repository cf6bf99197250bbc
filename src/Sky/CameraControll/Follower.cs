/*
 * Moves its own transform on x and z toward followObj plus offset, keeping y. Following starts
 * only once the destination is farther than passiveDistance and ends within reachDistance, raising
 * OnReachFollowObj, so target moves inside passiveDistance leave it still. SetCanFollow gates
 * every frame's work, and with hasBoundry each position is clamped to the collider box shrunk by
 * half the view of cam. Start and OnEnable jump straight to the destination.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Sky.CameraControll{
    public class Follower : MonoBehaviour{
        /// <summary>
        /// Raised from Follow once per finished follow, when the destination is within
        /// reachDistance.
        /// </summary>
        public UnityAction OnReachFollowObj;

        public Camera cam;

        public Transform followObj;

        [Space(8)]
        public bool hasBoundry = true;
        public BoxCollider boundryCollider; //In order to make borders, simply create a box collider.

        [Space(8)]
        public Vector3 offset;

        public float passiveDistance = 1;
        public float reachDistance = 0.02f;

        public bool IsFollowing { get { return follow; } }
        [Space(8)]
        public bool lerpMove;
        [Range(0,1)] public float lerpT = 0.5f;
        public float speed = 10;

        private float cameraW, cameraH;
        private Vector3 startBoundryPos;
        private Vector3 endBoundryPos;
        /// <summary>
        /// Squared distances, compared with sqrMagnitude without square roots; Start and OnValidate
        /// keep them in step with the inspector values.
        /// </summary>
        private float sqrPassiveDistance;
        private float sqrReachDistance;

        private bool follow;
        private bool canFollow = true;

        private float tempX, tempZ;
        private Vector3 tempVector3;

        private float t = 0;

        private void Start(){
            if (cam == null) { cam = Camera.main; }
            sqrPassiveDistance = Mathf.Pow(passiveDistance, 2);
            sqrReachDistance = Mathf.Pow(reachDistance, 2);
            CalculateCameraSizes();
            if (hasBoundry) { FindBoundryBorders(); }
            InstantPositioning();
        }

        private void OnValidate() {
            sqrPassiveDistance = Mathf.Pow(passiveDistance, 2);
            sqrReachDistance = Mathf.Pow(reachDistance, 2);
        }

        /// <summary>
        /// Re-enabling jumps straight to the destination instead of easing there.
        /// </summary>
        private void OnEnable() {
            InstantPositioning();
        }

        private void LateUpdate(){
            Follow();
        }

        /// <summary>
        /// Box edges at the collider's position plus or minus half its size plus its center; its
        /// rotation and scale are not used and y is taken from the camera.
        /// </summary>
        private void FindBoundryBorders() {
            startBoundryPos = new Vector3(boundryCollider.transform.position.x - boundryCollider.size.x * 0.5f + boundryCollider.center.x, cam.transform.position.y, boundryCollider.transform.position.z - boundryCollider.size.z * 0.5f + boundryCollider.center.z);
            endBoundryPos = new Vector3(boundryCollider.transform.position.x + boundryCollider.size.x * 0.5f + boundryCollider.center.x, cam.transform.position.y, boundryCollider.transform.position.z + boundryCollider.size.z * 0.5f + boundryCollider.center.z);
        }

        /// <summary>
        /// Half the view width and depth, measured between viewport corners at depth 1 from cam.
        /// </summary>
        public void CalculateCameraSizes() {
            cameraW = Mathf.Abs((cam.ViewportToWorldPoint(Vector3.one) - cam.ViewportToWorldPoint(new Vector3(0, 1, 1))).x) * 0.5f;
            cameraH = Mathf.Abs((cam.ViewportToWorldPoint(Vector3.one) - cam.ViewportToWorldPoint(new Vector3(1, 0, 1))).z) * 0.5f;
        }

        public void SetCanFollow(bool can) {
            canFollow = can;
        }

        private void InstantPositioning() {
            if (hasBoundry) {
                float x = Mathf.Clamp(followObj.position.x + offset.x, startBoundryPos.x + cameraW, endBoundryPos.x - cameraW);
                float z = Mathf.Clamp(followObj.position.z + offset.z, startBoundryPos.z + cameraH, endBoundryPos.z - cameraH);
                transform.position = new Vector3(x, transform.position.y, z);
            }
            else {
                transform.position = new Vector3(followObj.position.x + offset.x, transform.position.y, followObj.position.z + offset.z);
            }
        }

        private float SqrDistance(Vector3 a, Vector3 b){
            return (b - a).sqrMagnitude;
        }

        /// <summary>
        /// Uses the same clamp as the per-frame step, so a target outside the box still counts as
        /// reached once the camera sits at the edge.
        /// </summary>
        private Vector3 GetFinalDestinationPos() {
            Vector3 v;
            if (hasBoundry) {
                float x = Mathf.Clamp(followObj.position.x + offset.x, startBoundryPos.x + cameraW, endBoundryPos.x - cameraW);
                float z = Mathf.Clamp(followObj.position.z + offset.z, startBoundryPos.z + cameraH, endBoundryPos.z - cameraH);
                v = new Vector3(x, transform.position.y, z);
            }
            else {
                v = new Vector3(followObj.position.x + offset.x, transform.position.y, followObj.position.z + offset.z);
            }

            return v;
        }

        /// Checks if the camera should follow
        public void Follow(){
            if (canFollow) {
                if (!follow) {
                    //If not follow yet
                    tempVector3 = GetFinalDestinationPos();

                    // E.g. passiveDistance 1 gives 1 squared; a destination 1.2 away (1.44) starts
                    // following, one 0.9 away (0.81) does not.
                    if (SqrDistance(tempVector3, transform.position) > sqrPassiveDistance) {
                        follow = true;
                    }
                }
                else {
                    if (lerpMove) {
                        // Moves a fraction of the gap: lerpT 0.5, speed 10 and a 0.0167 s frame
                        // give t of about 0.083; Mathf.Lerp clamps t to 0..1, so a long frame
                        // lands on the target at most.
                        t = lerpT * speed * Time.deltaTime;
                        tempX = Mathf.Lerp(transform.position.x, followObj.position.x + offset.x, t);
                        tempZ = Mathf.Lerp(transform.position.z, followObj.position.z + offset.z, t);
                    }
                    else {
                        // Moves a fixed distance per axis: speed 10 at 0.0167 s is about 0.17
                        // units per frame, with no overshoot.
                        t = speed * Time.deltaTime; 
                        tempX = Mathf.MoveTowards(transform.position.x, followObj.position.x + offset.x, t);
                        tempZ = Mathf.MoveTowards(transform.position.z, followObj.position.z + offset.z, t);
                    }

                    // The step aims at the unclamped target and is clamped afterwards.
                    if (hasBoundry) {
                        tempX = Mathf.Clamp(tempX, startBoundryPos.x + cameraW, endBoundryPos.x - cameraW);
                        tempZ = Mathf.Clamp(tempZ, startBoundryPos.z + cameraH, endBoundryPos.z - cameraH);
                    }

                    transform.position = new Vector3(tempX, transform.position.y, tempZ);

                    tempVector3 = GetFinalDestinationPos();
                    // E.g. reachDistance 0.02 ends following once the squared gap is below 0.0004.
                    if (SqrDistance(tempVector3, transform.position) < sqrReachDistance) {
                        follow = false;
                        if (OnReachFollowObj != null) {
                            OnReachFollowObj();
                        }
                    }
                }
            }
        }
    }
}
