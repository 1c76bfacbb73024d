using UnityEngine;

public class EnemyHealth : MonoBehaviour
{
    [HideInInspector]
    public float _health;

    public bool TowerHitEnemy(float _damage)
    {
        return false;
    }
}
