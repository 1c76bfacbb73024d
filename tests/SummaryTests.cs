/*
 * Plays Track_01 and Track_02 to an end and checks the summary screen and what it stores. Home
 * seeds the game tutorial as done and closes the check-in reward. Play opens a track from the
 * campaign page, optionally builds four Sharp towers so the stage is won, fast-forwards and waits
 * until the game leaves play. Scores, gold rewards of 3% of the total, ratings, unlocks, ranking
 * scores and daily game and ad counts are compared with the stored database.
 */
using IEnum;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using Xunit;
using static Game;

public class SummaryTests
{
    /// <summary>
    /// Parses the text before the first '(', so 105(3/3) gives 105 and a label without '(' is
    /// parsed whole; a non-number throws.
    /// </summary>
    static int Number(string name) { return int.Parse(Text(name).Split('(')[0]); }

    static GameServer Home(Action<ItemDatabase> edit = null)
    {
        GameServer server = Game.StartHome(Game.NewDataFolder(), db =>
        {
            db.tutorialData.Add(new TutorialData(Type_Tutorial.Game_Tutorial));
            edit?.Invoke(db);
        });
        Host.Run("click CheckInRewardManager.btnClose");
        return server;
    }

    static void Play(string track, bool defend)
    {
        Host.Run("click MenuManager.btnCampaing");
        Host.Run("click " + track);
        // Four Sharp towers on tiles 1 to 4 win Track_01; without them the stage is lost.
        if (defend)
            foreach (string tile in new[] { "Tile_1", "Tile_2", "Tile_3", "Tile_4" })
            {
                Host.Run("click " + tile);
                Host.Run("click ShopTowerManager.Sharp_Tower");
                Host.Run("click ShopTowerManager.btnConfirm");
            }
        Host.Run("click TimeManager.btnForward");
        WaitFor(() => Manager.instance.statusGame != StatusGame.play);
    }

    [Fact]
    public void WinShowsStarsScoreAndRewardsSavesTheProgressOnceAndOffersNextRetryAndHome()
    {
        GameServer server = Home();
        try
        {
            Play("Track_01", true);
            // Stars appear over time: one star animation right after the win, and three after
            // waiting 2 more.
            Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(Animation)).Cast<Animation>(), a => a.name.StartsWith("GameResumen.star"));
            Host.Run("wait 2");
            Assert.Equal(3, UnityEngine.Object.FindObjectsOfType(typeof(Animation)).Cast<Animation>().Count(a => a.name.StartsWith("GameResumen.star")));
            int clear = Number("GameResumen.scoreManager.scoreStageClear.TMPro_ClearBonus_value");
            int kills = Number("GameResumen.scoreManager.scoreStageClear.TMPro_KillRatio_value");
            Assert.Equal("Kill Ratio 100%", Text("GameResumen.scoreManager.scoreStageClear.TMPro_KillRatio_text"));
            Assert.Equal("105(3/3)", Text("GameResumen.scoreManager.scoreStageClear.TMPro_Rounds_value"));
            // The total is clear bonus plus kill bonus plus 105 for three rounds, times 1. The
            // gold reward is 3% of it, truncated, e.g. a total of 1234 pays 37.
            int total = (clear + kills + 105) * 1;
            Assert.Equal(total, Number("GameResumen.scoreManager.scoreStageClear.TMPro_Total_value"));
            Assert.Equal("Rewards <sprite=3><size=-4>+" + (int)(total * 0.03f), Text("GameResumen.scoreManager.rewards.TMPro_RewardGold"));
            // The rewards panel adds 100 gold and 1 gem, so stored gold is 100 plus the score
            // reward, starting from zero.
            Assert.Equal(("100", "1"), (Text("GameResumen.rewardsManager.goldObtained.TMPro_Value"), Text("GameResumen.rewardsManager.gemObtained.TMPro_Value")));

