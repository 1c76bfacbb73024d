/*
 * Serializable containers for game data tables. ItemStreamDatabaseOp groups one list per kind of
 * record, and ItemStreamDatabaseOp_Ranking holds only the round, per-round resource and level
 * progression lists. RoundInfoOp and ResourcesWinPerRoundOp are flat records whose first three
 * fields identify a stage type, difficulty and round. Every list field starts as an empty list, so
 * a newly constructed container has no null lists to guard against.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ItemStreamDatabaseOp
{
    public List<LevelProgressionInfo> levelProgressionInfo = new List<LevelProgressionInfo>();
    public List<MapInfo> mapInfo = new List<MapInfo>();
    public List<RoundInfoOp> roundInfoOp = new List<RoundInfoOp>();
    public List<ResourcesWinPerRoundOp> resourcesWinPerRoundOp = new List<ResourcesWinPerRoundOp>();
    public List<RatingInfo> ratingInfo = new List<RatingInfo>();
    public List<EnemyLvInfo> enemyLvInfo = new List<EnemyLvInfo>();
    public List<EnemyDefenseLvInfo> enemyDefenseLvInfo = new List<EnemyDefenseLvInfo>();
    public List<EnemyHealthLvInfo> enemyHealthLvInfo = new List<EnemyHealthLvInfo>();
    public List<TowerLv> towerLv = new List<TowerLv>();
    public List<TowerUpgrade> towerUpgrade = new List<TowerUpgrade>();
    public List<CostToBuildTower> costToBuildTower = new List<CostToBuildTower>();
    /// <summary>
    /// HideInInspector only hides this list in the Unity inspector. As a public field of a
    /// Serializable class it is still serialized with the rest.
    /// </summary>
    [UnityEngine.HideInInspector] public List<SkillInfo> skillInfo = new List<SkillInfo>();
    public List<AchievementClearStage> achievementClearStage = new List<AchievementClearStage>();
    public List<AchievementStageCompleted> achievementStageCompleted = new List<AchievementStageCompleted>();
    public List<AchievementDestroyEnemies> achievementDestroyEnemies = new List<AchievementDestroyEnemies>();
    public List<AchievementStarsAcquire> achievementStarsAcquire = new List<AchievementStarsAcquire>();
    public List<AchievementResourcesUsed> achievementResourcesUsed = new List<AchievementResourcesUsed>();
    public List<RankingTracksInfo> rankingTracksInfo = new List<RankingTracksInfo>();
    public List<AdsUnityInfo> adsUnityInfo = new List<AdsUnityInfo>();
    public List<ResetInfo> resetInfo = new List<ResetInfo>();
}

[Serializable]
public class ItemStreamDatabaseOp_Ranking
{
    public List<RoundInfoOp> roundInfoOp = new List<RoundInfoOp>();
    public List<ResourcesWinPerRoundOp> resourcesWinPerRoundOp = new List<ResourcesWinPerRoundOp>();

    public List<LevelProgressionInfo> levelProgressionInfo = new List<LevelProgressionInfo>();
}

[Serializable]
public class RoundInfoOp
{
    /// <summary>
    /// These three fields are the same as those opening ResourcesWinPerRoundOp, so records of both
    /// types share one stage, difficulty and round key.
    /// </summary>
    public Type_Stage typeStage;
    public Difficulty difficulty;
    public int roundID;
    public int waveID;
    public Type_Enemy enemyID;
    public int enemyLv;
    public int healthLv;
    public int defenseLv;
    public int numprefab;
}

[Serializable]
public class ResourcesWinPerRoundOp
{
    public Type_Stage typeStage;
    public Difficulty difficulty;
    public int roundID;
    public int emeraldWin;
    public int pathID;

    /// <summary>
    /// Declaring the five-argument constructor removes the implicit parameterless one, so this
    /// keeps it available. It leaves all fields at their default values.
    /// </summary>
    public ResourcesWinPerRoundOp() { }

    public ResourcesWinPerRoundOp(Type_Stage _typeStage, Difficulty _difficulty, int _roundID, int _emeraldWin, int _pathID)
    {
        typeStage = _typeStage;
        difficulty = _difficulty;
        roundID = _roundID;
        emeraldWin = _emeraldWin;
        pathID = _pathID;
    }
}
