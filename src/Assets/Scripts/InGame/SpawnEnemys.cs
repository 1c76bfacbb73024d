using System.Collections;
using UnityEngine;

public class SpawnEnemys : MonoBehaviour
{
    public IEnumerator Spawn(RoundInfoDetail _wave, int _pathID)
    {
        yield break;
    }
}
