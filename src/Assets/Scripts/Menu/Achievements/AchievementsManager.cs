/*
 * Builds and drives an achievements menu page with three tabbed scroll views: Resources, Enemies
 * and Campaign. On Awake it wires each tab to its achievement types, makes Campaign the visible
 * tab, loads the achievement definitions and player progress, and creates one prefab item per
 * achievement. Each item is marked Progress, Collect or Completed. The listItem map of UI items
 * and the dictionaryAchievement map of definitions, both keyed by type and then matched by id, are
 * shared by the fill methods, the notification checks and the collect handler. The collect handler
 * records the claim, grants the reward, saves, and refreshes the badges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AchievementsManager : SimpleMenuPage<AchievementsManager>
{
    /// <summary>
    /// Inspector-assigned controls for one tab: its scroll view, the content parent that items are
    /// created under, the tab button, a lock image and a badge. SetUp must run before SetActive,
    /// because GO_ScrollView is only assigned there.
    /// </summary>
    [Serializable]
    public class ScrollViewGroupControls
    {
        public ScrollRect scrollRect;
        public Transform content;
        public Button btnTab;
        public Image lockTab;
        public GameObject notification;

        /// <summary>
        /// Cached from scrollRect in SetUp; SetScrollViewActive compares groups by this object.
        /// </summary>
        [HideInInspector]
        public GameObject GO_ScrollView;
        /// <summary>
        /// The achievement types shown in this tab; RefreshNotificationPerScrollView passes them to
        /// CheckIfThereAreNotification so that each tab's badge reflects only its own types.
        /// </summary>
        [HideInInspector]
        public Type_Achievement[] typeAchievement;

        /// <summary>
        /// Stores the tab's types, caches the scroll view object and registers the tab click, which
        /// goes through the page's instance to switch the visible tab.
        /// </summary>
        public void SetUp(Type_Achievement[] _typeAchievement)
        {
            typeAchievement = _typeAchievement;
            GO_ScrollView = scrollRect.gameObject;

            btnTab.onClick.AddListener(() => { OnClickTab(); });
        }

        /// <summary>
        /// The lock image is the inverse of visibility: the visible tab hides its lock, and every
        /// hidden tab shows its lock.
        /// </summary>
        public void SetActive(bool value)
        {
            GO_ScrollView.SetActive(value);
            lockTab.enabled = !value;
        }

        /// <summary>
        /// In a Unity ScrollRect, a vertical normalized position of 1 is the top, so this scrolls
        /// the list back to its first items.
        /// </summary>
        public void VerticalNormalizedPosition()
        {
            scrollRect.verticalNormalizedPosition = 1;
        }

        private void OnClickTab()
        {
            instance.SetScrollViewActive(this);
        }

        public void NotificationSetActive(bool value)
        {
            notification.SetActive(value);
        }
    }

    /// <summary>
    /// Badge on the page's entry point; it is set from all types together after filling and on
    /// Close.
    /// </summary>
    [Header("SubMenu")]
    public GameObject Notification;

    [Header("ContainerAchivements")]
    public GameObject prefabAchivementActive;

    /// <summary>
    /// Each group's content transform receives the items of its types: Campaign holds ClearStage,
    /// StageCompleted and StarsAcquire.
    /// </summary>
    [Header("ScrollViews")]
    public ScrollViewGroupControls scrollView_Resources;
    public ScrollViewGroupControls scrollView_Enemies;
    public ScrollViewGroupControls scrollView_Campaign;

    /// <summary>
    /// The fill sprite for in-progress rows and the fill sprite for rows that are collectable; the
    /// Completed branch leaves the fill sprite unchanged.
    /// </summary>
    [Header("ProgressSlider")]
    public Sprite FillSliderInProgress;
    public Sprite FillSliderCompletedOrCollect;

    /// <summary>
    /// Claimed achievements, matched by type and id; a match marks an item Completed. This list is
    /// taken by reference, while the lists below go through ObjectCopier.Clone.
    /// </summary>
    private List<AchievementData> achievementData;
    private List<StagesCompletedDetail> stagesCompletedDetail;
    ResourcesUsedDetail resourcesUsedDetail;
    private List<AchievementClearStage> achievementClearStage;
    private List<AchievementStageCompleted> achievementStageCompleted;
    private List<AchievementDestroyEnemies> achievementDestroyEnemies;
    private List<AchievementResourcesUsed> achievementResourcesUsed;
    private List<AchievementStarsAcquire> achievementStarsAcquire;

    /// <summary>
    /// Filled in Awake in the order Resources, Enemies, Campaign; used for tab switching and
    /// per-tab badges.
    /// </summary>
    private List<ScrollViewGroupControls> listScrollView = new List<ScrollViewGroupControls>();
    /// <summary>
    /// Achievement definitions by type; OnClick_btn_Achievement looks up the reward amounts here by
    /// the clicked item's id.
    /// </summary>
    private Dictionary<Type_Achievement, List<Achievement>> dictionaryAchievement = new Dictionary<Type_Achievement, List<Achievement>>();
    /// <summary>
    /// Created UI items by type, in creation order; the status of these items is what the
    /// notification checks read.
    /// </summary>
    private Dictionary<Type_Achievement, List<ItemAchievementContainer>> listItem = new Dictionary<Type_Achievement, List<ItemAchievementContainer>>();
    /// <summary>
    /// Sprite keys that prefix each reward amount in an item's reward text.
    /// </summary>
    private string spriteGoldID, spriteGemID, spriteRubyID;

    /// <summary>
    /// Type lists passed to SetUp; each type appears in exactly one tab.
    /// </summary>
    Type_Achievement[] typeAchievements_Resources = new Type_Achievement[] {
            Type_Achievement.ResourcesUsed
    };

    Type_Achievement[] typeAchievements_Enemies = new Type_Achievement[] {
            Type_Achievement.DestroyEnemies
    };

    Type_Achievement[] typeAchievements_Campaign = new Type_Achievement[] {
            Type_Achievement.ClearStage,
            Type_Achievement.StageCompleted,
            Type_Achievement.StarsAcquire
    };

    /// <summary>
    /// Runs the base setup first, then configures the tabs. Each group must be in listScrollView
    /// before SetScrollViewActive, because that method iterates the list.
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        spriteGoldID = SpriteKey.gold;
        spriteGemID = SpriteKey.gem;
        spriteRubyID = SpriteKey.ruby;

        scrollView_Resources.SetUp(typeAchievements_Resources);
        scrollView_Enemies.SetUp(typeAchievements_Enemies);
        scrollView_Campaign.SetUp(typeAchievements_Campaign);
        listScrollView.Add(scrollView_Resources);
        listScrollView.Add(scrollView_Enemies);
        listScrollView.Add(scrollView_Campaign);
        // Campaign is the tab visible on start; the other two groups are hidden with their locks
        // shown.
        SetScrollViewActive(scrollView_Campaign);

        // Items are created once here; Show only refreshes the badges and scroll positions.
        FillContainerAchievements();
    }

    /// <summary>
    /// Reads claimed achievements and progress counters from LoadData's itemDB, and the achievement
    /// definitions from LoadStreamData's itemDBScript. It must run before any Fill method, because
    /// those methods read every field set here.
    /// </summary>
    void LoadAchivementsData()
    {
        achievementData = LoadData.instance.itemDB.achievementData;
        stagesCompletedDetail = ObjectCopier.Clone<List<StagesCompletedDetail>>(LoadData.instance.itemDB.stagesCompletedDetail);
        resourcesUsedDetail = ObjectCopier.Clone<ResourcesUsedDetail>(LoadData.instance.itemDB.resourcesUsedDetail);
        achievementClearStage = ObjectCopier.Clone<List<AchievementClearStage>>(LoadStreamData.instance.itemDBScript.achievementClearStage);
        achievementStageCompleted = ObjectCopier.Clone<List<AchievementStageCompleted>>(LoadStreamData.instance.itemDBScript.achievementStageCompleted);
        achievementDestroyEnemies = ObjectCopier.Clone<List<AchievementDestroyEnemies>>(LoadStreamData.instance.itemDBScript.achievementDestroyEnemies);
        achievementResourcesUsed = ObjectCopier.Clone<List<AchievementResourcesUsed>>(LoadStreamData.instance.itemDBScript.achievementResourcesUsed);
        achievementStarsAcquire = ObjectCopier.Clone<List<AchievementStarsAcquire>>(LoadStreamData.instance.itemDBScript.achievementStarsAcquire);
    }

    /// <summary>
    /// Before the page opens, every tab is scrolled to the top and its badge is recomputed from the
    /// current item statuses.
    /// </summary>
    public override void Show()
    {
        RefreshNotificationPerScrollView();
        base.Show();
    }

    /// <summary>
    /// After closing, the entry badge is set to whether any item of any type is still collectable.
    /// </summary>
    public override void Close()
    {
        base.Close();

        Notification.SetActive(CheckIfThereAreNotification());
    }

    /// <summary>
    /// Clear empties only the two lookup maps; item objects already under each content transform
    /// are not destroyed here. Items are added to Campaign content in call order: ClearStage rows
    /// first, then StageCompleted, then StarsAcquire.
    /// </summary>
    public void FillContainerAchievements()
    {
        Clear();

        LoadAchivementsData();

        // Every call here uses the default AddItem = true, so each definition gets a newly created
        // prefab item.
        FillAchievementsStageClear();
        FillAchievementsStageCompleted();
        FillAchievementsDestroyEnemies();
        FillAchievementsResourcesUsed();
        FillAchievementsStarsAcquire();

        Notification.SetActive(CheckIfThereAreNotification());
    }

    /// <summary>
    /// Empties the UI item map and the definition map so that the fill methods start from empty
    /// keys.
    /// </summary>
    void Clear()
    {
        listItem.Clear();
        dictionaryAchievement.Clear();
    }

    /// <summary>
    /// With NormalizedPosition false, as after a collect, the tabs keep their scroll position and
    /// only their badges change.
    /// </summary>
    void RefreshNotificationPerScrollView(bool NormalizedPosition = true)
    {
        listScrollView.ForEach(scrollView => 
        {
            if (NormalizedPosition)
                scrollView.VerticalNormalizedPosition();
            scrollView.NotificationSetActive(CheckIfThereAreNotification(scrollView.typeAchievement));
        });
    }

    /// <summary>
    /// Reads the four star totals once, then sets up one item per StarsAcquire definition. The
    /// shape matches the other four fill methods: reward text, claimed check, progress or collect
    /// state, then registration in the maps.
    /// </summary>
    void FillAchievementsStarsAcquire(bool AddItem = true)
    {
        int numStarsAcquire_GameMode_Easy = LoadData.instance.itemDB.GetNumOfStarsByGameMode(Difficulty.Easy);
        int numStarsAcquire_GameMode_Medium = LoadData.instance.itemDB.GetNumOfStarsByGameMode(Difficulty.Medium);
        int numStarsAcquire_GameMode_Hard = LoadData.instance.itemDB.GetNumOfStarsByGameMode(Difficulty.Hard);
        int numStarsAcquire_GameMode_All = LoadData.instance.itemDB.GetNumOfStarsByGameMode(Difficulty.All);

        Type_Achievement _typeAchievement = Type_Achievement.StarsAcquire;
        achievementStarsAcquire.ForEach(x =>
        {
            // With AddItem true, a new item is created under the Campaign content. Otherwise the
            // existing item with the same id is fetched; SingleOrDefault gives null when none
            // matches and throws when two share the id.
            ItemAchievementContainer item = (AddItem) ? Instantiate(prefabAchivementActive, scrollView_Campaign.content).GetComponent<ItemAchievementContainer>() : listItem[_typeAchievement].Where(y => y.id == x.id).SingleOrDefault();

            // Replaces the three-character sequence of two backslashes followed by n in the stored
            // description with a real line break.
            item.TMPro_Description.text = x.description.Replace("\\\\n", Environment.NewLine);
            item.ClearAddResources();
            // Only positive rewards are listed. For example, gold 100 and gem 0 give the gold key
            // followed by "100 ", with no gem entry.
            if (x.goldObtained > 0)
                item.AddResources(spriteGoldID + x.goldObtained.ToString() + " ");
            if (x.gemObtained > 0)
                item.AddResources(spriteGemID + x.gemObtained.ToString() + " ");
            if (x.rubyObtained > 0)
                item.AddResources(spriteRubyID + x.rubyObtained.ToString() + " ");

            // No claim record for this type and id means the reward has not been taken yet.
            // SingleOrDefault throws if the claim list holds two records with the same type and
            // id.
            if (achievementData.Where(y => y.achievementID == _typeAchievement && y.id == x.id).SingleOrDefault() == null)
            {
                // A difficulty other than Easy, Medium or Hard falls through to the total across
                // all game modes.
                int numStarsAcquire = (x.difficulty == Difficulty.Easy) ? numStarsAcquire_GameMode_Easy : (x.difficulty == Difficulty.Medium) ? numStarsAcquire_GameMode_Medium : (x.difficulty == Difficulty.Hard) ? numStarsAcquire_GameMode_Hard : numStarsAcquire_GameMode_All;
                // The clamp equals the requirement only when the count has reached it. For a
                // requirement of 30, 34 stars clamps to 30 and gives Collect, while 12 stars gives
                // "12 / 30" and a slider value of 0.4. A requirement of 0 is reached at once, so
                // the division below never sees it.
                if (Mathf.Clamp(numStarsAcquire, 0, x.numStarsRequired) == x.numStarsRequired)
                {
                    item.FillImage.sprite = FillSliderCompletedOrCollect;
                    item.TMPro_SliderInfo.text = "Collect";
                    item.sliderProgress.value = 1;
                    item.btnSlider.enabled = true;
                    item.status = Status_Achievement.Collect;
                }
                else
                {
                    item.FillImage.sprite = FillSliderInProgress;
                    item.TMPro_SliderInfo.text = numStarsAcquire + " / " + x.numStarsRequired.ToString();
                    item.sliderProgress.value = numStarsAcquire / (float)x.numStarsRequired;
                    item.btnSlider.enabled = false;
                    item.status = Status_Achievement.Progress;
                }
                // The lock image is shown only on claimed items.
                item.lockItem.enabled = false;
            }
            else
            {
                item.TMPro_SliderInfo.text = "Completed";
                item.sliderProgress.value = 1;
                item.btnSlider.enabled = false;
                item.lockItem.enabled = true;
                item.status = Status_Achievement.Completed;
            }

            // The type and id stored on the item are what OnClick_btn_Achievement uses to find the
            // definition and the matching items.
            if (AddItem)
            {
                item.typeAchievement = _typeAchievement;
                item.id = x.id;
                if (!listItem.ContainsKey(_typeAchievement))
                    listItem.Add(_typeAchievement, new List<ItemAchievementContainer>());

                listItem[_typeAchievement].Add(item);
            }

            // The definition is added regardless of AddItem, keeping dictionaryAchievement in step
            // with the items created in the same pass.
            if (!dictionaryAchievement.ContainsKey(_typeAchievement))
                dictionaryAchievement.Add(_typeAchievement, new List<Achievement>());

            dictionaryAchievement[_typeAchievement].Add(x);
        });
    }

    /// <summary>
    /// Resources achievements all compare one shared total, countResourcesUsed, against each
    /// definition's numResourcesObtained threshold.
    /// </summary>
    void FillAchievementsResourcesUsed(bool AddItem = true)
    {
        // Read once before the loop from the data loaded by LoadAchivementsData.
        int countResourcesUsed = resourcesUsedDetail.countResourcesUsed;

        Type_Achievement _typeAchievement = Type_Achievement.ResourcesUsed;
        achievementResourcesUsed.ForEach(x =>
        {
            ItemAchievementContainer item = (AddItem) ? Instantiate(prefabAchivementActive, scrollView_Resources.content).GetComponent<ItemAchievementContainer>() : listItem[_typeAchievement].Where(y => y.id == x.id).SingleOrDefault();

            item.TMPro_Description.text = x.description.Replace("\\\\n", Environment.NewLine);
            item.ClearAddResources();
            if (x.goldObtained > 0)
                item.AddResources(spriteGoldID + x.goldObtained.ToString() + " ");
            if (x.gemObtained > 0)
                item.AddResources(spriteGemID + x.gemObtained.ToString() + " ");
            if (x.rubyObtained > 0)
                item.AddResources(spriteRubyID + x.rubyObtained.ToString() + " ");

            if (achievementData.Where(y => y.achievementID == _typeAchievement && y.id == x.id).SingleOrDefault() == null)
            {
                // For example, with 250 resources used and a threshold of 200, the clamp gives 200
                // and the item is collectable; with a threshold of 500 it shows "250 / 500" and a
                // slider value of 0.5.
                if (Mathf.Clamp(countResourcesUsed, 0, x.numResourcesObtained) == x.numResourcesObtained)
                {
                    item.FillImage.sprite = FillSliderCompletedOrCollect;
                    item.TMPro_SliderInfo.text = "Collect";
                    item.sliderProgress.value = 1;
                    item.btnSlider.enabled = true;
                    item.status = Status_Achievement.Collect;
                }
                else
                {
                    item.FillImage.sprite = FillSliderInProgress;
                    item.TMPro_SliderInfo.text = countResourcesUsed + " / " + x.numResourcesObtained.ToString();
                    item.sliderProgress.value = countResourcesUsed / (float)x.numResourcesObtained;
                    item.btnSlider.enabled = false;
                    item.status = Status_Achievement.Progress;
                }
                item.lockItem.enabled = false;
            }
            else
            {
                item.TMPro_SliderInfo.text = "Completed";
                item.sliderProgress.value = 1;
                item.btnSlider.enabled = false;
                item.lockItem.enabled = true;
                item.status = Status_Achievement.Completed;
            }

            if (AddItem)
            {
                item.typeAchievement = _typeAchievement;
                item.id = x.id;
                if (!listItem.ContainsKey(_typeAchievement))
                    listItem.Add(_typeAchievement, new List<ItemAchievementContainer>());

                listItem[_typeAchievement].Add(item);
            }

            if (!dictionaryAchievement.ContainsKey(_typeAchievement))
                dictionaryAchievement.Add(_typeAchievement, new List<Achievement>());

            dictionaryAchievement[_typeAchievement].Add(x);
        });
    }

    /// <summary>
    /// Enemy achievements track the kill count for each definition's own enemyID, so the counts are
    /// fetched inside the loop rather than once.
    /// </summary>
    void FillAchievementsDestroyEnemies(bool AddItem = true)
    {
        Type_Achievement _typeAchievement = Type_Achievement.DestroyEnemies;
        achievementDestroyEnemies.ForEach(x =>
        {
            ItemAchievementContainer item = (AddItem) ? Instantiate(prefabAchivementActive, scrollView_Enemies.content).GetComponent<ItemAchievementContainer>() : listItem[_typeAchievement].Where(y => y.id == x.id).SingleOrDefault();

            item.TMPro_Description.text = x.description.Replace("\\\\n", Environment.NewLine);
            item.ClearAddResources();
            if (x.goldObtained > 0)
                item.AddResources(spriteGoldID + x.goldObtained.ToString() + " ");
            if (x.gemObtained > 0)
                item.AddResources(spriteGemID + x.gemObtained.ToString() + " ");
            if (x.rubyObtained > 0)
                item.AddResources(spriteRubyID + x.rubyObtained.ToString() + " ");

            if (achievementData.Where(y => y.achievementID == _typeAchievement && y.id == x.id).SingleOrDefault() == null)
            {
                // Fetched only for unclaimed definitions; claimed ones skip the lookup.
                int enemiesDestroyed = LoadData.instance.itemDB.GetNumEnemiesDestroyed(x.enemyID);
                if (Mathf.Clamp(enemiesDestroyed, 0, x.numEnemiesDestroyed) == x.numEnemiesDestroyed)
                {
                    item.FillImage.sprite = FillSliderCompletedOrCollect;
                    item.TMPro_SliderInfo.text = "Collect";
                    item.sliderProgress.value = 1;
                    item.btnSlider.enabled = true;
                    item.status = Status_Achievement.Collect;
                }
                else
                {
                    item.FillImage.sprite = FillSliderInProgress;
                    item.TMPro_SliderInfo.text = enemiesDestroyed + " / " + x.numEnemiesDestroyed.ToString();
                    item.sliderProgress.value = enemiesDestroyed / (float)x.numEnemiesDestroyed;
                    item.btnSlider.enabled = false;
                    item.status = Status_Achievement.Progress;
                }
                item.lockItem.enabled = false;
            }
            else
            {
                item.TMPro_SliderInfo.text = "Completed";
                item.sliderProgress.value = 1;
                item.btnSlider.enabled = false;
                item.lockItem.enabled = true;
                item.status = Status_Achievement.Completed;
            }

            if (AddItem)
            {
                item.typeAchievement = _typeAchievement;
                item.id = x.id;
                if (!listItem.ContainsKey(_typeAchievement))
                    listItem.Add(_typeAchievement, new List<ItemAchievementContainer>());

                listItem[_typeAchievement].Add(item);
            }

            if (!dictionaryAchievement.ContainsKey(_typeAchievement))
                dictionaryAchievement.Add(_typeAchievement, new List<Achievement>());

            dictionaryAchievement[_typeAchievement].Add(x);
        });
    }

    /// <summary>
    /// Stage-completed counts come from the per-difficulty records loaded from
    /// stagesCompletedDetail, not from a LoadData query.
    /// </summary>
    void FillAchievementsStageCompleted(bool AddItem = true)
    {
        // SingleOrDefault gives 0 when no record exists for a difficulty, and throws when two
        // records share one.
        int stagesCompleted_GameMode_Easy = stagesCompletedDetail.Where(x => x.difficulty == Difficulty.Easy).Select(x => x.numStagesCompleted).SingleOrDefault();
        int stagesCompleted_GameMode_Medium = stagesCompletedDetail.Where(x => x.difficulty == Difficulty.Medium).Select(x => x.numStagesCompleted).SingleOrDefault();
        int stagesCompleted_GameMode_Hard = stagesCompletedDetail.Where(x => x.difficulty == Difficulty.Hard).Select(x => x.numStagesCompleted).SingleOrDefault();

        Type_Achievement _typeAchievement = Type_Achievement.StageCompleted;
        achievementStageCompleted.ForEach(x =>
        {
            ItemAchievementContainer item = (AddItem) ? Instantiate(prefabAchivementActive, scrollView_Campaign.content).GetComponent<ItemAchievementContainer>() : listItem[_typeAchievement].Where(y => y.id == x.id).SingleOrDefault();

            item.TMPro_Description.text = x.description.Replace("\\\\n", Environment.NewLine);
            item.ClearAddResources();
            if (x.goldObtained > 0)
                item.AddResources(spriteGoldID + x.goldObtained.ToString() + " ");
            if (x.gemObtained > 0)
                item.AddResources(spriteGemID + x.gemObtained.ToString() + " ");
            if (x.rubyObtained > 0)
                item.AddResources(spriteRubyID + x.rubyObtained.ToString() + " ");

            if (achievementData.Where(y => y.achievementID == _typeAchievement && y.id == x.id).SingleOrDefault() == null)
            {
                // Unlike StarsAcquire, any other difficulty counts as 0, so such an achievement
                // stays at "0 / N" unless N is 0.
                int stagesCompleted = (x.difficulty == Difficulty.Easy) ? stagesCompleted_GameMode_Easy : (x.difficulty == Difficulty.Medium) ? stagesCompleted_GameMode_Medium : (x.difficulty == Difficulty.Hard) ? stagesCompleted_GameMode_Hard : 0;
                if (Mathf.Clamp(stagesCompleted, 0, x.numStageCompleted) == x.numStageCompleted)
                {
                    item.FillImage.sprite = FillSliderCompletedOrCollect;
                    item.TMPro_SliderInfo.text = "Collect";
                    item.sliderProgress.value = 1;
                    item.btnSlider.enabled = true;
                    item.status = Status_Achievement.Collect;
                }
                else
                {
                    item.FillImage.sprite = FillSliderInProgress;
                    item.TMPro_SliderInfo.text = stagesCompleted + " / " + x.numStageCompleted.ToString();
                    item.sliderProgress.value = stagesCompleted / (float)x.numStageCompleted;
                    item.btnSlider.enabled = false;
                    item.status = Status_Achievement.Progress;
                }
                item.lockItem.enabled = false;
            }
            else
            {
                item.TMPro_SliderInfo.text = "Completed";
                item.sliderProgress.value = 1;
                item.btnSlider.enabled = false;
                item.lockItem.enabled = true;
                item.status = Status_Achievement.Completed;
            }

            if (AddItem)
            {
                item.typeAchievement = _typeAchievement;
                item.id = x.id;
                if (!listItem.ContainsKey(_typeAchievement))
                    listItem.Add(_typeAchievement, new List<ItemAchievementContainer>());

                listItem[_typeAchievement].Add(item);
            }

            if (!dictionaryAchievement.ContainsKey(_typeAchievement))
                dictionaryAchievement.Add(_typeAchievement, new List<Achievement>());

            dictionaryAchievement[_typeAchievement].Add(x);
        });
    }

    /// <summary>
    /// Stage-clear counts come from LoadData per difficulty, read once before the loop; the rest
    /// follows the same item flow as the other fill methods.
    /// </summary>
    void FillAchievementsStageClear(bool AddItem = true)
    {
        int stagesClear_GameMode_Easy = LoadData.instance.itemDB.GetNumOfStagesClearByGameMode(Difficulty.Easy);
        int stagesClear_GameMode_Medium = LoadData.instance.itemDB.GetNumOfStagesClearByGameMode(Difficulty.Medium);
        int stagesClear_GameMode_Hard = LoadData.instance.itemDB.GetNumOfStagesClearByGameMode(Difficulty.Hard);

        Type_Achievement _typeAchievement = Type_Achievement.ClearStage;
        achievementClearStage.ForEach(x =>
        {
            ItemAchievementContainer item = (AddItem) ? Instantiate(prefabAchivementActive, scrollView_Campaign.content).GetComponent<ItemAchievementContainer>() : listItem[_typeAchievement].Where(y => y.id == x.id).SingleOrDefault();
            
            item.TMPro_Description.text = x.description.Replace("\\\\n", Environment.NewLine);
            item.ClearAddResources();
            if (x.goldObtained > 0)
                item.AddResources(spriteGoldID + x.goldObtained.ToString() + " ");
            if (x.gemObtained > 0)
                item.AddResources(spriteGemID + x.gemObtained.ToString() + " ");
            if (x.rubyObtained > 0)
                item.AddResources(spriteRubyID + x.rubyObtained.ToString() + " ");

            if (achievementData.Where(y => y.achievementID == _typeAchievement && y.id == x.id).SingleOrDefault() == null)
            {
                // Any other difficulty counts as 0 cleared stages.
                int stageClear = (x.difficulty == Difficulty.Easy) ? stagesClear_GameMode_Easy : (x.difficulty == Difficulty.Medium) ? stagesClear_GameMode_Medium : (x.difficulty == Difficulty.Hard) ? stagesClear_GameMode_Hard : 0;
                if (Mathf.Clamp(stageClear, 0, x.numStageClear) == x.numStageClear)
                {
                    item.FillImage.sprite = FillSliderCompletedOrCollect;
                    item.TMPro_SliderInfo.text = "Collect";
                    item.sliderProgress.value = 1;
                    item.btnSlider.enabled = true;
                    item.status = Status_Achievement.Collect;
                }
                else
                {
                    item.FillImage.sprite = FillSliderInProgress;
                    item.TMPro_SliderInfo.text = stageClear + " / " + x.numStageClear.ToString();
                    item.sliderProgress.value = stageClear / (float)x.numStageClear;
                    item.btnSlider.enabled = false;
                    item.status = Status_Achievement.Progress;
                }
                item.lockItem.enabled = false;
            }
            else
            {
                item.TMPro_SliderInfo.text = "Completed";
                item.sliderProgress.value = 1;
                item.btnSlider.enabled = false;
                item.lockItem.enabled = true;
                item.status = Status_Achievement.Completed;
            }

            if (AddItem)
            {
                item.typeAchievement = _typeAchievement;
                item.id = x.id;
                if (!listItem.ContainsKey(_typeAchievement))
                    listItem.Add(_typeAchievement, new List<ItemAchievementContainer>());

                listItem[_typeAchievement].Add(item);
            }

            if (!dictionaryAchievement.ContainsKey(_typeAchievement))
                dictionaryAchievement.Add(_typeAchievement, new List<Achievement>());

            dictionaryAchievement[_typeAchievement].Add(x);
        });
    }
    
    /// <summary>
    /// Returns true on the first item in Collect status. An empty argument list checks every type;
    /// otherwise only the listed types are checked. For example, passing ResourcesUsed ignores a
    /// collectable Campaign item.
    /// </summary>
    bool CheckIfThereAreNotification(params Type_Achievement[] typeAchievement)
    {
        // typeAchievement is a params array, so a call with no arguments passes an empty array
        // rather than null.
        if (typeAchievement.Count() != 0)
        {
            foreach (KeyValuePair<Type_Achievement, List<ItemAchievementContainer>> items in listItem)
            {
                if (typeAchievement.Contains(items.Key))
                {
                    for (int x = 0; x < items.Value.Count; x++)
                    {
                        if (items.Value[x].status == Status_Achievement.Collect)
                            return true;
                    }
                }
            }
        }
        else
        {
            // Used by Close and FillContainerAchievements for the entry badge.
            foreach (KeyValuePair<Type_Achievement, List<ItemAchievementContainer>> items in listItem)
            {
                for (int x = 0; x < items.Value.Count; x++)
                {
                    if (items.Value[x].status == Status_Achievement.Collect)
                        return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Runs for a collectable item. It records the claim, adds the reward to the stored resources,
    /// then saves, in that order, so the saved data includes both changes.
    /// </summary>
    public void OnClick_btn_Achievement(ItemAchievementContainer item)
    {
        // The reward amounts come from the definition registered under the item's type with the
        // same id.
        Achievement achievement = dictionaryAchievement[item.typeAchievement].Where(x => x.id == item.id).ToList().SingleOrDefault();

        LoadData.instance.UpdateAchievementData(item.typeAchievement, item.id);
        LoadData.instance.UpdateResourcesData(achievement.goldObtained, achievement.gemObtained, achievement.rubyObtained);
        LoadData.instance.Save();
        // Marks every registered item with this id as Completed, so the badge checks stop counting
        // it as collectable.
        listItem[item.typeAchievement].Where(x => x.id == item.id).ToList().ForEach(x =>
        {
            if (x.id == item.id)
                x.status = Status_Achievement.Completed;
        });

        // The clicked item switches to the same display as claimed items built by the fill
        // methods: slider full, button off, lock shown.
        item.TMPro_SliderInfo.text = "Completed";
        item.sliderProgress.value = 1;
        item.btnSlider.enabled = false;
        item.lockItem.enabled = true;
        item.status = Status_Achievement.Completed;

        // Recomputes the tab badges without resetting the scroll position; the entry badge is
        // updated later by Close.
        RefreshNotificationPerScrollView(false);
        // Refreshes the displayed resource totals after the reward was added.
        ResourcesManager.instance.UpdateInfoResources();
    }

    /// <summary>
    /// Called from a tab click and from Awake. It shows exactly the group whose scroll view object
    /// matches the given group and hides all the others, showing their locks.
    /// </summary>
    public void SetScrollViewActive(ScrollViewGroupControls activeScrollView)
    {
        foreach (ScrollViewGroupControls scrollView in listScrollView)
        {
            // Groups are matched by their cached scroll view object, so each group must have run
            // SetUp before this is called.
            if (scrollView.GO_ScrollView.Equals(activeScrollView.GO_ScrollView))
                scrollView.SetActive(true);
            else
                scrollView.SetActive(false);
        }
    }
}
