using UnityEngine;

public class ShopTowerManager : MonoBehaviour
{
    public static ShopTowerManager instance;

    void Awake()
    {
        instance = this;
    }

    public void CheckTowersToBuild()
    {
    }

    public void CheckIfTowerCouldBeUpgrade()
    {
    }
}
