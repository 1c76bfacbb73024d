/*
 * Marks an enemy as having reached the portal when its collider enters this trigger, and does so
 * only once per enemy.
 */
using UnityEngine;

public class BaseToDefend : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        MoveEnemy moveEnemy = other.GetComponent<MoveEnemy>();
        if (moveEnemy != null)
        {
            if (!moveEnemy.EnemyReachPortal)
            {
                moveEnemy.OnEnemyReachPortal();
            }
        }
    }
}
