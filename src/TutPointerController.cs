/*
 * Animates a pointer by swapping its image between two sprites every betweenFramesTime seconds. If
 * the image shows neither sprite, it never changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutPointerController : MonoBehaviour
{
    public Image image;
    [Space(8)]
    public Sprite frame_1;
    public Sprite frame_2;

    float elapsedTime;
    [Space(8)]
    public float betweenFramesTime = 0.1f;

    private void Update()
    {
        elapsedTime += Time.deltaTime;
        if(elapsedTime >= betweenFramesTime)
        {
            // Resetting to zero drops any overshoot, so the frame rate can stretch the interval
            // slightly.
            elapsedTime = 0;

            if(image.sprite == frame_2)
                image.sprite = frame_1;
            else if(image.sprite == frame_1)
                image.sprite = frame_2;
        }
    }
}
