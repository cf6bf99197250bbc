/*
 * Scrolls a ScrollRect downward on its own and loops back to the top, pausing while the user
 * drags. OnEnable restores the position captured in Awake and starts the loop after firstDelay.
 * OnEndDrag restarts the loop after otherDelay. The coroutine is started and stopped by name so
 * that the stop calls match it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(ScrollRect))]
public class ScrollRectAutoScroll : MonoBehaviour , IBeginDragHandler, IEndDragHandler
{
    private ScrollRect scrollRect;
    private Vector2 startNormalizedPos;

    public float firstDelay = 3;
    public float otherDelay = 1.5f;
    public float autoScrollSpeed = 0.25f;

    private void Awake()
    {
        scrollRect = GetComponent<ScrollRect>();
        // Store the startPosition
        startNormalizedPos = scrollRect.normalizedPosition;
    }

    private void OnEnable()
    {
        // Reset the Scroll Position
        scrollRect.normalizedPosition = startNormalizedPos;

        StartCoroutine("CreditsAutoScroll", firstDelay);
    }

    private void OnDisable()
    {
        // Stop Coroutine
        StopCoroutine("CreditsAutoScroll");
    }

    // Start Auto Scroll
    IEnumerator CreditsAutoScroll(float delay)
    {
        yield return new WaitForSeconds(delay);

        // The horizontal position is fixed at its value when scrolling starts; only y moves,
        // toward 0, the bottom.
        Vector2 targetVect = new Vector2(scrollRect.normalizedPosition.x, 0);

        while (true)
        {
            // Move to target vertical pos
            scrollRect.normalizedPosition = Vector2.MoveTowards(scrollRect.normalizedPosition, targetVect, Time.deltaTime * autoScrollSpeed);

            // Reset the scroll
            if (scrollRect.normalizedPosition.y <= 0.01f)
                scrollRect.normalizedPosition = new Vector2(scrollRect.normalizedPosition.x, 1);

            // Yielding null advances the scroll once per frame, which matches the
            // Time.deltaTime-based step.
            yield return null;
        }
    }

    public void OnBeginDrag(PointerEventData data)
    {
        // Stop Auto Scroll
        StopCoroutine("CreditsAutoScroll");
    }

    public void OnEndDrag(PointerEventData data)
    {
        // Start Auto Scroll
        StartCoroutine("CreditsAutoScroll", otherDelay);
    }
}
