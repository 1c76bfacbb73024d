/*
 * Each shot takes two pooled projectiles from fire points 0 and 1 toward the first target, then
 * restarts the wait. Awake gives the two points opposite SetSign values.
 */
using UnityEngine;

public class Shoot_Missile:ShootPivotPoint
{
    void Awake()
    {
        //set is signus
        firePointGroup.GetPoint(0).SetSign(false);
        firePointGroup.GetPoint(1).SetSign(true);
    }

    public override void ShootEnemy()
    {
        base.ShootEnemy();
        PoolManager.instance.ReuseObject(instanceID, firePointGroup.GetPoint(0), targets.GetTarget(0));
        PoolManager.instance.ReuseObject(instanceID, firePointGroup.GetPoint(1), targets.GetTarget(0));
        state_Tower = State_Tower.WaitingForNextShoot;
        initialTime = Time.timeSinceLevelLoad;
    }

}
