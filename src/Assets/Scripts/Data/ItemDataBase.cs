/*
 * Holds the player's saved progress in one serializable object. It covers stage ratings, tower
 * levels and XP, skill levels, achievements, counters for enemies destroyed, stages completed and
 * resources used, currency, tutorials, advertisement data and a log of applied resets. The query
 * methods on ItemDatabase read these lists with LINQ. Each counter class keeps a running value
 * clamped between 0 and a cap, and that cap must be set before adding, because a cap left at 0
 * clamps every addition back to 0.
 */
using System.Linq;
using System.Collections.Generic;

using IEnum;

[System.Serializable]
public class ItemDatabase
{
    public List<RatingData> ratingData = new List<RatingData>();
    public List<TowerLvData> towerLvData = new List<TowerLvData>();
    public List<SkillData> skillData = new List<SkillData>();
    public List<AchievementData> achievementData = new List<AchievementData>();
    public List<EnemiesDestroyedDetail> enemiesDestroyedDetail = new List<EnemiesDestroyedDetail>();
    public List<StagesCompletedDetail> stagesCompletedDetail = new List<StagesCompletedDetail>();
    public ResourcesUsedDetail resourcesUsedDetail = new ResourcesUsedDetail();
    public ResourcesData resourcesData = new ResourcesData();
    public List<TutorialData> tutorialData = new List<TutorialData>();
    public AdvertisementData advertisementData = new AdvertisementData();
    public List<ResetData> resetData = new List<ResetData>();

    /// <summary>
    /// For All, the counts of every enemy entry are summed. Otherwise the one matching entry's
    /// count is returned, 0 when there is none, and SingleOrDefault throws if two entries share the
    /// enemy ID.
    /// </summary>
    public int GetNumEnemiesDestroyed(Type_Enemy _enemyID)
    {
        if(_enemyID == Type_Enemy.All)
        {
            return enemiesDestroyedDetail.Sum(x => x.numEnemiesDestroyed);
        }
        else
        {
            return enemiesDestroyedDetail.Where(x => x.enemyID == _enemyID).Select(x => x.numEnemiesDestroyed).SingleOrDefault();
        }
    }

    /// <summary>
    /// Sums star ratings over all stored stages or over one difficulty only; e.g. ratings 3, 2 and
    /// 1 on one difficulty give 6.
    /// </summary>
    public int GetNumOfStarsByGameMode(Difficulty _difficulty)
    {
        if(_difficulty == Difficulty.All)
        {
            return ratingData.Sum(x => x.rating);
        }
        else
        {
            return ratingData.Where(x => x.difficulty == _difficulty).Sum(x => x.rating);
        }
    }

    public int GetNumOfStagesClearByGameMode(Difficulty _difficulty)
    {
        // Counts the rating entries of the given difficulty, one per cleared stage and difficulty
        // pair. All is not special-cased here, so it only matches entries stored with difficulty
        // All.
        return ratingData.Where(x => x.difficulty == _difficulty).Select(x => x.typeStage).Count();
    }

    public bool CheckResetData(ResetInfo resetInfo)
    {
        // A reset counts as applied only when a stored entry matches both its kind and its
        // version.
        if(this.resetData.Where(x => x.resetData == resetInfo.resetData && x.version == resetInfo.version).ToList().Count > 0)
        {
            return true;
        }
        return false;
    }

    public bool IsTutorialDone(Type_Tutorial _typeTutorial)
    {
        // A tutorial with no entry is treated as not done, and two entries for one tutorial make
        // SingleOrDefault throw.
        TutorialData _tutorialData = tutorialData.Where(x => x.typeTutorial == _typeTutorial).SingleOrDefault();
        if(_tutorialData != null)
        {
            return _tutorialData.tutorialIsDone;
        }

        return false;
    }
}

[System.Serializable]
public class RatingData
{
    public Type_Stage typeStage;
    public Difficulty difficulty;
    public IEnum.Game_Mode gameMode;
    public int score;
    public int rating;

    public RatingData(Type_Stage _typeStage, Difficulty _difficulty, int _score, int _rating)
    {
        typeStage = _typeStage;
        difficulty = _difficulty;
        score = _score;
        rating = _rating;
        // New ratings use the difficulty field, and gameMode stays NA so the load-time conversion
        // in LoadData leaves them alone.
        gameMode = Game_Mode.NA;
    }
}

[System.Serializable]
public class TowerLvData
{
    public Type_Tower towerID;
    public int towerLv;
    public int xp;
    /// <summary>
    /// Cap on xp, set at load time from the summed XP of all of the tower's levels; it is 0 until
    /// SetMaxXP is called.
    /// </summary>
    private int maxXP;

