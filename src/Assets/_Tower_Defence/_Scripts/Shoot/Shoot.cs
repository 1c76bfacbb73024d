/*
 * Base tower firing logic. Twice a second it scans for colliders on the tower's layer mask within
 * range and keeps only the nearest one on the ground plane as the target. Each frame it works out
 * how much cooldown is left and, while there is a target and the state is WaitingForNextShoot,
 * calls PrepareNextFire, which subclasses override to decide when to fire. Stats come from the
 * Tower component through UpdateInfo. SetUpShootScript has to run after Start has fetched that
 * component, and before scans give useful results, because it sets the mask and the tower's ground
 * position.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.AI;

public class Shoot : MonoBehaviour
{
    #region VARIABLES
    [System.Serializable]
    public class PivotManager
    {
        public Transform aimPan;
        public Transform PivotY;
        public Transform offsetPivot;
        public Transform PivotX;
        [HideInInspector] public float turnSpeed;
    }
    [System.Serializable]
    public class Targets
    {
        public List<Transform> targets;
        public Targets()
        { targets = new List<Transform>(); }
        public void Add(Transform target) {targets.Add(target);}
        public void Clear() { targets.Clear(); }
        public Vector3 GetPos(int index) {return targets[index].position;}
        public Transform GetTarget(int index){return targets[index];}
        public List<Transform> List(){return targets;}
        public int Count()
        {
            CheckStatus();
            return targets.Count;
        }
        void CheckStatus()
        {
            // The loop runs backward, so removing index i does not shift the entries still waiting
            // to be checked.
            for (int i = targets.Count - 1; i >= 0; i--)
            {
                if (!targets[i].gameObject.activeSelf)
                {
                    targets.RemoveAt(i);
                }
            }
        }
    }
    protected int instanceID;
    protected State_Tower state_Tower;
    protected float range;
    [HideInInspector] public float damage;
    protected float currenttimeBetweenEachFire;
    protected float timeBetweenEachFire;
    protected float cooldown;
    protected float initialTime;
    protected Tower tower;
    protected LayerMask collisionMask;
    protected Collider[] initialCollisions;
    protected float ViewAngle = 20;
    protected Targets targets = new Targets();
    GameObject nearestEnemy;
    Vector3 myTransformYZero;
    #endregion

    void Start()
    {
        // Scanning runs every 0.5 s instead of every frame, and UpdateTarget does nothing unless
        // the state is WaitingForNextShoot.
        InvokeRepeating("UpdateTarget", 0f, 0.5f);
        tower = GetComponent<Tower>();
    }
    public virtual void UpdateTarget()
    {
        if (state_Tower == State_Tower.WaitingForNextShoot)
        {
            initialCollisions = Physics.OverlapSphere(transform.position, range, collisionMask);
            nearestEnemy = null;
            float minDistance = Mathf.Infinity;
            float auxDistance = 0;
            targets.Clear();
            foreach (var col in initialCollisions)
            {
                // Distance is measured with both y values set to 0, so height differences are
                // ignored. For example, a tower at (0,5,0) and an enemy at (3,0,4) are 5 apart.
                auxDistance = Vector3.Distance(new Vector3(col.transform.position.x, 0, col.transform.position.z), myTransformYZero);
                if (minDistance > auxDistance)
                {
                    minDistance = auxDistance;
                    nearestEnemy = col.gameObject;
                }
            }
            // The list ends up holding one target, the nearest, or none if nothing was in range.
            if (nearestEnemy != null)
                targets.Add(nearestEnemy.transform);
        }
    }
    public virtual void Update()
    {
        // Time left before the next shot is the cooldown minus the time since initialTime. For
        // example, cooldown 2, last shot at 10 s and now 11.5 s gives 0.5. This runs every frame,
        // even while the tower is not firing.
        currenttimeBetweenEachFire = timeBetweenEachFire - (Time.timeSinceLevelLoad - initialTime);
        // Count prunes inactive targets first, so an enemy disabled since the last scan is not
        // counted.
        if (targets.Count() == 0 || state_Tower != State_Tower.WaitingForNextShoot)
            return;
        PrepareNextFire();
    }
    /// <summary>
    /// Empty in the base class; subclasses put their firing condition and action here.
    /// </summary>
    public virtual void PrepareNextFire()
    {

    }
    public virtual void ShootEnemy()
    {
        state_Tower = State_Tower.Shooting;
    }
    public virtual void SetUpShootScript()
    {
        // The ground position is cached once here, so UpdateTarget keeps using it even if the
        // tower moves later.
        myTransformYZero = new Vector3(transform.position.x, 0, transform.position.z);
        collisionMask = tower.collisionMask;
        UpdateInfo();
    }
    public virtual void UpdateSetUp()
    {
        UpdateInfo();
    }
    public void UpdateInfo()
    {
        // Range and damage come from the current upgrade level, while cooldown comes from the base
        // tower level.
        range = tower.currentTowerLvUpgrade.range;
        instanceID = tower.instanceID;
        damage = tower.currentTowerLvUpgrade.damage;
        cooldown = tower.towerLv.cooldown;
        timeBetweenEachFire = cooldown;
    }

    public void SetStateTower(State_Tower _state_tower) { state_Tower = _state_tower; }

    public virtual void Destroy() { }
}
