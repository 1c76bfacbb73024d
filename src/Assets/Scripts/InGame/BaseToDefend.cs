using UnityEngine;

public class BaseToDefend : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        MoveEnemy me = other.GetComponent<MoveEnemy>();
        if (me != null)
        {
            if (!me.EnemyReachPortal)
            {
                me.OnEnemyReachPortal();
            }
        }
    }
}
