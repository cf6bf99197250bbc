/*
 * Sets an orthographic camera's size once so that targetWidth pixels span the screen width at
 * pixelToUnit pixels per unit, then disables itself.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ScaleWithCamera : MonoBehaviour{
    public int targetWidth = 1920;
    public float pixelToUnit = 75;

    private void LateUpdate() {
        int pixelH = Mathf.RoundToInt((float)targetWidth / Screen.width * Screen.height);

        if (GetComponent<Camera>().orthographic) {
            GetComponent<Camera>().orthographicSize = (pixelH / pixelToUnit) / 2;
        }

        enabled = false;
    }
}
