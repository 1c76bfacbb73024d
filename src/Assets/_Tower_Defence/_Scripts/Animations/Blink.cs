/*
 * Shows a Renderer for a tenth of a second each time Reuse is called, then hides it again; Awake
 * hides the renderer at startup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Blink : MonoBehaviour
{
    Renderer ren;

    private void Awake()
    {
        ren = GetComponent<Renderer>();
        Disable();
    }
    IEnumerator Blinking()
    {
        // Each Reuse starts its own coroutine, so calls less than 0.1 s apart overlap and the
        // first one to finish hides the renderer.
        Enable();
        yield return new WaitForSeconds(0.1f);
        Disable();
    }
    public void Reuse()
    {
        StartCoroutine(Blinking());
    }

    public void Enable()    {      ren.enabled = true;    }
    public void Disable()   {      ren.enabled = false;    }
}
