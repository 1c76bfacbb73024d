/*
 * Turns a two-axis turret toward the first target and fires once it is lined up. PrepareNextFire
 * waits for the inherited cooldown to reach zero, calls LookEnemy to turn the pivots and refresh
 * dir, and calls the subclass's ShootEnemy only when the angle test passes. SetUpShootScript
 * copies the tower's turn speed and sets up pools under instanceID, and UpdateSetUp refreshes the
 * pooled objects after an upgrade.
 */
using UnityEngine;


public class ShootPivotPoint : Shoot
{
    public GameObject bulletPrefab;
    public GameObject bulletPrefabImpact;
    public Type_Particle typeParticleImpact;
    public FirePointGroup firePointGroup;
    public PivotManager pivotManager;

    Vector3 dir;

    public override void PrepareNextFire()
    {
        if (currenttimeBetweenEachFire <= 0)
        {
            LookEnemy();

            // Fires only inside half the view angle; with ViewAngle 8 the offset pivot must face
            // within 4 degrees of dir.
            if (Vector3.Angle(pivotManager.offsetPivot.forward, dir) < ViewAngle / 2)
                ShootEnemy();
        }
    }

    public virtual void LookEnemy()
    {
        // Raising the offset pivot to the target's height leaves dir with no vertical part, so the
        // angle test uses the horizontal bearing.
        pivotManager.offsetPivot.position = new Vector3(pivotManager.offsetPivot.position.x, targets.GetPos(0).y,
                   pivotManager.offsetPivot.position.z);
        dir = (targets.GetPos(0) - pivotManager.offsetPivot.position).normalized;

        //look targets.
        pivotManager.aimPan.LookAt(targets.GetTarget(0));
        Quaternion aux;

        //pivot Y
        aux = Quaternion.Lerp(pivotManager.PivotY.rotation, pivotManager.aimPan.rotation, Time.deltaTime * pivotManager.turnSpeed);
        // Each pivot eases toward aimPan's rotation by turnSpeed times deltaTime per frame but
        // keeps only one Euler axis: PivotY takes the yaw and PivotX below takes the pitch.
        pivotManager.PivotY.rotation = Quaternion.Euler(pivotManager.PivotY.rotation.eulerAngles.x,
            aux.eulerAngles.y, pivotManager.PivotY.rotation.eulerAngles.z);

        //pivot X
        aux = Quaternion.Lerp(pivotManager.PivotX.rotation, pivotManager.aimPan.rotation, Time.deltaTime * pivotManager.turnSpeed);
        pivotManager.PivotX.rotation = Quaternion.Euler(aux.eulerAngles.x,
            pivotManager.PivotX.rotation.eulerAngles.y, pivotManager.PivotX.rotation.eulerAngles.z);
    }

    public override void SetUpShootScript()
    {
        base.SetUpShootScript();
        pivotManager.turnSpeed = tower.turnSpeed;

        // Both the bullet pool and the impact particle pool are created only when an impact
        // particle type is set.
        if (typeParticleImpact != Type_Particle.NA)
        {
            PoolManager.instance.AddPool(bulletPrefab, tower, instanceID);
            PoolParticleManager.instance.CreatePool(typeParticleImpact, bulletPrefabImpact, 3);
        }
    }

    public override void UpdateSetUp()
    {
        base.UpdateSetUp();
        PoolManager.instance.UpdateObjects(instanceID, tower);

    }
}
