/*
 * Holds an enemy's health and the rewards set for each spawn. The hit that destroys the enemy pays
 * emerald to Manager and GP and the kill to the score manager, spawns an explosion and returns the
 * enemy to the pool.
 */
using UnityEngine;

public class EnemyHealth : MonoBehaviour
{
    [HideInInspector]
    public float _health;

    private Type_Enemy enemyID;
    private float gainEmerald;
    private int gainGP;

    public void SetUp(Type_Enemy _enemyID, int _healthValue, float _gainEmerald, int _gainGP)
    {
        enemyID = _enemyID;
        _health = _healthValue;
        gainEmerald = _gainEmerald;
        gainGP = _gainGP;
    }

    // The shield takes the hit first, then the health; returns true when the hit destroys the enemy.
    public bool TowerHitEnemy(float _damage)
    {
        if (!gameObject.activeSelf)
            return false;

        EnemyDefense enemyDefense = GetComponent<EnemyDefense>();
        if (enemyDefense._defense > 0)
        {
            enemyDefense.TowerHitShield(_damage);
            // While any shield is left, the whole hit goes to it, and damage beyond the shield is
            // lost. For example, shield 10 and a hit of 25 leave the shield at 0 and health
            // unchanged.
            return false;
        }

        _health -= _damage;
        if (_health > 0)
            return false;

        _health = 0;
        Manager.instance.Emerald += gainEmerald;
        GameResumen.instance.scoreManager.basicScore += gainGP;
        GameResumen.instance.scoreManager.UpdateEnemiesDestroyed(enemyID);
        PoolParticleManager.instance.ReuseObject(Type_Particle.Explosion, transform.position);
        gameObject.SetActive(false);
        PoolManagerEnemies.instance.UnuseObject();
        return true;
    }
}
