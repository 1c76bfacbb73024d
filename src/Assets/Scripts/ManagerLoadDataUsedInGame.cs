/*
 * Builds per-match copies of tower, skill, round and map data, scales them by the player's saved
 * skill levels, and answers lookups from other game code. Awake runs everything once, in a fixed
 * order: it loads the sources, picks the skill rows for the saved levels, picks the tower rows and
 * clones the round and map data, then the Update methods rewrite those copies as percentage
 * modifiers. Skills are gathered first because every Update method reads infoSkillLv. A second
 * component, LockPos, pins a transform's position while its locked flag is set during gizmo
 * drawing, and removes itself on Start.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

public class ManagerLoadDataUsedInGame : MonoBehaviour
{
	#region Variables
	/// <summary>
	/// Save data cloned in GetLoadData; its towerLvData and skillData give the player's bought
	/// levels per tower and per skill.
	/// </summary>
	private ItemDatabase loadData;

	/////////////Lista de base de datos///////////////////////////
	private List<LevelProgressionInfo> levelProgressionInfo;
	private List<TowerLv> towerLv;
	private List<TowerUpgrade> towerUpgrade;
	private List<EnemyLvInfo> enemyLvInfo;
	private List<EnemyHealthLvInfo> enemyHealthLvInfo;
	private List<EnemyDefenseLvInfo> enemyDefenseLvInfo;
	private List<SkillInfo> skillInfo;
	/// <summary>
	/// Loaded in GetLoadData from a Resources path built from the game mode, stage type and
	/// difficulty. It supplies build costs, per-round resources, map info and wave details.
	/// </summary>
	public ItemRoundInfoScriptableObject itemDBRoundInfo;
	//////////////////////////////////////////////////////////
	private GameConfig gameConfig;
	//Creamos una lista que contendrá toda la info de las torretas (trasnformación de cargar TowerLv+TowerUpgrade+SkillsInfo)
	private List<TowerLv> infoTowerLv = new List<TowerLv>();
	/// <summary>
	/// GetTowersInfo points this at the towerUpgrade list itself, so the upgrade cost changes made
	/// in UpdateTowersInfo show in both.
	/// </summary>
	private List<TowerUpgrade> infoTowerUpgrade = new List<TowerUpgrade>();
	//Lista con toda la info en relación a los enemigos.
	[HideInInspector]
	public List<EnemyLvInfo> infoenemyLvInfo = new List<EnemyLvInfo>();
	[HideInInspector]
	public List<EnemyHealthLvInfo> infoenemyHealthLvInfo = new List<EnemyHealthLvInfo>();
	[HideInInspector]
	public List<EnemyDefenseLvInfo> infoenemyDefenseLvInfo = new List<EnemyDefenseLvInfo>();
	[HideInInspector]
	public List<SkillInfo> infoSkillLv = new List<SkillInfo>();
	private List<CostToBuildTower> infoCostToBuildTower = new List<CostToBuildTower>();
	private List<ResourcesWinPerRoundDetail> infoResourcesWinPerRoundDetail;
	[HideInInspector]
	public MapInfo infomapInfo;

	/// <summary>
	/// Set in Awake, so it is null before this component wakes, and the most recently woken
	/// instance wins.
	/// </summary>
	public static ManagerLoadDataUsedInGame instance;
	#endregion

	#region Metodos
	/// <summary>
	/// Every Get step has to run before the Update steps, since each Update scales the lists the
	/// Get steps filled.
	/// </summary>
	void Awake()
	{
		instance = this;
		gameConfig = ApplicationController.instance.gameConfig;
		GetLoadData();
		GetSkillsInfo();
		GetTowersInfo();
		GetResourcesWinPerRoundInfo();
		GetMapInfo();
		GetEnemiesInfo();
		UpdateTowersInfo();
		UpdateResourcesWinPerRound();
		UpdateMapInfo();
		UpdateEnemiesInfo();

	}

	void GetLoadData()
	{

		// Yields "ScriptObjects/WorldMap_{gameMode}/{typeStage}_{difficulty}"; Resources.Load
		// returns null when no asset exists at that path.
		string _routeItemDBRoundInfo = "ScriptObjects/WorldMap_" + gameConfig.gameMode + "/" + gameConfig.typeStage + "_" + gameConfig.difficulty;
		itemDBRoundInfo = Resources.Load<ItemRoundInfoScriptableObject>(_routeItemDBRoundInfo);
		loadData = ObjectCopier.Clone(LoadData.instance.itemDB);
		levelProgressionInfo = ObjectCopier.Clone(LoadStreamData.instance.itemDBScript.levelProgressionInfo);
		towerLv = ObjectCopier.Clone(LoadStreamData.instance.itemDBScript.towerLv);
		towerUpgrade = ObjectCopier.Clone(LoadStreamData.instance.itemDBScript.towerUpgrade);
		enemyLvInfo = ObjectCopier.Clone(LoadStreamData.instance.itemDBScript.enemyLvInfo);
		enemyHealthLvInfo = ObjectCopier.Clone(LoadStreamData.instance.itemDBScript.enemyHealthLvInfo);
		enemyDefenseLvInfo = ObjectCopier.Clone(LoadStreamData.instance.itemDBScript.enemyDefenseLvInfo);
		skillInfo = ObjectCopier.Clone(LoadStreamData.instance.itemDBScript.skillInfo);
	}

	public int GetIntTrackID()
	{
		// SingleOrDefault returns 0 when no stage matches the current config and throws when more
		// than one does.
		return levelProgressionInfo.Where(x => x.mapID == gameConfig.mapID && x.typeStage == gameConfig.typeStage && x.difficulty == gameConfig.difficulty).Select(x => x.stageID).SingleOrDefault();
	}

	public bool GetNextTrackID(Difficulty _difficulty, Type_Stage _typeStage, out GameConfig _gameConfig)
	{
		//Obtenemos el id de la misión actual
		int? _actualMapID = levelProgressionInfo.Where(x => x.mapID == gameConfig.mapID && x.difficulty == _difficulty && x.typeStage == _typeStage).Select(x => (int?)x.id).SingleOrDefault();
		int? _nextMapID = _actualMapID + 1;
		_gameConfig = new GameConfig();
		GameConfig _tmpGameConfig = new GameConfig();
		// On the false path the caller still receives a fresh, default GameConfig.
		if (levelProgressionInfo.Where(x => x.id == _nextMapID).ToList().Count > 0)
		{
			// If several rows share the next id, each overwrites the fields in turn and the last
			// one wins.
			levelProgressionInfo.Where(x => x.id == _nextMapID).ToList().ForEach(x =>
			{
				_tmpGameConfig.mapID = x.mapID;
				_tmpGameConfig.typeStage = x.typeStage;
				_tmpGameConfig.difficulty = x.difficulty;
			});
			_gameConfig = _tmpGameConfig;
			return true;
		}
		else
		{
			return false;
		}
	}

	void GetTowersInfo()
	{
		// Tower types are found by casting the loop index, so this relies on the distinct tower
		// IDs being the enum values 0..n-1.
		for (int _loopTowersInfo = 0; _loopTowersInfo < towerLv.Select(x => x.towerID).Distinct().Count(); _loopTowersInfo++)
		{
			Type_Tower _towerID = (Type_Tower)_loopTowersInfo;
			int _lvTowerSaved = loadData.towerLvData.Where(x => x.towerID == _towerID).Select(x => x.towerLv).SingleOrDefault();
			//Si el nivel guardado es 0 quiere decir que nunca el Player ha comprado una torreta, se asigna en este caso el lvl 1
			//de la torreta.
			if (_lvTowerSaved == 0)
			{
				_lvTowerSaved = 1;
			}

			// When no row has this tower and level, SingleOrDefault adds null to the list.
			infoTowerLv.Add(towerLv.Where(x => x.towerID == _towerID && x.lvl == _lvTowerSaved).ToList().SingleOrDefault());
		}
		infoCostToBuildTower = ObjectCopier.Clone(itemDBRoundInfo.costToBuildTower);
		infoTowerUpgrade = towerUpgrade;
	}

	/// <summary>
	/// Skill values are percentages. A missing skill gives 0 and so a multiplier of 1. Damage 20
	/// with a 15% skill becomes 23.0, and cooldown 2 with a 10% skill becomes 1.8.
	/// </summary>
	void UpdateTowersInfo()
	{
		//Obienen los porcentajes de aplicación de la mejora
		float _percentage_IncreaseDamage = infoSkillLv.Where(x => x.typeSkill == Type_Skill.Inc_Towers_Dmg).Select(x => x.value).SingleOrDefault();
		_percentage_IncreaseDamage = (_percentage_IncreaseDamage / 100) + 1;
		float _percentage_IncreaseRange = infoSkillLv.Where(x => x.typeSkill == Type_Skill.Inc_Towers_Range).Select(x => x.value).SingleOrDefault();
		_percentage_IncreaseRange = (_percentage_IncreaseRange / 100) + 1;
		float _percentage_DecCooldown = infoSkillLv.Where(x => x.typeSkill == Type_Skill.Dec_Towers_Cooldown).Select(x => x.value).SingleOrDefault();
		_percentage_DecCooldown = 1 - (_percentage_DecCooldown / 100);
		float _percentage_DecBuildingTime = infoSkillLv.Where(x => x.typeSkill == Type_Skill.Dec_Towers_BuildingTime).Select(x => x.value).SingleOrDefault();
		_percentage_DecBuildingTime = 1 - (_percentage_DecBuildingTime / 100);

		infoTowerLv.ForEach(x =>
		{
			x.damage = (float)System.Math.Round(x.damage * _percentage_IncreaseDamage, 1);
			x.range = (float)System.Math.Round(x.range * _percentage_IncreaseRange, 1);
			x.cooldown *= _percentage_DecCooldown;
			x.buildingTime *= _percentage_DecBuildingTime;
		});

		//Actualización de las mejoras de las torretas

		float _percentage_DecreaseUpgradeCost = infoSkillLv.Where(x => x.typeSkill == Type_Skill.Dec_Towers_UgdCost).Select(x => x.value).SingleOrDefault();
		_percentage_DecreaseUpgradeCost = 1 - (_percentage_DecreaseUpgradeCost / 100);
		float _percentage_IncreaseResourcesObtainedForSell = infoSkillLv.Where(x => x.typeSkill == Type_Skill.Inc_Resources_SellingTower).Select(x => x.value).SingleOrDefault();
		_percentage_IncreaseResourcesObtainedForSell = (_percentage_IncreaseResourcesObtainedForSell / 100) + 1;

		//Se multiplica antes por el costo de la torreta para no tener que aplicar la bonificación de % venta dos veces.
		float _percentage_ObtainedEmeraldForSell = 0.65f; //Esto vendria siendo la devolución de recursos*100= 65% 

		// Sorting by tower and level means lower levels are discounted first, so the inner loop
		// below reads their already-reduced upgrade costs. The refund uses the build cost before
		// the build discount further down. Example: build 100 and level-1 and level-2 upgrades of
		// 40 and 60 give level 3 a refund of 65+26+39 = 130, which a 10% sell skill turns into
		// 143.
		infoTowerUpgrade.OrderBy(x => x.towerID).ThenBy(x => x.lvl).ToList().ForEach(x =>
		{
			x.upgradeCost = (int)Mathf.Round(x.upgradeCost * _percentage_DecreaseUpgradeCost);
			x.obtainedEmeraldForSell = (int)Mathf.Round(infoCostToBuildTower.Where ( tower => tower.towerID == x.towerID).SingleOrDefault().costToBuild * _percentage_ObtainedEmeraldForSell);

			infoTowerUpgrade.Where(y => y.towerID == x.towerID).OrderBy(y => y.lvl).ToList().ForEach(y =>
			{
				// Only upgrades below this entry's level are counted as already paid for.
				if (x.lvl > y.lvl)
					x.obtainedEmeraldForSell += (int)Mathf.Round(y.upgradeCost * _percentage_ObtainedEmeraldForSell);

			});
			x.obtainedEmeraldForSell = (int)Mathf.Round(x.obtainedEmeraldForSell * _percentage_IncreaseResourcesObtainedForSell);
		});

		//Informacion del costo de las torretas
		float _percentage_DecreaseBuildCost = infoSkillLv.Where(x => x.typeSkill == Type_Skill.Dec_Towers_BuildCost).Select(x => x.value).SingleOrDefault();
		_percentage_DecreaseBuildCost = 1 - (_percentage_DecreaseBuildCost / 100);
		// This runs after the refund step, so refunds keep using the undiscounted build cost.
		infoCostToBuildTower.ForEach(x =>
		{
			x.costToBuild = (int)Mathf.Round(x.costToBuild * _percentage_DecreaseBuildCost);
		});

	}

	/// <summary>
	/// For example, 20 lives with a 10% skill become round(22.0) = 22.
	/// </summary>
	void UpdateMapInfo()
	{
		float _percentage_IncreaseLives = infoSkillLv.Where(x => x.typeSkill == Type_Skill.Inc_Number_Lives).Select(x => x.value).SingleOrDefault();
		_percentage_IncreaseLives = (_percentage_IncreaseLives / 100) + 1;
		infomapInfo.lives = (int)Mathf.Round(infomapInfo.lives * _percentage_IncreaseLives);
	}

	/// <summary>
	/// Scales each round's emerald reward the same way; 50 with a 20% skill becomes 60.
	/// </summary>
	void UpdateResourcesWinPerRound()
	{
		float _percentage_IncreaseResourcesWinPerRound = infoSkillLv.Where(x => x.typeSkill == Type_Skill.Inc_Resources_PerRound).Select(x => x.value).SingleOrDefault();
		_percentage_IncreaseResourcesWinPerRound = (_percentage_IncreaseResourcesWinPerRound / 100) + 1;
		infoResourcesWinPerRoundDetail.ForEach(x =>
		{
			x.emeraldWin = (int)Mathf.Round(x.emeraldWin * _percentage_IncreaseResourcesWinPerRound);
		});
	}

	/// <summary>
	/// Returns null for an unknown tower and throws if the list holds two entries for the same
	/// tower.
	/// </summary>
	public TowerLv GetTowerInfoByTowerID(Type_Tower _towerID)
	{
		return infoTowerLv.Where(x => x.towerID == _towerID).SingleOrDefault();
	}

	public CostToBuildTower GetCostToBuiltByTowerID(Type_Tower _towerID)
	{
		return infoCostToBuildTower.Where(x => x.towerID == _towerID).SingleOrDefault();
	}

	public List<TowerUpgrade> GetInfoTowerUpgrade(Type_Tower _towerID)
	{
		// Entries come back in list order, not sorted by level.
		return infoTowerUpgrade.Where(x => x.towerID == _towerID).ToList();
	}

	void GetSkillsInfo()
	{
		// Skill types are also found by casting the loop index. A skill never bought has saved
		// level 0, so the data needs a level-0 row for it, or null is added.
		for (int _loopSkillsInfo = 0; _loopSkillsInfo < skillInfo.Select(x => x.typeSkill).Distinct().Count(); _loopSkillsInfo++)
		{
			Type_Skill _skillID = (Type_Skill)_loopSkillsInfo;

			int _lvSkillSaved = loadData.skillData.Where(x => x.skillID == _skillID).Select(x => x.skillLv).SingleOrDefault();

			infoSkillLv.Add(skillInfo.Where(x => x.typeSkill == _skillID && x.lvl == _lvSkillSaved).ToList().SingleOrDefault());
		}
	}

	public SkillInfo GetSkillinfoBySkillID(Type_Skill _skillID)
	{
		return infoSkillLv.Where(x => x.typeSkill == _skillID).SingleOrDefault();
	}

	public int GetResourcesWinPerRound(int currentRound)
	{
		// Throws if no detail row exists for the round, because SingleOrDefault then returns null
		// before emeraldWin is read.
		return infoResourcesWinPerRoundDetail.Where(x => x.roundID == currentRound).SingleOrDefault().emeraldWin;
	}

	public int GetPathByRound(int currentRound)
	{
		// Same lookup as GetResourcesWinPerRound, reading the path the round uses.
		return infoResourcesWinPerRoundDetail.Where(x => x.roundID == currentRound).SingleOrDefault().pathID;
	}


	void GetResourcesWinPerRoundInfo()
	{
		infoResourcesWinPerRoundDetail = ObjectCopier.Clone(itemDBRoundInfo.resourcesWinPerRoundDetail);
	}

	void GetMapInfo()
	{
		infomapInfo = ObjectCopier.Clone(itemDBRoundInfo.mapInfo);
	}

	public int GetMapInfoLives()
	{
		return infomapInfo.lives;
	}

	public int GetMapInfoEmerald()
	{
		return infomapInfo.emerald;
	}

	void GetEnemiesInfo()
	{

		// These are plain reference assignments, so the public lists are the same objects as the
		// private ones.
		infoenemyLvInfo = enemyLvInfo;
		infoenemyDefenseLvInfo = enemyDefenseLvInfo;
		infoenemyHealthLvInfo = enemyHealthLvInfo;
	}

	void UpdateEnemiesInfo()
	{
		// Uses the same percent conversion as the tower skills: a 20% value gives 1.2 for the
		// increase and 0.8 for the decreases.
		float _percentage_IncreaseResourcesForDefeatEnemy = infoSkillLv.Where(x => x.typeSkill == Type_Skill.Inc_Resources_PerEnemyDestroyed).Select(x => x.value).SingleOrDefault();
		_percentage_IncreaseResourcesForDefeatEnemy = (_percentage_IncreaseResourcesForDefeatEnemy / 100) + 1;

		float _percentage_DecEnemyDefense = infoSkillLv.Where(x => x.typeSkill == Type_Skill.Dec_Enemy_Def).Select(x => x.value).SingleOrDefault();
		_percentage_DecEnemyDefense = 1 - (_percentage_DecEnemyDefense / 100);

		float _percentage_DecEnemyHealth = infoSkillLv.Where(x => x.typeSkill == Type_Skill.Dec_Enemy_Health).Select(x => x.value).SingleOrDefault();
		_percentage_DecEnemyHealth = 1 - (_percentage_DecEnemyHealth / 100);
	}

	public int GetTotalEnemies()
	{
		// Adds up numprefab over every wave of every round.
		return itemDBRoundInfo.roundInfoDetail.Sum(x => x.numprefab);
	}

	public List<RoundInfoDetail> GetDataByRound(int roundID)
	{
		// Waves come back ordered by waveID; an unknown round gives an empty list.
		return itemDBRoundInfo.roundInfoDetail.Where(x => x.roundID == roundID).OrderBy(x => x.waveID).ToList();
	}

	public int GetMaxRound()
	{
		// Enumerable.Max throws when roundInfoDetail is empty.
		return itemDBRoundInfo.roundInfoDetail.Max(x => x.roundID);
	}
	#endregion
}

//Para bloquear la posición de un objeto

public class LockPos : MonoBehaviour
{

    /// <summary>
    /// Set from the Inspector. While it is true, the position is held at the value captured on the
    /// first gizmo draw.
    /// </summary>
    public bool locked;

    /// <summary>
    /// Tells the first gizmo draw after locking, which records the position, apart from later
    /// draws, which restore it.
    /// </summary>
    bool reallyLocked;
    Vector3 lockPos;

    /// <summary>
    /// Removes this component once play starts, so the lock only acts through gizmo drawing.
    /// </summary>
    void Start()
    {
        Destroy(GetComponent<LockPos>());
    }

    /// <summary>
    /// Clearing locked resets reallyLocked, so locking again captures the current position rather
    /// than the old one.
    /// </summary>
    void OnDrawGizmos()
    {
        if (locked)
        {
            if (!reallyLocked)
            {
                reallyLocked = true;
                lockPos = transform.position;
            }
            else
            {
                transform.position = lockPos;
            }
        }
        else
        {
            reallyLocked = false;
        }
    }
}
