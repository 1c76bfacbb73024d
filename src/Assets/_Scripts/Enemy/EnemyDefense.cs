/*
 * Holds an enemy's shield points. SetUp enables the shield collider only for a value above zero.
 * Each hit subtracts damage until the points reach zero, then clamps them to zero, disables the
 * collider and raises EventOnEnemyWithOutShield once.
 */
using System;
using UnityEngine;

public class EnemyDefense : MonoBehaviour
{
    [HideInInspector]
    public float _defense;
    [HideInInspector]
    public int _defenseLv;

    // The shield's collider: the Laser hurts the shield through it and the body through the BoxCollider.
    public SphereCollider shield;

    public event Action EventOnEnemyWithOutShield;

    public void SetUp(int _defenseLvl, int _defenseValue)
    {
        _defenseLv = _defenseLvl;
        _defense = _defenseValue;
        shield.enabled = _defense > 0;
    }

    public void TowerHitShield(float _damage)
    {
        if (_defense <= 0)
            return;

        _defense -= _damage;
        if (_defense <= 0)
        {
            _defense = 0;
            shield.enabled = false;
            if (EventOnEnemyWithOutShield != null)
                EventOnEnemyWithOutShield();
        }
    }
}
