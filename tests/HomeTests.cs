using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Game;

public class HomeTests
{

    /// <summary>
    /// Rates Track_01 and Track_02 on Easy only, with 3 and 2 stars; Easy must then show stars and
    /// no padlock, and Medium no star and one padlock, on Track_03.
    /// </summary>
    [Fact]
    public void CampaignShowsStarsAndPadlocksPerDifficultyCyclesWorldsAndIgnoresALockedTrack()
    {
        string data = Game.NewDataFolder();
        GameServer server = Game.StartHome(data, db =>
        {
            db.ratingData.Add(new RatingData(Type_Stage.WorldMap_ID_1_Track_01, Difficulty.Easy, 500, 3));
            db.ratingData.Add(new RatingData(Type_Stage.WorldMap_ID_1_Track_02, Difficulty.Easy, 400, 2));
        });
        try
        {
            Host.Run("click MenuManager.btnCampaing");
            Assert.True(Active("ResourcesManager.menuResources"));
            string easy = Host.Show("World_1");
            // Rating 2 fills star 2 and leaves star 3 empty; carriage returns are dropped so the
            // check holds with either line ending.
            Assert.Contains("Track_02.star2: [Star]\nTrack_02.star3: [EmptyStar]", easy.Replace("\r", ""));
            Assert.DoesNotContain("padlock", easy);

            Host.Run("click ModesManager.btnMedium.btn");
            Assert.Equal(Difficulty.Medium, ApplicationController.instance.gameConfig.difficulty);
            string medium = Host.Show("World_1");
            Assert.DoesNotContain("[Star]", medium);
            // Trims each shown line and keeps the ones that mention a padlock: exactly one, for
            // Track_03.
            Assert.Equal(new[] { "Track_03.padlock: [Padlock]" }, medium.Split('\n').Select(l => l.Trim()).Where(l => l.Contains("padlock")));

            Host.Run("click ModesManager.btnHard.btn");
            // A click on Track_01 with Hard picked must load no scene: Home stays the only loaded
            // one.
            Host.Run("click Track_01");
            Assert.Equal(new[] { "Home" }, SceneManager.loadedScenes);

            // Next-world cycles: World 1 goes to World 2, and a second click goes back to World 1.
            Host.Run("click CampaingManager.btnNextWorld");
            Assert.Equal("World_2.title: WORLD 2 - COMING SOON", Host.Show("CampaingManager.containerWorldsTiles"));
            Host.Run("click CampaingManager.btnNextWorld");
            Assert.Equal("World_1.title: WORLD 1", Host.Show("CampaingManager.containerWorldsTiles"));
        }
        finally { server.Stop(); }
    }

