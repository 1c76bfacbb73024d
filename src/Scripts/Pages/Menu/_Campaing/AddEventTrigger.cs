/*
 * Makes sure the object has an EventTrigger and, when IsLockedArea is set, sends pointer-down on
 * it to the camera controller's OnEventTriggerPointerDown. The static helper adds an entry for any
 * event type and callback.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class AddEventTrigger : MonoBehaviour {
    public bool IsLockedArea;

    void Start(){
        if (!GetComponent<EventTrigger>()){
            gameObject.AddComponent<EventTrigger>();
        }
        // Fetched again after the possible AddComponent, so one reference covers both an existing
        // trigger and a newly added one.
        EventTrigger trigger = GetComponent<EventTrigger>();
        if (IsLockedArea){
            AddEventTriggerListener(trigger, EventTriggerType.PointerDown, CameraControlClass.instance.OnEventTriggerPointerDown);
        }
    }

    public static void AddEventTriggerListener(EventTrigger trigger, EventTriggerType eventType, Action<BaseEventData> callback) {
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = eventType;
        entry.callback = new EventTrigger.TriggerEvent();
        entry.callback.AddListener(new UnityEngine.Events.UnityAction<BaseEventData>(callback));

        trigger.triggers.Add(entry);
    }

}