            ItemDatabase db = LoadData.instance.itemDB;
            Assert.Equal((100 + (int)(total * 0.03f), 1), (db.resourcesData.gold, db.resourcesData.gem));
            Assert.Equal(3, db.ratingData.Single(r => r.typeStage == Type_Stage.WorldMap_ID_1_Track_01 && r.difficulty == Difficulty.Easy).rating);
            Assert.Equal(1, db.stagesCompletedDetail.Single(s => s.difficulty == Difficulty.Easy).numStagesCompleted);
            // The three rounds killed 10 Dwarf Spiders and 3 Dwarf Golems.
            Assert.Equal((10, 3), (db.GetNumEnemiesDestroyed(Type_Enemy.Dwarf_Spider), db.GetNumEnemiesDestroyed(Type_Enemy.Dwarf_Golem)));
            // The four Sharp towers spent 400 in all.
            Assert.Equal(400, db.resourcesUsedDetail.countResourcesUsed);
            // Sharp xp is 40 plus total/100 in integer division, e.g. a total of 1234 gives 52.
            Assert.Equal(40 + total / 100, db.towerLvData.Single(t => t.towerID == Type_Tower.Sharp_Tower).xp);

            // A second map with the same track and difficulty leaves Next on this map's next track.
            LoadStreamData.instance.itemDBScript.levelProgressionInfo.Add(new LevelProgressionInfo { id = 20, mapID = (Map_ID)1, typeStage = Type_Stage.WorldMap_ID_1_Track_01, difficulty = Difficulty.Easy, stageID = 1 });
            Host.Run("click GameResumen.btnRetry");
            Host.Run("wait 1");
            // Gold is read before the second win, so only that win's gain is compared.
            int gold = db.resourcesData.gold;
            Play("Track_01", true);
            Host.Run("wait 2");
            // On the repeat win the rewards panel stays hidden and gold rises only by 3% of the
            // new total.
            Assert.False(Active("GameResumen.rewardsManager.mainContainer"));
            Assert.Equal(gold + (int)(Number("GameResumen.scoreManager.scoreStageClear.TMPro_Total_value") * 0.03f), LoadData.instance.itemDB.resourcesData.gold);