    /// <summary>
    /// Towers with an ID up to Missile_Tower get 100 XP and the save 200 gold: the first upgrade
    /// costs 150, leaving 50, which is too little for the next tower's upgrade.
    /// </summary>
    [Fact]
    public void TowerUpgradeAtFullXPPaysSavesTheLevelAndWithoutResourcesOpensTheInsufficientBox()
    {
        string data = Game.NewDataFolder();
        GameServer server = Game.StartHome(data, db =>
        {
            db.towerLvData.Where(t => t.towerID <= Type_Tower.Missile_Tower).ToList().ForEach(t => t.xp = 100);
            db.resourcesData.gold = 200;
        });
        try
        {
            Host.Run("click MenuManager.btnUpgradeTowers");
            Assert.Equal("Sharp Tower", Text("UpgradeTowerManager.towerInformation.TMPro_Name"));
            Assert.Equal("<#CF9D19>LAND</color>", Text("UpgradeTowerManager.towerInformation.TMPro_TypeTower"));
            Assert.Equal("100%", Text("UpgradeTowerManager.towerInformation.TMPro_ProgressXPRequired"));
            Host.Run("click UpgradeTowerManager.towerInformation.btnUpgrade");
            Assert.Equal("2", Text("UpgradeTowerManager.upgradeContainer.TMPro_Lv_NextValue"));
            Assert.Equal("<sprite=3>150", Text("UpgradeTowerManager.upgradeContainer.costGold.TMPro_Cost"));
            Host.Run("click UpgradeTowerManager.upgradeContainer.btnUpgrade");
            Assert.Equal("12.5", Text("UpgradeTowerManager.informationLevelUp.TMPro_Damage_Value"));
            Assert.Equal("50", Text("ResourcesManager.TMPro_Gold"));
            Assert.Equal("0%", Text("UpgradeTowerManager.towerInformation.TMPro_ProgressXPRequired"));
            // The raised level must already be in saveData.json, as tower 0 at level 2, with no
            // Save call from the test.
            Assert.Contains("\"towerID\":0,\"towerLv\":2", File.ReadAllText(Path.Combine(data, "saveData.json")));

            Host.Run("click UpgradeTowerManager.informationLevelUp.btnClose");
            // The second tower button picks a land-and-air tower; the check below expects
            // Missile_Tower to stay at level 1 after its upgrade fails.
            Host.Run("click ItemUpgradeTowerInformation.btnTower#2");
            Assert.Equal("<#CF9D19>LAND</color> + <#008BFFFF>AIR</color>", Text("UpgradeTowerManager.towerInformation.TMPro_TypeTower"));
            Host.Run("click UpgradeTowerManager.towerInformation.btnUpgrade");
            Host.Run("click UpgradeTowerManager.upgradeContainer.btnUpgrade");
            Assert.True(Active("UpgradeTowerManager.insufficientResources.containerInsufficient"));
            Assert.Equal(1, LoadData.instance.itemDB.towerLvData.Single(t => t.towerID == Type_Tower.Missile_Tower).towerLv);
            Host.Run("click ItemUpgradeTowerInformation.btnTower#3");
            // The third tower's upgrade button is not interactable, and Host.Run reports that as
            // text instead of clicking.
            Assert.Equal("UpgradeTowerManager.towerInformation.btnUpgrade is not interactable", Host.Run("click UpgradeTowerManager.towerInformation.btnUpgrade"));
        }
        finally { server.Stop(); }
    }

    /// <summary>
    /// 150 gold pays the first Inc_Towers_Dmg level (150 - 100 = 50 left) but not the second, which
    /// opens the insufficient-resources box.
    /// </summary>
    [Fact]
    public void SkillUpgradePaysAndSavesTheNextLevelAndWithoutResourcesOpensTheInsufficientBox()
    {
        string data = Game.NewDataFolder();
        GameServer server = Game.StartHome(data, db => db.resourcesData.gold = 150);
        try
        {
            Host.Run("click MenuManager.btnSkills");
            Assert.Equal("Towers", Text("SkillsManager.skillInformation.TMPro_Name"));
            Assert.Equal("0/3", Text("ItemSkillContainer.TMPro_Lv"));
            Host.Run("click SkillsManager.skillInformation.btnUpgrade");
            Assert.Equal("1/3", Text("ItemSkillContainer.TMPro_Lv"));
            Assert.Equal("50", Text("ResourcesManager.TMPro_Gold"));
            Assert.Equal(1, LoadData.instance.itemDB.skillData.Single(s => s.skillID == Type_Skill.Inc_Towers_Dmg).skillLv);
            // The level description labels: after one upgrade the first carries the enabled color
            // and the second the disabled one.
            var levels = UnityEngine.Object.FindObjectsOfType(typeof(ItemSkillsInformation)).Cast<ItemSkillsInformation>().Select(i => i.TMPro_DescriptionLv).ToList();
            Assert.Equal(SkillsManager.instance.skillInformation.colorTextEnable, levels[0].color);
            Assert.Equal(SkillsManager.instance.skillInformation.colorTextDisable, levels[1].color);

            Host.Run("click SkillsManager.skillInformation.btnUpgrade");
            Assert.True(Active("SkillsManager.insufficientResources.containerInsufficient"));
            Assert.Equal("1/3", Text("ItemSkillContainer.TMPro_Lv"));

            // The skill picked before closing shows unpicked when the page opens again on the first.
            Host.Run("click ItemSkillContainer.btnSkill#2");
            Host.Run("click SkillsManager.btnClose");
            Host.Run("click MenuManager.btnSkills");
            var items = UnityEngine.Object.FindObjectsOfType(typeof(ItemSkillContainer)).Cast<ItemSkillContainer>().ToList();
            // On reopening, the first item carries the selected color and the second, picked
            // before closing, the active color.
            Assert.Equal((SkillsManager.instance.itemSelected.colorText, SkillsManager.instance.itemActive.colorText), (items[0].TMPro_Lv.color, items[1].TMPro_Lv.color));
        }
        finally { server.Stop(); }
    }

