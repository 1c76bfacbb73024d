using UnityEngine;
using UnityEngine.EventSystems;

public class CameraControlClass : MonoBehaviour
{
    [HideInInspector]
    public bool enable;

    public static CameraControlClass instance;

    void Awake()
    {
        instance = this;
    }

    public void OnEventTriggerPointerDown(BaseEventData _data)
    {
    }
}