            // Next still goes to Track_02 of this map, despite the extra progression entry.
            Host.Run("click GameResumen.btnNext.btn");
            Host.Run("wait 1");
            Assert.Equal(new[] { "WorldMap_ID_1_Track_02", "WorldMap_UIMenu" }, SceneManager.loadedScenes);
            Host.Run("click TimeManager.btnPause");
            Host.Run("click TimeManager.btnHome");
            Host.Run("click TimeManager.btnHome.btn_Yes");
            Host.Run("wait 1");
            Host.Run("click MenuManager.btnCampaing");
            string campaign = Host.Show("World_1");
            // Back on the campaign page, Track_01 shows its third star and Track_02 has no
            // padlock.
            Assert.Contains("Track_01.star3: [Star]", campaign);
            Assert.DoesNotContain("Track_02.padlock", campaign);
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void LossShowsTheFailedScoreAndGoldUnlocksNothingAndTheLastTrackHasNoNext()
    {
        // Only a Hard rating for Track_02 is seeded before the lost Easy game.
        GameServer server = Home(db => db.ratingData.Add(new RatingData(Type_Stage.WorldMap_ID_1_Track_02, Difficulty.Hard, 100, 1)));
        try
        {
            Play("Track_01", false);
            Assert.Equal("STAGE FAILED", Text("GameResumen.GameOver.title"));
            Assert.Equal("Kill Ratio 0%", Text("GameResumen.scoreManager.scoreStageFailed.TMPro_KillRatio_text"));
            int basic = Number("GameResumen.scoreManager.scoreStageFailed.TMPro_BasicScore_value");
            int rounds = Number("GameResumen.scoreManager.scoreStageFailed.TMPro_Rounds_value");
            int total = Number("GameResumen.scoreManager.scoreStageFailed.TMPro_Total_value");
            // A failed stage totals the basic score plus rounds, with no clear or kill bonus.
            Assert.Equal(basic + rounds, total);
            // Gold starts at zero, so it equals the 3% reward alone.
            Assert.Equal((int)(total * 0.03f), LoadData.instance.itemDB.resourcesData.gold);
            // The loss writes no Easy rating, and Next cannot be clicked.
            Assert.DoesNotContain(LoadData.instance.itemDB.ratingData, r => r.difficulty == Difficulty.Easy);
            Assert.Equal("GameResumen.btnNext.btn is not interactable", Host.Run("click GameResumen.btnNext.btn"));

            // The config is pointed at Track_03 on Hard before the retry, and Next is still not
            // interactable afterwards.
            ApplicationController.instance.gameConfig.SetUp(Map_ID.WorldMap_ID_1, Type_Stage.WorldMap_ID_1_Track_03, Difficulty.Hard, Game_Mode.Story);
            Host.Run("click GameResumen.btnRetry");
            Host.Run("wait 1");
            Assert.False(GameResumen.instance.btnNext.btn.interactable);
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void RankingGamePostsTheScoreThatTheRankingPageListsOnReturn()
    {
        GameServer server = Home();
        try
        {
            Host.Run("click MenuManager.btnRanking");
            // The first track on the ranking page loads Track_02 in Ranking mode, where Next is
            // hidden.
            Host.Run("click TrackInfoRanking.btnTrack#1");
            Host.Run("wait 1");
            Assert.Equal(Game_Mode.Ranking, ApplicationController.instance.gameConfig.gameMode);
            Assert.Equal(new[] { "WorldMap_ID_1_Track_02", "WorldMap_UIMenu" }, SceneManager.loadedScenes);
            Assert.False(Active("GameResumen.btnNext.btn"));
            // No towers are built, so the game is lost and the failed total is the score posted.
            Host.Run("click TimeManager.btnForward");
            WaitFor(() => Manager.instance.statusGame != StatusGame.play);
            int total = Number("GameResumen.scoreManager.scoreStageFailed.TMPro_Total_value");

            Host.Run("click GameResumen.btnHome");
            Host.Run("wait 1");
            Host.Run("click MenuManager.btnRanking");
            Host.Run("click RankingManager.scrollRect_ContainerHighScore.btnTab");
            // Back on the ranking page, the high score tab lists that total in first place.
            Assert.Equal(("1", total.ToString()), (Text("RankingManager.TMPro_Place"), Text("RankingManager.TMPro_Score")));
            Assert.Contains("ItemRankingHighScore.TMPro_Score: " + total, Host.Show("RankingManager.scrollRect_ContainerHighScore.scrollRect"));
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void GamesAreCountedPerDayAdsFollowTheCountsAndRateUsOpensAfterTheConfiguredGames()
    {
        GameServer server = Home(db =>
        {
            db.advertisementData.listAdsUnityData.Add(new AdsUnityData { dateTime = "20261201", gamesCount = 10 });
            // GetTodayInfo counts on the entry with 2 games, as the count of 3 after one game
            // shows.
            db.advertisementData.listAdsUnityData.Add(new AdsUnityData { gamesCount = 2 });
        });
        try
        {
            // Clears the record of shown ads, so only ads from these games are counted.
            Advertisement.shown.Clear();
            Play("Track_01", false);
            // The first game raises today's count from 2 to 3, shows one skippable video and
            // writes the count to saveData.json.
            Assert.Equal((3, 1), (LoadData.instance.itemDB.advertisementData.GetTodayInfo().gamesCount, LoadData.instance.itemDB.advertisementData.GetTodayInfo().numAdsShow));
            Assert.Contains("\"gamesCount\":3", System.IO.File.ReadAllText(System.IO.Path.Combine(Application.persistentDataPath, "saveData.json")));
            Assert.Equal(new[] { UnityAdsKey.AdMob_SkippableVideo }, Advertisement.shown);
            Assert.False(Active("GameResumen.rewardVideo"));

            // With today's record at 4 games and 2 ads, the next game shows no ad and offers the
            // reward video instead.
            Again(today => { today.gamesCount = 4; today.numAdsShow = 2; });
            Assert.Single(Advertisement.shown);
            Assert.True(Active("GameResumen.rewardVideo"));
            Assert.False(Active("RateOnStore.containerMenu"));

            // Starting the game at 7 today makes the rate-us menu open.
            Again(today => today.gamesCount = 7);
            Assert.True(Active("RateOnStore.containerMenu"));

            // Ads begin with the game that brings the count to the minimum.
            LoadData.instance.itemDB.advertisementData.listAdsUnityData[0].gamesCount = 0;
            // With index 0's count at 0 and no ads shown today, the game played from 9 shows a
            // second ad.
            Again(today => { today.gamesCount = 9; today.numAdsShow = 0; });
            Assert.Equal(2, Advertisement.shown.Count);
        }
        finally { server.Stop(); }
    }

    /// <summary>
    /// Writes to today's record before the retry, so the next game starts from the set counts. The
    /// retry builds nothing, so each such game is lost.
    /// </summary>
    static void Again(Action<AdsUnityData> today)
    {
        today(LoadData.instance.itemDB.advertisementData.GetTodayInfo());
        Host.Run("click GameResumen.btnRetry");
        Host.Run("wait 1");
        Host.Run("click TimeManager.btnForward");
        WaitFor(() => Manager.instance.statusGame != StatusGame.play);
    }
}
