/*
 * Drives Track_01 of the campaign through the scripted host. Each test builds a fresh home from a
 * new data folder, closes the check-in reward and opens the track. It then clicks UI paths, runs
 * the engine and reads labels and game state. Gold, lives, rounds, tower costs and stats, the
 * laser beam, the time controls and the game tutorial are checked against what the stage shows.
 * Every server is stopped in a finally block, and a test that needs a second run starts another
 * server from scratch.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Game;

public class StageTests
{

    // Home with the game tutorial done (unless asked), then the track started from the campaign page.
    static GameServer Stage(Action<ItemDatabase> edit = null, bool tutorialDone = true)
    {
        // The tutorial record is added before the edit callback runs, so a test's edits see it.
        // With tutorialDone false the record is left out, and the game tutorial starts on the
        // stage.
        GameServer server = Game.StartHome(Game.NewDataFolder(), db =>
        {
            if (tutorialDone)
                db.tutorialData.Add(new TutorialData(Type_Tutorial.Game_Tutorial));
            edit?.Invoke(db);
        });
        // The check-in reward popup is closed first, then the campaign page and the first track
        // are opened.
        Host.Run("click CheckInRewardManager.btnClose");
        Host.Run("click MenuManager.btnCampaing");
        Host.Run("click Track_01");
        return server;
    }

    /// <summary>
    /// Selects a tile, picks the tower in the shop and confirms. The game charges its cost, which
    /// the tower test checks against gold.
    /// </summary>
    static void Build(string tile, string tower)
    {
        Host.Run("click " + tile);
        Host.Run("click ShopTowerManager." + tower);
        Host.Run("click ShopTowerManager.btnConfirm");
    }

    [Fact]
    public void StagePlaysRoundsOfWavesCostsLivesPaysRoundsAndEndsInAWinOrAGameOver()
    {
        // With no towers, the stage opens on 450 gold, 10 lives and round 1 of 3, and is expected
        // to be lost.
        GameServer server = Stage();
        try
        {
            Assert.Equal(new[] { "WorldMap_ID_1_Track_01", "WorldMap_UIMenu" }, SceneManager.loadedScenes);
            Assert.Equal("GET READY", Text("Manager.timeAnimation.textStartGame"));
            Assert.Equal(("450", "10", "Round 1/3"), (Text("Manager.TMPro_Gold"), Text("Manager.TMPro_Lives"), Text("Manager.TMPro_Round")));
            // Path 1 ends beside path 0's end, still inside the base.
            Transform end = Waypoints.groundPoints[1].Last();
            // Shifting the end by 0.5 on x gives it a position no other waypoint has. The
            // destination check below can then only pass if enemies target path 1's moved end.
            end.position += new Vector3(0.5f, 0, 0);
            Host.Run("click TimeManager.btnForward");
            WaitFor(() => Manager.instance._currentRound == 2);
            // Round 1 ends with 450 + 75 = 525 gold and 10 - 3 = 7 lives.
            Assert.Equal(("525", "7"), (Text("Manager.TMPro_Gold"), Text("Manager.TMPro_Lives")));
            // Round 2 makes path 1 the active path, so its ground enemies are checked against the
            // moved end point.
            Assert.Equal(1, AnimationPath.instance.newPathIDActive);
            WaitFor(() => UnityEngine.Object.FindObjectsOfType(typeof(GroundEnemy)).Length > 0);
            Assert.All(UnityEngine.Object.FindObjectsOfType(typeof(GroundEnemy)).Cast<GroundEnemy>(), e => Assert.Equal(end.position, e.GetComponent<UnityEngine.AI.NavMeshAgent>().destination));
            // Nothing stops the enemies, so play ends only when the lives run out.
            WaitFor(() => Manager.instance.statusGame != StatusGame.play);
            Assert.Equal(StatusGame.GameOver, Manager.instance.statusGame);
            Assert.Equal("0", Text("Manager.TMPro_Lives"));
            Assert.Equal("GAME OVER", Text("BannerManager.gameOver.text"));
        }
        finally { server.Stop(); }

        // A second, fresh server: four Sharp towers at 100 each spend 400 of the 450 gold and
        // clear all three rounds.
        server = Stage();
        try
        {
            foreach (string tile in new[] { "Tile_1", "Tile_2", "Tile_3", "Tile_4" })
                Build(tile, "Sharp_Tower");
            Host.Run("click TimeManager.btnForward");
            WaitFor(() => Manager.instance.statusGame != StatusGame.play);
            Assert.Equal(StatusGame.PlayerWins, Manager.instance.statusGame);
            Assert.Equal("YOU WIN", Text("BannerManager.playerWins.text"));
            Assert.Equal("Round 3/3", Text("Manager.TMPro_Round"));
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void SkillsBoughtAtHomeChangeLivesCostsTowersAndRoundEmerald()
    {
        GameServer server = Stage(db =>
        {
            foreach (Type_Skill skill in new[] { Type_Skill.Inc_Number_Lives, Type_Skill.Dec_Towers_BuildCost, Type_Skill.Inc_Towers_Dmg, Type_Skill.Inc_Towers_Range,
                Type_Skill.Dec_Towers_Cooldown, Type_Skill.Dec_Towers_BuildingTime, Type_Skill.Inc_Resources_PerRound })
                db.skillData.Add(new SkillData(skill, 1));
        });
        try
        {
            // Each skill is at level 1: lives go from 10 to 11 and the Sharp tower's cost from 100
            // to 95.
            Assert.Equal("11", Text("Manager.TMPro_Lives"));
            Host.Run("click Tile_1");
            Assert.Equal("95", Text("ShopTowerManager.Sharp_Tower.cost"));
            TowerLv sharp = ManagerLoadDataUsedInGame.instance.GetTowerInfoByTowerID(Type_Tower.Sharp_Tower);
            // Cooldown and building time are rounded to two decimals so float noise in the derived
            // values does not break the comparison.
            Assert.Equal((10.5f, 6.3f, 1.14f, 1.9f), (sharp.damage, sharp.range, (float)Math.Round(sharp.cooldown, 2), (float)Math.Round(sharp.buildingTime, 2)));
            // Round 1 pays 79 with the resources skill, against the 75 gold the loss test saw
            // after round 1.
            Assert.Equal(79, ManagerLoadDataUsedInGame.instance.GetResourcesWinPerRound(1));
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void EachTowerTypeHitsItsWayAndTowersAreUpgradedSoldAndBoughtOnlyWithEnoughEmerald()
    {
        GameServer server = Stage();
        try
        {
            foreach (string tower in new[] { "Sharp_Tower", "Missile_Tower", "Plasma_Tower", "Sonic_Tower", "Laser_Tower", "Ice_Tower" })
            {
                // Each tower is built on Tile_1 of a freshly restarted stage. Gold must therefore
                // read 450 minus its cost, e.g. 350 for the 100-gold Sharp tower.
                Build("Tile_1", tower);
                int cost = ManagerLoadDataUsedInGame.instance.GetCostToBuiltByTowerID((Type_Tower)Enum.Parse(typeof(Type_Tower), tower)).costToBuild;
                Assert.Equal((450 - cost).ToString(), Text("Manager.TMPro_Gold"));
                Host.Run("click TimeManager.btnForward");
                bool frozen = false;
                // frozen is ORed on every poll, so a freeze seen once stays seen. The wait ends on
                // a freeze for the Ice tower or on any kill. The assert below then demands the
                // freeze for Ice and a kill for the others.
                WaitFor(() => (frozen |= UnityEngine.Object.FindObjectsOfType(typeof(FrezzeEnemy)).Cast<FrezzeEnemy>().Any(f => f._anim)) && tower == "Ice_Tower"
                    || GameResumen.instance.scoreManager.numEnemysDestroyed > 0, 30);
                Assert.True(tower == "Ice_Tower" ? frozen : GameResumen.instance.scoreManager.numEnemysDestroyed > 0, tower);
                Host.Run("click TimeManager.btnPause");
                // Restart with confirm reloads the stage and wait 1 gives it time, so the next
                // tower again starts from 450 gold.
                Host.Run("click TimeManager.btnRestart");
                Host.Run("click TimeManager.btnRestart.btn_Yes");
                Host.Run("wait 1");
            }

            Build("Tile_1", "Sharp_Tower");
            Assert.Equal("350", Text("Manager.TMPro_Gold"));
            Host.Run("click Tile_1");
            // The upgrade costs 40 (350 to 310) and raises Sharp damage to 12 and range to 6.6.
            Host.Run("click ShopTowerManager.btnUpgrade");
            Tower sharp = UnityEngine.Object.FindObjectsOfType(typeof(Tower)).Cast<Tower>().Single();
            Assert.NotEqual(0f, sharp.transform.rotation.eulerAngles.y);
            Assert.Equal(("310", 12f, 6.6f), (Text("Manager.TMPro_Gold"), sharp.currentTowerLvUpgrade.damage, sharp.currentTowerLvUpgrade.range));
            Assert.Contains("Sharp_Tower.level1: [LevelMark]", Host.Show("Sharp_Tower"));
            // Selling pays 91, so gold goes from 310 to 401 and the tile is empty again.
            Assert.Equal("91", Text("ShopTowerManager.TMPro_Sell"));
            Host.Run("click ShopTowerManager.btnSell");
            Assert.Equal("401", Text("Manager.TMPro_Gold"));
            Assert.True(Host.Find("Tile_1").GetComponent<TileNode>().IsEmpty);

            Build("Tile_1", "Laser_Tower");
            Build("Tile_2", "Laser_Tower");
            // Two Laser towers take 401 down to 1, so each costs 200. With 1 gold left, the
            // 100-gold Sharp tower cannot be picked.
            Assert.Equal("1", Text("Manager.TMPro_Gold"));
            Host.Run("click Tile_3");
            Assert.Equal("ShopTowerManager.Sharp_Tower is not interactable", Host.Run("click ShopTowerManager.Sharp_Tower"));
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void LaserBeamThatHitsNothingGoesAHundredOnEndsAndLeavesTheBeamMaterialAssetAlone()
    {
        GameServer server = Stage();
        try
        {
            Build("Tile_1", "Laser_Tower");
            Shoot_Laser laser = UnityEngine.Object.FindObjectsOfType(typeof(Shoot_Laser)).Cast<Shoot_Laser>().Single();
            LineRenderer line = Host.Find("Beam").GetComponent<LineRenderer>();
            // The beam's line renderer turns on with the first shot; the second argument gives the
            // wait a limit of 60.
            WaitFor(() => line.enabled, 60);
            // Turning off every enemy collider leaves the beam nothing to hit.
            foreach (Collider collider in UnityEngine.Object.FindObjectsOfType(typeof(Collider)))
                if (collider.gameObject.tag == TagKey.Enemy)
                    collider.enabled = false;
            Engine.Run(0.1f);
            // With no hit, the end point sits 100 units from the start, compared to two decimal
            // places.
            Assert.Equal(100f, Vector3.Distance(Host.Find("BeamStart").transform.position, Host.Find("BeamEnd").transform.position), 2);
            Host.Run("wait 2");
            Assert.False(line.enabled);
            // The beam prefab's shared material still has a zero texture offset, which is how the
            // test sees the asset left alone.
            Assert.Equal(new Vector2(0, 0), laser.prefab_Beam.GetComponent<LineRenderer>().sharedMaterial.mainTextureOffset);
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void InStageControlsPauseSpeedUpGoHomeAndRestart()
    {
        GameServer server = Stage();
        try
        {
            // Pause sets timeScale to 0 and shows the tools, and Continue returns it to 1. Forward
            // toggles between 10, with the fast-forward image, and 1.
            Host.Run("click TimeManager.btnPause");
            Assert.Equal(0f, Time.timeScale);
            Assert.True(Active("TimeManager.containerTools"));
            Host.Run("click TimeManager.btnContinue");
            Assert.Equal(1f, Time.timeScale);
            Host.Run("click TimeManager.btnForward");
            Assert.Equal((10f, "[FastForward]"), (Time.timeScale, Text("TimeManager.currentImgForward")));
            Host.Run("click TimeManager.btnForward");
            Assert.Equal(1f, Time.timeScale);

            // A life is lost before restarting, so lives reading 10 again after the restart shows
            // a real reset.
            WaitFor(() => Manager.instance._lives < 10);
            Host.Run("click TimeManager.btnPause");
            Host.Run("click TimeManager.btnRestart");
            Host.Run("click TimeManager.btnRestart.btn_Yes");
            Host.Run("wait 1");
            Assert.Equal(new[] { "WorldMap_ID_1_Track_01", "WorldMap_UIMenu" }, SceneManager.loadedScenes);
            Assert.Equal(("10", 1f), (Text("Manager.TMPro_Lives"), Time.timeScale));

            Host.Run("click TimeManager.btnPause");
            Host.Run("click TimeManager.btnHome");
            // No closes the home confirmation and leaves the stage loaded; Yes unloads both stage
            // scenes and loads Home.
            Host.Run("click TimeManager.btnHome.btn_No");
            Assert.False(Active("TimeManager.btnHome.container"));
            Host.Run("click TimeManager.btnHome");
            Host.Run("click TimeManager.btnHome.btn_Yes");
            Host.Run("wait 1");
            Assert.Equal(new[] { "Home" }, SceneManager.loadedScenes);
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void GameTutorialRunsOnTheFirstStageThenTheGameStartsAndItIsNotShownAgain()
    {
        GameServer server = Stage(tutorialDone: false);
        try
        {
            // After waiting 12, the tutorial is up while round 1 is held: the round start
            // animation does not run until all four steps are done.
            Host.Run("wait 12");
            Assert.True(Active("TutorialGame.container"));
            Assert.Equal(1, Manager.instance._currentRound);
            Assert.False(Active("Manager.timeAnimation.RoundStartGame"));
            foreach (string step in new[] { "step_InfoButtons", "step_GeneralInformation", "step_ProcessToBuildTower", "step_TypeTowers" })
            {
                Assert.True(Active("TutorialGame.managerTutorialGame." + step + ".gameObject"), step);
                Host.Run("click TutorialGame.managerTutorialGame." + step + ".btnNext");
            }
            Assert.False(Active("TutorialGame.container"));
            Assert.True(Active("Manager.timeAnimation.RoundStartGame"));
            // Finishing the last step stores the tutorial as done, so the restart below does not
            // show it.
            Assert.True(LoadData.instance.itemDB.IsTutorialDone(Type_Tutorial.Game_Tutorial));

            Host.Run("click TimeManager.btnPause");
            Host.Run("click TimeManager.btnRestart");
            Host.Run("click TimeManager.btnRestart.btn_Yes");
            Host.Run("wait 1");
            Assert.False(Active("TutorialGame.container"));
            Assert.True(Active("Manager.timeAnimation.RoundStartGame"));
        }
        finally { server.Stop(); }

        server = Stage(tutorialDone: false);
        try
        {
            // Skip on the first step closes the tutorial and stores it as done, just as finishing
            // does.
            Host.Run("click TutorialGame.managerTutorialGame.step_InfoButtons.btnSkip");
            Assert.False(Active("TutorialGame.container"));
            Assert.True(LoadData.instance.itemDB.IsTutorialDone(Type_Tutorial.Game_Tutorial));
        }
        finally { server.Stop(); }
    }
}
