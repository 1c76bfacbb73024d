using UnityEngine;

public class Enemy : MonoBehaviour
{
    public Type_Enemy enemyID;
    public Type_EnemyMove enemyMove;

    public void MyAwake()
    {
    }

    public void OnReuseObject(int _enemyLvl, int _healthLvl, int _defenseLvl, int _health, int _defense, float _speed, int _turnSpeed, float _gainEmerald, int _gainGP, int _pathID)
    {
    }
}
