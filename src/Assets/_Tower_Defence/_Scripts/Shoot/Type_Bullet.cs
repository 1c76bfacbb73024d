using UnityEngine;

public class Type_Bullet : MonoBehaviour
{
    public void BulletSettings(Tower _towerInfo)
    {
    }

    public void OnReuseObject(FirePoint _firePoint, Transform _target)
    {
    }
}
