using UnityEngine;

public class Enemy : MonoBehaviour
{
    public Type_Enemy enemyID;
    public Type_EnemyMove enemyMove;

    private EnemyHealth enemyHealth;
    private EnemyDefense enemyDefense;
    private FrezzeEnemy frezzeEnemy;
    private GroundEnemy groundEnemy;
    private UIEnemyController uiEnemyController;

    // Called once by the pool when the enemy is created.
    public void MyAwake()
    {
        enemyHealth = GetComponent<EnemyHealth>();
        enemyDefense = GetComponent<EnemyDefense>();
        frezzeEnemy = GetComponent<FrezzeEnemy>();
        groundEnemy = GetComponent<GroundEnemy>();
        uiEnemyController = GetComponent<UIEnemyController>();
    }

    // Called by the pool each time the enemy enters the stage: sets the others up and activates it.
    public void OnReuseObject(int _enemyLvl, int _healthLvl, int _defenseLvl, int _health, int _defense, float _speed, int _turnSpeed, float _gainEmerald, int _gainGP, int _pathID)
    {
        enemyHealth.SetUp(enemyID, _health, _gainEmerald, _gainGP);
        enemyDefense.SetUp(_defenseLvl, _defense);
        frezzeEnemy.SetUp();
        gameObject.SetActive(true);
        groundEnemy.SettingsEnemyMove(_speed, _turnSpeed, _pathID);
        uiEnemyController.SetUp();
    }
}
