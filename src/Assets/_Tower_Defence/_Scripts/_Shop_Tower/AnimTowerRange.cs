/*
 * Turns the object 0.6 degrees about its Y Euler angle every frame while it is enabled, so at 60
 * frames per second it turns 36 degrees per second.
 */
using UnityEngine;
using System.Collections;

public class AnimTowerRange : MonoBehaviour
{
    private bool anim = true;
    private float change = 0.6f;
    private void OnEnable()
    {
        // Disabling the object stops the coroutine, so each enable starts it again.
        StartCoroutine(Anim());
    }
    private IEnumerator Anim()
    {
        while (anim)
        {
            Vector3 rot = transform.rotation.eulerAngles;
            Quaternion newRot = Quaternion.Euler(rot.x, rot.y + change, rot.z);
            transform.rotation = newRot;
            yield return null;
        }
    }
}
