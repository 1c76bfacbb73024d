/*
 * Base for moving enemies: a reached-portal flag and an overridable hook.
 */
using UnityEngine;

public class MoveEnemy : MonoBehaviour
{
    [HideInInspector]
    public bool EnemyReachPortal = false;

    public virtual void OnEnemyReachPortal() {

    }
}
