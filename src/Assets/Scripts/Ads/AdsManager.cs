using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;

public class AdsManager : MonoBehaviour
{
    public static AdsManager instance;

    void Awake()
    {
        if (!instance)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
            Destroy(gameObject);
    }

    void Start()
    {
        StartCoroutine(LoadDataServ.instance.GetAdShow());
    }

    // A game has ended: it is counted (and saved), a skippable ad shows when it's time; returns whether to offer the reward video.
    public void GamePlayed(out bool _rewardVideo)
    {
        bool skippableVideo;
        LoadData.instance.itemDB.advertisementData.ShowAd(out skippableVideo, out _rewardVideo);
        LoadData.instance.Save();

        skippableVideo = skippableVideo && IsShown(TypeAd.SkippableVideo);
        _rewardVideo = _rewardVideo && IsShown(TypeAd.RewardVideo);
        if (skippableVideo)
        {
            AnalyticsClass.Event_Serv(AnalyticEventKey.EventName_Advertisement, AnalyticEventKey.Param_Request_SkippableVideo);
            Advertisement.Show(UnityAdsKey.AdMob_SkippableVideo);
        }
    }

    // The ad types the server shows for this store.
    bool IsShown(TypeAd _typeAd)
    {
        return LoadDataServ.instance.itemDB.adShowInfo.Any(x => x.storeID == ApplicationController.instance.storeID && x.typeAd == _typeAd);
    }
}
