/*
 * Pools bullet objects under an integer key passed as instanceID. Each pool is filled with
 * numOfBulletPrefab inactive copies, each configured from the Tower. ReuseObject hands the copies
 * out in round-robin order, and UpdateObjects reapplies the tower settings to every copy.
 * RemoveFromPool and ClearPool destroy the objects as well as dropping their keys. Only the first
 * PoolManager survives Awake.
 */
using UnityEngine;
using System.Collections.Generic;

public class PoolManager : MonoBehaviour
{
    Dictionary<int, Queue<ObjectInstance>> poolDictionary = new Dictionary<int, Queue<ObjectInstance>>();
    private GameObject poolHolder; // this where the prefab will be. Imagine it a parent gameobject.
    public static PoolManager instance;
    void Awake()
    {
        if (!instance)
        {
            instance = this;
            poolHolder = new GameObject("PoolHolder");
        }
        else { Destroy(gameObject); }
    }
    public void ClearPool() // use this when we want to remove all the bullets
    {
        // Destroys every pooled object before dropping the keys, so pooled bullets leave the scene
        // too.
        foreach (Queue<ObjectInstance> pool in poolDictionary.Values)
            foreach (ObjectInstance o in pool)
                o.Remove();
        poolDictionary.Clear();
    }
    public void AddPool(GameObject prefab, Tower towerInfo, int instanceID)
    {
        int poolKey = instanceID;
        // An existing key grows by another numOfBulletPrefab copies rather than being replaced;
        // for example, 5 and then 5 gives a queue of 10.
        if (poolDictionary.ContainsKey(poolKey))
        {
            for (int i = 0; i < towerInfo.numOfBulletPrefab; i++)
            {
                ObjectInstance newObject = new ObjectInstance(Instantiate(prefab),towerInfo);
                poolDictionary[poolKey].Enqueue(newObject);
                newObject.SetParent(poolHolder.transform); // make the object as a child under the this GameObject
            }
        }
        else
        {
            CreatePool(prefab,towerInfo, instanceID);
        }
    }
    public void CreatePool(GameObject prefab, Tower towerInfo, int instanceID)
    {
        int poolKey = instanceID;
        // Unlike AddPool, this does nothing for a key that already exists.
        if (!poolDictionary.ContainsKey(poolKey))
        {
            poolDictionary.Add(poolKey, new Queue<ObjectInstance>());
            for (int i = 0; i < towerInfo.numOfBulletPrefab; i++)
            {
                ObjectInstance newObject = new ObjectInstance(Instantiate(prefab), towerInfo);
                poolDictionary[poolKey].Enqueue(newObject);
                newObject.SetParent(poolHolder.transform); // make the object as a child under the this GameObject
            }
        }
    }
    public void RemoveFromPool(int poolKey)
    {
        if (poolDictionary.ContainsKey(poolKey))
        {
            foreach (ObjectInstance o in poolDictionary[poolKey])
            {
                o.Remove();
            }
            poolDictionary.Remove(poolKey);
        }
    }
    public void ReuseObject(int instanceID, FirePoint firePoint, Transform target)
    {
        int poolKey = instanceID;
        if (poolDictionary.ContainsKey(poolKey))
        {
            // Moving the head to the back before use rotates through the pool: with 3 bullets, the
            // fourth shot reuses the first, whether or not it is still flying. The queue must not
            // be empty, because Queue.Dequeue throws on an empty queue.
            ObjectInstance o = poolDictionary[poolKey].Dequeue(); // remove the first item from pool
            poolDictionary[poolKey].Enqueue(o); // put back at the end of pool
            o.Reuse(firePoint, target);        
        }
    }

    public void UpdateObjects(int instanceID, Tower towerInfo)
    {
        int poolKey = instanceID;
        if (poolDictionary.ContainsKey(poolKey))
        {
            foreach (ObjectInstance o in poolDictionary[poolKey])
            {
                o.Update(towerInfo);
            }         
        }
    }

    public class ObjectInstance
    {
        private GameObject gameObject;
        private Transform transform;
        private Type_Bullet type_bullet;
        public ObjectInstance(GameObject objectInstance, Tower towerInfo)
        {
            gameObject = objectInstance;
            transform = gameObject.transform;
            // Objects without Type_Bullet are pooled but left unconfigured; Reuse needs the
            // component to be present.
            if (gameObject.GetComponent<Type_Bullet>() != null)
            {
                type_bullet = gameObject.GetComponent<Type_Bullet>();
                type_bullet.BulletSettings(towerInfo);
            }
            gameObject.SetActive(false);
        }

        public void Reuse(FirePoint firePoint, Transform target)
        {
            type_bullet.OnReuseObject(firePoint, target);
        }

        /// <summary>
        /// Keeps pooled bullets in step with the given tower settings without recreating them.
        /// </summary>
        public void Update(Tower towerInfo)
        {
            if (type_bullet != null)
            {
                type_bullet.BulletSettings(towerInfo);
            }
        }

        public void SetParent(Transform gameObjectToParent) //to make the pool tidy in the hierarchy
        {
            transform.parent = gameObjectToParent;
        }
        public void Remove()
        {
            // Object.Destroy takes effect at the end of the frame, not immediately.
            Destroy(gameObject);
        }
    }
}
