using UnityEngine;

public class DestroyEnemy : MonoBehaviour
{
    // The enemy got through: a life is lost, the lost-life mark shows and the enemy goes back to the pool.
    public void EnemyReachPortal()
    {
        Manager.instance.UpdateLives();
        PoolLostLive.instance.ReuseObject();
        gameObject.SetActive(false);
        PoolManagerEnemies.instance.UnuseObject();
    }
}
