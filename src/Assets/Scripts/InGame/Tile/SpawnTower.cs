/*
 * Builds towers on tiles. It finds the prefab whose Tower has the requested id, instantiates it,
 * and sets it up with stats, upgrade info and build cost from the ManagerLoadDataUsedInGame on the
 * same object. It then parents the tower to the tile. Only the first instance is kept; any later
 * copy destroys its own GameObject.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpawnTower : MonoBehaviour
{
    private Vector3 posoffset = new Vector3(0f, 0.11f, 0f);
    public List<GameObject> listPrefabTowers;
    private GameObject prefabTower;
    private ManagerLoadDataUsedInGame managerLoadDataUsedInGame;
    public static SpawnTower instance;

    void Awake()
    {
        if (!instance)
        {
            instance = this;
        }
        else { Destroy(gameObject); }
    }
    void Start()
    {
        managerLoadDataUsedInGame = GetComponent<ManagerLoadDataUsedInGame>();
    }
    public GameObject Spawn(Transform tileNode, Type_Tower _towerID) //call from tile to build and from tower to change to another tower
    {
        prefabTower = GetTowerById(_towerID);
        // The tower spawns at the tile's position with the prefab's own rotation; the parenting
        // below then replaces that position with the fixed local offset.
        GameObject _tower = Instantiate(prefabTower, tileNode.position, prefabTower.transform.rotation);
        _tower.GetComponent<Tower>().SetUp(managerLoadDataUsedInGame.GetTowerInfoByTowerID(_towerID), managerLoadDataUsedInGame.GetInfoTowerUpgrade(_towerID), managerLoadDataUsedInGame.GetCostToBuiltByTowerID(_towerID));
        _tower.transform.SetParent(tileNode);
        _tower.transform.localPosition = posoffset;
        return _tower;
    }

    public GameObject GetTowerById(Type_Tower towerID)
    {
        GameObject go = null;
        // If several prefabs share the id, the last matching prefab wins; the result is null if
        // none match.
        listPrefabTowers.ForEach(x => { if (x.GetComponent<Tower>().towerID == towerID) { go = x; } });
        return go;
    }

}
