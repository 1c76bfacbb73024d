/*
 * Each shot takes one pooled projectile from fire point 0 toward the first target and restarts the
 * wait timer.
 */
using UnityEngine;

public class Shoot_Plasma : ShootPivotPoint {
    public override void ShootEnemy()
    {
        base.ShootEnemy();
        PoolManager.instance.ReuseObject(instanceID, firePointGroup.GetPoint(0), targets.GetTarget(0));
        state_Tower = State_Tower.WaitingForNextShoot;
        initialTime = Time.timeSinceLevelLoad;
    }

}
