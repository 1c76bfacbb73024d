/*
 * Runs the end-of-stage results screen. Awake registers the shared instance, wires the buttons,
 * looks up the next stage and sets up the nested score, rating and rewards helpers, which read
 * back through that instance. Start hides the panels, subscribes to the game-over and win events
 * and loads the rating tables. On either event the panel opens and an ad check decides whether the
 * reward video shows. ScoreManager computes and saves the score, then CalculateRating saves it in
 * ranking mode or, on a win, awards stars, first-clear rewards and the rating.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameResumen : MonoBehaviour
{
    [Header("Controls")]
    public Button btnHome;
    public Button btnRetry;
    public ButtonGroup btnNext;
    
    [Header("SubMenus")]
    public GameObject containerGameResumen;
    public GameObject GameOver;
    public GameObject PlayerWins;

    [Header("RewardVideo")]
    public GameObject rewardVideo;

    public ScoreManager scoreManager;
    public CalculateRating calculateRating;
    public RewardsManager rewardsManager;

    List<RatingData> ratingData;
    List<RatingInfo> ratingInfo;

    GameConfig gameConfig;
    GameConfig newGameConfig;

    /// <summary>
    /// This is set in Awake before the helpers' SetUp calls, which read gameConfig back through it.
    /// </summary>
    public static GameResumen instance;
    void Awake()
    {   
        instance = this;
        
        gameConfig = ApplicationController.instance.gameConfig;        

        btnHome.onClick.AddListener(() => Btn_Home());
        btnRetry.onClick.AddListener(() => Btn_Retry());
        btnNext.btn.onClick.AddListener(() => Btn_Next());

        // GetNextTrackID returns whether a following stage exists for this difficulty and stage,
        // and outputs its config into newGameConfig for Btn_Next. Without one, the Next button is
        // disabled and greyed.
        btnNext.Interactable(ManagerLoadDataUsedInGame.instance.GetNextTrackID(gameConfig.difficulty,gameConfig.typeStage,out newGameConfig));

        // In ranking mode Next is hidden, and Home and Retry move to x -160 and 160 on either side
        // of centre, keeping their heights.
        if(gameConfig.gameMode == Game_Mode.Ranking) {
            btnHome.transform.localPosition = new Vector3(-160,btnHome.transform.localPosition.y,0);
            btnRetry.transform.localPosition = new Vector3(160,btnRetry.transform.localPosition.y,0);
            btnNext.SetActive(false);
        }
        
        // These calls must follow the instance and gameConfig assignments above, because
        // CalculateRating.SetUp reads GameResumen.instance.gameConfig.
        scoreManager.SetUp();
        calculateRating.SetUp();
        rewardsManager.SetUp();
    }

    void Start() {
        // The panels stay hidden until one of the two Manager events fires.
        GameOver.SetActive(false);
        PlayerWins.SetActive(false);
        containerGameResumen.SetActive(false);

        Manager.instance.EventGameIsOver += OnGameOver;
        Manager.instance.EventPlayerWins += OnPlayerWins;

        LoadInformation();
    }

    void LoadInformation() {

        ratingInfo = ObjectCopier.Clone(ManagerLoadDataUsedInGame.instance.itemDBRoundInfo.ratingInfo);

        // ratingData stays null when the item DB is null, and story-mode wins query it.
        if(!LoadData.instance.CheckIfItemDBIsNull())
            ratingData = LoadData.instance.itemDB.ratingData;
    }

    void OnGameOver() {

        GamePlayed();        
        btnNext.Interactable(false);
        containerGameResumen.SetActive(true);
        GameOver.SetActive(true);

        // The score is computed first because CalculateRating reads scoreManager.total.
        scoreManager.OnGameOver();
        calculateRating.OnGameOver();
    }

    void OnPlayerWins() {

        GamePlayed();
        containerGameResumen.SetActive(true);        
        PlayerWins.SetActive(true);

        scoreManager.OnPlayerWins();
        calculateRating.OnPlayerWins();
    }

    /// <summary>
    /// AdsManager reports through the out flag whether the reward video offer should show.
    /// </summary>
    void GamePlayed() {
        bool rewardVideoStage;
        AdsManager.instance.GamePlayed(out rewardVideoStage);
        rewardVideo.SetActive(rewardVideoStage);
    }

    #region  Buttons

    void Btn_Home() {
        NewScene.instance.LoadScene(Type_Scene.Home.ToString(), Type_Audio.Home, false);
    }

    /// <summary>
    /// Reloads the current stage scene together with the world-map UI scene, logging the play event
    /// first.
    /// </summary>
    void Btn_Retry() {
        AnalyticsClass.Event_PlayStage(ApplicationController.instance.gameConfig);
        NewScene.instance.LoadMultipleScene(ApplicationController.instance.gameConfig.typeStage.ToString(),Type_Stage.WorldMap_UIMenu.ToString(), Type_Audio.WorldMap_ID_1, false);
    }

    /// <summary>
    /// Copies only map, stage and difficulty from the config found in Awake and keeps the rest of
    /// the current config, then loads that stage the same way Retry does.
    /// </summary>
    void Btn_Next() {
        ApplicationController.instance.gameConfig.mapID = newGameConfig.mapID;
        ApplicationController.instance.gameConfig.typeStage = newGameConfig.typeStage;
        ApplicationController.instance.gameConfig.difficulty = newGameConfig.difficulty;
        
        AnalyticsClass.Event_PlayStage(ApplicationController.instance.gameConfig);
        NewScene.instance.LoadMultipleScene(ApplicationController.instance.gameConfig.typeStage.ToString(), Type_Stage.WorldMap_UIMenu.ToString(), Type_Audio.WorldMap_ID_1, false);
    }

    #endregion

    #region Auxiliar Classes
#region CalculateRating Class
    /// <summary>
    /// Turns the lives left into a star rating, animates the stars and stores score and rating. It
    /// is a serializable field of GameResumen and reaches shared data through GameResumen.instance.
    /// </summary>
    [System.Serializable]
    public class CalculateRating {

        [Header("Rating")]
        public Transform starsContainer;
        List<Animation> listStars = new List<Animation>();

        int rating;
        int score;

        int currentLives;
        int totalLives;

        #region Game Config
        GameConfig gameConfig;

        #endregion
        public void SetUp () {

            gameConfig = GameResumen.instance.gameConfig;

            FillStarsContainer();
        }

        /// <summary>
        /// Each child of starsContainer must hold the star's Animation on its own first child.
        /// Stars start hidden and are listed in child order, which is the order they light up.
        /// </summary>
        void FillStarsContainer() {
            for (int i = 0; i < starsContainer.childCount; i++) {
                Animation starAnim = starsContainer.GetChild(i).GetChild(0).GetComponent<Animation>();
                starAnim.gameObject.SetActive(false);

                listStars.Add(starAnim);
            }
        }

        /// <summary>
        /// A loss gives no stars, but in ranking mode the score is still saved with a rating of 0.
        /// </summary>
        public void OnGameOver() {
            score = GameResumen.instance.scoreManager.total;
            
            if(gameConfig.gameMode == Game_Mode.Ranking) {
                LoadDataServ.instance.SaveRankingScoreData(gameConfig.mapID, gameConfig.typeStage, gameConfig.difficulty,score, 0);
            }
        }

        public void OnPlayerWins () {
            rating = GetRating();            

            // A rating of 0 skips all saving here, so a win with too few lives records nothing.
            if(rating > 0) {
                
                score = GameResumen.instance.scoreManager.total;                
                // StartCoroutine runs the animation until the first star yields, so
                // CheckIfRatingHasBeenSave below sets the rewards flag before
                // DisplayRewardsObtained reads it at the end of the animation.
                GameResumen.instance.StartCoroutine(AnimStarsObtained());

                LoadData.instance.UpdateStagesCompletedDetail(gameConfig.difficulty);
                
                CheckIfRatingHasBeenSave();

                LoadData.instance.Save();
            }
            
        }

        /// <summary>
        /// Takes the fraction of lives left, rounded to two decimals, and returns the highest
        /// rating whose percentageLives threshold it meets. Example: 7 of 10 lives gives 0.7; with
        /// thresholds of 3 stars at 0.9, 2 at 0.6 and 1 at 0.3, the descending scan skips 3 and
        /// picks 2. If no threshold is met, the result is 0.
        /// </summary>
        public int GetRating () {
            int ratingValue = 0;

            bool setRatingValue = false;
            float calculatePercentageLives = 0;

            currentLives = Manager.instance._lives;
            totalLives = ManagerLoadDataUsedInGame.instance.GetMapInfoLives();
            calculatePercentageLives =  (float) System.Math.Round((float)currentLives / totalLives,2);

            GameResumen.instance.ratingInfo.OrderByDescending(x => x.rating).ToList().ForEach(x => {
                if(calculatePercentageLives >= x.percentageLives && !setRatingValue) {
                    ratingValue = x.rating;
                    setRatingValue = true;
                }
            });

            return ratingValue;
        }

        /// <summary>
        /// In story mode, a missing record for this stage and difficulty marks a first clear, so
        /// rewards are queued before the rating is written. SingleOrDefault expects at most one
        /// such record and throws if there are more. Ranking mode sends score and rating to
        /// LoadDataServ instead.
        /// </summary>
        void CheckIfRatingHasBeenSave () {


            if(gameConfig.gameMode == Game_Mode.Story) {
                RatingData _ratingData =  GameResumen.instance.ratingData.Where(x => x.typeStage == gameConfig.typeStage && x.difficulty == gameConfig.difficulty)
                                        .SingleOrDefault();
                
                if(_ratingData != null) {
                    LoadData.instance.UpdateRatingData(gameConfig.typeStage, gameConfig.difficulty, score, rating);
                } else {

                    GameResumen.instance.rewardsManager.AddRewards();

                    LoadData.instance.UpdateRatingData(gameConfig.typeStage, gameConfig.difficulty, score, rating);
                }
            } else if(gameConfig.gameMode == Game_Mode.Ranking) {
                LoadDataServ.instance.SaveRankingScoreData(gameConfig.mapID, gameConfig.typeStage, gameConfig.difficulty, score, rating);                
            }
        }

        /// <summary>
        /// Lights the stars one at a time, waiting frame by frame until each animation stops.
        /// rating must not exceed the number of stars in the container.
        /// </summary>
        IEnumerator AnimStarsObtained () {
            for (int i = 0; i < rating; i++) {
                listStars[i].gameObject.SetActive(true);
                listStars[i].Play();
                
                while (listStars[i].isPlaying) {
                    yield return null;
                }                
            }

            GameResumen.instance.rewardsManager.DisplayRewardsObtained();
        }

    }
    #endregion
#region RewardsManager Class
    /// <summary>
    /// First-clear rewards: AddRewards opens the panel and arms the flag. DisplayRewardsObtained,
    /// called after the star animation, fills in and saves the amounts only when the flag is armed.
    /// </summary>
    [System.Serializable]
    public class RewardsManager {

        [Header("Rewards Completed Stage First Time")]
        public GameObject mainContainer;
        public GameObject containerMessage;
        public RewardsObtained goldObtained;
        public RewardsObtained gemObtained;
        public RewardsObtained rubyObtained;
        public Button btnClose;
        
        [HideInInspector]
        public int goldObtainedValue;
        [HideInInspector]
        public int gemObtainedValue;
        [HideInInspector]
        public int rubyObtainedValue;

        bool add = false;

        public void SetUp() {
            mainContainer.SetActive(false);
            containerMessage.SetActive(false);
            btnClose.onClick.AddListener(() => btn_Close());
        }

        public void AddRewards() {

            add = true;

            mainContainer.SetActive(true);
        }

        public void DisplayRewardsObtained() {



            // Without a prior AddRewards nothing is shown or saved, so clears with an existing
            // rating record earn no resources here.
            if(add) {
                containerMessage.SetActive(true);

                goldObtainedValue = ManagerLoadDataUsedInGame.instance.infomapInfo.goldObtained;
                gemObtainedValue = ManagerLoadDataUsedInGame.instance.infomapInfo.gemObtained;
                rubyObtainedValue = ManagerLoadDataUsedInGame.instance.infomapInfo.rubyObtained;

                goldObtained.CheckReward(goldObtainedValue);
                gemObtained.CheckReward(gemObtainedValue);
                rubyObtained.CheckReward(rubyObtainedValue);

                // The three amounts come from the current map info and are added to the stored
                // resources before saving.
                LoadData.instance.UpdateResourcesData(goldObtainedValue, gemObtainedValue,rubyObtainedValue);                
                
                LoadData.instance.Save();
            }
        }

        

        void btn_Close () {
            mainContainer.SetActive(false);
        }
    }

    [System.Serializable]
    public class RewardsObtained {
        public GameObject container;
        public TextMeshProUGUI TMPro_Value;

        /// <summary>
        /// Shows the row with its amount when positive, hides it for zero or negative values, and
        /// returns whether it was shown.
        /// </summary>
        public bool CheckReward(int _value) {
            if(_value > 0) {
                Enabled(_value);
                return true;
            }
            else {
                Disable();
                return false;
            }
        }

        public void Enabled(int _value) {
            container.SetActive(true);
            TMPro_Value.text = _value.ToString();
        }

        public void Disable () {
            container.SetActive(false);
        }
    }
    #endregion
#region ButtonGroup
    [System.Serializable]
    public class ButtonGroup {
        public Button btn;
        public TextMeshProUGUI TMPro_Next;
        public Color enableColor;
        public Color disableColor;

        /// <summary>
        /// The label switches to disableColor when the button is not interactable.
        /// </summary>
        public void Interactable(bool value) {
            btn.interactable = value;

            if(value)
                TMPro_Next.color = enableColor;
            else
                TMPro_Next.color = disableColor;
        }
        
        public void SetActive (bool value) {
            btn.gameObject.SetActive(value);
        }
    }
    #endregion
    #endregion

}
