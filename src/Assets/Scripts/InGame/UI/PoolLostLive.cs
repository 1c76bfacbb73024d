/*
 * Keeps five lost-life UI elements, created inactive under container in Awake, and replays them in
 * rotation. ReuseObject moves the oldest to the back, activates it and restarts its animation, so
 * a sixth rapid call restarts the first one.
 */
using UnityEngine;
using System.Collections.Generic;

public class PoolLostLive : MonoBehaviour
{
    public Transform container;
    public GameObject prefab;
    public Queue<UILostLive> listPrefabs = new Queue<UILostLive>();
    public static PoolLostLive instance;
    private int numPrefabs = 5;
    void Awake()
    {
        instance = this;
        FillContainer();
    }
    void FillContainer()
    {
        for (int i = 0; i < numPrefabs; i++)
        {
            GameObject obj = Instantiate(prefab,container);
            listPrefabs.Enqueue(obj.GetComponent<UILostLive>());
            obj.SetActive(false);
        }
    }

    public void ReuseObject()
    {
        UILostLive o = listPrefabs.Dequeue(); // remove the first item from pool
        listPrefabs.Enqueue(o); // put back at the end of pool
        o.gameObject.SetActive(true);
        o.Reuse();
    }
}
