/*
 * Moves a UI arrow toward a world target's screen position and points it there while the target is
 * off screen. The arrow is hidden whenever the target lies more than 25 pixels inside every screen
 * edge. Each frame, Update projects the target through the main camera and toggles the Image
 * through InView. It then rotates the arrow and steps it toward the target plus targetOffset at
 * moveSpeed pixels per second. Finally it clamps the arrow to the screen, inset by half the arrow
 * size and by edgeOffset.
 */
using UnityEngine;
using UnityEngine.UI;

public class PointerController : MonoBehaviour
{
    public Canvas canvas;
    public Transform target;
    [Space(8f)]
    public float rotateSqrDis = 6000f;
    public float landingRotateSpeed = 360f;
    public float moveSpeed = 10f;

    RectTransform rectTrans;
    [Space(8f)]
    public Vector2 edgeOffset = new Vector2(5f, 5f);
    public Vector2 targetOffset = new Vector2(0f, 10f);
    private float tempX, tempY, halfW, halfH;
    private Vector2 targetScreenPos;
    Image myImage;
    void Start()
    {

        rectTrans = transform.GetComponent<RectTransform>();

        // Half the arrow's size in pixels is computed once in Start, so later changes to the
        // canvas scale are not picked up by the clamping.
        halfW = rectTrans.rect.width * 0.5f * canvas.scaleFactor;
        halfH = rectTrans.rect.height * 0.5f * canvas.scaleFactor;
        myImage = this.transform.GetComponent<Image>();
    }

    void Update()
    {

        targetScreenPos = RectTransformUtility.WorldToScreenPoint(Camera.main, target.position);
        if (InView(target.position, new Vector2(25f, 25f)))
        {
            //Disable the image if its enabled...
            if (myImage.enabled)
            {
                myImage.enabled = false;
            }
            return; //.. break the code execution here and return if true
        }
        //Enable the image
        else if (!myImage.enabled)
        {
            myImage.enabled = true;
        }
        //Rotating our rectTrans
        Vector3 lookRotVector = (Vector3)targetScreenPos - rectTrans.position;
        // LookRotation with forward as the view axis turns the arrow's up vector toward the target
        // within the screen plane.
        rectTrans.rotation = Quaternion.LookRotation(Vector3.forward, lookRotVector);
        if (rectTrans.position != (Vector3)targetScreenPos)
        {
            rectTrans.position = Vector3.MoveTowards(rectTrans.position, targetScreenPos + targetOffset, moveSpeed * Time.deltaTime);
            // Example: on a 1920-wide screen with halfW 20 and edgeOffset.x 5, x stays within
            // 25..1895.
            tempX = Mathf.Clamp(rectTrans.position.x, halfW + edgeOffset.x, Screen.width - halfW - edgeOffset.x);
            tempY = Mathf.Clamp(rectTrans.position.y, halfH + edgeOffset.y, Screen.height - halfH - edgeOffset.y);
            rectTrans.position = new Vector3(tempX, tempY, rectTrans.position.z);
        }

    }
    public bool InView(Vector3 goPos, Vector2 outScreenOffset)
    {
        Vector2 screenPoint = Camera.main.WorldToScreenPoint(goPos);
        if ((screenPoint.x - outScreenOffset.x) > 0f
            && (screenPoint.x + outScreenOffset.x) < Screen.width
            && (screenPoint.y - outScreenOffset.y) > 0f
            && (screenPoint.y + outScreenOffset.y) < Screen.height
            )
        {
            return true;
        }
        return false;
    }
}
