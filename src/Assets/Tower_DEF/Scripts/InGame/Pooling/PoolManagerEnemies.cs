/*
 * Pre-creates every enemy the level can need and hands them out in rotation. On Start it makes a
 * holder under the Map-tagged object and sizes each enemy type's pool to the largest count that
 * type needs in any single round. It then instantiates that many inactive copies. ReuseObject
 * places and configures the next copy and counts it as active; UnuseObject lowers the count, and
 * IsHolderEnemiesEmpty reports when none remain. The enemyMove and currentPrefab fields are shared
 * scratch values filled by the lookup methods.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class PoolManagerEnemies : MonoBehaviour
{
    #region Private
    private Dictionary<Type_Enemy, Queue<ObjectInstance>> poolDictionary = new Dictionary<Type_Enemy, Queue<ObjectInstance>>();
    private int numEnemiesActive;
    private int[] listNumPrefabByEnemyID;
    private GameObject holderEnemies;
    private Type_EnemyMove enemyMove;
    private GameObject currentPrefab;
    #endregion
    public List<GameObject> EnemiesPrefab;
    public static PoolManagerEnemies instance;
    void Start()
    {
        instance = this;
        holderEnemies = new GameObject("holderEnemies");
        holderEnemies.transform.parent = GameObject.FindGameObjectWithTag(TagKey.Map).transform;
        GetMaxNumOfEnemiesPerRound();
        CreatePool();
    }

    void GetMaxNumOfEnemiesPerRound()
    {
        // There is one slot per Type_Enemy value, and the index is cast to and from the enum, so
        // the enum's values are taken as 0 to Length-1.
        listNumPrefabByEnemyID = new int[System.Enum.GetValues(typeof(Type_Enemy)).Length];
        for (int i = 0; i < listNumPrefabByEnemyID.Length; i++)
        {
            listNumPrefabByEnemyID[i] = 0;
        }
        for (int round = 1; round <= ManagerLoadDataUsedInGame.instance.GetMaxRound(); round++)
        {
            for (int i = 0; i < listNumPrefabByEnemyID.Length; i++)
            {
                // Sums numprefab over all of this round's entries for this enemy, since a round
                // may list the same enemy several times. For example, entries of 3 and 2 in round
                // 1 and 4 in round 2 give a pool of 5.
                int sum = ManagerLoadDataUsedInGame.instance.itemDBRoundInfo.roundInfoDetail.Where(x => x.roundID == round && (int)x.enemyID == i).Sum(x => x.numprefab);
                if (listNumPrefabByEnemyID[i] < sum)
                {
                    listNumPrefabByEnemyID[i] = sum;
                }
            }
        }
    }

    public void CreatePool() // at first , when the game start
    {
        Type_Enemy poolKey;
        for (int k = 0; k < listNumPrefabByEnemyID.Length; k++)
        {
            poolKey = (Type_Enemy)k;               
            if (!poolDictionary.ContainsKey(poolKey))
            {
                poolDictionary.Add(poolKey, new Queue<ObjectInstance>());
                // Sets currentPrefab as a side effect; the loop below uses it.
                GetEnemyById(poolKey);
                for (int i = 0; i < listNumPrefabByEnemyID[k]; i++)
                {
                    // Copies are created under the holder, so the positions given to Reuse are
                    // local to it.
                    ObjectInstance newObject = new ObjectInstance(Instantiate(currentPrefab, holderEnemies.transform));
                    poolDictionary[poolKey].Enqueue(newObject);
                }
            }
        }
    }

    #region ReuseObject
    public void ReuseObject(Type_Enemy _poolKey, Vector3 _pos, Quaternion _rot,int _enemyLvl, int _healthLvl, int _defenseLvl, int _health, int _defense ,float _speed, int _turnSpeed ,float _gainEmerald, int _gainGP, int _pathID)
    {
        Type_Enemy poolKey = _poolKey;
        if (poolDictionary.ContainsKey(poolKey))
        {
            // Round-robin: the head moves to the back, so having more enemies of one type in play
            // than the pool size would reuse one that is still in play. An empty queue makes
            // Dequeue throw.
            ObjectInstance o = poolDictionary[poolKey].Dequeue();
            poolDictionary[poolKey].Enqueue(o);
            o.Reuse(_pos, _rot,_enemyLvl, _healthLvl, _defenseLvl, _health, _defense, _speed, _turnSpeed, _gainEmerald, _gainGP, _pathID);
            numEnemiesActive++;
        }
    }
    public void UnuseObject()
    {
        numEnemiesActive--;
    }
    #endregion

    public void GetEnemyById(Type_Enemy enemyID)
    {
        EnemiesPrefab.ForEach(x => { if (x.GetComponent<Enemy>().enemyID == enemyID) { currentPrefab = x; enemyMove = x.GetComponent<Enemy>().enemyMove; } });
    }
    public Type_EnemyMove GetEnemyMoveById(Type_Enemy enemyID) // use to upgrade the enemy movement type for move tower
    {
        // If no prefab matches, this returns the value cached by the last lookup.
        EnemiesPrefab.ForEach(x => { if (x.GetComponent<Enemy>().enemyID == enemyID) { enemyMove = x.GetComponent<Enemy>().enemyMove; } });
        return enemyMove;
    }

    public bool IsHolderEnemiesEmpty()
    {
        // Also true if the count drops below zero.
        return numEnemiesActive > 0 ? false : true;
    }

    public class ObjectInstance
    {
        #region Private
        private GameObject gameObject;
        private Transform transform;
        private Enemy enemy;
        #endregion
        public ObjectInstance(GameObject objectInstance)
        {
            gameObject = objectInstance;
            transform = gameObject.transform;
            enemy = gameObject.GetComponent<Enemy>();
            // MyAwake runs once per copy, at creation, before the copy is deactivated.
            enemy.MyAwake();
            gameObject.SetActive(false);
        }

        public void Reuse(Vector3 _pos, Quaternion _rot,int _enemyLvl, int _healthLvl, int _defenseLvl, int _health, int _defense ,float _speed, int _turnSpeed ,float _gainEmerald, int _gainGP, int _pathID)
        {
            transform.localPosition = _pos;
            transform.localRotation = _rot;
            enemy.OnReuseObject(_enemyLvl, _healthLvl, _defenseLvl, _health, _defense, _speed, _turnSpeed, _gainEmerald, _gainGP, _pathID);
        }
    }
}
