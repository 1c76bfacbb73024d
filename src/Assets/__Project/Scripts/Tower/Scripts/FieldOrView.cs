using UnityEngine;

// The tower's field of view: the radius and angle it covers, kept in line with its current level.
public class FieldOrView : MonoBehaviour
{
    [HideInInspector]
    public float viewRadius;
    [HideInInspector]
    public float viewAngle = 360f;

    private Tower tower;

    void Awake()
    {
        tower = GetComponent<Tower>();
    }

    void Update()
    {
        if (tower.currentTowerLvUpgrade != null)
            viewRadius = tower.currentTowerLvUpgrade.range;
    }
}