    /// <summary>
    /// Ten destroyed spiders are saved before Home opens, so the menu already shows the
    /// achievements notification.
    /// </summary>
    [Fact]
    public void AchievementReachedIsCollectedOnceForItsRewardAndTheMarksUpdate()
    {
        string data = Game.NewDataFolder();
        GameServer server = Game.StartHome(data, db => db.enemiesDestroyedDetail.Single(e => e.enemyID == Type_Enemy.Dwarf_Spider).numEnemiesDestroyed = 10);
        try
        {
            Assert.True(Active("AchievementsManager.Notification"));
            Host.Run("click MenuManager.btnAchivements");
            // The campaign list is shown first, with an achievement at 0 of 1.
            Assert.Contains("ItemAchievementContainer.TMPro_SliderInfo: 0 / 1", Host.Show("AchievementsManager.scrollView_Campaign.content"));
            Host.Run("click AchievementsManager.scrollView_Enemies.btnTab");
            Assert.True(Active("AchievementsManager.scrollView_Enemies.notification"));
            Assert.Equal("Collect", Text("ItemAchievementContainer.TMPro_SliderInfo"));
            // The enemies list holds a collectable item and another one counting 10 of 50.
            Assert.Contains("TMPro_SliderInfo: 10 / 50", Host.Show("AchievementsManager.scrollView_Enemies.content"));

            Host.Run("click ItemAchievementContainer.btnSlider");
            Assert.Equal("Completed", Text("ItemAchievementContainer.TMPro_SliderInfo"));
            Assert.Equal("30", Text("ResourcesManager.TMPro_Gold"));
            Assert.False(Active("AchievementsManager.scrollView_Enemies.notification"));
            // A second collect click finds no active button: the reward is paid once.
            Assert.StartsWith("no active button", Host.Run("click ItemAchievementContainer.btnSlider"));
            Host.Run("click AchievementsManager.btnClose");
            Assert.False(Active("AchievementsManager.Notification"));
            // The collected achievement is saved to saveData.json as achievementID 2 with id 1.
            Assert.Contains("\"achievementID\":2,\"id\":1", File.ReadAllText(Path.Combine(data, "saveData.json")));
        }
        finally { server.Stop(); }
    }

    /// <summary>
    /// The daily check-in message pays 50 gold on collect and leaves the server's message list for
    /// the user empty.
    /// </summary>
    [Fact]
    public void MessageCollectedTellsTheServerAddsTheRewardAndGoes()
    {
        string data = Game.NewDataFolder();
        GameServer server = Game.StartHome(data);
        try
        {
            // The check-in page opens by itself on start, as the check-in test shows, so it is
            // closed first.
            Host.Run("click CheckInRewardManager.btnClose");
            Host.Run("click MenuManager.btnMessage");
            Assert.Equal("Daily check-in reward, day 1", Text("ItemMessageContainer.TMPro_Description"));
            Assert.Equal("<sprite=3>50", Text("ItemMessageContainer.TMPro_Amount"));
            Host.Run("click ItemMessageContainer.btnCollect");
            Assert.False(Active("ItemMessageContainer.btnCollect"));
            Assert.Equal("50", Text("ResourcesManager.TMPro_Gold"));
            Assert.False(Active("MessagesManager.scrollView_Message.notification"));
            Assert.Empty(LoadDataServ.instance.itemDB.messageUserData);
            Host.Run("click MessagesManager.btnClose");
            Host.Run("click MenuManager.btnMessage");
            // Reopening the messages must not bring back the collect button.
            Assert.False(Active("ItemMessageContainer.btnCollect"));
        }
        finally { server.Stop(); }
    }

