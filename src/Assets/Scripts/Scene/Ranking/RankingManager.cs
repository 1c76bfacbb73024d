/*
 * Drives the ranking menu: it builds one button per ranked track, keeps one track selected, and
 * fills three tabbed scroll views (high score, total score, rewards) from coroutines that fetch
 * data through LoadDataServ. Start builds the tabs and track buttons and selects the first track.
 * Show checks the login role, then runs the ranking, reward and time-remaining loads in sequence.
 * Selecting another track reloads only the ranking data, and selecting the already selected one
 * starts that stage in Ranking mode. The header fields show place, username and score from element
 * 0 of the high or total score list when a tab is clicked.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;


public class RankingManager : SimpleMenuPage<RankingManager>
{
    /// <summary>
    /// Track whose rankings are loaded and highlighted; set to the first track button when the
    /// buttons are built, and read by every fetch in LoadRankingData, so it must be set before that
    /// coroutine runs.
    /// </summary>
    private TrackInfoRanking currentStageSelected;

    [Header("Controls Map")]
    public GameObject prefabMap;

    [Header("Controls HighScore")]
    public GameObject prefabHighScore;

    [Header("Controls TotalScore")]
    public GameObject prefabTotalScore;

    [Header("Controls Reward")]
    public GameObject prefabHeaderHighScoreReward;
    public GameObject prefabHeaderTotalScoreReward;
    public GameObject prefabReward;

    [Header("ScrollViews")]
    public ScrollViewGroupControls scrollRect_ContainerMap;
    public ScrollViewHighScore scrollRect_ContainerHighScore;
    public ScrollViewTotalScore scrollRect_ContainerTotalScore;
    public ScrollViewRewards scrollRect_ContainerRewards;
    /// <summary>
    /// Tab currently shown; OnChangeTabSelected hides it before showing the next, and IBtn_Stage
    /// re-clicks it after a reload.
    /// </summary>
    private ScrollViewGroupControls currentScrollView;

    [Header("CurrentRank")]
    public TextMeshProUGUI TMPro_Place;
    public TextMeshProUGUI TMPro_Username;
    public TextMeshProUGUI TMPro_Score;

    [Header("LogIn")]
    public LogIn logIn;

    [Header("TimeRemaining")]
    public ItemTimeRemaining itemTimeRemaining;

    // List Ranking Tracks
    private List<RankingTracksInfo> rankingTracksInfo = new List<RankingTracksInfo>();

    // List Ranking High Score
    private List<RankingHighScore> rankingHighScore = new List<RankingHighScore>();
    // List Ranking Total Score
    private List<RankingTotalScore> rankingTotalScore = new List<RankingTotalScore>();

    // List Ranking Reward High Score
    private List<RewardRankingHighScore> rewardRankingHighScore = new List<RewardRankingHighScore>();
    /// <summary>
    /// Header row placed above the high score rewards, kept so AddRankingReward can destroy it
    /// before rebuilding.
    /// </summary>
    private GameObject GO_HeaderHighScoreReward;

    // List Ranking Reward Total Score
    private List<RewardRankingTotalScore> rewardRankingTotalScore = new List<RewardRankingTotalScore>();
    /// <summary>
    /// Header row above the total score rewards, destroyed and recreated on each rebuild.
    /// </summary>
    private GameObject GO_HeaderTotalScoreReward;

    // Rewards
    private List<ItemRankingReward> ListItemRankingReward = new List<ItemRankingReward>();
    // HighScore
    private List<ItemRankingHighScore> ListRankingHighScore = new List<ItemRankingHighScore>();
    // TotalScore
    private List<ItemRankingTotalScore> ListRankingTotalScore = new List<ItemRankingTotalScore>();

    // Sprites
    private string spriteGoldID;
    private string spriteGemID;
    private string spriteRubyID;

    /// <summary>
    /// One tab: a scroll view plus its tab button and a lock image that is visible whenever the
    /// scroll view is hidden. Clicking the tab makes it the current view through the RankingManager
    /// singleton; subclasses also refresh the rank header.
    /// </summary>
    [System.Serializable]
    public class ScrollViewGroupControls
    {
        [HideInInspector]
        public GameObject GO_ScrollView;
        public ScrollRect scrollRect;
        public Transform content;
        public Button btnTab;
        public Image lockTab;

        // Start
        public void SetUp()
        {
            // Caches the scroll view object first, because SetActive below and every later tab
            // switch use it.
            GO_ScrollView = scrollRect.gameObject;
            btnTab.onClick.AddListener(() => OnClickTab());

            // Every tab starts hidden with its lock shown; SetUpScrollRect then activates the high
            // score tab.
            SetActive(false);
        }

        public void SetActive(bool value)
        {
            GO_ScrollView.SetActive(value);
            lockTab.enabled = !value;
        }

        public void VerticalNormalizedPosition()
        {
            // In Unity's ScrollRect a vertical normalized position of 1 is the top of the content.
            scrollRect.verticalNormalizedPosition = 1;
        }

        /// <summary>
        /// reset is not read here; only ScrollViewRewards uses it.
        /// </summary>
        public virtual void OnClickTab(bool reset = false)
        {
            Singleton<RankingManager>.instance.OnChangeTabSelected(this);
        }
    }

    /// <summary>
    /// Login prompt for guest users; SetUp hides it and wires both buttons, and the login button
    /// hides the prompt before opening the LogInRegister page.
    /// </summary>
    [System.Serializable]
    public class LogIn
    {
        public GameObject containerLogIn;
        public Button btnLogIn;
        public Button btnClose;

        public void SetUp()
        {
            Close();
            btnLogIn.onClick.AddListener(() => Btn_LogIn());
            btnClose.onClick.AddListener(() => Btn_Close());
        }

        public void Btn_Close()
        {
            Close();
        }

        public void Btn_LogIn()
        {
            Close();
            Singleton<LogInRegister>.instance.Show();
        }

        public void Show()
        {
            containerLogIn.SetActive(true);
        }

        public void Close()
        {
            containerLogIn.SetActive(false);
        }
    }

    /// <summary>
    /// After switching to this tab, fills the rank header from element 0 of the high score list, or
    /// with "-" in all three fields when the list is empty.
    /// </summary>
    [System.Serializable]
    public class ScrollViewHighScore : ScrollViewGroupControls
    {
        public override void OnClickTab(bool reset = false)
        {
            base.OnClickTab();

            string place = "-";
            string username = "-";
            string score = "-";

            if(Singleton<RankingManager>.instance.rankingHighScore.Count > 0)
            {
                place = Singleton<RankingManager>.instance.rankingHighScore[0].place.ToString();
                username = Singleton<RankingManager>.instance.rankingHighScore[0].username;
                score = Singleton<RankingManager>.instance.rankingHighScore[0].score.ToString();
            }  

            Singleton<RankingManager>.instance.SetCurrentRank(place, username, score);
        }
    }

    /// <summary>
    /// Same as the high score tab but reads element 0 of the total score list.
    /// </summary>
    [System.Serializable]
    public class ScrollViewTotalScore : ScrollViewGroupControls
    {
        public override void OnClickTab(bool reset = false)
        {
            base.OnClickTab();

            string place = "-";
            string username = "-";
            string score = "-";

            if (Singleton<RankingManager>.instance.rankingTotalScore.Count > 0)
            {
                place = Singleton<RankingManager>.instance.rankingTotalScore[0].place.ToString();
                username = Singleton<RankingManager>.instance.rankingTotalScore[0].username;
                score = Singleton<RankingManager>.instance.rankingTotalScore[0].score.ToString();
            }

            Singleton<RankingManager>.instance.SetCurrentRank(place, username, score);
        }
    }

    /// <summary>
    /// Clears the rank header to empty strings only when reset is true, as IBtn_Stage passes after
    /// loading another track; a plain tab click leaves the header showing the previous tab's
    /// values.
    /// </summary>
    [System.Serializable]
    public class ScrollViewRewards : ScrollViewGroupControls
    {
        public override void OnClickTab(bool reset = false)
        {
            base.OnClickTab();

            if (reset)
            {
                string place = string.Empty;
                string username = string.Empty;
                string score = string.Empty;

                Singleton<RankingManager>.instance.SetCurrentRank(place, username, score);
            }  
                
        }
    }

    /// <summary>
    /// Caches the three reward sprite keys for GetSpriteReward and hides the login prompt.
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        spriteGoldID = SpriteKey.gold;
        spriteGemID = SpriteKey.gem;
        spriteRubyID = SpriteKey.ruby;

        logIn.SetUp();
    }

    private void Start()
    {
        // Builds the tabs and track buttons once; the network loads wait until Show calls
        // CheckLogIn.
        LoadInformation();
    }

    // Panel
    public override void Show()
    {
        // CheckLogIn also starts the data loads, so every Show refetches rankings, rewards and
        // days left.
        CheckLogIn();
        base.Show();
    }

    // Functions -----------------------------------------------------------------
    private void LoadInformation()
    {
        // Tabs must be set up first: the OnClickTab call below switches tabs, which needs the
        // GO_ScrollView each SetUp caches.
        SetUpScrollRect();

        // Track list comes from LoadStreamData; each entry becomes one button.
        rankingTracksInfo = LoadStreamData.instance.itemDBScript.rankingTracksInfo;
        AddMapsRanking();

        // If LoadRankingData has not run yet, rankingHighScore is still the empty list it was
        // created with, so the header shows "-" in all three fields.
        scrollRect_ContainerHighScore.OnClickTab();
    }

    /// <summary>
    /// Each yield waits for its nested coroutine to finish, so the three requests run strictly one
    /// after another.
    /// </summary>
    private IEnumerator ILoadInformation()
    {
        yield return StartCoroutine(LoadRankingData());
        yield return StartCoroutine(LoadRankingRewardData());
        yield return StartCoroutine(LoadTimeRemaining());
    }

    public void CheckLogIn()
    {
        // Guests get the login prompt, but the loads below still run for them.
        if(LoadDataServ.instance.itemDB.user.role == "ROLE_GUEST")
        {
            logIn.Show();
        }
        else
        {
            logIn.Close();
        }

        StartCoroutine(ILoadInformation());
    }

    private void SetUpScrollRect()
    {
        scrollRect_ContainerHighScore.SetUp();
        scrollRect_ContainerTotalScore.SetUp();
        scrollRect_ContainerRewards.SetUp();

        // Makes high score the visible tab without touching the rank header; that is left to the
        // OnClickTab call in LoadInformation.
        OnChangeTabSelected(scrollRect_ContainerHighScore);
    }

    private void AddMapsRanking()
    {
        // The first button becomes the selected track and is highlighted; an empty track list
        // leaves currentStageSelected null.
        for (int i = 0; i < rankingTracksInfo.Count; i++)
        {
            TrackInfoRanking goScreen = Instantiate(prefabMap, scrollRect_ContainerMap.content).GetComponent<TrackInfoRanking>();
            // The map sprite is looked up by the track's stage type name.
            goScreen.SetUp(rankingTracksInfo[i], SpriteManager.instance.GetSpriteByName(rankingTracksInfo[i].typeStage.ToString()));

            if(i == 0)
            {
                currentStageSelected = goScreen;
                currentStageSelected.ImgSelectedSetActive(true);
            }
        }
    }

    private void AddHighScoreItem()
    {
        // Removes old rows from the front until none remain; Destroy takes effect at the end of
        // the frame, but each row leaves the list at once, so none is destroyed twice.
        while (ListRankingHighScore.Count != 0)
        {
            Destroy(ListRankingHighScore[0].gameObject);
            ListRankingHighScore.RemoveAt(0);
        }

        // One row per entry in list order, with place and score converted to strings.
        for (int i = 0; i < rankingHighScore.Count; i++)
        {
            ItemRankingHighScore item = Instantiate(prefabHighScore, scrollRect_ContainerHighScore.content).GetComponent<ItemRankingHighScore>();
            item.SetUp(rankingHighScore[i].place.ToString(), rankingHighScore[i].username, rankingHighScore[i].score.ToString());
            ListRankingHighScore.Add(item);
        }
    }

    private void AddTotalScoreItem()
    {
        // Same clear-and-rebuild as AddHighScoreItem, for the total score tab.
        while (ListRankingTotalScore.Count != 0)
        {
            Destroy(ListRankingTotalScore[0].gameObject);
            ListRankingTotalScore.RemoveAt(0);
        }

        for (int i = 0; i < rankingTotalScore.Count; i++)
        {
            ItemRankingTotalScore item = Instantiate(prefabTotalScore, scrollRect_ContainerTotalScore.content).GetComponent<ItemRankingTotalScore>();
            item.SetUp(rankingTotalScore[i].place.ToString(), rankingTotalScore[i].username, rankingTotalScore[i].score.ToString());
            ListRankingTotalScore.Add(item);
        }
    }

    private void AddRankingReward()
    {
        // Clears old reward rows and both headers before rebuilding, so repeated loads do not
        // stack duplicates.
        while (ListItemRankingReward.Count != 0)
        {
            Destroy(ListItemRankingReward[0].gameObject);
            ListItemRankingReward.RemoveAt(0);
        }

        if(GO_HeaderHighScoreReward != null) { Destroy(GO_HeaderHighScoreReward); }
        if (GO_HeaderTotalScoreReward != null) { Destroy(GO_HeaderTotalScoreReward); }

        string img = string.Empty;

        // Instantiation order sets sibling order in the content: high score header, its rewards,
        // total score header, its rewards.
        GO_HeaderHighScoreReward = Instantiate(prefabHeaderHighScoreReward, scrollRect_ContainerRewards.content);
        for (int i = 0; i < rewardRankingHighScore.Count; i++)
        {
            ItemRankingReward item = Instantiate(prefabReward, scrollRect_ContainerRewards.content).GetComponent<ItemRankingReward>();

            // Text is the sprite key followed by the amount: a Gold reward of 500 gives
            // spriteGoldID + "500", while an unmapped type gives just "500".
            img = GetSpriteReward(rewardRankingHighScore[i].typeReward) + rewardRankingHighScore[i].amount;
            item.SetUp(rewardRankingHighScore[i].description, img);

            ListItemRankingReward.Add(item);
        }
        
        GO_HeaderTotalScoreReward = Instantiate(prefabHeaderTotalScoreReward, scrollRect_ContainerRewards.content);
        for (int i = 0; i < rewardRankingTotalScore.Count; i++)
        {
            ItemRankingReward item = Instantiate(prefabReward, scrollRect_ContainerRewards.content).GetComponent<ItemRankingReward>();

            img = GetSpriteReward(rewardRankingTotalScore[i].typeReward) + rewardRankingTotalScore[i].amount;
            item.SetUp(rewardRankingTotalScore[i].description, img);

            ListItemRankingReward.Add(item);
        }
    }

    // Btns -------------------------------------------------------------------
    public void Btn_Stage(TrackInfoRanking trackInfoRanking)
    {
        // Runs as a coroutine because switching tracks has to wait for LoadRankingData.
        StartCoroutine(IBtn_Stage(trackInfoRanking));
    }

    public IEnumerator IBtn_Stage(TrackInfoRanking trackInfoRanking)
    {
        // A button for the already selected track (same mapID, typeStage and difficulty) starts
        // that stage, and any other button switches the selection and reloads. Btn_Track has
        // already highlighted the clicked button, so only the previous highlight is cleared here.
        if(currentStageSelected != null)
        {
            // if it's same stage don't recall method
            if (currentStageSelected.rankingTracksInfo.mapID == trackInfoRanking.rankingTracksInfo.mapID
               && currentStageSelected.rankingTracksInfo.typeStage == trackInfoRanking.rankingTracksInfo.typeStage
               && currentStageSelected.rankingTracksInfo.difficulty == trackInfoRanking.rankingTracksInfo.difficulty)
            {
                // Start Game
                ApplicationController.instance.gameConfig.SetUp(trackInfoRanking.rankingTracksInfo.mapID, trackInfoRanking.rankingTracksInfo.typeStage, trackInfoRanking.rankingTracksInfo.difficulty, Game_Mode.Ranking);
                AnalyticsClass.Event_PlayStage(ApplicationController.instance.gameConfig);
                // Loads the stage scene together with WorldMap_UIMenu, using the game config set
                // just above.
                NewScene.instance.LoadMultipleScene(trackInfoRanking.rankingTracksInfo.typeStage.ToString(), Type_Stage.WorldMap_UIMenu.ToString(), Type_Audio.WorldMap_ID_1, true);
            }
            else
            {
                currentStageSelected.ImgSelectedSetActive(false);
                currentStageSelected = trackInfoRanking;
                // Must finish before the tab refresh so the header reads the new lists.
                yield return StartCoroutine(LoadRankingData());

                // Re-clicking the current tab hides and re-shows it. The score tabs then refresh
                // the header, and the rewards tab clears it because reset is true.
                currentScrollView.OnClickTab(true);
            }
        }
        else
        {
            currentStageSelected.ImgSelectedSetActive(false);
            currentStageSelected = trackInfoRanking;
            yield return StartCoroutine(LoadRankingData());

            currentScrollView.OnClickTab(true);
        }

        yield return null;
    }

    public IEnumerator LoadRankingData()
    {
        // Each Get call fills LoadDataServ.instance.itemDB; the field is read only after the
        // yield, once the request has finished.
        yield return StartCoroutine(LoadDataServ.instance.GetRankingHighScore(currentStageSelected.rankingTracksInfo, true));
        rankingHighScore = LoadDataServ.instance.itemDB.rankingHighScore;
        AddHighScoreItem();

        // The true fetch built the rows above. This false fetch replaces rankingHighScore without
        // rebuilding them, so the rows show the first result and the header, via element 0 in
        // OnClickTab, shows the second.
        yield return StartCoroutine(LoadDataServ.instance.GetRankingHighScore(currentStageSelected.rankingTracksInfo, false));
        rankingHighScore = LoadDataServ.instance.itemDB.rankingHighScore;


        // Total score follows the same two-fetch pattern.
        yield return StartCoroutine(LoadDataServ.instance.GetRankingTotalScore(currentStageSelected.rankingTracksInfo, true));
        rankingTotalScore = LoadDataServ.instance.itemDB.rankingTotalScore;
        AddTotalScoreItem();

        yield return StartCoroutine(LoadDataServ.instance.GetRankingTotalScore(currentStageSelected.rankingTracksInfo, false));
        rankingTotalScore = LoadDataServ.instance.itemDB.rankingTotalScore;
    }

    public IEnumerator LoadRankingRewardData()
    {
        // HighScore Rewards
        yield return StartCoroutine(LoadDataServ.instance.GetRewardRankingHighScore());
        rewardRankingHighScore = LoadDataServ.instance.itemDB.rewardRankingHighScore;

        // Total Rewards
        yield return StartCoroutine(LoadDataServ.instance.GetRewardRankingTotalScore());
        rewardRankingTotalScore = LoadDataServ.instance.itemDB.rewardRankingTotalScore;

        // Reward rows are rebuilt only after both reward lists have been fetched.
        AddRankingReward();
    }

    public IEnumerator LoadTimeRemaining()
    {
        yield return StartCoroutine(LoadDataServ.instance.GetRankingLeftDay());

        // Passes rankingDayLeft.dayLeft to the time remaining item once the request completes.
        itemTimeRemaining.SetUp(LoadDataServ.instance.itemDB.rankingDayLeft.dayLeft);
    }

    public void OnChangeTabSelected(ScrollViewGroupControls activeScrollView)
    {
        // Null only before the first tab is selected.
        if (currentScrollView != null)
        {
            currentScrollView.SetActive(false);
        }

        // Passing the current tab again deactivates and then reactivates it, which is what
        // IBtn_Stage's re-click does.
        activeScrollView.SetActive(true);
        currentScrollView = activeScrollView;
    }

    public void SetCurrentRank(string place, string username, string score)
    {
        TMPro_Place.text = place;
        TMPro_Username.text = username;
        TMPro_Score.text = score;
    }

    public string GetSpriteReward(Type_Reward typeReward)
    {
        // Maps a reward type to the key cached in Awake; any other type gives an empty string,
        // leaving the reward text as just the amount.
        switch(typeReward)
        {
            case Type_Reward.Gold:
                return spriteGoldID;
            case Type_Reward.Gem:
                return spriteGemID;
            case Type_Reward.Ruby:
                return spriteRubyID;
            default:
                return string.Empty;
        }
    }
}
