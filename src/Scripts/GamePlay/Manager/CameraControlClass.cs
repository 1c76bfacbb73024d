using UnityEngine;
using UnityEngine.EventSystems;

public class CameraControlClass : MonoBehaviour
{
    [HideInInspector]
    public bool enable;
    // A touch that began over a locked area of the UI doesn't move the camera.
    [HideInInspector]
    public bool touchOverLockedArea;

    public static CameraControlClass instance;

    void Awake()
    {
        instance = this;
    }

    public void OnEventTriggerPointerDown(BaseEventData _data)
    {
        touchOverLockedArea = true;
    }
}
