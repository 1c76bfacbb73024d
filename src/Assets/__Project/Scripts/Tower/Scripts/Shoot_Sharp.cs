/*
 * A single-projectile shooter that also flashes one group of Blink components per shot. Awake
 * builds one GroupBlink from the children of each container in listContainers. Each ShootEnemy
 * reuses the current group and advances to the next, cycling through the groups in list order.
 */
using System.Collections.Generic;
using UnityEngine;

public class Shoot_Sharp : ShootPivotPoint
{
    [System.Serializable]
    public class GroupBlink
    {
        public List<Blink> group = new List<Blink>();

        /// <summary>
        /// Takes the Blink component of each direct child in order; a child without one adds a null
        /// entry.
        /// </summary>
        public GroupBlink(Transform container)
        {
            for (int i = 0; i < container.childCount; i++)
            {
                group.Add(container.GetChild(i).GetComponent<Blink>());
            }

        }

        public void Reuse()
        {
            foreach (var item in group)
            {
                item.Reuse();
            }
        }

    }

    public List<Transform> listContainers;
    private List<GroupBlink> listGroupsBlink = new List<GroupBlink>();
    private int indexGroupBlink;

    void Awake()
    {
        FillGroupsBlink();
    }


    public override void ShootEnemy()
    {
        base.ShootEnemy();
        PoolManager.instance.ReuseObject(instanceID, firePointGroup.GetPoint(0), targets.GetTarget(0));
        AnimShoot();
        state_Tower = State_Tower.WaitingForNextShoot;
        initialTime = Time.timeSinceLevelLoad;
    }

    private void AnimShoot()
    {
        // listContainers needs at least one entry, or indexing the empty group list throws.
        listGroupsBlink[indexGroupBlink].Reuse();
        NextIndex();
    }

    private void NextIndex()
    {
        // Round-robin: with 3 groups the index goes 0, 1, 2, 0.
        indexGroupBlink = (indexGroupBlink + 1 >= listGroupsBlink.Count) ? 0 : indexGroupBlink + 1;
    }

    /// <summary>
    /// Runs from Awake; calling it again would append the same groups a second time.
    /// </summary>
    public void FillGroupsBlink()
    {
        foreach (var container in listContainers)
        {
            //add to list
            listGroupsBlink.Add(new GroupBlink(container));

        }
    }
}
