using UnityEngine;

public class DestroyEnemy : MonoBehaviour
{
    public void EnemyReachPortal()
    {
    }
}
