/*
 * Pulses the object's scale in a loop while it is enabled. OnEnable starts the coroutine and
 * OnDisable stops it.
 */
using System.Collections;
using UnityEngine;

public class TowerBuildAnimation : MonoBehaviour
{
    Coroutine myCoroutine;
    float change = 0.0035f;

    void Start()
    {

    }

    void OnEnable()
    {
        myCoroutine= StartCoroutine(Anim());
    }

    void OnDisable()
    {
        StopCoroutine(myCoroutine);
    }

    IEnumerator Anim()
    {
        while (true)
        {

            // The scale shrinks by 0.0035 per frame, so the rate depends on frame rate. Going from
            // 0.4 to below 0.2 takes about 58 frames, then the scale resets to 0.4 and the loop
            // pauses for half a second.
            transform.localScale = new Vector3(transform.localScale.x - change, transform.localScale.y - change, transform.localScale.z - change);
            if (transform.localScale.x < 0.2f)
            {
                transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
                yield return new WaitForSeconds(0.5f);
            }

            yield return null;
        }
    }

}
