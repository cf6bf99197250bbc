using UnityEngine;
using UnityEngine.UI;

namespace Sky.Indicator
{
    public class OffScreenIndicator : MonoBehaviour
    {
        //Getting a reference to main camera so we can calculate where our target is on screen Space
        public Camera myCamera;
        //What we are following
        public Transform target;
        //We use our canvas later to calculate the actual height and width of it
        public Canvas canvas;
        public bool indicate;

        //Transform of the arrow, used for resizing the rect transform...
        RectTransform rectTrans;
        //Getting a reference to our arrow image so we can disable it when we don't need it.
        Image myImage;

        //Holds the position of enemy ship on screen
        Vector2 targetOnScreenPos;
        //This will be a new position on screen so our indicator won't cover our ship
        Vector2 newOnScreenPos;
        //This is a position on screen for our indicator
        Vector2 indicatorPos;

        //Used for clamping our indicator position in the screen we might change on other platform to adjust to another screen ratio.
        float halfImageW = 0f;
        float halfImageH = 0f;
        float halfCanvasW = 0f;
        float halfCanvasH = 0f;

        public Vector2 outScreenOffset = new Vector2(25f, 25f);
        //This is an offset from edge of the screen so the image completely disappear from screen
        Vector2 edgeOffset = new Vector2(50f, 50f);

        void Start()
        {
            //Assigning main camera to a variable so i can use it later = make a reference to our Main Camera
            if (myCamera == null)
            {
                myCamera = Camera.main;
            }

            //Getting our arrow image
            rectTrans = GetComponent<RectTransform>();
            myImage = GetComponent<Image>();


            halfImageW = rectTrans.rect.width * canvas.scaleFactor * 0.5f;
            halfImageH = rectTrans.rect.height * canvas.scaleFactor * 0.5f;
            halfCanvasW = canvas.pixelRect.width * 0.5f;
            halfCanvasH = canvas.pixelRect.height * 0.5f;
        }

        public void StartIndicating(Transform target, Camera myCamera, Canvas canvas, Vector2 outScreenOffset, Vector2 edgeOffset)
        {
            this.target = target;
            this.myCamera = myCamera;
            this.canvas = canvas;
            this.outScreenOffset = outScreenOffset;
            this.edgeOffset = edgeOffset;

            indicate = true;
        }

        public void StopIndicating()
        {
            indicate = false;
        }

        void Update()
        {
            if (indicate)
            {
                //Getting the position of a target in world unit and converting it to screen Point
                targetOnScreenPos = RectTransformUtility.WorldToScreenPoint(myCamera, target.position);
                //If ship is visible on screen, disable the image
                if (InView(targetOnScreenPos,outScreenOffset,canvas.pixelRect.size))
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
                //Positioning our indicator away from enemy when its getting close so it doesnt overlap the display
                newOnScreenPos = new Vector2(targetOnScreenPos.x - halfCanvasW, targetOnScreenPos.y - halfCanvasH);
                #region Setting our indicator position
                //finding slope(y2-y1 / x2-x1 - do you really want this to be explained ;)
                float slope = newOnScreenPos.y / newOnScreenPos.x;
                //What we want if to be positionned if newOnScreenPos.y > 0f -> top of the screen, what if not -> bottom off screen
                if (newOnScreenPos.y > 0f)
                {
                    indicatorPos = new Vector2(halfCanvasH / slope, halfCanvasH);
                }
                else
                {
                    indicatorPos = new Vector2(-halfCanvasH / slope, -halfCanvasH);
                }
                if (indicatorPos.x > halfCanvasW)
                {
                    indicatorPos = new Vector2(halfCanvasW, slope * halfCanvasW);
                }
                else if (indicatorPos.x < -halfCanvasW)
                {
                    indicatorPos = new Vector2(-halfCanvasW, slope * -halfCanvasW);
                }
                indicatorPos += new Vector2(halfCanvasW, halfCanvasH);
                //Positioning our image
                rectTrans.position = new Vector3(indicatorPos.x < halfCanvasW ? indicatorPos.x + halfImageW + edgeOffset.x : indicatorPos.x - halfImageW - edgeOffset.x,
                                                                    indicatorPos.y > halfCanvasH ? indicatorPos.y - halfImageH - edgeOffset.y : indicatorPos.y + halfImageH + edgeOffset.y,
                                                                    1f);
                #endregion

                //Rotating our rectTrans
                Vector3 lookRotVector = (Vector3)targetOnScreenPos - rectTrans.position;
                rectTrans.rotation = Quaternion.LookRotation(Vector3.forward, lookRotVector);
            }
        }

        public bool InView(Vector2 onScreenPos, Vector2 outScreenOffset, Vector2 viewBound)
        {
            if ((onScreenPos.x - outScreenOffset.x) > 0f
                && (onScreenPos.x + outScreenOffset.x) < viewBound.x
                && (onScreenPos.y - outScreenOffset.y) > 0f
                && (onScreenPos.y + outScreenOffset.y) < viewBound.y
                )
            {
                return true;
            }
            return false;
        }

    }
}
