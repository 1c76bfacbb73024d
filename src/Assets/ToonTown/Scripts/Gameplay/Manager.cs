/*
 * Runs one tower-defense level from setup to win or loss. Start reads lives, emerald, round count
 * and stage data, fills the HUD labels and subscribes to scene loading, which starts the game if
 * the game tutorial is done. StartGame then runs a nested coroutine chain: an opening countdown, a
 * round loop that spawns each round's waves and waits for the enemy pool to empty, and an ending
 * step. The loop checks statusGame after each step, and UpdateLives sets it to GameOver through
 * EventGameIsOver. TimeAnimation is a plain serializable helper that drives the on-screen
 * countdowns on this MonoBehaviour.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Manager : MonoBehaviour {    
    public StatusGame statusGame;

    #region EventHandling
    public event Action EventGameIsOver;
    public event Action EventPlayerWins;
    #endregion
    
    #region VariablesForTwoCoroutines
    /// <summary>
    /// These are built once in Start and reused, so each wait does not allocate a new
    /// WaitForSeconds.
    /// </summary>
    private WaitForSeconds waitTimeEndRound;
    private WaitForSeconds waitTimeBetweenWaves;

    private float delayEndRound = 2f;
    private float delayBetweenWaves = 10f;
    #endregion

    private int currentRound = 1;
    private int maxRounds;
    private int lives;
    private float emerald;

    #region TextLabelsUI
    public TimeAnimation timeAnimation;
    [Header("UI - Labels")]
    public TextMeshProUGUI TMPro_Gold;
    public TextMeshProUGUI TMPro_Lives;
    public TextMeshProUGUI TMPro_Round;
    public TextMeshProUGUI TMPro_Difficulty;
    public TextMeshProUGUI TMPro_Stage;
    #endregion

    private int stageID; //Track ID loaded for MultiPlayer, shown in the stage label.

    //Scripts
    private GameConfig gameConfig;
    private SpawnEnemys spawnEnemys;
    private ManagerLoadDataUsedInGame managerLoadDataUsedInGame;
    public static Manager instance;

    #region Properties
    /// <summary>
    /// The setter refreshes the gold label and asks the shop to re-check buyable and upgradable
    /// towers. Start assigns the field directly, so those shop checks do not run at setup.
    /// </summary>
    public float Emerald
    {
        get { return emerald; }
        set
        {
            emerald = value;
            TMPro_Gold.text = Math.Truncate(emerald).ToString();

            ShopTowerManager.instance.CheckTowersToBuild();
            ShopTowerManager.instance.CheckIfTowerCouldBeUpgrade();
        }
    }
    public int _currentRound { get { return currentRound; } }
    public int _maxRounds { get { return maxRounds; } }
    public int _lives { get { return lives; } }
    #endregion
    
    private void Awake()
    {
        // This is set in Awake so that other objects, and TimeAnimation's coroutine calls, can
        // reach the instance before or during Start.
        instance = this;
    }

    void Start() {
        waitTimeEndRound = new WaitForSeconds(delayEndRound);
        waitTimeBetweenWaves = new WaitForSeconds(delayBetweenWaves);

        gameConfig = ApplicationController.instance.gameConfig;

        managerLoadDataUsedInGame = GetComponent<ManagerLoadDataUsedInGame>();
        spawnEnemys = GetComponent<SpawnEnemys>();

        lives = managerLoadDataUsedInGame.GetMapInfoLives();
        emerald = managerLoadDataUsedInGame.GetMapInfoEmerald();
        TMPro_Gold.text = emerald.ToString();
        TMPro_Lives.text = lives.ToString();
        TMPro_Difficulty.text = gameConfig.difficulty.ToString().ToUpper();

        maxRounds = managerLoadDataUsedInGame.GetMaxRound();
        TMPro_Round.text = "Round " + currentRound + "/" + maxRounds;

        if (gameConfig.gameMode == Game_Mode.MultiPlayer) {
            stageID = managerLoadDataUsedInGame.GetIntTrackID();
            // mapID is shown one-based; for example, mapID 0 with track 3 reads "Stage 1-3".
            TMPro_Stage.text = "Stage " + ((int)gameConfig.mapID + 1) + "-" + stageID;
        }
        else {
            TMPro_Stage.text = string.Empty;
        }

        // The event handlers are attached here, so UpdateLives and GameEnding raise them only
        // after Start has run.
        NewScene.instance.EventLoadScene += OnLoadScene;

        EventGameIsOver += OnGameIsOver;
        EventPlayerWins += OnPlayerWins;

        timeAnimation.SetUp();
    }

    void OnLoadScene(string sceneLoaded)
    {
        // If the tutorial is not done, nothing here starts the game; StartGame is public and can
        // be called directly.
        if (LoadData.instance.itemDB.IsTutorialDone(Type_Tutorial.Game_Tutorial)) {
            StartGame();
        }
    }

    public void StartGame() {
        CameraControlClass.instance.enable = true;
        StartCoroutine(AnimateStartRound());
    }

    void OnDisable() {
        NewScene.instance.EventLoadScene -= OnLoadScene;
    }

    //MAIN LOOP
    IEnumerator AnimateStartRound() {
        // This sets the countdown length to 10 seconds before GameStarting reads it.
        timeAnimation.ActivateStartGameMsg();

        //INI MAIN LOOP
        yield return StartCoroutine(GameLoop());
    }

    IEnumerator GameLoop() {
        yield return StartCoroutine(GameStarting());
        yield return StartCoroutine(GameIsPlaying());
        yield return StartCoroutine(GameEnding());
    }

    IEnumerator GameStarting() {
        yield return StartCoroutine(timeAnimation.AnimateCountdown());
    }

    IEnumerator GameIsPlaying() {
        // Each pass is one round. The loop ends early on game over, or through the break after the
        // final round's reward.
        while (currentRound <= maxRounds && statusGame != StatusGame.GameOver) {
            // Waves are grouped by waveID. A 10-second pause is inserted whenever the id differs
            // from the previous one. For ids 1,1,2, the first two spawn back to back and the third
            // follows a pause. Because currentWave starts at 1, a list that opens with id 2 pauses
            // before its first spawn.
            int currentWave = 1;
            List<RoundInfoDetail> listWaves = managerLoadDataUsedInGame.GetDataByRound(currentRound);
            int pathID = managerLoadDataUsedInGame.GetPathByRound(currentRound);
            foreach (RoundInfoDetail wave in listWaves) {
                if (currentWave != wave.waveID) {
                    currentWave = wave.waveID;
                    yield return waitTimeBetweenWaves;
                }

                yield return StartCoroutine(spawnEnemys.Spawn(wave, pathID));

                // A game over during a spawn stops the remaining waves of this round.
                if (statusGame == StatusGame.GameOver)
                    break;
            }

            //Wait till all the enemys are dead.
            while (!PoolManagerEnemies.instance.IsHolderEnemiesEmpty() && statusGame != StatusGame.GameOver) {
                yield return null;
            }

            if (statusGame != StatusGame.GameOver) {
                // Adding through the property rather than the field updates the gold label and the
                // shop state.
                Emerald += managerLoadDataUsedInGame.GetResourcesWinPerRound(currentRound);

                // Only rounds before the last one preview the next path and portal and show the
                // 5-second round countdown.
                if (currentRound < maxRounds) {
                    int nextPathID = managerLoadDataUsedInGame.GetPathByRound(currentRound + 1);
                    AnimationPath.instance.newPathIDActive = nextPathID;
                    UIPortalPositionAnim.instance.ActiveUIPortalPositionByIndex(nextPathID);

                    timeAnimation.ActivateRoundMsg();
                    yield return StartCoroutine(timeAnimation.AnimateCountdown());
                }                 

                if (currentRound != maxRounds)
                    SettingsForNextRound();
                else
                    break; //SALE DEL BUCLE, YA QUE NO DEBERIA DE SEGUIR LANZANDO OLAS
            }
            else {
                break; //gameover
            }
        }
    }

    IEnumerator GameEnding() {
        // EventPlayerWins fires only when the loop ended without a game over. The 2-second wait
        // then lets the banner show before the coroutine finishes.
        CameraControlClass.instance.enable = false;
        if (statusGame != StatusGame.GameOver) {
            EventPlayerWins();
        }
        yield return waitTimeEndRound;
    }

    public void UpdateLives() {
        // Each call costs one life, with the value held at zero. For example, 1 becomes 0, and the
        // game-over event fires once because statusGame is checked first.
        lives--;
        lives = lives <= 0 ? 0 : lives--;
        TMPro_Lives.text = lives.ToString();

        if (lives == 0 && statusGame != StatusGame.GameOver)
           EventGameIsOver();
    }
    
    private void SettingsForNextRound() {
        currentRound++;
        TMPro_Round.text = "Round " + currentRound + "/" + maxRounds;
    }

    void OnGameIsOver() {
        statusGame = StatusGame.GameOver;
        BannerManager.instance.OnGameIsOver();
    }

    void OnPlayerWins() {
        statusGame = StatusGame.PlayerWins;
        BannerManager.instance.OnPlayerWins();
    }

    [System.Serializable]
    public class TimeAnimation {
        private float initialtime;
        private float deltaTime;
        private int TotalSeconds;
        private float restseconds;
        private bool begin;
        
        public GameObject RoundContainer;
        public TextMeshProUGUI textRound;
        public TextMeshProUGUI textTimeRound;

        public GameObject RoundStartGame;
        public TextMeshProUGUI textStartGame;
        public TextMeshProUGUI textTimeStartGame;
      
        private Color OriginalColor;
        private Color AlphaText;

        /// <summary>
        /// This value is copied into TotalSeconds by Reset, so ActivateRoundMsg or
        /// ActivateStartGameMsg must run before AnimateCountdown for the right length (5 or 10
        /// seconds).
        /// </summary>
        private int CountSeconds = 5;

        public void SetUp() {
            // The color is captured once, so Reset can restore all four texts to it before each
            // countdown.
            OriginalColor = textTimeStartGame.color;

            RoundContainer.SetActive(false);
            RoundStartGame.SetActive(false);
        }

        public void ActivateRoundMsg() {
            CountSeconds = 5;
            RoundContainer.SetActive(true);
            RoundStartGame.SetActive(false);
        }

        public void ActivateStartGameMsg() {
            CountSeconds = 10;
            RoundStartGame.SetActive(true);
            RoundContainer.SetActive(false);
        }

        public IEnumerator AnimateCountdown() {
            Reset();
            yield return Manager.instance.StartCoroutine(Countdown());
        }

        IEnumerator Countdown() {
            while (begin) {
                // The remaining time comes from level time, not from a per-frame sum. For example,
                // with 5 total seconds and 1.3 elapsed, both labels show "3.7".
                deltaTime = Time.timeSinceLevelLoad - initialtime;
                restseconds = TotalSeconds - deltaTime;

                textTimeRound.text = restseconds.ToString("0.0");
                textTimeStartGame.text = restseconds.ToString("0.0");

                // When time runs out, the value is held at zero so the last frame shows "0.0"
                // rather than a negative number, and the loop ends.
                if (restseconds <= 0) {
                    restseconds = 0;
					textTimeRound.text = restseconds.ToString ("0.0");
					textTimeStartGame.text = restseconds.ToString("0.0");
                    begin = false;
                }

                yield return null;
            }

            // Both panels are hidden when the countdown ends, whichever one was shown.
            RoundContainer.SetActive(false);
            RoundStartGame.SetActive(false);
        }

        void Reset() {
            AlphaText = OriginalColor;

            textTimeRound.color = AlphaText;
            textTimeStartGame.color = AlphaText;
            textRound.color = AlphaText;
            textStartGame.color = AlphaText;

            TotalSeconds = CountSeconds;
            initialtime = Time.timeSinceLevelLoad;
            begin = true;
        }
        
    }
    
}
