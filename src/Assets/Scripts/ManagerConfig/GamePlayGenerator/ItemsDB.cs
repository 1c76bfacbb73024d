/*
 * Holds the serializable data types a round generator uses to describe enemy and track-health
 * settings per map, stage and difficulty, plus the working objects that fill rounds and waves with
 * enemies. The Group_ classes and EnemyLvGroup are stateful step counters: after SetUp or their
 * constructor, each call advances a stored value, so callers must query them in increasing round
 * or iteration order. RoundIncResume collects individual EnemyDetail entries against a health
 * budget, and then hands them out from highest to lowest health. WaveInfo collects enemies against
 * its own budget, merging identical ones into EnemyDetailGroup counts.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RoundGenerator
{
    /// <summary>
    /// Serializable container that groups the configuration lists together; each list starts empty
    /// rather than null.
    /// </summary>
    [System.Serializable]
    public class ItemDBGroup
    {
        public List<Group_TrackPercentageIncrementInfo> group_TrackPercentageIncrementInfo = new List<Group_TrackPercentageIncrementInfo>();

        public List<Group_EnemyPercentageAppearanceInfo> group_EnemyPercentageAppearanceInfo = new List<Group_EnemyPercentageAppearanceInfo>();

        public List<GroupDetail_EnemyLvDetailsPercentageAppearanceInfo> groupDetail_EnemyLvDetailsPercentageAppearanceInfo = new List<GroupDetail_EnemyLvDetailsPercentageAppearanceInfo>();
        public List<Group_EnemyLvDetailsPercentageAppearanceInfo> group_EnemyLvDetailsPercentageAppearanceInfo = new List<Group_EnemyLvDetailsPercentageAppearanceInfo>();

        public List<TrackHealthInfo> trackHealthInfo = new List<TrackHealthInfo>();
        public List<WaveConfig> waveConfig = new List<WaveConfig>();
    }

    [System.Serializable]
    public class TrackPercentageIncrementInfo
    {
        public Map_ID mapID;
        public Type_Stage typeStage;
        public Difficulty difficulty;
        public int roundID;
        public float percHealthInc;
        public int pathID;

        public TrackPercentageIncrementInfo() { }

        public TrackPercentageIncrementInfo(Map_ID _mapID, Type_Stage _typeStage, Difficulty _difficulty, int _roundID, float _percHealthInc, int _pathID)
        {
            this.mapID = _mapID;
            this.typeStage = _typeStage;
            this.difficulty = _difficulty;
            this.roundID = _roundID;
            this.percHealthInc = _percHealthInc;
            this.pathID = _pathID;
        }
    }

    /// <summary>
    /// Appearance share of one enemy type for a given map, stage and difficulty.
    /// </summary>
    [System.Serializable]
    public class EnemyPercentageAppearanceInfo
    {
        public Map_ID mapID;
        public Type_Stage typeStage;
        public Difficulty difficulty;
        public Type_Enemy enemyID;
        public float percAppearance;

        public EnemyPercentageAppearanceInfo() { }

        public EnemyPercentageAppearanceInfo(Map_ID _mapID, Type_Stage _typeStage, Difficulty _difficulty, Type_Enemy _enemyID, float _percAppearance)
        {
            this.mapID = _mapID;
            this.typeStage = _typeStage;
            this.difficulty = _difficulty;
            this.enemyID = _enemyID;
            this.percAppearance = _percAppearance;
        }
    }

    /// <summary>
    /// Per-level appearance shares for one enemy type, covering overall level, health level and
    /// defense level, each paired with its own percentage.
    /// </summary>
    [System.Serializable]
    public class EnemyLvDetailsPercentageAppearanceInfo
    {
        public Map_ID mapID;
        public Type_Stage typeStage;
        public Difficulty difficulty;
        public Type_Enemy enemyID;
        public int enemyLv;
        public float enemyLvPercAppearance;
        public int healthLv;
        public float healthLvPercAppearance;
        public int defenseLv;
        public float defenseLvPercAppearance;

        public EnemyLvDetailsPercentageAppearanceInfo() { }

        public EnemyLvDetailsPercentageAppearanceInfo(Map_ID _mapID, Type_Stage _typeStage, Difficulty _difficulty, Type_Enemy _enemyID, int _enemyLv, float _enemyLvPercAppearance, int _healthLv, float _healthLvPercAppearance, int _defenseLv, float _defenseLvPercAppearance)
        {
            this.mapID = _mapID;
            this.typeStage = _typeStage;
            this.difficulty = _difficulty;
            this.enemyID = _enemyID;
            this.enemyLv = _enemyLv;
            this.enemyLvPercAppearance = _enemyLvPercAppearance;
            this.healthLv = _healthLv;
            this.healthLvPercAppearance = _healthLvPercAppearance;
            this.defenseLv = _defenseLv;
            this.defenseLvPercAppearance = _defenseLvPercAppearance;
        }
    }

    /// <summary>
    /// Base health of one round on a track, together with the percentage increment applied to it.
    /// </summary>
    [System.Serializable]
    public class TrackHealthInfo
    {
        public Map_ID mapID;
        public Type_Stage typeStage;
        public Difficulty difficulty;
        public int roundID;
        public int roundHealth;
        public float percIncrement;

        public TrackHealthInfo() { }

        public TrackHealthInfo(Map_ID _mapID, Type_Stage _typeStage, Difficulty _difficulty, int _roundID, int _roundHealth, float _percIncrement)
        {
            this.mapID = _mapID;
            this.typeStage = _typeStage;
            this.difficulty = _difficulty;
            this.roundID = _roundID;
            this.roundHealth = _roundHealth;
            this.percIncrement = _percIncrement;
        }
    }

    [System.Serializable]
    public class WaveConfig
    {
        public int waveID;
        public float percHealth;
    }

    /// <summary>
    /// Produces, round by round, the growing health increment and the path index for one map, stage
    /// and difficulty.
    /// </summary>
    [System.Serializable]
    public class Group_TrackPercentageIncrementInfo
    {
        public Map_ID mapID;
        public Type_Stage typeStage;
        public Difficulty difficulty;
        public float initialpercHealthInc;
        public int eachNRound_percHealthInc;
        public float percHealthInc;

        public int fromPathIDBeginChange;
        public int eachNRound_pathID;
        public int max_pathID;


        /// <summary>
        /// Runtime counters that are not serialized: the next round threshold for the health step,
        /// the current path and the next round threshold for a path change.
        /// </summary>
        private int roundToIncrease = 0;
        private int currentPath = 0;
        private int pathToIncrease = 0;

        /// <summary>
        /// Must run before the first Get call; without it both thresholds stay 0 and round 1 would
        /// step at once.
        /// </summary>
        public void SetUp()
        {
            roundToIncrease = this.eachNRound_percHealthInc;
            pathToIncrease = fromPathIDBeginChange;
        }

        /// <summary>
        /// Steps at most once per call, adding percHealthInc to initialpercHealthInc whenever the
        /// round passes the threshold. Example: N=5, initial 0.1, step 0.05 gives 0.1 for rounds
        /// 1-5, 0.15 from round 6 and 0.2 from round 11. The serialized initialpercHealthInc field
        /// is overwritten, so the starting value is lost after the first step. A jump over several
        /// thresholds advances only one step.
        /// </summary>
        public float GetpercHealthInc(int _currentRound)
        {
            if (_currentRound > roundToIncrease)
            {
                roundToIncrease += eachNRound_percHealthInc;
                // The sum goes through Elrinex.RoundFloat with precision argument 3, and the
                // result becomes the new base for later steps.
                this.initialpercHealthInc = Elrinex.RoundFloat((this.initialpercHealthInc + this.percHealthInc), 3);
            }
            return this.initialpercHealthInc;
        }

        /// <summary>
        /// Path starts at 0 and moves up one each time the round passes the threshold, returning to
        /// 0 after max_pathID. Example: from 3, every 2, max 1 gives path 0 for rounds 1-3, path 1
        /// at round 4, and path 0 again at round 6.
        /// </summary>
        public int GetPath(int _currentRound)
        {
            if (_currentRound > pathToIncrease)
            {
                pathToIncrease += eachNRound_pathID;
                currentPath = currentPath + 1 <= this.max_pathID ? currentPath + 1 : 0;
            }
            return currentPath;
        }
    }

    /// <summary>
    /// Spreads one enemy type's appearance share evenly from a first to a last value across a fixed
    /// number of iterations.
    /// </summary>
    [System.Serializable]
    public class Group_EnemyPercentageAppearanceInfo
    {
        public Map_ID mapID;
        public Difficulty difficulty;
        public Type_Enemy enemyID;
        public float initialPercAppearance;
        public float lastPercAppearance;
        private float currentPerAppearance;
        private int maxIteration;
        private float delta;

        /// <summary>
        /// Inputs are percentages, and they are stored as fractions, so 20 becomes 0.2. The delta
        /// is the even per-iteration step. Example: 20 to 50 over 4 iterations gives (0.2-0.5)/3 =
        /// -0.1, which is negated to +0.1.
        /// </summary>
        public void SetUp(float _initialPerAppearance, float _lastPerAppearance, int numIterations)
        {
            this.maxIteration = numIterations;

            this.initialPercAppearance = _initialPerAppearance / 100;
            this.lastPercAppearance = _lastPerAppearance / 100;

            this.currentPerAppearance = this.initialPercAppearance;

            this.delta = Elrinex.RoundFloat((initialPercAppearance - lastPercAppearance) / (numIterations - 1), 3);
            this.delta *= -1;
        }

        /// <summary>
        /// Iteration 0 and the last iteration return the stored endpoints. Any other value adds
        /// delta to the running value, whatever its number, so middle iterations must be requested
        /// once each and in order. With the example above, iterations 0, 1, 2 and 3 yield 0.2, 0.3,
        /// 0.4 and 0.5.
        /// </summary>
        public float GetPerAppearance(int iteration)
        {
            if (iteration == 0)
            {
                return this.initialPercAppearance;
            }
            else if (iteration == (this.maxIteration - 1))
            {
                return this.lastPercAppearance;
            }
            else
            {
                return (this.currentPerAppearance = Elrinex.RoundFloat((this.currentPerAppearance + this.delta), 3));
            }
        }
    }

    /// <summary>
    /// Raw first and last percentages for an enemy's level, health level and defense level, before
    /// they are turned into step counters.
    /// </summary>
    [System.Serializable]
    public class GroupDetail_EnemyLvDetailsPercentageAppearanceInfo
    {
        public Map_ID mapID;
        public Difficulty difficulty;
        public Type_Enemy enemyID;

        public int enemyLv;
        public float enemyLv_initialPercAppearance;
        public float enemyLv_lastPercAppearance;

        public int enemyHealthLv;
        public float enemyHealthLv_initialPercAppearance;
        public float enemyHealthLv_lastPercAppearance;

        public int enemyDefenseLv;
        public float enemyDefenseLv_initialPercAppearance;
        public float enemyDefenseLv_lastPercAppearance;
    }

    /// <summary>
    /// Interpolates the appearance share of one enemy level from a first value to a last value over
    /// numIterations. The health-level and defense-level sub-levels each carry their own
    /// EnemyLvGroup counter.
    /// </summary>
    [System.Serializable]
    public class Group_EnemyLvDetailsPercentageAppearanceInfo
    {
        public Map_ID mapID;
        public Difficulty difficulty;
        public Type_Enemy enemyID;

        public int enemyLv;
        public float initialPercAppearance;
        public float lastPercAppearance;
        private float currentPerAppearance;



        private int maxIteration;
        private float delta;

        public List<EnemyLvGroup> enemyHealthLv;
        public List<EnemyLvGroup> enemyDefenseLv;

        /// <summary>
        /// Leaves maxIteration and delta at 0 and does not assign either list.
        /// </summary>
        public Group_EnemyLvDetailsPercentageAppearanceInfo() { }

        public Group_EnemyLvDetailsPercentageAppearanceInfo(Map_ID _mapID, Difficulty _difficulty, Type_Enemy _enemyID, int _enemyLv, float _initialPercAppearance, float _lastPercAppearance, int numIterations)
        {
            this.mapID = _mapID;
            this.difficulty = _difficulty;
            this.enemyID = _enemyID;
            this.enemyLv = _enemyLv;

            // The endpoints are handled like those of Group_EnemyPercentageAppearanceInfo:
            // percentages become fractions, and delta is the negated even step.
            this.maxIteration = numIterations;

            this.initialPercAppearance = _initialPercAppearance / 100;
            this.lastPercAppearance = _lastPercAppearance / 100;

            this.currentPerAppearance = this.initialPercAppearance;
            
            // When the endpoints are equal, delta stays 0 and every middle iteration returns the
            // start value unchanged.
            if (initialPercAppearance != lastPercAppearance)
            {
                this.delta = Elrinex.RoundFloat((initialPercAppearance - lastPercAppearance) / (numIterations - 1), 3);
                this.delta *= -1;
            }

            // Both sub-level lists begin empty, ready for the caller to add EnemyLvGroup entries.
            enemyHealthLv = new List<EnemyLvGroup>();
            enemyDefenseLv = new List<EnemyLvGroup>();
        }

        /// <summary>
        /// This has the same endpoint and step rules as the other GetPerAppearance methods: the
        /// running value advances once per middle-iteration call.
        /// </summary>
        public float GetPerAppearance(int iteration)
        {
            if (iteration == 0)
            {
                return this.initialPercAppearance;
            }
            else if (iteration == (this.maxIteration - 1))
            {
                return this.lastPercAppearance;
            }
            else
            {
                return (this.currentPerAppearance = Elrinex.RoundFloat((this.currentPerAppearance + this.delta), 3));
            }
        }
    }

    /// <summary>
    /// Appearance-share counter for a single health or defense level, interpolated from a first
    /// value to a last value the same way.
    /// </summary>
    [System.Serializable]
    public class EnemyLvGroup
    {
        public int level;
        public float initialPercAppearance;
        public float lastPercAppearance;
        private float currentPerAppearance;
        private int maxIteration;
        private float delta;

        public EnemyLvGroup() { }

        /// <summary>
        /// Example: level 2, going from 10 to 10 over 5 iterations, keeps delta at 0, so every
        /// iteration returns 0.1.
        /// </summary>
        public EnemyLvGroup(int _level, float _initialPercAppearance, float _lastPercAppearance, int numIterations)
        {
           
            this.level = _level;
            this.maxIteration = numIterations;

            this.initialPercAppearance = _initialPercAppearance / 100;
            this.lastPercAppearance = _lastPercAppearance / 100;

            this.currentPerAppearance = this.initialPercAppearance;
            if (lastPercAppearance != initialPercAppearance)
            {
                this.delta = Elrinex.RoundFloat((initialPercAppearance - lastPercAppearance) / (numIterations - 1), 3);
                this.delta *= -1;
            }
        }

        public float GetPerAppearance(int iteration)
        {
            if (iteration == 0)
            {
                return this.initialPercAppearance;
            }
            else if (iteration == (this.maxIteration - 1))
            {
                return this.lastPercAppearance;
            }
            else
            {
                return (this.currentPerAppearance = Elrinex.RoundFloat((this.currentPerAppearance + this.delta), 3));
            }
        }
    }



    /// <summary>
    /// Per-enemy-type summary: its share, the health given to that type, the enemy count derived
    /// from base health, and the gap between the given and the computed totals.
    /// </summary>
    [System.Serializable]
    public class PercAppearancePerEnemyResume
    {
        public Type_Enemy enemyID;
        public float percAppearanceEnemy;

        public int totalHealthPerTypeEnemy;
        public int baseEnemyHealth;
        public int enemyCount_BaseEnemyHealth;
        public int totalHealthCalculated_enemyCount;
        public int deltaHealth_totalHealth_vs_totalHealthCalculated;

        public PercAppearancePerEnemyResume() { }

        public PercAppearancePerEnemyResume(Type_Enemy _enemyID, float _percAppearanceEnemy, int _totalHealthPerTypeEnemy, int _baseEnemyHealth, int _enemyCount_BaseEnemyHealth, int _totalHealthCalculated_enemyCount, int _deltaHealth_totalHealth_vs_totalHealthCalculated)
        {
            this.enemyID = _enemyID;
            this.percAppearanceEnemy = _percAppearanceEnemy;
            this.totalHealthPerTypeEnemy = _totalHealthPerTypeEnemy;
            this.baseEnemyHealth = _baseEnemyHealth;
            this.enemyCount_BaseEnemyHealth = _enemyCount_BaseEnemyHealth;
            this.totalHealthCalculated_enemyCount = _totalHealthCalculated_enemyCount;
            this.deltaHealth_totalHealth_vs_totalHealthCalculated = _deltaHealth_totalHealth_vs_totalHealthCalculated;
        }
    }

    /// <summary>
    /// Per-enemy summary of how many prefabs were assigned to each enemy, health and defense level.
    /// </summary>
    [System.Serializable]
    public class PercAppearancePerEnemyDetail
    {
        public Type_Enemy enemyID;
        public int enemyLv;
        public int numprefabEnemyLv;
        public int healthLv;
        public int numprefabEnemyHealthLv;
        public int defenseLv;
        public int numprefabEnemyDefenseLv;

        public PercAppearancePerEnemyDetail(Type_Enemy _enemyID, int _enemyLv, int _numprefabEnemyLv, int _healthLv, int _numprefabEnemyHealthLv, int _defenseLv, int _numprefabEnemyDefenseLv)
        {
            this.enemyID = _enemyID;
            this.enemyLv = _enemyLv;
            this.numprefabEnemyLv = _numprefabEnemyLv;
            this.healthLv = _healthLv;
            this.numprefabEnemyHealthLv = _numprefabEnemyHealthLv;
            this.defenseLv = _defenseLv;
            this.numprefabEnemyDefenseLv = _numprefabEnemyDefenseLv;
        }
    }

    /// <summary>
    /// One distinct enemy configuration in a wave, together with how many copies of it there are.
    /// </summary>
    [System.Serializable]
    public class EnemyDetailGroup
    {
        public int prefabs;
        public EnemyDetail enemyDetail;

        public EnemyDetailGroup(EnemyDetail _enemyDetail)
        {
            this.enemyDetail = _enemyDetail;
            // prefabs begins at the default 0, so a new group holds 1 copy.
            this.prefabs++;
        }
    }

    /// <summary>
    /// One concrete enemy instance: its type, three levels and the resulting total health.
    /// </summary>
    [System.Serializable]
    public class EnemyDetail
    {
        public int id;
        public Type_Enemy enemyID;
        public int enemyLv;
        public int healthLv;
        public int defenseLv;
        public int totalHealth;

        public EnemyDetail(int _id, Type_Enemy _enemyID, int _enemyLv, int _healthLv, int _defenseLv, int _totalHealth)
        {
            this.id = _id;
            this.enemyID = _enemyID;
            this.enemyLv = _enemyLv;
            this.healthLv = _healthLv;
            this.defenseLv = _defenseLv;
            this.totalHealth = _totalHealth;
        }

        /// <summary>
        /// Matches on type, the three levels and totalHealth but not on id, so separately numbered
        /// instances with the same stats count as equal. Null yields false.
        /// </summary>
        public bool SequenceEqual(EnemyDetail other)
        {
            if (other == null) return false;

            if (this.enemyID == other.enemyID && this.enemyLv == other.enemyLv && this.healthLv == other.healthLv && this.defenseLv == other.defenseLv
                && this.totalHealth == other.totalHealth)
                return true;

            return false;
        }
    }

    /// <summary>
    /// Flat per-enemy summary row: unit health, copy count and combined health.
    /// </summary>
    [System.Serializable]
    public class EnemyResume
    {
        public Type_Enemy enemyID;
        public int enemyLv;
        public int healthLv;
        public int defenseLv;
        public int health;
        public int prefabs;
        public int totalHealth;

        public EnemyResume(Type_Enemy _enemyID, int _enemyLv, int _healthLv, int _defenseLv, int _health, int _prefabs, int _totalHealth)
        {
            this.enemyID = _enemyID;
            this.enemyLv = _enemyLv;
            this.healthLv = _healthLv;
            this.defenseLv = _defenseLv;
            this.health = _health;
            this.prefabs = _prefabs;
            this.totalHealth = _totalHealth;
        }
    }

    /// <summary>
    /// One round's enemy list built against a health budget; deltaHealth is the remaining budget.
    /// </summary>
    [System.Serializable]
    public class RoundIncResume
    {
        public int roundID;
        public int totalHealth;
        public int currentHealth;
        public int deltaHealth;
        public bool addMoreEnemies;
        public List<EnemyDetail> listEnemies = new List<EnemyDetail>();
        public int index;

        public RoundIncResume(int _roundID, int _totalHealth, int _currentHealth, int _deltaHealth)
        {
            this.roundID = _roundID;
            this.totalHealth = _totalHealth;
            this.currentHealth = _currentHealth;
            this.deltaHealth = _deltaHealth;
            this.addMoreEnemies = true;
        }

        /// <summary>
        /// Adds the enemy only if the new sum stays at or below totalHealth. Example: budget 100,
        /// current 80, enemy 30 is rejected, and addMoreEnemies becomes false while the state stays
        /// unchanged.
        /// </summary>
        public bool AddEnemy(EnemyDetail enemy)
        {
            if(this.totalHealth >= this.currentHealth + enemy.totalHealth)
            {
                this.currentHealth += enemy.totalHealth;
                this.deltaHealth = this.totalHealth - this.currentHealth;

                this.listEnemies.Add(enemy);

                this.addMoreEnemies = true;
            }
            else
            {
                this.addMoreEnemies = false;
            }

            return this.addMoreEnemies;
        }

        /// <summary>
        /// Adds regardless of budget, so deltaHealth can go negative.
        /// </summary>
        public void AddEnemyWithoutHealthLimit(EnemyDetail newEnemy)
        {
            this.currentHealth += newEnemy.totalHealth;
            this.deltaHealth = this.totalHealth - this.currentHealth;

            this.listEnemies.Add(newEnemy);
        }
        /// <summary>
        /// Rebuilds the round with the same budget, putting the given enemy first and then
        /// re-adding the existing enemies from highest to lowest health. Enemies that no longer fit
        /// are returned. If the given enemy alone exceeds the budget, it is neither kept nor
        /// returned. addMoreEnemies reflects only the last attempted add.
        /// </summary>
        public List<EnemyDetail> SwapEnemy(EnemyDetail enemy)
        {
            RoundIncResume auxRoundInc = new RoundIncResume(this.roundID, this.totalHealth, 0, 0);
            List<EnemyDetail> enemiesRemove = new List<EnemyDetail>();
            auxRoundInc.AddEnemy(enemy);

            this.listEnemies.OrderByDescending(x => x.totalHealth).ToList().ForEach(x => 
            {
                if(!auxRoundInc.AddEnemy(x))
                {
                    enemiesRemove.Add(x);
                }
            });

            // The rebuilt state replaces this object's fields, including a new list instance.
            this.roundID = auxRoundInc.roundID;
            this.totalHealth = auxRoundInc.totalHealth;
            this.currentHealth = auxRoundInc.currentHealth;
            this.deltaHealth = auxRoundInc.deltaHealth;
            this.addMoreEnemies = auxRoundInc.addMoreEnemies;
            this.listEnemies = auxRoundInc.listEnemies;

            return enemiesRemove;
        }

        /// <summary>
        /// Sorts by ascending health and points index at the end, so that Next followed by
        /// ReduceIndex walks the enemies from strongest to weakest. It must be called before Next.
        /// </summary>
        public void Prepare()
        {
            this.index = this.listEnemies.Count - 1;
            this.listEnemies = this.listEnemies.OrderBy(enemy => enemy.totalHealth).ToList();
        }

        /// <summary>
        /// Throws when index is out of range, for example on an empty list (index -1) or once
        /// ReduceIndex has returned false.
        /// </summary>
        public EnemyDetail Next()
        {
            return this.listEnemies[this.index];
        }

        /// <summary>
        /// Returns false once the index has passed below 0, meaning that every enemy has been
        /// handed out.
        /// </summary>
        public bool ReduceIndex()
        {
            this.index--;
            if (this.index >= 0)
                return true;
            return false;
        }
    }

    /// <summary>
    /// One wave within a round, filled against its own health budget, with identical enemies merged
    /// into counted groups.
    /// </summary>
    [System.Serializable]
    public class WaveInfo
    {
        public int roundID;
        public int waveID;
        public int totalHealth;
        public int currentHealth;
        public int deltaHealth;
        public bool addMoreEnemies;
        public List<EnemyDetailGroup> listEnemies = new List<EnemyDetailGroup>();

        public WaveInfo(int _roundID, int _waveID, int _totalHealth, int _currentHealth, int _deltaHealth)
        {
            this.roundID = _roundID;
            this.waveID = _waveID;
            this.totalHealth = _totalHealth;
            this.currentHealth = _currentHealth;
            this.deltaHealth = _deltaHealth;
            this.addMoreEnemies = true;
        }

        /// <summary>
        /// Uses the same budget test as RoundIncResume.AddEnemy. On success it increments the first
        /// group whose detail matches by SequenceEqual, or else starts a new group with 1 copy. The
        /// flag stops later groups from also being incremented.
        /// </summary>
        public bool AddEnemy(EnemyDetail newEnemy)
        {
            bool newEnemyFind = false;
            if (this.totalHealth >= this.currentHealth + newEnemy.totalHealth)
            {
                this.currentHealth += newEnemy.totalHealth;
                this.deltaHealth = this.totalHealth - this.currentHealth;

                this.listEnemies.ForEach(x => 
                { 
                    if(!newEnemyFind && x.enemyDetail.SequenceEqual(newEnemy))
                    {
                        x.prefabs++;
                        newEnemyFind = true;
                    }
                });

                if(!newEnemyFind)
                {
                    this.listEnemies.Add(new EnemyDetailGroup(newEnemy));
                }
                this.addMoreEnemies = true;
            }
            else
            {
                this.addMoreEnemies = false;
            }

            return this.addMoreEnemies;
        }

        /// <summary>
        /// Always merges or adds, whatever the budget, so currentHealth can exceed totalHealth and
        /// deltaHealth can go negative.
        /// </summary>
        public void AddEnemyWithoutHealthLimit(EnemyDetail newEnemy)
        {
            bool newEnemyFind = false;
            this.currentHealth += newEnemy.totalHealth;
            this.deltaHealth = this.totalHealth - this.currentHealth;

            this.listEnemies.ForEach(x =>
            {
                if (!newEnemyFind && x.enemyDetail.SequenceEqual(newEnemy))
                {
                    x.prefabs++;
                    newEnemyFind = true;
                }
            });

            if (!newEnemyFind)
            {
                this.listEnemies.Add(new EnemyDetailGroup(newEnemy));
            }
        }
    }

    /// <summary>
    /// Flattened output row naming map, stage, difficulty, round, wave, enemy levels, copy count
    /// and path for one enemy group.
    /// </summary>
    [System.Serializable]
    public class GameDetail
    {
        public Map_ID mapID;
        public Type_Stage typeStage;
        public Difficulty difficulty;
        public int roundID;
        public int waveID;
        public Type_Enemy enemyID;
        public int enemyLv;
        public int healthLv;
        public int defenseLv;
        public int prefabs;
        public int pathID;

        public GameDetail(Map_ID _mapID, Type_Stage _typeStage, Difficulty _difficulty, int _roundID, int _waveID, Type_Enemy _enemyID, int _enemyLv, int _healthLv, int _defenseLv, int _prefabs, int _pathID)
        {
            this.mapID = _mapID;
            this.typeStage = _typeStage;
            this.difficulty = _difficulty;
            this.roundID = _roundID;
            this.waveID = _waveID;
            this.enemyID = _enemyID;
            this.enemyLv = _enemyLv;
            this.healthLv = _healthLv;
            this.defenseLv = _defenseLv;
            this.prefabs = _prefabs;
            this.pathID = _pathID;
        }
    }
}
