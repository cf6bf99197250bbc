/*
 * Converts a world point to a position relative to the canvas centre: viewport coordinates from 0
 * to 1 are scaled by the canvas size, then half that size is subtracted.
 */
using UnityEngine;

namespace UnityEngine.UI
{
    public class CanvasPositionConverter : MonoBehaviour
    {

        public static Vector2 WorldToCanvasPosition(RectTransform canvas, Camera camera, Vector3 worldPos)
        {
            Vector2 viewportSize = new Vector2(canvas.sizeDelta.x * 0.5f, canvas.sizeDelta.y * 0.5f);

            Vector3 tmp = camera.WorldToViewportPoint(worldPos);

            Vector2 ret = new Vector2(tmp.x * canvas.sizeDelta.x, tmp.y * canvas.sizeDelta.y);
            ret -= viewportSize;

            return ret;
        }

    }
}
