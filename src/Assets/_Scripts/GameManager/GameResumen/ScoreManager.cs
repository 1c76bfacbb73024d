/*
 * Computes the end-of-stage score and gold reward, fills the win or loss breakdown texts and saves
 * play statistics. It is a plain serializable object owned by GameResumen. SetUp must run once
 * first to copy the map info and create the zeroed per-enemy and per-tower counters, which the
 * Update methods raise during play. OnGameOver and OnPlayerWins each compute the total, show 3% of
 * it as gold, and add 1% as extra XP to towers that already have XP. SaveInfo then writes
 * everything and saves.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

[Serializable]
public class ScoreManager
{
    
    [Header("StageClear")]
    public ScoreStageClear scoreStageClear;        
    int clearBonus;

    int killRatio;
    [HideInInspector]
    public int numEnemysDestroyed;
    int totalEnemys;

     [HideInInspector]
    public int numResourcesUsed;

    int roundBonus;
    int currentRound, maxRound;

    int difficultyBonus;

    [HideInInspector]
    public int total;


    [HideInInspector]
    public int basicScore;

    [Header("StageFailed")]
    public ScoreStageFailed scoreStageFailed;

    [Header("Rewards")]
    public Rewards rewards;
    int rewardGold;
    
    /// <summary>
    /// Indexed by tower type value; an entry stays 0 unless UpdateResourcesUsed adds XP for that
    /// tower.
    /// </summary>
    int[] listXPByTowerID;
    public Dictionary<Type_Enemy, int> dictionaryCountEnemiesDestroyed = new Dictionary<Type_Enemy, int>();
    
    #region Map Info
    MapInfo mapInfo;
    #endregion

    /// <summary>
    /// Adds a zero count for each enemy type except Base_Core_Enemy, assuming the enum values run
    /// from 0 to n-1. A second call would throw on the duplicate keys.
    /// </summary>
    void InstantiateListEnemiesDestroyed() {
        for (int i = 0; i < System.Enum.GetValues(typeof(Type_Enemy)).Length; i++) {
            if(i != (int) Type_Enemy.Base_Core_Enemy)
                dictionaryCountEnemiesDestroyed.Add((Type_Enemy) i, 0);
        }
    }

    void InstantiateListXPByTower() {
        listXPByTowerID = new int[System.Enum.GetValues(typeof(Type_Tower)).Length];

        for (int i = 0; i < listXPByTowerID.Length; i++) {
            listXPByTowerID[i] = 0;
        }
    }

    
    /// <summary>
    /// Adds 1% of the score, truncated, only to towers that already earned XP. Example: a total of
    /// 1234 adds 12 to each such tower, and totals under 100 add nothing.
    /// </summary>
    void AddXpToTowersBaseOnScoreBonus(int _score) {
        _score = (int) (_score * 0.01);

        for (int i = 0; i < listXPByTowerID.Length; i++) {
            if(listXPByTowerID[i] != 0)
                listXPByTowerID[i] += _score;
        }
    }

    public void SetUp() {
        mapInfo = ObjectCopier.Clone(ManagerLoadDataUsedInGame.instance.infomapInfo);

        InstantiateListEnemiesDestroyed();
        InstantiateListXPByTower();

    }

    #region  OnGameEvents

    public void OnGameOver() {
        scoreStageFailed.TMPro_BasicScore_value.text = basicScore.ToString();

        totalEnemys = ManagerLoadDataUsedInGame.instance.GetTotalEnemies();

        // The kill percentage is shown to one decimal: 7 of 9 enemies gives 700/9 = 77.77...,
        // shown as 77.8%.
        float percentageKill = (float) Decimal.Round(Convert.ToDecimal((float)(numEnemysDestroyed * 100) / totalEnemys),1);

        scoreStageFailed.TMPro_KillRatio_text.text = "Kill Ratio " + percentageKill.ToString() + "%";
        killRatio = (numEnemysDestroyed * 2);
        scoreStageFailed.TMPro_KillRatio_value.text = killRatio.ToString();
        
        currentRound = Manager.instance._currentRound;
        maxRound = Manager.instance._maxRounds;
        roundBonus = (currentRound * 15);
        scoreStageFailed.TMPro_Rounds_value.text = roundBonus.ToString() + "(" + currentRound + "/" + maxRound + ")";

        difficultyBonus = ((int) ApplicationController.instance.gameConfig.difficulty) + 1;
        scoreStageFailed.TMPro_DifficultyBonus_value.text = "x " + difficultyBonus.ToString("0.0")+ "("+ApplicationController.instance.gameConfig.difficulty.ToString().ToUpper()+")";

        // Loss score is (basic + 2 per kill + 15 per round) times (difficulty index + 1). Example:
        // basic 100, 20 kills (40) and round 5 (75) on difficulty index 1 give 215 x 2 = 430, and
        // 3% gold is 12 after truncating 12.9.
        total = (basicScore + killRatio + roundBonus) * difficultyBonus;
        scoreStageFailed.TMPro_Total_value.text = total.ToString();

        rewardGold = (int) (total * 0.03f);
        rewards.AddRewardGold(rewardGold);

        AddXpToTowersBaseOnScoreBonus(total);
        
        SaveInfo();
    }
    

    public void OnPlayerWins() {
        // A win replaces the basic score with a clear bonus that adds the map's scoreObtained.
        clearBonus = basicScore + mapInfo.scoreObtained;
        scoreStageClear.TMPro_ClearBonus_value.text = clearBonus.ToString();

        totalEnemys = ManagerLoadDataUsedInGame.instance.GetTotalEnemies();

        float percentageKill = (float) Decimal.Round(Convert.ToDecimal((float)(numEnemysDestroyed * 100) / totalEnemys),1);

        scoreStageClear.TMPro_KillRatio_text.text = "Kill Ratio " + percentageKill.ToString() + "%";
        killRatio = numEnemysDestroyed * 3;
        scoreStageClear.TMPro_KillRatio_value.text = killRatio.ToString();
        
        currentRound = Manager.instance._currentRound;
        maxRound = Manager.instance._maxRounds;
        roundBonus = currentRound * 35;
        scoreStageClear.TMPro_Rounds_value.text = roundBonus.ToString() + "(" + currentRound + "/" + maxRound + ")";

        difficultyBonus = ((int) ApplicationController.instance.gameConfig.difficulty) + 1;
        scoreStageClear.TMPro_DifficultyBonus_value.text = "x " + difficultyBonus.ToString("0.0") + "("+ApplicationController.instance.gameConfig.difficulty.ToString().ToUpper()+")";

        // Win score uses 3 per kill and 35 per round: a clear bonus of 600, 30 kills (90) and
        // round 10 (350) on difficulty index 0 give 1040 and 31 gold.
        total = (clearBonus + killRatio + roundBonus) * difficultyBonus;
        scoreStageClear.TMPro_Total_value.text = total.ToString();

        rewardGold = (int) (total * 0.03f);
        rewards.AddRewardGold(rewardGold);

        AddXpToTowersBaseOnScoreBonus(total);

        SaveInfo();
    }
    #endregion


    #region Settings Resources Used
    /// <summary>
    /// _towerID indexes listXPByTowerID directly, so it must be a valid tower type value.
    /// </summary>
    public void UpdateResourcesUsed(int _towerID, int addXP) {
        listXPByTowerID[_towerID] += addXP;
    }

    public void UpdateResourcesUsed(int _numResourcesUsed) {
        numResourcesUsed += _numResourcesUsed;
    }
    #endregion

    #region  Settings Enemies Destroyed 
    /// <summary>
    /// Base_Core_Enemy has no dictionary key, so passing it throws KeyNotFoundException.
    /// </summary>
    public void UpdateEnemiesDestroyed(Type_Enemy _enemyID) {
        dictionaryCountEnemiesDestroyed[_enemyID] += 1;
        numEnemysDestroyed += 1;
    }
    #endregion

    #region  Score
    /// <summary>
    /// Skips Base_Core_Enemy, which has no counter, and Base_Core_Tower. Only gold is credited,
    /// with gems and rubies passed as 0, before a single Save.
    /// </summary>
    void SaveInfo() {

        LoadData.instance.UpdateResourcesUsedDetail(numResourcesUsed);

        for (int i = 0; i < System.Enum.GetValues(typeof(Type_Enemy)).Length; i++) {
            if(i != (int) Type_Enemy.Base_Core_Enemy )
                LoadData.instance.UpdateEnemiesDestroyedDetail((Type_Enemy) i,dictionaryCountEnemiesDestroyed[(Type_Enemy) i]);
        }


        for (int i = 0; i < listXPByTowerID.Length; i++) {
            if(i != (int) Type_Tower.Base_Core_Tower )
                LoadData.instance.UpdateXPTowerLvData((Type_Tower) i, listXPByTowerID[i]);
        }

        LoadData.instance.UpdateResourcesData(rewardGold,0,0);
        LoadData.instance.Save();
    }
    #endregion

    #region AuxiliarClasses
    [System.Serializable]
    public class ScoreStageClear {
        public TextMeshProUGUI TMPro_ClearBonus_value;
        public TextMeshProUGUI TMPro_KillRatio_text;
        public TextMeshProUGUI TMPro_KillRatio_value;
        public TextMeshProUGUI TMPro_Rounds_value;
        public TextMeshProUGUI TMPro_DifficultyBonus_value;
        public TextMeshProUGUI TMPro_Total_value;
    }

    [System.Serializable]
    public class ScoreStageFailed {
        public TextMeshProUGUI TMPro_BasicScore_value;
        public TextMeshProUGUI TMPro_KillRatio_text;
        public TextMeshProUGUI TMPro_KillRatio_value;
        public TextMeshProUGUI TMPro_Rounds_value;
        public TextMeshProUGUI TMPro_DifficultyBonus_value;
        public TextMeshProUGUI TMPro_Total_value;
    }

    [System.Serializable]
    public class Rewards {
        public TextMeshProUGUI TMPro_RewardGold;

        public void AddRewardGold(int _rewardGold) {
            // Zero or negative gold clears the text instead of showing +0.
            if(_rewardGold > 0)
                TMPro_RewardGold.text = "Rewards <sprite=3><size=-4>+"+_rewardGold.ToString();
            else
                TMPro_RewardGold.text = string.Empty;
        }
    }
    #endregion
}
