/*
 * Keeps one persistent ApplicationController with the store ID and the current game setup, and
 * decides after each game whether to show an ad or a rate prompt. AdvertisementData keeps one
 * AdsUnityData counter per local day. ShowAd counts the game, then compares today's game count
 * with a threshold summed from LoadStreamData's adsUnityInfo table. ValidateIfItsTimeToShowAd runs
 * the same test before the game is counted. Totals across every stored day decide both the rate
 * prompt and whether ads may appear at all.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Networking;

public class ApplicationController : MonoBehaviour
{
    /// <summary>
    /// LoadDataServ.GetAdShow sends this as an integer URL segment.
    /// </summary>
    public StoreID storeID;
    [HideInInspector]
    public GameConfig gameConfig = new GameConfig();

    public static ApplicationController instance;

    /// <summary>
    /// The first instance becomes the shared one and survives scene loads; any later copy destroys
    /// its own GameObject.
    /// </summary>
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
}

[System.Serializable]
public class GameConfig
{
    public Map_ID mapID;
    public Type_Stage typeStage;
    public Difficulty difficulty;
    public Game_Mode gameMode = Game_Mode.NA;

    public void SetUp(Map_ID _mapID, Type_Stage _typeStage, Difficulty _difficulty, Game_Mode _gameMode)
    {
        mapID = _mapID;
        typeStage = _typeStage;
        difficulty = _difficulty;
        gameMode = _gameMode;
    }
}

[System.Serializable]
public class AdvertisementData
{
    public List<AdsUnityData> listAdsUnityData = new List<AdsUnityData>();
    /// <summary>
    /// Compared by equality with the all-days total, so the prompt fires at exactly this count and
    /// not once the total has passed it.
    /// </summary>
    public int numGamesPlayedToShowRateUsMsg = 18;
    public int minNumGamesPlayedToShowAds = 10;

    public bool ValidateIfItsTimeToShowAd()
    {
        bool validationItsTimeToShowAd = false;

        AdsUnityData adsUnityData = GetTodayInfo();
        
        // The threshold is cumulative: with rows (numAdsShow 0, 3 games), (1, 4), (2, 5) and one
        // ad shown today, rows 0 and 1 qualify and 3 + 4 = 7 games are needed.
        int numGamesToShowAd = LoadStreamData
                                .instance
                                .itemDBScript
                                .adsUnityInfo
                                .Where(x => x.numAdsShow <= adsUnityData.numAdsShow)
                                .Select(x => x.numGamesCompleted)
                                .Sum();
        
        // The +1 stands for the game that ShowAd's AddGamePlayed will add, so this predicts the
        // choice ShowAd will make.
        if((adsUnityData.gamesCount + 1) >= numGamesToShowAd)
        {
            validationItsTimeToShowAd = true;
        }
            

        if (minNumGamesPlayedToShowAds > (listAdsUnityData.Select(x => x.gamesCount).Sum() + 1))
        {
            validationItsTimeToShowAd = false;
        }

        return validationItsTimeToShowAd;
    }

    public void ShowAd(out bool skippableVideo, out bool adReward)
    {
        skippableVideo = false;
        adReward = false;

        // Counting first puts this game into both the rate-prompt total and today's gamesCount.
        AddGamePlayed();
        if(ShowRateUsMessageBasedNumGames() == false)
        {
            AdsUnityData adsUnityData = GetTodayInfo();

            int numGamesToShowAd = LoadStreamData
                        .instance
                        .itemDBScript
                        .adsUnityInfo
                        .Where(x => x.numAdsShow <= adsUnityData.numAdsShow)
                        .Select(x => x.numGamesCompleted)
                        .Sum();

            if (adsUnityData.gamesCount >= numGamesToShowAd)
            {
                AddAdsShow();
                skippableVideo = true;
            }

            // Every fifth game of the day offers a reward ad, unless a skippable ad was already
            // chosen.
            if (adsUnityData.gamesCount % 5 == 0)
            {
                if(skippableVideo == false)
                {
                    adReward = true;
                }                
            }

            // Below minNumGamesPlayedToShowAds total games, both flags are cleared whatever the
            // checks above decided.
            if (BeginShowAdsBasedNumGames() == false)
            {
                skippableVideo = false;
                adReward = false;
            }
        }
        else
        {
            Singleton<RateOnStore>.instance.Show();
        }

        
    }

    public bool ShowRateUsMessageBasedNumGames()
    {
        return numGamesPlayedToShowRateUsMsg == listAdsUnityData.Select(x => x.gamesCount).Sum();
    }

    public bool BeginShowAdsBasedNumGames()
    {
        return minNumGamesPlayedToShowAds <= listAdsUnityData.Select(x => x.gamesCount).Sum();
    }

    public AdsUnityData GetTodayInfo()
    {
        // Days are keyed by the local date as yyyyMMdd; SingleOrDefault throws if two entries
        // share today's key.
        AdsUnityData adsUnityData = listAdsUnityData.Where(x => x.dateTime == System.DateTime.Now.ToString("yyyyMMdd")).SingleOrDefault();

        if(adsUnityData == null)
        {
            listAdsUnityData.Add(new AdsUnityData());

            adsUnityData = listAdsUnityData.Where(x => x.dateTime == System.DateTime.Now.ToString("yyyyMMdd")).SingleOrDefault();
        }

        return adsUnityData;
    }

    public void AddGamePlayed()
    {
        if(listAdsUnityData.Where(x => x.dateTime == System.DateTime.Now.ToString("yyyyMMdd")).SingleOrDefault() != null)
        {
            listAdsUnityData.Where(x => x.dateTime == System.DateTime.Now.ToString("yyyyMMdd")).SingleOrDefault().gamesCount++;
        }
        else
        {
            listAdsUnityData.Add(new AdsUnityData());

            listAdsUnityData.Where(x => x.dateTime == System.DateTime.Now.ToString("yyyyMMdd")).SingleOrDefault().gamesCount++;
        }
    }

    public void AddAdsShow()
    {
        // Assumes today's entry exists, which ShowAd ensures by calling GetTodayInfo first.
        listAdsUnityData.Where(x => x.dateTime == System.DateTime.Now.ToString("yyyyMMdd")).SingleOrDefault().numAdsShow++;
    }
}

[System.Serializable]
public class AdsUnityData
{    
    public int numAdsShow;
    public int gamesCount;
    public string dateTime;

    public AdsUnityData()
    {
        dateTime = System.DateTime.Now.ToString("yyyyMMdd");
        numAdsShow = 0;
        gamesCount = 0;
    }
}
