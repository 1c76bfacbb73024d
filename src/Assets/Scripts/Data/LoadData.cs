/*
 * Keeps a single persistent LoadData object that owns the player's ItemDatabase and loads, updates
 * and saves it as JSON in the persistent data path. LoadInformation must run first: it reads the
 * save file or falls back to an empty database, then fills any null sections. CheckResetInfo
 * clears the sections named by reset entries for the current build version. ProcessLoadInformation
 * sets counter caps and adds missing entries from the LoadStreamData tables. The Update methods
 * change itemDB in memory only, and nothing is written until Save is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using IEnum;


public class LoadData : MonoBehaviour
{
    public ItemDatabase itemDB;
    public static LoadData instance;

    void Awake()
    {
        // The first instance is kept across scene loads, and any later copy destroys its own
        // GameObject, so instance keeps pointing at the first one.
        if (!instance)
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
            Destroy(this.gameObject);
    }

    public void LoadInformation()
    {
        itemDB = new ItemDatabase();
        // A null result leaves the fresh empty database in place.
        ItemDatabase auxItemDB = JsonEasySerializer.Load<ItemDatabase>(FileName.saveDataFile, Path_Mode.PersistentPath);
        if (auxItemDB != null)
            itemDB = auxItemDB;

        // Sections that come back null are replaced with empty ones so later code can read them
        // without null checks.
        PostLoadInfo();
    }

    private void PostLoadInfo()
    {
        if(itemDB.ratingData == null)
        {
            itemDB.ratingData = new List<RatingData>();
        }

        if (itemDB.towerLvData == null)
        {
            itemDB.towerLvData = new List<TowerLvData>();
        }

        if (itemDB.skillData == null)
        {
            itemDB.skillData = new List<SkillData>();
        }

        if (itemDB.achievementData == null)
        {
            itemDB.achievementData = new List<AchievementData>();
        }

        if (itemDB.enemiesDestroyedDetail == null)
        {
            itemDB.enemiesDestroyedDetail = new List<EnemiesDestroyedDetail>();
        }

        if (itemDB.stagesCompletedDetail == null)
        {
            itemDB.stagesCompletedDetail = new List<StagesCompletedDetail>();
        }

        if (itemDB.resourcesUsedDetail == null)
        {
            itemDB.resourcesUsedDetail = new ResourcesUsedDetail();
        }

        if (itemDB.resourcesData == null)
        {
            itemDB.resourcesData = new ResourcesData();
        }

        if (itemDB.tutorialData == null)
        {
            itemDB.tutorialData = new List<TutorialData>();
        }

        if (itemDB.advertisementData == null)
        {
            itemDB.advertisementData = new AdvertisementData();
        }
    }

    public void CheckResetInfo()
    {
        // Only reset entries whose version equals the running build's bundle version are used.
        // Each is applied once, because ResetData writes the record that CheckResetData finds on
        // the next load.
        List<ResetInfo> listResetInfo = LoadStreamData.instance.itemDBScript.resetInfo.Where(x => x.version == BuildSettings.bundleVersion).ToList();
        if(listResetInfo.Count > 0)
        {
            listResetInfo.ForEach(_resetInfo =>
            {
                if (!itemDB.CheckResetData(_resetInfo))
                {
                    ResetData(_resetInfo);
                }
            });
        }
        // Saves even when nothing was reset, so the file matches itemDB after loading.
        Save();
    }

    private void ResetData(ResetInfo resetInfo)
    {
        // The record is added before the switch, so Reset_Data values without a case are still
        // marked as applied.
        itemDB.resetData.Add(new ResetData(resetInfo.version, resetInfo.resetData));
        switch (resetInfo.resetData)
        {
            case Reset_Data.RatingData:
                itemDB.ratingData = new List<RatingData>();
                break;
            case Reset_Data.AchievementData:
                itemDB.achievementData = new List<AchievementData>();
                break;
            case Reset_Data.ResourcesUsedDetail:
                itemDB.resourcesUsedDetail = new ResourcesUsedDetail();
                break;
            case Reset_Data.EnemiesDestroyedDetail:
                itemDB.enemiesDestroyedDetail = new List<EnemiesDestroyedDetail>();
                break;
            case Reset_Data.StagesCompletedDetail:
                itemDB.stagesCompletedDetail = new List<StagesCompletedDetail>();
                break;
        }
    }

    public void ProcessLoadInformation()
    {
        // The largest resources-used achievement target becomes the cap; Max throws if that table
        // is empty.
        int maxCountResourcesUsed = LoadStreamData.instance.itemDBScript.achievementResourcesUsed.Max(x => x.numResourcesObtained);
        itemDB.resourcesUsedDetail.SetMaxCountResourcesUsed(maxCountResourcesUsed);

        int xpTowerLv = 0;
        for (int i = 0; i < System.Enum.GetValues(typeof(Type_Tower)).Length; i++)
        {
            // A tower's XP cap is the sum of xpRequired over all its level rows; e.g. rows of 100,
            // 200 and 300 give 600.
            xpTowerLv = LoadStreamData.instance.itemDBScript.towerLv.Where(x => (int)x.towerID == i).Sum(x => x.xpRequired);

            // Base_Core_Tower gets no level entry, so UpdateXPTowerLvData and UpdateLvTowerLvData
            // cannot be used for it.
            if (i != (int)Type_Tower.Base_Core_Tower)
            {
                if (itemDB.towerLvData.Where(x => (int)x.towerID == i).SingleOrDefault() == null)
                    itemDB.towerLvData.Add(new TowerLvData((Type_Tower)i, 1));
                itemDB.towerLvData.Where(x => (int)x.towerID == i).ToList().ForEach(x => x.SetMaxXP(xpTowerLv));
            }
        }

        int maxEnemiesDestroyed = 0;
        for (int i = 0; i < System.Enum.GetValues(typeof(Type_Enemy)).Length; i++)
        {
            // DefaultIfEmpty gives an enemy with no achievement a cap of 0 instead of throwing,
            // which holds its counter at 0.
            maxEnemiesDestroyed = LoadStreamData.instance.itemDBScript.achievementDestroyEnemies.Where(x => (int)x.enemyID == i).Select(x => x.numEnemiesDestroyed).DefaultIfEmpty().Max();
            if (itemDB.enemiesDestroyedDetail.Where(x => (int)x.enemyID == i).ToList().Count == 0)
            {
                itemDB.enemiesDestroyedDetail.Add(new EnemiesDestroyedDetail((Type_Enemy)i, maxEnemiesDestroyed));
            }
            else
            {
                // Existing entries keep their stored count and only have their cap refreshed from
                // the current achievement table.
                itemDB.enemiesDestroyedDetail.Where(x => (int)x.enemyID == i).SingleOrDefault().SetMaxNumEnemiesDestroyed(maxEnemiesDestroyed);
            }
        }

        int maxStagesCompleted = 0;
        for (int i = 0; i < System.Enum.GetValues(typeof(Difficulty)).Length; i++)
        {
            // Same pattern per difficulty: the highest stage-completed target becomes the cap, or
            // 0 if there is none.
            maxStagesCompleted = LoadStreamData.instance.itemDBScript.achievementStageCompleted.Where(x => (int)x.difficulty == i).Select(x => x.numStageCompleted).DefaultIfEmpty().Max();
            if (itemDB.stagesCompletedDetail.Where(x => (int)x.difficulty == i).ToList().Count == 0)
            {
                itemDB.stagesCompletedDetail.Add(new StagesCompletedDetail((Difficulty)i, maxStagesCompleted));
            }
            else
            {
                itemDB.stagesCompletedDetail.Where(x => (int)x.difficulty == i).SingleOrDefault().SetMaxStagesCompleted(maxStagesCompleted);
            }
        }

        //For updates
        itemDB.ratingData.ForEach(x =>
        {
            // Older ratings kept the mode in gameMode. Its numeric value is moved into difficulty
            // and gameMode is set to NA, so each entry is converted once.
            if(x.gameMode != Game_Mode.NA)
            {
                x.difficulty = (Difficulty)x.gameMode;
                x.gameMode = Game_Mode.NA;
            }
        });
    }

    public void UpdateRatingData(Type_Stage typeStage, Difficulty difficulty, int score, int rating)
    {
        if (itemDB.ratingData.Where(x => x.typeStage == typeStage && x.difficulty == difficulty).ToList().Count == 0)
        {
            itemDB.ratingData.Add(new RatingData(typeStage, difficulty, score, rating));
        }
        else
        {
            // An existing entry is overwritten only when the new rating is strictly higher, and
            // the score changes with it; e.g. a stored 2 stars at 900 followed by 2 stars at 1200
            // keeps 900.
            itemDB.ratingData.Where(x => x.typeStage == typeStage && x.difficulty == difficulty).ToList().ForEach(x =>
            {
                //Update
                if (rating > x.rating)
                {
                    x.rating = rating;
                    x.score = score;
                }
            });
        }
    }

    public void UpdateXPTowerLvData(Type_Tower towerID, int xp)
    {
        var towerData = itemDB.towerLvData.Where(x => x.towerID == towerID).SingleOrDefault();
        // Throws if the tower has no entry, as for Base_Core_Tower or before
        // ProcessLoadInformation has run.
        towerData.AddXPTower(xp);
    }

    public void UpdateLvTowerLvData(Type_Tower towerID, int towerLv)
    {
        var towerData = itemDB.towerLvData.Where(x => x.towerID == towerID).SingleOrDefault();
        // Sets the level directly and leaves xp unchanged.
        towerData.towerLv = towerLv;
    }

    public void UpdateSkillData(Type_Skill skillID, int skillLv)
    {
        if (itemDB.skillData.Where(x => x.skillID == skillID).SingleOrDefault() == null)
        {
            itemDB.skillData.Add(new SkillData(skillID, skillLv));
        }
        else
        {
            // Unlike ratings, the skill level is replaced even when the new level is lower.
            itemDB.skillData.Where(x => x.skillID == skillID).ToList().ForEach(x =>
            {
                //Update
                x.skillLv = skillLv;
            });
        }
    }

    public void UpdateAchievementData(Type_Achievement achievementID, int id)
    {
        // Appended without checking for an existing entry.
        itemDB.achievementData.Add(new AchievementData(achievementID, id));
    }

    public void UpdateResourcesData(int gold, int gem, int ruby)
    {
        // Amounts are added, so negative values spend currency, and there is no lower bound here.
        itemDB.resourcesData.gold += gold;
        itemDB.resourcesData.gem += gem;
        itemDB.resourcesData.ruby += ruby;
    }

    public void UpdateEnemiesDestroyedDetail(Type_Enemy enemyID, int numEnemiesDestroyed)
    {
        var enemiesDestroyedDetail = itemDB.enemiesDestroyedDetail.Where(x => x.enemyID == enemyID).SingleOrDefault();
        // Throws when no entry exists for the enemy; ProcessLoadInformation creates one per
        // Type_Enemy index.
        enemiesDestroyedDetail.AddNumEnemiesDestroyed(numEnemiesDestroyed);
    }

    public void UpdateStagesCompletedDetail(Difficulty difficulty)
    {
        var stagesCompletedDetail = itemDB.stagesCompletedDetail.Where(x => x.difficulty == difficulty).SingleOrDefault();
        stagesCompletedDetail.AddStagesCompleted();
    }

    public void UpdateResourcesUsedDetail(int _newResourcesUsed)
    {
        itemDB.resourcesUsedDetail.AddResourcesUsed(_newResourcesUsed);
    }

    public void UpdateTutorialCompleted(Type_Tutorial _typeTutorial)
    {
        itemDB.tutorialData.Add(new TutorialData(_typeTutorial));
    }

    public bool CheckIfItemDBIsNull()
    {
        if (itemDB != null)
            return false;
        else
            return true;
    }

    public void Save()
    {
        // Writes the whole database over the save file.
        JsonEasySerializer.Save(itemDB, FileName.saveDataFile, Path_Mode.PersistentPath);
    }

    public void Delete()
    {
        // Removes only the file; itemDB in memory keeps its contents until LoadInformation runs
        // again.
        JsonEasySerializer.DeleteFile(FileName.saveDataFile, Path_Mode.PersistentPath);
    }
}
