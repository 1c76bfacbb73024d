using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One ring pool of particle objects per type. ReuseObject hands out the oldest one, whether or not
/// it is still playing.
/// </summary>
public class PoolParticleManager : MonoBehaviour
{
    public GameObject prefabExplosion;
    public Dictionary<Type_Particle, Queue<ObjectInstance>> poolDictionary = new Dictionary<Type_Particle, Queue<ObjectInstance>>();
    private GameObject poolHolder; // this where the prefab will be. Imagine it a parent gameobject.
    public static PoolParticleManager instance;
    void Awake()
    {
        instance = this;
        poolHolder = new GameObject("PoolParticleHolder");
    }

    /// <summary>
    /// With 10 objects, at most 10 explosions play at once; an eleventh restarts the oldest one.
    /// </summary>
    private int numPrefabs = 10;
    void Start()
    {        
        CreatePool(Type_Particle.Explosion, prefabExplosion, numPrefabs);       
    }
    /// <summary>
    /// Calling again with an existing key adds more objects to the same queue instead of replacing
    /// it. This needs poolHolder, so call it only after Awake.
    /// </summary>
    public void CreatePool(Type_Particle _poolKey, GameObject _prefab, int prefabs)
    {
        if (!poolDictionary.ContainsKey(_poolKey))
        {
            poolDictionary.Add(_poolKey, new Queue<ObjectInstance>());
        }
        for (int i = 0; i < prefabs; i++)
        {
            ObjectInstance o = new ObjectInstance(Instantiate(_prefab));
            poolDictionary[_poolKey].Enqueue(o);
            o.SetParent(poolHolder.transform); // make the object as a child under the this GameObject
        }
    }
    public void ReuseObject(Type_Particle _poolKey, Vector3 pos )
    {       
        // An unknown key is ignored. A pool created with 0 objects makes Dequeue throw
        // InvalidOperationException.
        if (poolDictionary.ContainsKey(_poolKey))
        {
            ObjectInstance _particle = poolDictionary[_poolKey].Dequeue(); // remove the first item from pool           
            _particle.Reuse(pos);
            poolDictionary[_poolKey].Enqueue(_particle); // put back at the end of pool
        }
    }

    public class ObjectInstance // to control this class object 
    {
        #region Private
        private GameObject gameObject;
        private Transform transform;
        private ParticleEmision particle;
        #endregion
        public ObjectInstance(GameObject objectInstance)
        {
            gameObject = objectInstance;
            transform = gameObject.transform;
            // The prefab must carry ParticleEmision, or Reuse throws on particle.Play().
            particle = gameObject.GetComponent<ParticleEmision>();
        }

        public void Reuse(Vector3 position)
        {
            transform.position = position;
            particle.Play();
        }

        public void SetParent(Transform gameObjectToParent) //to make the pool tidy in the hierarchy
        {
            transform.parent = gameObjectToParent;
        }
    }
}
