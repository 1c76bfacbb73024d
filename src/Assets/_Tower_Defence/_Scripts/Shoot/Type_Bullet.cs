/*
 * A pooled bullet that copies damage, speed and impact particle from its tower and launches from a
 * fire point. Each frame it turns toward its target and moves toward it. Within hitDistance it
 * damages the target once and deactivates itself.
 */
using UnityEngine;

public class Type_Bullet : MonoBehaviour
{
    public float hitDistance = 0.5f;

    private float damage;
    private float speed;
    private Type_Particle typeParticleImpact;
    private Transform target;

    public void BulletSettings(Tower _towerInfo)
    {
        damage = _towerInfo.currentTowerLvUpgrade.damage;
        speed = _towerInfo.bulletSpeed;
        ShootPivotPoint shoot = _towerInfo.GetComponent<ShootPivotPoint>();
        // A tower without ShootPivotPoint gets NA, so its bullets spawn no impact particle.
        typeParticleImpact = shoot != null ? shoot.typeParticleImpact : Type_Particle.NA;
    }

    // Leaves the fire point toward the target.
    public void OnReuseObject(FirePoint _firePoint, Transform _target)
    {
        transform.position = _firePoint.GetPosition();
        transform.rotation = _firePoint.GetRotation();
        target = _target;
        gameObject.SetActive(true);
    }

    void Update()
    {
        // If the target was destroyed or returned to the pool, the bullet vanishes without dealing
        // damage.
        if (target == null || !target.gameObject.activeInHierarchy)
        {
            gameObject.SetActive(false);
            return;
        }

        transform.LookAt(target);
        // MoveTowards never overshoots: at speed 20 and a 0.016 s frame, the bullet moves at most
        // 0.32 units.
        transform.position = Vector3.MoveTowards(transform.position, target.position, speed * Time.deltaTime);
        if (Vector3.Distance(transform.position, target.position) <= hitDistance)
        {
            target.GetComponent<EnemyHealth>().TowerHitEnemy(damage);
            if (typeParticleImpact != Type_Particle.NA)
                PoolParticleManager.instance.ReuseObject(typeParticleImpact, transform.position);
            gameObject.SetActive(false);
        }
    }
}
