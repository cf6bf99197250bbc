/*
 * Moves the object along its local right axis toward a point set by MoveTo, at a constant speed
 * each frame, while measuring the distance left on world x only.
 */
using UnityEngine;

public class HorizToPointMover : MonoBehaviour
{
    private bool move;
    private float speed;
    private Vector3 destPos;
    private float dis;
    private float finalSpeed;

    public void MoveTo(Vector3 pos, float speed) {
        if (transform.position.x < pos.x) { this.speed = Mathf.Abs(speed); }
        else { this.speed = -Mathf.Abs(speed); }

        destPos = pos;
        move = true;
    }

    private void Update() {
        if (move) {
            dis = Mathf.Abs(transform.position.x - destPos.x);
            
            finalSpeed = Mathf.Abs(speed) * Time.deltaTime;

            // Once one frame's step would reach or pass the target, the object jumps onto the
            // whole target position, so it never overshoots; e.g. 0.1 left with a 0.15 step lands
            // exactly.
            if(dis > finalSpeed) {
                transform.Translate(Vector3.right * speed * Time.deltaTime);
            }
            else {
                transform.position = destPos;
                move = false;
            }
        }
    }
}