    /// <summary>
    /// Fills the ranking on the server before the page opens: a second guest is created, then
    /// scores of 300 and 100 for this player and 500 for the next player ID, all on one track and
    /// difficulty.
    /// </summary>
    [Fact]
    public void RankingListsScoresRankRewardsAndTimeLeftPromptsAGuestAndReloadsForAnotherTrack()
    {
        string data = Game.NewDataFolder();
        GameServer server = Game.StartHome(data);
        try
        {
            int me = LoadDataServ.instance.itemDB.user.playerID;
            using (var http = new HttpClient())
            {
                http.GetStringAsync(ServerKey.url + "createGuestUser/").Wait();
                // Each request is waited on, so all three scores are stored before the ranking
                // page asks for them.
                foreach (var (player, score) in new[] { (me, 300), (me + 1, 500), (me, 100) })
                    http.PostAsync(ServerKey.url + "rankingData/", new FormUrlEncodedContent(new System.Collections.Generic.Dictionary<string, string>
                    {
                        ["playerID"] = player.ToString(), ["mapID"] = "0", ["typeStage"] = "1", ["difficulty"] = "1", ["score"] = score.ToString(), ["rating"] = "2",
                    })).Wait();
            }
            Host.Run("click MenuManager.btnRanking");
            Assert.Equal(2, UnityEngine.Object.FindObjectsOfType(typeof(TrackInfoRanking)).Length);
            string highScore = Host.Show("RankingManager.scrollRect_ContainerHighScore.scrollRect").Replace("\r", "");
            // High score rows are ordered by score; this player's row shows 300, the higher of its
            // two scores.
            Assert.Contains("TMPro_Place: 1\nItemRankingHighScore.TMPro_Username: Guest" + (me + 1) + "\nItemRankingHighScore.TMPro_Score: 500", highScore);
            Assert.Contains("TMPro_Place: 2\nItemRankingHighScore.TMPro_Username: Guest" + me + "\nItemRankingHighScore.TMPro_Score: 300", highScore);
            Assert.True(Active("RankingManager.logIn.containerLogIn"));
            Host.Run("click RankingManager.scrollRect_ContainerHighScore.btnTab");
            Assert.Equal("2", Text("RankingManager.TMPro_Place"));
            // Days left in the month, counting today: on the 30th of a 30-day month, 30 - 30 + 1 =
            // 1, shown as '1 day'.
            int daysLeft = DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month) - DateTime.Now.Day + 1;
            Assert.Equal("TIME REMAINING : " + daysLeft + (daysLeft == 1 ? " day" : " days"), Text("RankingManager.itemTimeRemaining.TMPro_TimeRemaining"));

            Host.Run("click RankingManager.scrollRect_ContainerTotalScore.btnTab");
            // The total score adds this player's scores: 300 + 100 = 400.
            Assert.Contains("ItemRankingTotalScore.TMPro_Score: 400", Host.Show("RankingManager.scrollRect_ContainerTotalScore.scrollRect"));
            Assert.Equal("400", Text("RankingManager.TMPro_Score"));
            Host.Run("click RankingManager.scrollRect_ContainerRewards.btnTab");
            string rewards = Host.Show("RankingManager.scrollRect_ContainerRewards.content");
            Assert.Contains("HIGH SCORE REWARDS", rewards);
            Assert.Contains("TOTAL SCORE REWARDS", rewards);
            Assert.Equal(5, rewards.Split('\n').Count(l => l.Contains("ItemRankingReward.TMPro_Description")));

            Host.Run("click RankingManager.scrollRect_ContainerHighScore.btnTab");
            // The second track has no scores: no rows, place '-', and no scene loaded by the
            // click.
            Host.Run("click TrackInfoRanking.btnTrack#2");
            Assert.Equal(new[] { "Home" }, SceneManager.loadedScenes);
            Assert.DoesNotContain("ItemRankingHighScore", Host.Show("RankingManager.scrollRect_ContainerHighScore.scrollRect"));
            Assert.Equal("-", Text("RankingManager.TMPro_Place"));
        }
        finally { server.Stop(); }
    }

    /// <summary>
    /// On start the check-in page opens by itself with day 1 cleared and day 2 not; opened again
    /// from the menu, it still shows day 1 cleared.
    /// </summary>
    [Fact]
    public void DailyCheckInOpensByItselfWithTheRewardsAndTheClearedDayAndFromTheMenu()
    {
        string data = Game.NewDataFolder();
        GameServer server = Game.StartHome(data);
        try
        {
            string page = Host.Show("CheckInRewardManager.containerMenu").Replace("\r", "");
            Assert.Contains("CheckInRewardManager.day1.TMPro_Amount: 50 Gold(s)\nCheckInRewardManager.day1.imgClear: [Cleared]", page);
            Assert.Contains("CheckInRewardManager.day3.TMPro_Amount: 2 Gem(s)", page);
            Assert.DoesNotContain("day2.imgClear", page);
            Host.Run("click CheckInRewardManager.btnClose");
            Assert.False(Active("CheckInRewardManager.containerMenu"));
            Host.Run("click MenuManager.btnCheckInReward");
            Assert.Contains("day1.imgClear: [Cleared]", Host.Show("CheckInRewardManager.containerMenu"));
        }
        finally { server.Stop(); }
    }

    /// <summary>
    /// Sound settings must survive a restart on the same data folder and server; deleting the save
    /// removes saveData.json, and log-out goes back to Intro with the kept credentials emptied.
    /// </summary>
    [Fact]
    public void SettingsShowTheAccountKeepTheSoundDeleteTheSaveDataAndLogOut()
    {
        string data = Game.NewDataFolder();
        GameServer server = Game.StartHome(data);
        try
        {
            Host.Run("click Tools.btnShow");
            Assert.Equal(LoadDataServ.instance.itemDB.user.username, Text("Tools.menu_Account.TMPro_GameID"));
            Assert.Equal("1.1.0", Text("Tools.menu_Account.TMPro_Version"));
            Host.Run("click Tools.tabSound");
            Assert.False(Active("Tools.menu_Account.containerMenu"));
            Host.Run("set Tools.menu_Sound.Sound.slider 0.4");
            Host.Run("click Tools.menu_Sound.Sound.btnMinus");
            Host.Run("set Tools.menu_Sound.Music.toggle true");
            Host.Run("click Tools.tabCredit");
            Assert.Equal("TD Awaken 1.1.0", Text("Tools.menu_Credit.text"));
            Host.Run("click Tools.btnClose");

            Game.Start(data, ServerKey.url);
            // 0.4 less one minus step gives 0.39, compared to three decimal places.
            Assert.Equal(0.39f, AudioManager.instance.GetVolume(Type_AudioSource.Sound), 3);
            Assert.True(AudioManager.instance.GetMuteSts(Type_AudioSource.Music));
            Host.Run("click Tools.btnShow");
            Host.Run("click Tools.tabSound");
            // The toggle set to true comes back on after the restart, matching the Music mute read
            // above.
            Assert.True(Host.Find("Tools.menu_Sound.Music.toggle").GetComponent<UnityEngine.UI.Toggle>().isOn);

            Host.Run("click Tools.tabAccount");
            Host.Run("click Tools.menu_Account.btnDeleteSavedData");
            Assert.True(Active("Tools.menu_Account.Menu_DeleteSavedData"));
            Host.Run("click Tools.menu_Account.btnConfirm_DeleteSavedData");
            Assert.False(File.Exists(Path.Combine(data, "saveData.json")));
            Assert.Equal("Saved data deleted.", Text("Tools.menu_Account.Menu_MessageConfirmationDeleteDataSaved.text"));

            Host.Run("click Tools.menu_Account.btnLogOut");
            Assert.Equal(new[] { "Intro" }, SceneManager.loadedScenes);
            // The joined text is empty only if both kept values are empty.
            Assert.Equal("", PlayerPrefs.GetString("Username") + PlayerPrefs.GetString("Password"));
        }
        finally { server.Stop(); }
    }

    /// <summary>
    /// Console output is captured while the links are clicked, because each opened page appears as
    /// an OpenURL line; the old writer is put back in finally, before the asserts read the capture.
    /// </summary>
    [Fact]
    public void ShopRewardMessageLinksAndRateUsOpenWhatTheyName()
    {
        string data = Game.NewDataFolder();
        GameServer server = Game.StartHome(data);
        var output = new StringWriter();
        TextWriter console = Console.Out;
        try
        {
            Host.Run("click MenuManager.btnShop");
            Assert.True(Active("ShopManager.containerMenu") && Active("ResourcesManager.menuResources"));
            Host.Run("click ShopManager.freeGold.btn");
            Assert.Equal("<size=33><sprite=3></size>100", Text("RewardMessage.TMPro_Gold"));
            Host.Run("click ShopManager.btnClose");
            // Closing the shop also hides the resources bar that opened with it.
            Assert.False(Active("ShopManager.containerMenu") || Active("ResourcesManager.menuResources"));

            Console.SetOut(output);
            Host.Run("click Url.BtnElrinexGames");
            Host.Run("click Url.BtnFacebook");
            Host.Run("click MenuManager.btnRateUs.btnRateUs");
        }
        finally { Console.SetOut(console); server.Stop(); }
        string printed = output.ToString();
        Assert.Contains("OpenURL http://www.studio.example", printed);
        Assert.Contains("OpenURL https://www.facebook.com/StudioPage/", printed);
        Assert.Contains("OpenURL market://details?id=PLAY_STORE_APP_ID", printed);
    }

    /// <summary>
    /// Runs with no server; the default address points at a closed loopback port.
    /// </summary>
    [Fact]
    public void HomeTutorialRunsItsStepsOnAFirstStartIsSavedAsDoneAndSkipEndsIt()
    {
        string data = Game.NewDataFolder();
        Game.Start(data);
        Host.Run("click TutorialHome.managerTutorialHome.step_Welcome.btnNext");
        // For each step its menu button must still be inactive; the step's option then shows its
        // message, and Next and Back lead on to the next step.
        foreach (string step in new[] { "Campaign", "UpgradeTowers", "Skills", "Achievements" })
        {
            // The achievements menu button is named btnAchivements, so that name is used for this
            // step.
            Assert.False(Active("MenuManager.btn" + (step == "Achievements" ? "Achivements" : step)));
            Host.Run("click TutorialHome.managerTutorialHome.step_" + step + ".btnOptionMenu.btn");
            Assert.Contains("TutorialHome.Step_" + step + ".Message.text", Host.Show("TutorialHome"));
            Host.Run("click TutorialHome.Step_" + step + ".Message.btnNext");
            Host.Run("click TutorialHome.managerTutorialHome.step_" + step + ".btnBack.btn");
        }
        Assert.True(LoadData.instance.itemDB.IsTutorialDone(Type_Tutorial.Home_Tutorial));
        Assert.False(Active("TutorialHome.container"));

        // Starting again on the same folder must not show the tutorial, because the done flag was
        // saved.
        Game.Start(data);
        Assert.False(Active("TutorialHome.container"));

        // On a fresh folder, Skip inside the Campaign step ends the whole tutorial and marks it
        // done.
        Game.Start(Game.NewDataFolder());
        Host.Run("click TutorialHome.managerTutorialHome.step_Welcome.btnNext");
        Host.Run("click TutorialHome.managerTutorialHome.step_Campaign.btnOptionMenu.btn");
        Host.Run("click TutorialHome.Step_Campaign.Message.btnSkip");
        Assert.False(Active("TutorialHome.container"));
        Assert.True(LoadData.instance.itemDB.IsTutorialDone(Type_Tutorial.Home_Tutorial));
    }
}
