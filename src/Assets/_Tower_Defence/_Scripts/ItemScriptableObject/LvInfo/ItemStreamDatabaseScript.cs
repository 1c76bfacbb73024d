/*
 * Serializable data records, and a ScriptableObject asset that collects them in lists. The records
 * cover tower levels with their combat stats and upgrade costs, skill levels, per-difficulty build
 * costs, several achievement kinds, level progression, ranking tracks, ad counters and reset
 * entries. The Serializable attribute lets Unity store these lists inside the asset and edit them
 * in the inspector. The code here holds data only and has no behaviour; other code reads the
 * lists.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TowerLv
{
    public Type_Tower towerID;
    public string description;
    public int lvl;
    public float damage;
    public float range;
    public float buildingTime;
    public int fireRate;
    public float cooldown;
    public float bulletSpeed;
    public float turnSpeed;
    /// <summary>
    /// landTower and airTower are separate flags, so one level can be marked for land, for air, for
    /// both or for neither.
    /// </summary>
    public bool landTower;
    public bool airTower;
    //Upgrade
    public int xpRequired;
    public int goldCost;
    public int gemCost;
    public int rubyCost;
}

[System.Serializable]
public class SkillInfo
{
    public Type_Skill typeSkill;
    public Type_Skill_Category category;
    public int lvl;
    public int goldCost;
    public int gemCost;
    public int rubyCost;
    public string description;
    public float value;
}

[System.Serializable]
public class CostToBuildTower
{
    public Type_Tower towerID;
    public Difficulty difficulty;
    public int costToBuild;
    public int xp;
}

/// <summary>
/// Each achievement subclass adds its own description and goal count to the shared id and reward
/// fields of Achievement.
/// </summary>
[System.Serializable]
public class AchievementClearStage : Achievement
{
    public string description;
    public Difficulty difficulty;
    public int numStageClear;
}

[System.Serializable]
public class AchievementStageCompleted : Achievement
{
    public string description;
    public Difficulty difficulty;
    public int numStageCompleted;
}

[System.Serializable]
public class AchievementDestroyEnemies : Achievement
{
    public string description;
    public Type_Enemy enemyID;
    public int numEnemiesDestroyed;
}

[System.Serializable]
public class AchievementStarsAcquire : Achievement
{
    public string description;
    public Difficulty difficulty;
    public int numStarsRequired;
}

[System.Serializable]
public class AchievementResourcesUsed : Achievement
{
    public string description;
    public int numResourcesObtained;
}

/// <summary>
/// The base of every achievement record: an id plus the amounts of gold, gem and ruby in its reward
/// fields.
/// </summary>
[System.Serializable]
public class Achievement
{
    public int id;
    public int goldObtained;
    public int gemObtained;
    public int rubyObtained;
}

/// <summary>
/// Links a progression id to a map, a stage type, a difficulty and a stage number.
/// </summary>
[System.Serializable]
public class LevelProgressionInfo
{
    public int id;
    public Map_ID mapID;
    public Type_Stage typeStage;
    public Difficulty difficulty;
    public int stageID;
}

/// <summary>
/// One ranking track, identified by its map, stage type and difficulty.
/// </summary>
[System.Serializable]
public class RankingTracksInfo
{
    public Map_ID mapID;
    public Type_Stage typeStage;
    public Difficulty difficulty;
}

/// <summary>
/// Pairs a version string with a Reset_Data value.
/// </summary>
[System.Serializable]
public class ResetInfo
{
    public string version;
    public Reset_Data resetData; 
}

[System.Serializable]
public class AdsUnityInfo
{
    public int numAdsShow;
    public int numGamesCompleted;
}

/// <summary>
/// The asset that gathers every record list above. Each list starts empty in code and is filled in
/// the inspector or by the asset's serialized data.
/// </summary>
[System.Serializable]
public class ItemStreamDatabaseScript : ScriptableObject
{
    public List<LevelProgressionInfo> levelProgressionInfo = new List<LevelProgressionInfo>();
    public List<EnemyLvInfo> enemyLvInfo = new List<EnemyLvInfo>();
    public List<EnemyDefenseLvInfo> enemyDefenseLvInfo = new List<EnemyDefenseLvInfo>();
    public List<EnemyHealthLvInfo> enemyHealthLvInfo = new List<EnemyHealthLvInfo>();
    public List<TowerLv> towerLv = new List<TowerLv>();
    public List<TowerUpgrade> towerUpgrade = new List<TowerUpgrade>();
    public List<SkillInfo> skillInfo = new List<SkillInfo>();
    public List<AchievementClearStage> achievementClearStage = new List<AchievementClearStage>();
    public List<AchievementStageCompleted> achievementStageCompleted = new List<AchievementStageCompleted>();
    public List<AchievementDestroyEnemies> achievementDestroyEnemies = new List<AchievementDestroyEnemies>();
    public List<AchievementStarsAcquire> achievementStarsAcquire = new List<AchievementStarsAcquire>();
    public List<AchievementResourcesUsed> achievementResourcesUsed = new List<AchievementResourcesUsed>();
    public List<RankingTracksInfo> rankingTracksInfo = new List<RankingTracksInfo>();
    public List<AdsUnityInfo> adsUnityInfo = new List<AdsUnityInfo>();
    public List<ResetInfo> resetInfo = new List<ResetInfo>();
}
