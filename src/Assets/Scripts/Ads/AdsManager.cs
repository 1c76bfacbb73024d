using UnityEngine;

public class AdsManager : MonoBehaviour
{
    public static AdsManager instance;

    void Awake()
    {
        instance = this;
    }

    public void GamePlayed(out bool _rewardVideo)
    {
        _rewardVideo = false;
    }
}
