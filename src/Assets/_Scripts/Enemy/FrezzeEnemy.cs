using System;
using UnityEngine;

public class FrezzeEnemy : MonoBehaviour
{
    [HideInInspector]
    public bool _anim;

    public event Action EventFreeze;
    public event Action EventUnFreeze;

    public void FreezeEnemy()
    {
    }
}
