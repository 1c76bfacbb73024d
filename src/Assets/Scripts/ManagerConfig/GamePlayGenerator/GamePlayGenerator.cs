/*
 * Builds the gameplay tables for every track offline. At start it loads two JSON databases from
 * StreamingAssets, then expands the per-round health increases and per-stage enemy appearance
 * shares for all tracks. It then walks the tracks one by one: GetNextTrackID fixes trackIDKey,
 * previousTrackIDKey and maxRoundID, and the later steps run in a fixed order, each reading the
 * list fields the step before it filled. Those steps derive round health from the previous track,
 * count enemies per type and per level, create single enemies, spread them over rounds and then
 * over three waves, correct round health and emit the final game rows. Each step dumps its result
 * as pipe-separated text through CreateFileText.
 */
using static Elrinex.DataStructureConfig;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RoundGenerator
{
    /// <summary>
    /// Runs only from Start. All working lists are fields, so the per-track steps in Generate pass
    /// results to each other without parameters.
    /// </summary>
    public class GamePlayGenerator : MonoBehaviour
    {
        /// <summary>
        /// Replaced by the loaded group in LoadInformation. ReGenerateData_EnemyDetailAppearance
        /// also appends to its group_EnemyLvDetailsPercentageAppearanceInfo list, which
        /// EnemyDetailAppearance then reads.
        /// </summary>
        public ItemDBGroup itemDBGroup = new ItemDBGroup();

        /// <summary>
        /// The entries of one map and difficulty, in list order, define the stages that the
        /// appearance shares are generated for, index by index. Their id gives the Easy progression
        /// order used by GetNextTrackID.
        /// </summary>
        List<LevelProgressionInfo> levelProgressionInfo;
        /// <summary>
        /// Base health per enemy and enemy level. Level 0 is the base used to count enemies, and
        /// each level's row is the starting point of a single enemy's total health.
        /// </summary>
        List<EnemyLvInfo> enemyLvInfo;
        /// <summary>
        /// Percentage values per enemy and health level. Generate_EnemyDetail divides them by 100
        /// and adds the result on top of the level's base health.
        /// </summary>
        List<EnemyHealthLvInfo> enemyHealthLvInfo;
        /// <summary>
        /// The same for defense levels. This percentage is applied after the health bonus, so it
        /// compounds on the already raised value.
        /// </summary>
        List<EnemyDefenseLvInfo> enemyDefenseLvInfo;

        /// <summary>
        /// After loading, this holds the same List object as itemDBGroup.trackHealthInfo, so
        /// appended rows land in the group too. It grows by a scaled copy of the predecessor's
        /// rounds for each derived track, and UpdateHealthIncreaseBasePreviousLevel rewrites rows
        /// in place, so later tracks read the adjusted values.
        /// </summary>
        public List<TrackHealthInfo> trackHealthInfo = new List<TrackHealthInfo>();
        /// <summary>
        /// Per-wave share of a round's health, looked up by waveID 1 to 3 in Generate_Wave.
        /// </summary>
        public List<WaveConfig> waveConfig = new List<WaveConfig>();

        /// <summary>
        /// Key of the track whose round health the current track is derived from. It equals
        /// trackIDKey when the current track has no predecessor.
        /// </summary>
        TrackIDKey previousTrackIDKey;
        /// <summary>
        /// Key of the track being generated. Every per-track step filters the shared lists by it.
        /// </summary>
        TrackIDKey trackIDKey;

        /// <summary>
        /// One row per track and round 1 to 25, holding the health increase and the path. Its
        /// distinct keys are the tracks that Generate iterates over.
        /// </summary>
        public List<TrackPercentageIncrementInfo> trackPercentageIncrementInfo = new List<TrackPercentageIncrementInfo>();
        /// <summary>
        /// Appearance share per enemy type for each map, stage and difficulty.
        /// </summary>
        public List<EnemyPercentageAppearanceInfo> enemyPercentageAppearanceInfo = new List<EnemyPercentageAppearanceInfo>();
        /// <summary>
        /// Appearance shares per enemy, enemy level and paired health and defense level, per stage.
        /// </summary>
        public List<EnemyLvDetailsPercentageAppearanceInfo> enemyLvDetailsPercentageAppearanceInfo = new List<EnemyLvDetailsPercentageAppearanceInfo>();

        /// <summary>
        /// Rebuilt for each track: the enemy count per type, derived from the track's total health.
        /// </summary>
        List<PercAppearancePerEnemyResume> percAppearancePerEnemyResume;
        /// <summary>
        /// Rebuilt for each track: counts per enemy level, health level and defense level, with
        /// rounding leftovers moved to the health level 0 rows.
        /// </summary>
        List<PercAppearancePerEnemyDetail> percAppearancePerEnemyDetail;

        /// <summary>
        /// Single enemies of the current track. Generate_Enemies builds this list twice, and in the
        /// second build the ids follow ascending health.
        /// </summary>
        List<EnemyDetail> enemyDetail;
        /// <summary>
        /// Rebuilt per track: one row per distinct enemy, level, health level and defense level,
        /// with its health, count and total, rescaled against the resume targets.
        /// </summary>
        List<EnemyResume> enemyResume;

        /// <summary>
        /// One entry per round up to maxRoundID, holding the enemies placed in it.
        /// </summary>
        List<RoundIncResume> roundIncResume;
        /// <summary>
        /// Three entries per round, filled by Generate_Wave and read by Generate_GameDetail.
        /// </summary>
        List<WaveInfo> waveInfo;

        /// <summary>
        /// Never cleared, so it collects the final rows of every track in loop order.
        /// </summary>
        List<GameDetail> gameDetail = new List<GameDetail>();

        /// <summary>
        /// Number of rounds filled for the current track. GetNextTrackID resets it to 15, 20 or 25
        /// by difficulty before each track.
        /// </summary>
        int maxRoundID = 15;

        // Start is called before the first frame update
        void Start()
        {
            // Loading must come first, because every generation step reads the lists it fills.
            LoadInformation();
            Generate();
        }

        private void LoadInformation()
        {
            itemDBGroup = JsonEasySerializer.Load<ItemDBGroup>(FileName.streamGamePlayGeneratorDataGroupFile, Path_Mode.StreamingAssets);

            trackHealthInfo = itemDBGroup.trackHealthInfo;
            waveConfig = itemDBGroup.waveConfig;

            // The second database supplies level progression and enemy stats. Only its four lists
            // are kept.
            var db = JsonEasySerializer.Load<ItemStreamDatabase>(FileName.streamDataFile, Path_Mode.StreamingAssets);

            levelProgressionInfo = db.levelProgressionInfo;
            enemyLvInfo = db.enemyLvInfo;
            enemyHealthLvInfo = db.enemyHealthLvInfo;
            enemyDefenseLvInfo = db.enemyDefenseLvInfo;
        }

        private void Generate()
        {
            // These three all-track expansions must run before the loop. The track list below
            // comes from trackPercentageIncrementInfo, and each per-track step filters their
            // results by trackIDKey.
            HealthIncrease();
            EnemyAppearance();
            EnemyDetailAppearance();

            // Obtenemos la lista de los estadios disponibles en el juego
            var listTrack = trackPercentageIncrementInfo.Select(
                                    key => new TrackIDKey { mapID = key.mapID, typeStage = key.typeStage, difficulty = key.difficulty })
                                    .Distinct().ToList();
            // Tracks are handled in the order their keys first appear in
            // trackPercentageIncrementInfo. A derived track reads its predecessor's rows in
            // trackHealthInfo, so the predecessor must already be loaded, or have been produced
            // and updated by an earlier iteration.
            listTrack.ForEach(key =>
            {
                // Obtenemos el ID del track actual y del track anterior
                GetNextTrackID(key);

                // Adds this track's round health, derived from the predecessor, unless both keys
                // are equal.
                HealthIncreaseBasePreviousLevel();

                // CalculatePercAppearancePerEnemyResume
                Calculate_PercAppearancePerEnemyResume();

                // CalculatePercAppearancePerEnemyDetail
                Calculate_PercAppearancePerEnemyDetail();

                // Generate Enemies
                Generate_Enemies();

                // Generate Round Resume
                Generate_RoundResume();

                // Generate Wave
                Generate_Wave();

                // Update HealthIncrease 
                UpdateHealthIncreaseBasePreviousLevel();

                // Generate GameDetail
                Generate_GameDetail();
            });
        }

        /// <summary>
        /// Calls SetUp on each group entry, then expands the entry into one row per round, so two
        /// group entries give 50 rows. The rows are dumped afterwards.
        /// </summary>
        public void HealthIncrease()
        {
            string msg = string.Empty;

            // Reset on every call, so running it twice does not duplicate rows.
            trackPercentageIncrementInfo = new List<TrackPercentageIncrementInfo>();

            // Fixed at 25 regardless of difficulty. Each track's later steps decide how many of
            // these rounds they use.
            int maxRound = 25;

            itemDBGroup.group_TrackPercentageIncrementInfo.ForEach(x =>
            {
                x.SetUp();

                for (int i = 1; i <= maxRound; i++)
                {
                    // GetpercHealthInc and GetPath supply the entry's values for round i.
                    trackPercentageIncrementInfo.Add(new TrackPercentageIncrementInfo(x.mapID, x.typeStage, x.difficulty, i, x.GetpercHealthInc(i), x.GetPath(i)));
                }
            });

            trackPercentageIncrementInfo.ForEach(x =>
            {
                msg += $"{x.mapID}|{x.typeStage}|{x.difficulty}|{x.roundID}|{x.percHealthInc}|{x.pathID}" + System.Environment.NewLine;
            });

            // CreateFileText appends when the file exists, so repeated runs pile rows into the
            // same file.
            CreateFileText(msg, "TrackPercentageIncrementInfo");
        }

        /// <summary>
        /// For every map and difficulty in the group, counts that pair's level progression entries
        /// and sets up each enemy entry for that many steps. It then emits one row per stage index
        /// and enemy. With 3 progression entries and 2 enemy entries that gives 6 rows, and stage i
        /// takes its typeStage from the i-th progression entry.
        /// </summary>
        public void EnemyAppearance()
        {
            string msg = string.Empty;

            enemyPercentageAppearanceInfo = new List<EnemyPercentageAppearanceInfo>();

            // Obtenemos la lista de los estadios disponibles en el juego
            var listTrack = itemDBGroup.group_EnemyPercentageAppearanceInfo.Select(x =>
                                        new { x.mapID, x.difficulty })
                                  .Distinct().ToList();

            listTrack.ForEach(x =>
            {
                var listLevelProgression = levelProgressionInfo.Where(y =>
                                                y.mapID.Equals(x.mapID) && y.difficulty.Equals(x.difficulty)).ToList();

                // If the progression has no entry for the pair, numIterations is 0 and the pair
                // yields no rows.
                int numIterations = listLevelProgression.Count();

                // Setup enemyPercentageInc
                itemDBGroup.group_EnemyPercentageAppearanceInfo.Where(z =>
                                z.mapID.Equals(x.mapID) && z.difficulty.Equals(x.difficulty)).ToList()
                                .ForEach(z =>
                                {
                                    // SetUp receives the entry's own initial and last percentages
                                    // plus the stage count, so GetPerAppearance(i) below works
                                    // over that same count.
                                    z.SetUp(z.initialPercAppearance, z.lastPercAppearance, numIterations);
                                });

                // Add all cases
                for (int i = 0; i < numIterations; i++)
                {
                    // Add enemy percentage
                    itemDBGroup.group_EnemyPercentageAppearanceInfo.Where(z =>
                                z.mapID.Equals(x.mapID) && z.difficulty.Equals(x.difficulty)).ToList()
                                .ForEach(z =>
                                {
                                    // Index i ties the share to the i-th progression entry in list
                                    // order. Reordering levelProgressionInfo therefore changes
                                    // which stage gets which share.
                                    enemyPercentageAppearanceInfo.Add(
                                        new EnemyPercentageAppearanceInfo(
                                            z.mapID, listLevelProgression[i].typeStage,
                                            listLevelProgression[i].difficulty, z.enemyID, z.GetPerAppearance(i)));
                                });
                }
            });

            // PrintInfo
            enemyPercentageAppearanceInfo.ForEach(x =>
            {
                msg += $"{x.mapID}|{x.typeStage}|{x.difficulty}|{x.enemyID}|{x.percAppearance}" + System.Environment.NewLine;
            });

            CreateFileText(msg, "Group_EnemyPercentageAppearanceInfo");
        }

        /// <summary>
        /// First regroups the detail rows into group entries. Then, for each map and difficulty,
        /// each enemy level entry in sorted order and each stage index, it emits one row per health
        /// and defense pair. The pairing is by position j in enemyHealthLv and enemyDefenseLv,
        /// which ReGenerateData_EnemyDetailAppearance fills in step, one item each per detail row.
        /// </summary>
        public void EnemyDetailAppearance()
        {
            string msg = string.Empty;

            enemyLvDetailsPercentageAppearanceInfo = new List<EnemyLvDetailsPercentageAppearanceInfo>();

            // ReGenerateData
            ReGenerateData_EnemyDetailAppearance();

            // Obtenemos la lista de los estadios disponibles en el juego
            var listTrack = itemDBGroup.group_EnemyLvDetailsPercentageAppearanceInfo.Select(x =>
                                                new { x.mapID, x.difficulty })
                                              .Distinct().ToList();

            listTrack.ForEach(x =>
            {
                var listLevelProgression = levelProgressionInfo.Where(y =>
                                                y.mapID.Equals(x.mapID) && y.difficulty.Equals(x.difficulty)).ToList();

                int numIterations = listLevelProgression.Count();

                itemDBGroup.group_EnemyLvDetailsPercentageAppearanceInfo.Where(z =>
                                z.mapID.Equals(x.mapID) && z.difficulty.Equals(x.difficulty))
                                .OrderBy(z => z.mapID)
                                .ThenBy(z => z.difficulty)
                                .ThenBy(z => z.enemyID)
                                .ThenBy(z => z.enemyLv).ToList()
                                .ForEach(z =>
                                {
                                    // Add detail appearance
                                    for (int i = 0; i < numIterations; i++)
                                    {
                                        // Looks up the same key as z. SingleOrDefault throws if
                                        // two group entries share map, difficulty, enemy and
                                        // level, so those keys must be unique.
                                        var detail = itemDBGroup.group_EnemyLvDetailsPercentageAppearanceInfo
                                                        .Where(c => c.mapID.Equals(z.mapID) && c.difficulty.Equals(z.difficulty) &&
                                                                c.enemyID.Equals(z.enemyID) && c.enemyLv.Equals(z.enemyLv)).SingleOrDefault();

                                        // The enemy level share for stage i is computed once and
                                        // repeated on every health and defense row of that stage.
                                        float enemyLvPercAppearance = z.GetPerAppearance(i);

                                        for (int j = 0; j < detail.enemyHealthLv.Count; j++)
                                        {
                                            enemyLvDetailsPercentageAppearanceInfo.Add(
                                                new EnemyLvDetailsPercentageAppearanceInfo(
                                                    z.mapID, listLevelProgression[i].typeStage,
                                                    z.difficulty, z.enemyID, z.enemyLv, enemyLvPercAppearance,
                                                    detail.enemyHealthLv[j].level, detail.enemyHealthLv[j].GetPerAppearance(i),
                                                    detail.enemyDefenseLv[j].level, detail.enemyDefenseLv[j].GetPerAppearance(i)));
                                        }
                                    }
                                });
            });

            // PrintInfo
            enemyLvDetailsPercentageAppearanceInfo.OrderBy(x => x.difficulty).
                                                    ThenBy(x => x.mapID).
                                                    ThenBy(x => x.typeStage).
                                                    ThenBy(x => x.enemyID).
                                                    ThenBy(x => x.enemyLv).
                                                    ToList().ForEach(x =>
            {
                // The sort only affects the dump. The list keeps its insertion order, grouped by
                // enemy level, which Calculate_PercAppearancePerEnemyDetail and
                // Generate_EnemyDetail rely on.
                msg += $"{x.mapID}|{x.typeStage}|{x.difficulty}|{x.enemyID}|" +
                       $"{x.enemyLv}|{x.enemyLvPercAppearance}|" +
                       $"{x.healthLv}|{x.healthLvPercAppearance}|" +
                       $"{x.defenseLv}|{x.defenseLvPercAppearance}" + System.Environment.NewLine;
            });

            CreateFileText(msg, "Group_EnemyLvDetailsPercentageAppearanceInfo");
        }

        /// <summary>
        /// Collapses the flat detail rows. Each distinct enemy level, together with its two level
        /// percentages, becomes one group entry, and every detail row with the same key adds one
        /// health and one defense EnemyLvGroup to it. Three rows for one enemy level give one entry
        /// with three of each. All rows of one enemy level must carry identical level percentages,
        /// since different values create two entries with the same key, which the SingleOrDefault
        /// lookups reject.
        /// </summary>
        public void ReGenerateData_EnemyDetailAppearance()
        {
            // Obtenemos la lista de los estadios disponibles en el juego
            var listTrack = itemDBGroup.groupDetail_EnemyLvDetailsPercentageAppearanceInfo.Select(x =>
                                                new { x.mapID, x.difficulty, x.enemyID, x.enemyLv, x.enemyLv_initialPercAppearance, x.enemyLv_lastPercAppearance })
                                              .Distinct().ToList();

            // Regeneramos los datos | Recorremos la información guardada relativa a los porcentajes de aparicion del enemigo
            listTrack.ForEach(x =>
            {
                var listLevelProgression = levelProgressionInfo.Where(y =>
                                    y.mapID.Equals(x.mapID) && y.difficulty.Equals(x.difficulty)).ToList();

                // Stage count of this map and difficulty. It is passed to every group built for
                // the pair, so GetPerAppearance covers the same stages.
                int numIterations = listLevelProgression.Count();

                // Agregamos los porcentajes de aparicion del enemigo a la informacion definitiva
                itemDBGroup.group_EnemyLvDetailsPercentageAppearanceInfo.Add(
                        new Group_EnemyLvDetailsPercentageAppearanceInfo(
                            x.mapID, x.difficulty,
                            x.enemyID, x.enemyLv,
                            x.enemyLv_initialPercAppearance, x.enemyLv_lastPercAppearance, numIterations));

                // Buscamos la información relativa a los detalles de cada enemigo
                itemDBGroup.groupDetail_EnemyLvDetailsPercentageAppearanceInfo.Where(y =>
                                y.mapID.Equals(x.mapID) && y.difficulty.Equals(x.difficulty) &&
                                y.enemyID.Equals(x.enemyID) && y.enemyLv.Equals(x.enemyLv)
                                ).ToList()
                                .ForEach(y =>
                                {
                                    // Finds the entry added just above. The health and defense
                                    // lists grow together, which keeps position j paired.
                                    itemDBGroup.group_EnemyLvDetailsPercentageAppearanceInfo.Where(z =>
                                            z.mapID.Equals(x.mapID) && z.difficulty.Equals(x.difficulty) &&
                                            z.enemyID.Equals(x.enemyID) && z.enemyLv.Equals(x.enemyLv)
                                        ).SingleOrDefault()
                                        .enemyHealthLv.Add(
                                                new EnemyLvGroup(y.enemyHealthLv,
                                                                    y.enemyHealthLv_initialPercAppearance,
                                                                    y.enemyHealthLv_lastPercAppearance, numIterations));

                                    itemDBGroup.group_EnemyLvDetailsPercentageAppearanceInfo.Where(z =>
                                            z.mapID.Equals(x.mapID) && z.difficulty.Equals(x.difficulty) &&
                                            z.enemyID.Equals(x.enemyID) && z.enemyLv.Equals(x.enemyLv)
                                        ).SingleOrDefault()
                                        .enemyDefenseLv.Add(
                                                new EnemyLvGroup(y.enemyDefenseLv,
                                                                    y.enemyDefenseLv_initialPercAppearance,
                                                                    y.enemyDefenseLv_lastPercAppearance, numIterations));
                                });
            });
        }

        /// <summary>
        /// Sets trackIDKey to the given key, picks maxRoundID by difficulty and chooses the
        /// predecessor. For Easy, that is the progression entry whose id is one below the current
        /// track's id, so an Easy track with id 5 follows the entry with id 4. For other
        /// difficulties, it is the same map and stage on the next lower difficulty.
        /// </summary>
        private void GetNextTrackID(TrackIDKey key)
        {
            // Obtenemos el ID del track actual
            int trackID = levelProgressionInfo.Where(y =>
                                        y.mapID.Equals(key.mapID) && y.typeStage.Equals(key.typeStage) && y.difficulty.Equals(key.difficulty))
                                    .Select(y => y.id).SingleOrDefault();
            // trackID is 0 when no progression entry matches the key, since SingleOrDefault then
            // returns the default.
            trackIDKey.mapID = key.mapID;
            trackIDKey.typeStage = key.typeStage;
            trackIDKey.difficulty = key.difficulty;

            if (trackIDKey.difficulty.Equals(Difficulty.Easy))
            {
                maxRoundID = 15;
                // Obtenemos el ID del track anterior
                // Verificamos que el trackID actual tenga un numero anterior en la progresion
                if (levelProgressionInfo.Where(x => x.id.Equals(trackID - 1)).Select(x => x.id).SingleOrDefault() != default(int))
                {
                    // The lookup returns 0 when no entry has id trackID - 1, and an entry whose id
                    // is 0 also reads as 0. Both cases fall to the else branch, where the track is
                    // its own predecessor.
                    levelProgressionInfo.Where(x => x.id.Equals(trackID - 1)).ToList()
                        .ForEach(x =>
                        {
                            previousTrackIDKey.mapID = x.mapID;
                            previousTrackIDKey.typeStage = x.typeStage;
                            previousTrackIDKey.difficulty = x.difficulty;
                        });
                }
                else
                {
                    // La fase es la mas baja, entonces no tiene track anterior, asi que es el mismo
                    previousTrackIDKey.mapID = trackIDKey.mapID;
                    previousTrackIDKey.typeStage = trackIDKey.typeStage;
                    previousTrackIDKey.difficulty = trackIDKey.difficulty;
                }
            }
            else
            {
                // Medium fills 20 rounds; every other difficulty that is not Easy fills 25.
                if (trackIDKey.difficulty.Equals(Difficulty.Medium)) maxRoundID = 20;
                else maxRoundID = 25;

                previousTrackIDKey.mapID = trackIDKey.mapID;
                previousTrackIDKey.typeStage = trackIDKey.typeStage;
                // Enum subtraction yields the difficulty whose underlying value is one lower. The
                // previous track's health rows must exist under that key, or the derived track
                // gets no rows.
                previousTrackIDKey.difficulty = trackIDKey.difficulty - 1;
            }

            // Logs both keys to the Unity console on every iteration.
            Debug.Log("trackIDKey -> " + trackIDKey.mapID + " " + trackIDKey.typeStage + " " + trackIDKey.difficulty);
            Debug.Log("previousTrackIDKey -> " + previousTrackIDKey.mapID + " " + previousTrackIDKey.typeStage + " " + previousTrackIDKey.difficulty);
        }

        /// <summary>
        /// When the track differs from its predecessor, builds its rows by scaling every round of
        /// the predecessor. Each new round health is the old one times one plus the current track's
        /// increase for that round, and the predecessor's percIncrement is kept. A round with 1000
        /// health and a 0.1 increase passes about 1100 to Elrinex.Round. Tracks equal to their
        /// predecessor get nothing here and must already have rows in trackHealthInfo.
        /// </summary>
        private void HealthIncreaseBasePreviousLevel()
        {
            if (!trackIDKey.mapID.Equals(previousTrackIDKey.mapID) ||
                !trackIDKey.typeStage.Equals(previousTrackIDKey.typeStage) ||
                !trackIDKey.difficulty.Equals(previousTrackIDKey.difficulty))
            {
                List<TrackHealthInfo> _tempTrackHealthInfo = new List<TrackHealthInfo>();

                var _tempTrackPercentageIncrementInfo = trackPercentageIncrementInfo.Where(x =>
                                x.mapID.Equals(trackIDKey.mapID) && x.typeStage.Equals(trackIDKey.typeStage) &&
                                x.difficulty.Equals(trackIDKey.difficulty)).ToList();

                float percInc = 0f;
                int roundHealth = 0;

                foreach (var item in trackHealthInfo.Where(x =>
                                        x.mapID.Equals(previousTrackIDKey.mapID) && x.typeStage.Equals(previousTrackIDKey.typeStage) &&
                                        x.difficulty.Equals(previousTrackIDKey.difficulty)))
                {
                    // A round with no increase row gives 0, so its health is carried over
                    // unscaled.
                    percInc = _tempTrackPercentageIncrementInfo.Where(x => x.roundID.Equals(item.roundID))
                                .Select(x => x.percHealthInc).SingleOrDefault();

                    roundHealth = Elrinex.Round(item.roundHealth * (1 + percInc), 2);

                    _tempTrackHealthInfo.Add(new TrackHealthInfo(
                                    trackIDKey.mapID, trackIDKey.typeStage, trackIDKey.difficulty,
                                    item.roundID, roundHealth, item.percIncrement));
                }

                // Rows are added only after the foreach over trackHealthInfo ends, because adding
                // to a List while enumerating it throws InvalidOperationException.
                _tempTrackHealthInfo.ForEach(item =>
                {
                    this.trackHealthInfo.Add(item);
                });

                // Create File
                string msg = string.Empty;

                _tempTrackHealthInfo.ForEach(x =>
                {
                    msg += $"{x.mapID}|{x.typeStage}|{x.difficulty}|{x.roundID}|{x.roundHealth}|{x.percIncrement}" + System.Environment.NewLine;
                });

                // Every derived track appends to this one file, in loop order.
                CreateFileText(msg, $"HealthIncreaseBasePreviousLevel");
            }
        }

        /// <summary>
        /// Splits the track's total health among enemy types by their appearance share, then counts
        /// how many level 0 enemies fit into each part. With a total of 10000 and a share of 0.3
        /// the part is 3000; with a base health of 70 that gives 42 enemies by integer division,
        /// 2940 health and a delta of 60 that is not placed.
        /// </summary>
        private void Calculate_PercAppearancePerEnemyResume()
        {
            // Rebuilt per track. Calculate_PercAppearancePerEnemyDetail and Generate_EnemyResume
            // read it for the current track only.
            percAppearancePerEnemyResume = new List<PercAppearancePerEnemyResume>();

            // Only rounds up to maxRoundID count; rows above it are left out of the total.
            int totalHealth = trackHealthInfo.Where(x =>
                    x.mapID.Equals(trackIDKey.mapID) && x.typeStage.Equals(trackIDKey.typeStage) &&
                    x.difficulty.Equals(trackIDKey.difficulty) && x.roundID <= maxRoundID).Select(x => x.roundHealth).Sum();

            // CalculatePercAppearancePerEnemyResume baseHealth
            enemyPercentageAppearanceInfo.Where(x =>
                    x.mapID.Equals(trackIDKey.mapID) && x.typeStage.Equals(trackIDKey.typeStage) &&
                    x.difficulty.Equals(trackIDKey.difficulty)).ToList()
                .ForEach(x =>
                {
                    // Math.Round uses banker's rounding here, so a part ending in exactly .5
                    // rounds to the even integer.
                    int totalHealthPerTypeEnemy = (int)System.Math.Round(totalHealth * x.percAppearance);

                    // Each enemy type needs a level 0 row with non-zero health. A missing row
                    // yields 0, and the integer division below then throws DivideByZeroException.
                    int baseHealth = enemyLvInfo.Where(y => y.enemyID.Equals(x.enemyID) && y.enemyLv.Equals(0))
                                                .Select(y => y.health).SingleOrDefault();
                    int enemyCount_baseHealth = totalHealthPerTypeEnemy / baseHealth;
                    int totalHealthCalculated = baseHealth * enemyCount_baseHealth;
                    int deltaHealth = totalHealthPerTypeEnemy - totalHealthCalculated;

                    percAppearancePerEnemyResume.Add(new PercAppearancePerEnemyResume(x.enemyID, x.percAppearance,
                                                            totalHealthPerTypeEnemy, baseHealth,
                                                            enemyCount_baseHealth, totalHealthCalculated, deltaHealth));
                });

            // Print Resume
            string msg = string.Empty;

            percAppearancePerEnemyResume.ForEach(x =>
            {
                msg += $"{trackIDKey.mapID}|{trackIDKey.typeStage}|{trackIDKey.difficulty}|" +
                       $"{x.enemyID}|{x.percAppearanceEnemy}|" +
                       $"{x.totalHealthPerTypeEnemy}|" +
                       $"{x.baseEnemyHealth}|{x.enemyCount_BaseEnemyHealth}|" +
                       $"{x.totalHealthCalculated_enemyCount}|" +
                       $"{x.deltaHealth_totalHealth_vs_totalHealthCalculated}" + System.Environment.NewLine;
            });

            CreateFileText(msg, "Calculate_PercAppearancePerEnemyResume");
        }

        /// <summary>
        /// Turns the shares into counts: enemies per level from the type's count, then health and
        /// defense level counts from the level count. Rounding can make the parts disagree with the
        /// level count, so the second pass sets the health level 0 row to the remainder. For 21
        /// enemies and health shares 0.5, 0.3 and 0.2, rounding gives 10, 6 and 4; the level 0 row
        /// then becomes 21 - (6 + 4) = 11, and the three counts sum to 21.
        /// </summary>
        private void Calculate_PercAppearancePerEnemyDetail()
        {
            percAppearancePerEnemyDetail = new List<PercAppearancePerEnemyDetail>();

            int enemyCount_BaseEnemyHealth = 0;

            int numprefabEnemyLv = 0;
            int numprefabEnemyHealthLv = 0;
            int numprefabEnemyDefenseLv = 0;

            // CalculatePercAppearancePerEnemyResume baseHealth
            enemyLvDetailsPercentageAppearanceInfo.Where(x =>
                    x.mapID.Equals(trackIDKey.mapID) && x.typeStage.Equals(trackIDKey.typeStage) &&
                    x.difficulty.Equals(trackIDKey.difficulty))
                .ToList()
                .ForEach(x =>
                {
                    // Count from the resume step for this enemy type. It is 0 when the type has no
                    // resume row, which makes all of the type's counts 0.
                    enemyCount_BaseEnemyHealth = percAppearancePerEnemyResume.Where(y => y.enemyID.Equals(x.enemyID))
                                                    .Select(y => y.enemyCount_BaseEnemyHealth).SingleOrDefault();

                    numprefabEnemyLv = (int)System.Math.Round(x.enemyLvPercAppearance * enemyCount_BaseEnemyHealth);
                    numprefabEnemyHealthLv = (int)System.Math.Round(x.healthLvPercAppearance * numprefabEnemyLv);
                    numprefabEnemyDefenseLv = (int)System.Math.Round(x.defenseLvPercAppearance * numprefabEnemyLv);

                    percAppearancePerEnemyDetail.Add(new PercAppearancePerEnemyDetail(
                                        x.enemyID, x.enemyLv, numprefabEnemyLv,
                                        x.healthLv, numprefabEnemyHealthLv,
                                        x.defenseLv, numprefabEnemyDefenseLv));
                });

            // Runs once per distinct enemy and level.
            percAppearancePerEnemyDetail.Select(_enemyLv => new { _enemyLv.enemyID, _enemyLv.enemyLv }).Distinct().ToList()
                .ForEach(_enemyLv =>
                {
                    percAppearancePerEnemyDetail.Where(x =>
                            x.enemyID.Equals(_enemyLv.enemyID) && x.enemyLv.Equals(_enemyLv.enemyLv) &&
                            x.healthLv.Equals(0)).ToList()
                        .ForEach(x =>
                        {
                            // Only rows with both a non-zero health level and a non-zero defense
                            // level are subtracted. The health level 0 row takes both remainders,
                            // whatever its own defense level is.
                            var listEnemyLv = percAppearancePerEnemyDetail.Where(y =>
                                                    y.enemyID.Equals(_enemyLv.enemyID) && y.enemyLv.Equals(_enemyLv.enemyLv) &&
                                                    !y.healthLv.Equals(0) && !y.defenseLv.Equals(0)).ToList();

                            int temp = x.numprefabEnemyLv - listEnemyLv.Select(y => y.numprefabEnemyHealthLv).Sum();
                            int temp2 = x.numprefabEnemyLv - listEnemyLv.Select(y => y.numprefabEnemyDefenseLv).Sum();

                            x.numprefabEnemyHealthLv = temp;
                            x.numprefabEnemyDefenseLv = temp2;
                        });
                });

            // Print Resume
            string msg = string.Empty;

            percAppearancePerEnemyDetail.ForEach(x =>
            {
                msg += $"{trackIDKey.mapID}|{trackIDKey.typeStage}|{trackIDKey.difficulty}" +
                       $"|{x.enemyID}|{x.enemyLv}|{x.numprefabEnemyLv}" +
                       $"|{x.healthLv}|{x.numprefabEnemyHealthLv}" +
                       $"|{x.defenseLv}|{x.numprefabEnemyDefenseLv}" + System.Environment.NewLine;
            });

            CreateFileText(msg, "Calculate_PercAppearancePerEnemyDetail");
        }

        /// <summary>
        /// Order matters: the resume step groups the first detail list, and the rebuild then
        /// replaces that list with one generated from the corrected resume.
        /// </summary>
        private void Generate_Enemies()
        {
            Generate_EnemyDetail();
            Generate_EnemyResume();
            ReGenerate_EnemyDetail();
        }

        /// <summary>
        /// Expands the counts into single enemies using four parallel lists. Per enemy type, one
        /// pass appends the type and level numprefabEnemyLv times for each level. A second pass
        /// appends health and defense levels by their counts, in the same row order. Because each
        /// level's corrected counts sum to its level count, position i pairs an enemy level with
        /// health and defense levels taken from that level's own rows.
        /// </summary>
        private void Generate_EnemyDetail()
        {
            enemyDetail = new List<EnemyDetail>();

            List<Type_Enemy> enemyID = new List<Type_Enemy>();
            List<int> enemyLv = new List<int>();
            List<int> healthLv = new List<int>();
            List<int> defenseLv = new List<int>();

            int id = 0;

            percAppearancePerEnemyDetail.Select(x => x.enemyID).Distinct().ToList()
                .ForEach(x =>
                {
                    percAppearancePerEnemyDetail.Where(y => y.enemyID.Equals(x))
                        .Select(y => new { y.enemyID, y.enemyLv, y.numprefabEnemyLv })
                        .Distinct().ToList()
                        .ForEach(y =>
                        {
                            for (int i = 0; i < y.numprefabEnemyLv; i++)
                            {
                                enemyID.Add(y.enemyID);
                                enemyLv.Add(y.enemyLv);
                            }
                        });

                    percAppearancePerEnemyDetail.Where(y => y.enemyID.Equals(x)).ToList()
                        .ForEach(y =>
                        {
                            for (int i = 0; i < y.numprefabEnemyHealthLv; i++)
                                healthLv.Add(y.healthLv);

                            for (int i = 0; i < y.numprefabEnemyDefenseLv; i++)
                                defenseLv.Add(y.defenseLv);
                        });
                });

            // The loop length comes from enemyLv, so healthLv and defenseLv must hold at least as
            // many items.
            for (int i = 0; i < enemyLv.Count; i++)
            {
                enemyDetail.Add(new EnemyDetail(i, enemyID[i], enemyLv[i], healthLv[i], defenseLv[i], 0));
            }

            // Calculate Total Health
            var listDetail = enemyDetail.Select(x => new { x.enemyID, x.enemyLv, x.healthLv, x.defenseLv })
                                .Distinct().ToList();

            // Computes the health of each distinct combination once: the level's base health, plus
            // the health level percentage of it, plus the defense level percentage of that raised
            // total. With a base of 100, a health value of 20 and a defense value of 10,
            // Elrinex.Round first receives 20, and the defense step then takes 10 percent of the
            // new total.
            listDetail.ForEach(x =>
            {
                // Calculamos vida inicial
                float totalHealth = enemyLvInfo.Where(y => y.enemyID.Equals(x.enemyID) && y.enemyLv.Equals(x.enemyLv)).SingleOrDefault().health;

                // Calculamos vida con el porcentaje de vida del nivel correspondiente
                totalHealth += Elrinex.Round(totalHealth * enemyHealthLvInfo.Where(y => y.enemyID.Equals(x.enemyID) && y.enemyLv.Equals(x.healthLv)).SingleOrDefault().health / 100f, 2);

                // Calculamos vida con el porcentaje de defensa del nivel correspondiente
                totalHealth += Elrinex.Round(totalHealth * enemyDefenseLvInfo.Where(y => y.enemyID.Equals(x.enemyID) && y.enemyLv.Equals(x.defenseLv)).SingleOrDefault().defense / 100f, 2);

                enemyDetail.Where(y => y.enemyID.Equals(x.enemyID) && y.enemyLv.Equals(x.enemyLv) &&
                                    y.healthLv.Equals(x.healthLv) && y.defenseLv.Equals(x.defenseLv)).ToList()
                    .ForEach(y =>
                    {
                        // The cast truncates any fraction left in totalHealth.
                        y.totalHealth = (int)totalHealth;
                    });
            });

            // OrderEnemyDetail
            enemyDetail.OrderBy(x => x.totalHealth).ToList().ForEach(x =>
            {
                // Ids follow ascending totalHealth. LINQ OrderBy is stable, so enemies with equal
                // health keep their list order.
                x.id = id;
                id = id + 1;
            });
        }

        /// <summary>
        /// Groups the single enemies into one row per combination, with its health, count and
        /// total. It then rescales each enemy type whose summed total misses the target from the
        /// resume step. A target of 2800 against 3200 gives a ratio of 0.875 plus 0.01, which is
        /// 0.885, so a row of 10 enemies passes 8.85 to Elrinex.Round.
        /// </summary>
        private void Generate_EnemyResume()
        {
            enemyResume = new List<EnemyResume>();

            var listDetail = enemyDetail.Select(x => new { x.enemyID, x.enemyLv, x.healthLv, x.defenseLv })
                                .Distinct().ToList();

            // Enemy resume
            listDetail.ForEach(x =>
            {
                var _enemyDetail = enemyDetail.Where(y => y.enemyID.Equals(x.enemyID) && y.enemyLv.Equals(x.enemyLv) &&
                                                    y.healthLv.Equals(x.healthLv) && y.defenseLv.Equals(x.defenseLv)).ToList();

                // All enemies of one combination got the same totalHealth, so Distinct leaves a
                // single value.
                int health = _enemyDetail.Select(y => y.totalHealth).Distinct().SingleOrDefault();
                int prefabs = _enemyDetail.Count();
                int totalHealth = health * prefabs;

                enemyResume.Add(new EnemyResume(x.enemyID, x.enemyLv, x.healthLv, x.defenseLv, health, prefabs, totalHealth));
            });

            // This margin is added to the ratio below, so the scaled counts lean slightly upward.
            float percError = 0.01f;

            // Get Correct Health
            enemyResume.Select(x => x.enemyID).Distinct().ToList()
            .ForEach(x =>
            {
                int healthCalculated = enemyResume.Where(y => y.enemyID.Equals(x)).Select(y => y.totalHealth).Sum();
                int correctHealthCalculated = percAppearancePerEnemyResume.Where(y => y.enemyID.Equals(x)).Select(y => y.totalHealthCalculated_enemyCount).SingleOrDefault();

                // Ratio of target to current total, rounded to three decimals before the margin is
                // added.
                float percReduction = (float)System.Math.Round((float)correctHealthCalculated / healthCalculated, 3) + percError;

                // Si la cantidad de vida total es diferente la corregimos
                if (!healthCalculated.Equals(correctHealthCalculated))
                {
                    enemyResume.Where(y => y.enemyID.Equals(x)).ToList()
                    .ForEach(y =>
                    {
                        int prefabs = Elrinex.Round(y.prefabs * percReduction, 2);
                        int totalHealth = prefabs * y.health;

                        y.prefabs = prefabs;
                        y.totalHealth = totalHealth;
                    });
                }
            });
        }

        /// <summary>
        /// Rebuilds the enemy list from the scaled counts, sorted by ascending health, with ids 0
        /// to n-1 in that order. Generate_RoundResume relies on this: it walks ids upward to place
        /// weaker enemies first and downward to start from the strongest.
        /// </summary>
        private void ReGenerate_EnemyDetail()
        {
            enemyDetail = new List<EnemyDetail>();

            int id = 0;
            enemyResume.OrderBy(x => x.health).ToList().ForEach(x =>
            {
                for (int i = 0; i < x.prefabs; i++)
                {
                    enemyDetail.Add(new EnemyDetail(id, x.enemyID, x.enemyLv, x.healthLv, x.defenseLv, x.health));
                    id++;
                }
            });

            // Print Resume
            string msg = string.Empty;

            enemyDetail.OrderBy(x => x.id).ToList().ForEach(x =>
            {
                msg += $"{trackIDKey.mapID}|{trackIDKey.typeStage}|{trackIDKey.difficulty}|" +
                       $"{x.id}|" +
                       $"{x.enemyID}|{x.enemyLv}|" +
                       $"{x.healthLv}|{x.defenseLv}|" +
                       $"{x.totalHealth}" + System.Environment.NewLine;
            });

            CreateFileText(msg, "Generate_Enemies");
        }

        /// <summary>
        /// Places the enemies into rounds 1 to maxRoundID, each starting from its target health in
        /// trackHealthInfo. The balance pass offers enemies in id order to a window of rounds that
        /// grows by one each pass. Any enemies still left are then swapped in from the strongest
        /// down, and what that displaces is spread by delta.
        /// </summary>
        private void Generate_RoundResume()
        {
            roundIncResume = new List<RoundIncResume>();

            // Health round
            for (int roundID = 1; roundID <= maxRoundID; roundID++)
            {
                int health = trackHealthInfo.Where(x =>
                             x.mapID.Equals(trackIDKey.mapID) && x.typeStage.Equals(trackIDKey.typeStage) &&
                             x.difficulty.Equals(trackIDKey.difficulty) &&
                             x.roundID.Equals(roundID)).Select(x => x.roundHealth).SingleOrDefault();

                roundIncResume.Add(new RoundIncResume(roundID, health, 0, 0));
            }

            // Size of the round window in the balance pass.
            int roundID_current = 1;
            int currentIdEnem = 0;

            List<EnemyDetail> enemiesNotAdded = new List<EnemyDetail>();

            // Max throws on an empty sequence, so the track must produce at least one enemy.
            int maxIndex = enemyDetail.Select(x => x.id).Max();
            EnemyDetail enemyInfo = null;

            // Filling by balance method
            while (roundIncResume.Where(x => x.addMoreEnemies.Equals(true)).Count() > 0 && currentIdEnem <= maxIndex)
            {
                // Add one by one enemy
                for (int roundID = 1; roundID <= roundID_current; roundID++)
                {
                    // Pass one offers enemies to round 1 only, pass two to rounds 1 and 2, and so
                    // on up to maxRoundID. A rejected enemy stays current and is offered to the
                    // next round in the window; only an accepted one advances currentIdEnem.
                    if (currentIdEnem <= maxIndex)
                    {
                        // Seleccionamos la informacion del enemigo a agregar
                        enemyInfo = enemyDetail.Where(y => y.id.Equals(currentIdEnem)).SingleOrDefault();

                        // Intentamos Agregarlo
                        if (roundIncResume.Where(y => y.roundID.Equals(roundID)).SingleOrDefault().AddEnemy(enemyInfo))
                        {
                            currentIdEnem++;
                        }
                    }
                    else break;
                }

                // Cambiamos el volumen de enemigos por ronda
                roundID_current = (roundID_current + 1) <= maxRoundID ? roundID_current + 1 : maxRoundID;
            }

            // Filling by Health
            if (currentIdEnem <= maxIndex)
            {
                // The health pass starts from the strongest unplaced enemy and widens from the
                // last round toward round 1: first the last round alone, then the last two, and so
                // on. Unlike the balance pass, every call uses up an enemy whether it stays or
                // not. The enemies SwapEnemy returns are collected for the final spreading step.
                roundID_current = maxRoundID;

                // Lowest id still unplaced. The health pass walks down from maxIndex and stops
                // there.
                int tempCurrentIdEnem = currentIdEnem;
                currentIdEnem = maxIndex;

                while (currentIdEnem >= tempCurrentIdEnem)
                {
                    for (int roundID = maxRoundID; roundID >= roundID_current; roundID--)
                    {
                        // Seleccionamos la informacion del enemigo a agregar
                        enemyInfo = enemyDetail.Where(y => y.id.Equals(currentIdEnem)).SingleOrDefault();

                        var listSwap = roundIncResume.Where(y => y.roundID.Equals(roundID)).SingleOrDefault().SwapEnemy(enemyInfo);

                        listSwap.ForEach(enemy =>
                        {
                            enemiesNotAdded.Add(enemy);
                        });

                        currentIdEnem--;
                        if (currentIdEnem < tempCurrentIdEnem) break;
                    }

                    // Cambiamos el volumen de enemigos por ronda
                    roundID_current = (roundID_current - 1) >= 1 ? roundID_current - 1 : 1;
                }

                // Leftovers go, largest first, to the round with the largest deltaHealth whose
                // health plus the enemy stays at or below the next round's current health. The
                // last round has no next round and accepts without a check, so each leftover ends
                // up in some round.
                enemiesNotAdded.OrderByDescending(_enemyInfo => _enemyInfo.totalHealth).ToList().ForEach(_enemyInfo =>
                {
                    bool EnemyHasBeenAdded = false;

                    roundIncResume.OrderByDescending(_roundInfo => _roundInfo.deltaHealth)
                        .ToList()
                        .ForEach(_roundInfo =>
                        {
                            if (!EnemyHasBeenAdded)
                            {
                                if (roundIncResume.Where(x => x.roundID.Equals((_roundInfo.roundID + 1))).Count() > 0)
                                {
                                    if ((_roundInfo.currentHealth + _enemyInfo.totalHealth) <= roundIncResume.Where(x => x.roundID.Equals((_roundInfo.roundID + 1))).SingleOrDefault().currentHealth)
                                    {
                                        _roundInfo.AddEnemyWithoutHealthLimit(_enemyInfo);
                                        EnemyHasBeenAdded = true;
                                    }
                                }
                                else if ((_roundInfo.roundID + 1) > maxRoundID)
                                {
                                    _roundInfo.AddEnemyWithoutHealthLimit(_enemyInfo);
                                    EnemyHasBeenAdded = true;
                                }
                            }
                        });
                });
            }

            // Print Resume

            string msg = string.Empty;

            roundIncResume.OrderBy(x => x.roundID).ToList().ForEach(x =>
            {
                // Enemies of each round are listed weakest first.
                x.listEnemies.OrderBy(y => y.totalHealth).ToList().ForEach(y =>
                {
                    msg += $"{trackIDKey.typeStage}|{trackIDKey.difficulty}|{x.roundID}|" +
                    $"{y.enemyID}|{y.enemyLv}|" +
                    $"{y.healthLv}|{y.defenseLv}|" +
                    $"{y.totalHealth}" + System.Environment.NewLine;
                });
            });

            CreateFileText(msg, "Generate_RoundResume");
        }

        /// <summary>
        /// Splits each round into three waves. Each wave's target is the round's health times the
        /// wave's configured share. The round's enemies are drawn through roundInfo.Next into a
        /// window of waves that starts at wave 3 and widens toward wave 1. The rest is placed by
        /// the same delta rule used for rounds, with wave 3 taking any enemy the other waves
        /// cannot.
        /// </summary>
        private void Generate_Wave()
        {
            waveInfo = new List<WaveInfo>();

            List<float> percWave = new List<float>();
            List<int> healthWave = new List<int>();

            int maxWaveID = 3;
            int totalHealth = 0;
            bool EnemyHasBeenAdded = false;

            for (int _waveID = 1; _waveID <= maxWaveID; _waveID++)
            {
                // A wave missing from waveConfig gets a share of 0.
                percWave.Add(waveConfig.Where(x => x.waveID.Equals(_waveID)).Select(x => x.percHealth).SingleOrDefault());
            }

            roundIncResume.Select(_roundID => _roundID.roundID).Distinct().ToList()
            .ForEach(_roundID =>
            {
                totalHealth = trackHealthInfo.Where(_trackHealth =>
                                _trackHealth.mapID.Equals(trackIDKey.mapID) && _trackHealth.typeStage.Equals(trackIDKey.typeStage) && _trackHealth.difficulty.Equals(trackIDKey.difficulty) &&
                                _trackHealth.roundID.Equals(_roundID)).Select(_trackHealth => _trackHealth.roundHealth).SingleOrDefault();

                // GetTotalInfo
                healthWave = new List<int>();

                for (int i = 1; i <= maxWaveID; i++)
                {
                    // With a round health of 6000 and shares of 0.2, 0.3 and 0.5, Elrinex.Round
                    // receives about 1200, 1800 and 3000.
                    healthWave.Add(Elrinex.Round(totalHealth * percWave[i - 1], 2));
                }

                // Add Wave
                for (int waveID = 1; waveID <= maxWaveID; waveID++)
                {
                    waveInfo.Add(new WaveInfo(_roundID, waveID, healthWave[waveID - 1], 0, 0));
                }

                // FillInfoRound
                var roundInfo = roundIncResume.Where(_roundInfo => _roundInfo.roundID.Equals(_roundID)).SingleOrDefault();

                // Called once per round, before the round's enemies are drawn with Next and
                // ReduceIndex.
                roundInfo.Prepare();

                // Filling by balance method
                int roundID_current = maxWaveID;
                // Set from ReduceIndex after each accepted enemy. Once it is false, both loops
                // below stop for this round.
                bool addEnemy = true;

                // The window of waves cycles: wave 3 alone, then waves 3 and 2, then all three,
                // then back to wave 3 alone. This happens because the update below wraps from 1 to
                // maxWaveID instead of staying at 1.
                while (waveInfo.Where(x => x.roundID.Equals(_roundID) && x.addMoreEnemies.Equals(true)).Count() > 0 && addEnemy)
                {
                    // Add one by one enemy
                    for (int WaveID = maxWaveID; WaveID >= roundID_current; WaveID--)
                    {
                        if (addEnemy)
                        {
                            if (waveInfo.Where(_waveInfo => _waveInfo.roundID.Equals(_roundID) && _waveInfo.waveID.Equals(WaveID)).SingleOrDefault().AddEnemy(roundInfo.Next()))
                            {
                                addEnemy = roundInfo.ReduceIndex();
                            }
                        }
                    }

                    // Cambiamos el volumen de enemigos por ronda
                    roundID_current = (roundID_current - 1) >= 1 ? roundID_current - 1 : maxWaveID;
                }

                // Places the enemies the wave targets did not take, one per iteration. The rule
                // matches the round leftovers: the wave with the largest deltaHealth that stays at
                // or below the next wave, otherwise wave 3, which has no next wave and always
                // accepts.
                while (addEnemy)
                {
                    // Add one enemy

                    var _enemyInfo = roundInfo.Next();

                    EnemyHasBeenAdded = false;

                    waveInfo.Where(_waveInfo => _waveInfo.roundID.Equals(_roundID)).OrderByDescending(_waveInfo => _waveInfo.deltaHealth)
                        .ToList()
                        .ForEach(_waveInfo =>
                        {
                            if (!EnemyHasBeenAdded)
                            {
                                if (waveInfo.Where(x => x.roundID.Equals(_roundID) && x.waveID.Equals(_waveInfo.waveID + 1)).Count() > 0)
                                {
                                    if ((_waveInfo.currentHealth + _enemyInfo.totalHealth) <= waveInfo.Where(x => x.roundID.Equals(_roundID) && x.waveID.Equals(_waveInfo.waveID + 1)).SingleOrDefault().currentHealth)
                                    {
                                        _waveInfo.AddEnemyWithoutHealthLimit(_enemyInfo);
                                        addEnemy = roundInfo.ReduceIndex();
                                        EnemyHasBeenAdded = true;
                                    }
                                }
                                else if ((_waveInfo.waveID + 1) > maxWaveID)
                                {
                                    _waveInfo.AddEnemyWithoutHealthLimit(_enemyInfo);
                                    addEnemy = roundInfo.ReduceIndex();
                                    EnemyHasBeenAdded = true;
                                }
                            }
                        });
                }
            });

            // Print Resume
            string msg = string.Empty;

            waveInfo.OrderBy(x => x.roundID).ThenBy(x => x.waveID).ToList().ForEach(x =>
            {
                x.listEnemies.OrderBy(y => y.enemyDetail.totalHealth).ToList().ForEach(y =>
                {
                    msg += $"{trackIDKey.mapID}|{trackIDKey.typeStage}|{trackIDKey.difficulty}|" +
                            $"{x.roundID}|{x.waveID}|" +
                            $"{y.enemyDetail.enemyID}|{y.enemyDetail.enemyLv}|" +
                            $"{y.enemyDetail.healthLv}|{y.enemyDetail.defenseLv}|" +
                            $"{y.enemyDetail.totalHealth}|" +
                            $"{y.prefabs}|" +
                            $"{x.totalHealth}|" +
                            $"{x.currentHealth}|" +
                            $"{x.deltaHealth}" + System.Environment.NewLine;
                });
            });

            CreateFileText(msg, "Generate_Wave");
        }

        /// <summary>
        /// Adjusts the track's stored round health after placement. A round whose placed enemies
        /// exceed its target is raised to their sum. For tracks that are not Hard, rounds above
        /// maxRoundID are recomputed in list order from the previous round's result times
        /// percIncrement: on Easy, round 15 at 5000 and round 16 with 1.1 pass about 5500 to
        /// Elrinex.Round. The rows are shared, so tracks derived later start from these values.
        /// </summary>
        private void UpdateHealthIncreaseBasePreviousLevel()
        {
            int previousHealth = 0;

            trackHealthInfo.Where(_trackHealth =>
                                        _trackHealth.mapID.Equals(trackIDKey.mapID) && _trackHealth.typeStage.Equals(trackIDKey.typeStage) &&
                                        _trackHealth.difficulty.Equals(trackIDKey.difficulty)).ToList()
            .ForEach(_trackHealth =>
            {
                // Rounds above maxRoundID have no roundIncResume entry, so the sum is 0 and they
                // are never raised here.
                int currentHealth = roundIncResume.Where(_roundInfo => _roundInfo.roundID.Equals(_trackHealth.roundID)).Select(_roundInfo => _roundInfo.currentHealth).Sum();

                if (currentHealth > _trackHealth.roundHealth)
                {
                    _trackHealth.roundHealth = currentHealth;
                }

                if (!trackIDKey.difficulty.Equals(Difficulty.Hard) && _trackHealth.roundID > maxRoundID)
                {
                    _trackHealth.roundHealth = Elrinex.Round(previousHealth * _trackHealth.percIncrement, 2);
                }

                previousHealth = _trackHealth.roundHealth;
            });

            // Print Resume
            string msg = string.Empty;

            trackHealthInfo.Where(_trackHealth =>
                                        _trackHealth.mapID.Equals(trackIDKey.mapID) && _trackHealth.typeStage.Equals(trackIDKey.typeStage) &&
                                        _trackHealth.difficulty.Equals(trackIDKey.difficulty)).ToList()
                           .ForEach(y =>
                           {
                               msg += $"{y.mapID}|{y.typeStage}|{y.difficulty}|" +
                                    $"{y.roundID}|{y.roundHealth}" + System.Environment.NewLine;
                           });

            CreateFileText(msg, "UpdateHealthIncreaseBasePreviousLevel");
        }

        /// <summary>
        /// Flattens the current track's waves into GameDetail rows, ordered by round, wave and
        /// enemy health, adding the pathID of the round's increment row, and writes the same rows
        /// to a file. trackInfo must hold exactly one row per round for SingleOrDefault to succeed.
        /// </summary>
        private void Generate_GameDetail()
        {
            string msg = string.Empty;

            var trackInfo = trackPercentageIncrementInfo.Where(_track =>
                                _track.mapID.Equals(trackIDKey.mapID) && _track.typeStage.Equals(trackIDKey.typeStage) &&
                                _track.difficulty.Equals(trackIDKey.difficulty)).ToList();

            waveInfo.OrderBy(x => x.roundID).ThenBy(x => x.waveID).ToList().ForEach(x =>
            {
                var track = trackInfo.Where(_track => _track.roundID.Equals(x.roundID)).SingleOrDefault();

                x.listEnemies.OrderBy(y => y.enemyDetail.totalHealth).ToList().ForEach(y =>
                {
                    gameDetail.Add(new GameDetail(track.mapID, track.typeStage, track.difficulty,
                                                    x.roundID, x.waveID,
                                                    y.enemyDetail.enemyID, y.enemyDetail.enemyLv,
                                                    y.enemyDetail.healthLv, y.enemyDetail.defenseLv,
                                                    y.prefabs, track.pathID));
                });
            });

            // Create file
            waveInfo.OrderBy(x => x.roundID).ThenBy(x => x.waveID).ToList().ForEach(x =>
            {
                var track = trackInfo.Where(_track => _track.roundID.Equals(x.roundID)).SingleOrDefault();

                x.listEnemies.OrderBy(y => y.enemyDetail.totalHealth).ToList().ForEach(y =>
                {
                    msg += $"{track.mapID}|{track.typeStage}|{track.difficulty}|{x.roundID}|{x.waveID}|" +
                        $"{y.enemyDetail.enemyID}|{y.enemyDetail.enemyLv}|" +
                        $"{y.enemyDetail.healthLv}|{y.enemyDetail.defenseLv}|" +
                        $"{y.prefabs}|{track.pathID}" + System.Environment.NewLine;
                });
            });
            CreateFileText(msg, "Generate_GameDetail");
        }

        /// <summary>
        /// Writes the text under a fixed folder, which is created when absent; CreateDirectory does
        /// nothing if the folder already exists. An existing file is appended to, so per-track
        /// calls with the same name collect every track in one file. Output from earlier runs stays
        /// until the file is removed.
        /// </summary>
        private void CreateFileText(string msg, string filename = "GamePlayGenerator")
        {
            // Create File
            string extension = ".txt";

            string folder = @"C:\Users\NorvoLia\Desktop\GamePlay\";
            System.IO.Directory.CreateDirectory(folder);

            string InfoHeader = string.Empty;

            if (System.IO.File.Exists(folder + filename + extension))
            {
                System.IO.File.AppendAllText(folder + filename + extension, InfoHeader);
                System.IO.File.AppendAllText(folder + filename + extension, msg);
            }
            else
            {
                System.IO.File.WriteAllText(folder + filename + extension, msg);
            }
        }
    }
}
