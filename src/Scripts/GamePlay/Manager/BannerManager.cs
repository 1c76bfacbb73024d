using UnityEngine;

public class BannerManager : MonoBehaviour
{
    public static BannerManager instance;

    void Awake()
    {
        instance = this;
    }

    public void OnGameIsOver()
    {
    }

    public void OnPlayerWins()
    {
    }
}
