/*
 * Every frame, copies the rotation of the object named CameraController onto container, so the
 * overlay keeps the camera's orientation; that object must exist when Awake runs.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UITowerController : MonoBehaviour
{
    public Transform container;
    private Transform myCamera;

    void Awake()
    {
        myCamera = GameObject.Find("CameraController").transform;
        StartCoroutine(BarOverlay());
    }

    IEnumerator BarOverlay()
    {
        while (true)
        {
            container.rotation = myCamera.rotation;
            yield return null;
        }
    }
}
