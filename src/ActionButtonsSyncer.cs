using MrAsghar2.GamePlay;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;


/// <summary>
/// Synchronize the action button (button and image) and the player actions.
/// </summary>
public class ActionButtonsSyncer : MonoBehaviour
{
    void Awake()
    {
        var eTrigger = transform.GetComponent<EventTrigger>();

        // Remove old listeners
        eTrigger.triggers.RemoveRange(0, 2);

        // Create objects
        var pointerDown = new EventTrigger.Entry();
        var pointerUp = new EventTrigger.Entry();

        pointerDown.eventID = EventTriggerType.PointerDown;
        pointerDown.callback.AddListener((data) => { PlayerController.instance.OnActionButtonDown(); });
        eTrigger.triggers.Add(pointerDown);

        pointerUp.eventID = EventTriggerType.PointerUp;
        pointerUp.callback.AddListener((data) => { PlayerController.instance.OnActionButtonUp(); });
        eTrigger.triggers.Add(pointerUp);
    }
}
