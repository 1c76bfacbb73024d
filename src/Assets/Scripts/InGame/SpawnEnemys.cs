/*
 * Spawns a wave as a coroutine. It looks up the enemy's level, health-level and defense-level rows
 * in the ManagerLoadDataUsedInGame component on the same GameObject and combines them into one set
 * of stats. It then takes that many enemies from the enemy pool at the first ground waypoint of
 * the given path, one every timeBetweenEnemies seconds.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class SpawnEnemys : MonoBehaviour
{
    public float timeBetweenEnemies = 1f;

    private ManagerLoadDataUsedInGame managerLoadDataUsedInGame;

    void Awake()
    {
        managerLoadDataUsedInGame = GetComponent<ManagerLoadDataUsedInGame>();
    }

    // Spawns the wave's enemies one after another at the start of the path, with the stats the round generator computes.
    public IEnumerator Spawn(RoundInfoDetail _wave, int _pathID)
    {
        // Each lookup expects at most one row per enemy ID and level, because SingleOrDefault
        // throws when two rows match.
        EnemyLvInfo enemyLv = managerLoadDataUsedInGame.infoenemyLvInfo.Where(x => x.enemyID == _wave.enemyID && x.enemyLv == _wave.enemyLv).SingleOrDefault();
        EnemyHealthLvInfo healthLv = managerLoadDataUsedInGame.infoenemyHealthLvInfo.Where(x => x.enemyID == _wave.enemyID && x.enemyLv == _wave.healthLv).SingleOrDefault();
        EnemyDefenseLvInfo defenseLv = managerLoadDataUsedInGame.infoenemyDefenseLvInfo.Where(x => x.enemyID == _wave.enemyID && x.enemyLv == _wave.defenseLv).SingleOrDefault();

        float health = enemyLv.health;
        // Health gains healthLv.health percent of the base, and defense is defenseLv.defense
        // percent of that raised health. For example, base 100 with rows of 20 and 50 gives about
        // 120 health and 60 defense, before Elrinex.Round.
        health += Elrinex.Round(health * healthLv.health / 100f, 2);
        int defense = Elrinex.Round(health * defenseLv.defense / 100f, 2);
        int emerald = enemyLv.emeraldObtained + healthLv.emeraldObtained + defenseLv.emeraldObtained;
        int score = enemyLv.xpObtained + healthLv.xpObtained + defenseLv.xpObtained;

        Transform start = Waypoints.groundPoints[_pathID][0];
        for (int i = 0; i < _wave.numprefab; i++)
        {
            // The check runs before every spawn, so a game over in mid-wave stops the remaining
            // enemies.
            if (Manager.instance.statusGame == StatusGame.GameOver)
                yield break;

            PoolManagerEnemies.instance.ReuseObject(_wave.enemyID, start.position, start.rotation, _wave.enemyLv, _wave.healthLv, _wave.defenseLv,
                (int)health, defense, enemyLv.speed, enemyLv.turnSpeed, emerald, score, _pathID);
            // The wait also follows the last enemy, so the coroutine ends timeBetweenEnemies after
            // the final spawn.
            yield return new WaitForSeconds(timeBetweenEnemies);
        }
    }
}
