/*
 * A freeze sets _anim and raises EventFreeze, then after freezeTime seconds clears _anim and
 * raises EventUnFreeze. SetUp clears the flag too, because a coroutine cut off by deactivation
 * never reaches the clearing step.
 */
using System;
using System.Collections;
using UnityEngine;

public class FrezzeEnemy : MonoBehaviour
{
    public float freezeTime = 2f;

    [HideInInspector]
    public bool _anim;

    public event Action EventFreeze;
    public event Action EventUnFreeze;

    public void SetUp()
    {
        _anim = false;
    }

    public void FreezeEnemy()
    {
        StartCoroutine(Freeze());
    }

    IEnumerator Freeze()
    {
        _anim = true;
        if (EventFreeze != null)
            EventFreeze();

        yield return new WaitForSeconds(freezeTime);

        _anim = false;
        if (EventUnFreeze != null)
            EventUnFreeze();
    }
}