    public TowerLvData(Type_Tower _towerID, int _towerLv)
    {
        towerID = _towerID;
        towerLv = _towerLv;
    }

    public void SetMaxXP(int _maxXP)
    {
        maxXP = _maxXP;
    }

    public void AddXPTower(int _newXP)
    {
        // Keeps xp between 0 and maxXP; e.g. xp 40 plus 30 with maxXP 50 gives 50, and a negative
        // amount can lower xp but not below 0.
        xp = UnityEngine.Mathf.Clamp(xp + _newXP, 0, maxXP);
    }
}

[System.Serializable]
public class SkillData
{
    public Type_Skill skillID;
    public int skillLv;

    public SkillData(Type_Skill _skillID, int _skillLv)
    {
        skillID = _skillID;
        skillLv = _skillLv;
    }
}

[System.Serializable]
public class AchievementData
{
    public Type_Achievement achievementID;
    public int id;

    public AchievementData(Type_Achievement _achievementID, int _id)
    {
        achievementID = _achievementID;
        id = _id;
    }
}

[System.Serializable]
public class ResourcesData
{
    public int gold;
    public int gem;
    public int ruby;
}

[System.Serializable]
public class EnemiesDestroyedDetail
{
    public Type_Enemy enemyID;
    public int numEnemiesDestroyed;
    /// <summary>
    /// Cap on the counter, which LoadData takes from the largest enemy-destroy achievement target
    /// for this enemy.
    /// </summary>
    private int maxNumEnemiesDestroyed;

    public EnemiesDestroyedDetail(Type_Enemy _enemyID, int _maxNumEnemiesDestroyed)
    {
        enemyID = _enemyID;
        numEnemiesDestroyed = 0;
        maxNumEnemiesDestroyed = _maxNumEnemiesDestroyed;
    }

    public int GetMaxNumEnemiesDestroyed()
    {
        return maxNumEnemiesDestroyed;
    }

    public void SetMaxNumEnemiesDestroyed(int _maxEnemiesDestroyed)
    {
        maxNumEnemiesDestroyed = _maxEnemiesDestroyed;
    }

    public void AddNumEnemiesDestroyed(int _newEnemiesDestroyed)
    {
        // Once the count reaches the cap, further kills are not counted.
        numEnemiesDestroyed = UnityEngine.Mathf.Clamp(numEnemiesDestroyed + _newEnemiesDestroyed, 0, maxNumEnemiesDestroyed);
    }
}

[System.Serializable]
public class StagesCompletedDetail
{
    public Difficulty difficulty;
    public int numStagesCompleted;
    private int maxStagesCompleted;

    public StagesCompletedDetail(Difficulty _difficulty, int _maxStagesCompleted)
    {
        difficulty = _difficulty;
        numStagesCompleted = 0;
        maxStagesCompleted = _maxStagesCompleted;
    }

    public int GetMaxStagesCompleted()
    {
        return maxStagesCompleted;
    }

    public void SetMaxStagesCompleted(int _maxStagesCompleted)
    {
        maxStagesCompleted = _maxStagesCompleted;
    }

    public void AddStagesCompleted()
    {
        // Each call adds one completed stage and stops at maxStagesCompleted.
        numStagesCompleted = UnityEngine.Mathf.Clamp(numStagesCompleted + 1, 0, maxStagesCompleted);
    }
}

[System.Serializable]
public class ResourcesUsedDetail
{
    public int countResourcesUsed;
    public int maxCountResourcesUsed;

    public void AddResourcesUsed(int _newResourcesUsed)
    {
        // With the default cap of 0 the count stays 0 until SetMaxCountResourcesUsed is called.
        countResourcesUsed = UnityEngine.Mathf.Clamp(countResourcesUsed + _newResourcesUsed, 0, maxCountResourcesUsed);
    }

    public void SetMaxCountResourcesUsed(int _maxCountResourcesUsed)
    {
        maxCountResourcesUsed = _maxCountResourcesUsed;
    }
}

[System.Serializable]
public class TutorialData
{
    public Type_Tutorial typeTutorial;
    public bool tutorialIsDone;

    public TutorialData(Type_Tutorial _typeTutorial)
    {
        typeTutorial = _typeTutorial;
        // An entry is only created once a tutorial is finished, so its presence means done.
        tutorialIsDone = true;
    }
}

[System.Serializable]
public class ResetData
{
    /// <summary>
    /// Stores which reset was applied for which version, so CheckResetData can skip it on later
    /// loads.
    /// </summary>
    public string version;
    public Reset_Data resetData;

    public ResetData(string _version, Reset_Data _resetData)
    {
        version = _version;
        resetData = _resetData;
    }
}
