/*
 * Serializable tables of static game data: maps, round and wave layouts, resource rewards,
 * ratings, enemy and tower stats, achievements, ranking tracks, ad thresholds and reset info.
 * RoundInfo and ResourcesWinPerRound group detail rows under a stage type and difficulty pair. The
 * enemy and tower rows are keyed by an enum ID plus a level number. RankingTracksInfo rows supply
 * the map, stage type and difficulty that LoadDataServ puts into ranking URLs.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ItemStreamDatabase
{
	public List<LevelProgressionInfo> levelProgressionInfo = new List<LevelProgressionInfo>();
	public List<MapInfo> mapInfo = new List<MapInfo>();
	public List<RoundInfo> roundInfo = new List<RoundInfo>();
	public List<ResourcesWinPerRound> resourcesWinPerRound = new List<ResourcesWinPerRound>();
	public List<RatingInfo> ratingInfo = new List<RatingInfo>();
	public List<EnemyLvInfo> enemyLvInfo = new List<EnemyLvInfo>();
	public List<EnemyDefenseLvInfo> enemyDefenseLvInfo = new List<EnemyDefenseLvInfo>();
	public List<EnemyHealthLvInfo> enemyHealthLvInfo = new List<EnemyHealthLvInfo>();
	public List<TowerLv> towerLv = new List<TowerLv>();
	public List<TowerUpgrade> towerUpgrade = new List<TowerUpgrade>();
	public List<CostToBuildTower> costToBuildTower = new List<CostToBuildTower>();
	/// <summary>
	/// Hidden in the Inspector, yet still serialized and still counted by GetCount.
	/// </summary>
	[HideInInspector]
	public List<SkillInfo> skillInfo = new List<SkillInfo>();
	public List<AchievementClearStage> achievementClearStage = new List<AchievementClearStage>();
	public List<AchievementStageCompleted> achievementStageCompleted = new List<AchievementStageCompleted>();
	public List<AchievementDestroyEnemies> achievementDestroyEnemies = new List<AchievementDestroyEnemies>();
	public List<AchievementStarsAcquire> achievementStarsAcquire = new List<AchievementStarsAcquire>();
	public List<AchievementResourcesUsed> achievementResourcesUsed = new List<AchievementResourcesUsed>();
	public List<RankingTracksInfo> rankingTracksInfo = new List<RankingTracksInfo>();
	public List<AdsUnityInfo> adsUnityInfo = new List<AdsUnityInfo>();
	public List<ResetInfo> resetInfo = new List<ResetInfo>();

	/// <summary>
	/// Logs the sizes of sixteen lists to check a load; levelProgressionInfo, rankingTracksInfo,
	/// adsUnityInfo and resetInfo are not logged.
	/// </summary>
	public void GetCount()
	{
		Debug.Log("Count mapInfo " + mapInfo.Count);
		Debug.Log("Count Round " + roundInfo.Count);		
		Debug.Log("Count resourcesWinPerRound " + resourcesWinPerRound.Count);
		Debug.Log("Count ratingInfo " + ratingInfo.Count);
		Debug.Log("Count enemyLvInfo " + enemyLvInfo.Count);
		Debug.Log("Count enemyDefenseLvInfo " + enemyDefenseLvInfo.Count);
		Debug.Log("Count enemyHealthLvInfo " + enemyHealthLvInfo.Count);
		Debug.Log("Count towerLv " + towerLv.Count);
		Debug.Log("Count towerUpgrade " + towerUpgrade.Count);
		Debug.Log("Count costToBuildTower " + costToBuildTower.Count);
		Debug.Log("Count skillInfo " + skillInfo.Count);
		Debug.Log("Count achievementClearStage " + achievementClearStage.Count);
		Debug.Log("Count achievementStageCompleted " + achievementStageCompleted.Count);
		Debug.Log("Count achievementDestroyEnemies " + achievementDestroyEnemies.Count);
		Debug.Log("Count achievementStarsAcquire " + achievementStarsAcquire.Count);
		Debug.Log("Count achievementResourcesUsed " + achievementResourcesUsed.Count);
	}
}

/// <summary>
/// Keyed by map, stage type and difficulty, holding lives, emerald and the gold, gem, ruby and
/// score values obtained.
/// </summary>
[System.Serializable]
public class MapInfo
{
	public Map_ID mapID;
	public Type_Stage typeStage;
	public Difficulty difficulty;
	public int lives;
	public int emerald;
	public int goldObtained;
	public int gemObtained;
	public int rubyObtained;
	public int scoreObtained;
}

[System.Serializable]
public class RoundInfo
{
	public Type_Stage typeStage;
	public Difficulty difficulty;
	/// <summary>
	/// The constructor starts this list empty rather than null, so rows can be added straight away.
	/// </summary>
	public List<RoundInfoDetail> roundInfoDetail;

	public RoundInfo(Type_Stage _typeStage, Difficulty _difficulty)
	{
		typeStage = _typeStage;
		difficulty = _difficulty;
		roundInfoDetail = new List<RoundInfoDetail>();
	}
}

/// <summary>
/// Describes one enemy entry in a round's wave, placed by roundID and waveID, with separate enemy,
/// health and defense level numbers.
/// </summary>
[System.Serializable]
public class RoundInfoDetail
{
	public int roundID;
	public int waveID;
	public Type_Enemy enemyID;
	public int enemyLv;
	public int healthLv;
	public int defenseLv;
	public int numprefab;

	public RoundInfoDetail(int _roundID, int _waveID, Type_Enemy _enemyID, int _enemyLv, int _healthLv, int _defenseLv, int _numprefab)
	{
		roundID = _roundID;
		waveID = _waveID;
		enemyID = _enemyID;
		enemyLv = _enemyLv;
		healthLv = _healthLv;
		defenseLv = _defenseLv;
		numprefab = _numprefab;
	}
}

[System.Serializable]
public class ResourcesWinPerRound
{
	public Type_Stage typeStage;
	public Difficulty difficulty;
	public List<ResourcesWinPerRoundDetail> resourcesWinPerRoundDetail;

	public ResourcesWinPerRound(Type_Stage _typeStage, Difficulty _difficulty)
	{
		typeStage = _typeStage;
		difficulty = _difficulty;
		resourcesWinPerRoundDetail = new List<ResourcesWinPerRoundDetail>();
	}
}

/// <summary>
/// Emerald won for one round, tagged with a path ID.
/// </summary>
[System.Serializable]
public class ResourcesWinPerRoundDetail
{
	public int roundID;
	public int emeraldWin;
	public int pathID;

	public ResourcesWinPerRoundDetail(int _roundID, int _emeraldWin, int _pathID)
	{
		roundID = _roundID;
		emeraldWin = _emeraldWin;
		pathID = _pathID;
	}
}

/// <summary>
/// Keyed by map and difficulty, pairing a lives percentage with a rating value.
/// </summary>
[System.Serializable]
public class RatingInfo
{
	public Map_ID mapID;
	public Difficulty difficulty;
	public float percentageLives;
	public int rating;
}

/// <summary>
/// EnemyLvInfo carries full stats per enemy type and level. The defense and health tables below
/// each carry one stat with its own emerald and XP rewards, keyed the same way.
/// </summary>
[System.Serializable]
public class EnemyLvInfo
{
	public Type_Enemy enemyID;
	public int enemyLv;
	public int health;
	public int defense;
	public float speed;
	public int turnSpeed;
	public int emeraldObtained;
	public int xpObtained;
}

[System.Serializable]
public class EnemyDefenseLvInfo
{
	public Type_Enemy enemyID;
	public int enemyLv;
	public int defense;
	public int emeraldObtained;
	public int xpObtained;
}

[System.Serializable]
public class EnemyHealthLvInfo
{
	public Type_Enemy enemyID;
	public int enemyLv;
	public int health;
	public int emeraldObtained;
	public int xpObtained;
}

[System.Serializable]
public class TowerUpgrade
{
	public Type_Tower towerID;
	public int lvl;
	public float damage;
	public float range;
	public int upgradeCost;
	public int obtainedEmeraldForSell;
	public bool canUpgrade;
	public int xp;

	/// <summary>
	/// Copies all eight fields from another row into this instance in place, so existing references
	/// to this object see the new level's stats. A field added to the class must also be added
	/// here, or it keeps its old value.
	/// </summary>
	public void NewTowerUpgrade(TowerUpgrade _newTowerUpgrade)
	{
		towerID = _newTowerUpgrade.towerID;
		lvl = _newTowerUpgrade.lvl;
		damage = _newTowerUpgrade.damage;
		range = _newTowerUpgrade.range;
		upgradeCost = _newTowerUpgrade.upgradeCost;
		obtainedEmeraldForSell = _newTowerUpgrade.obtainedEmeraldForSell;
		canUpgrade = _newTowerUpgrade.canUpgrade;
		xp = _newTowerUpgrade.xp;
	}
}
