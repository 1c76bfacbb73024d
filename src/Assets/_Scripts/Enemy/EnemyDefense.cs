using System;
using UnityEngine;

public class EnemyDefense : MonoBehaviour
{
    [HideInInspector]
    public float _defense;
    [HideInInspector]
    public int _defenseLv;

    public event Action EventOnEnemyWithOutShield;

    public void TowerHitShield(float _damage)
    {
    }
}
