/*
 * Checks a first launch from a new data folder: Game.Start ends on Home with the seeded tower
 * levels, reset data and saveData.json, and the welcome tutorial shows. After the tutorial is
 * skipped and resources are saved, a second start on the same folder shows those resources and no
 * welcome.
 */
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests
{
    [Fact]
    public void IntroLoadsAndProcessesTheSaveDataThenHomeComesUpAndANextStartFindsTheProgress()
    {
        string data = Game.NewDataFolder();
        Game.Start(data);

        Assert.Equal(new[] { "Home" }, SceneManager.loadedScenes);
        ItemDatabase db = LoadData.instance.itemDB;
        Assert.Equal(1, db.towerLvData.Single(x => x.towerID == Type_Tower.Sharp_Tower).towerLv);
        Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, db.towerLvData.Select(x => (int)x.towerID).OrderBy(x => x));
        Assert.Contains(db.resetData, x => x.version == "1.1.0" && x.resetData == Reset_Data.AchievementData);
        Assert.True(File.Exists(Path.Combine(data, "saveData.json")));
        Assert.Contains("TutorialHome.step_Welcome.text: Welcome to TD Awaken!", Host.Show());

        Host.Run("click TutorialHome.managerTutorialHome.step_Welcome.btnSkip");
        // Gold 120, gem 4 and ruby 1 are saved, so the second start must read them back from disk.
        LoadData.instance.UpdateResourcesData(120, 4, 1);
        LoadData.instance.Save();

        Game.Start(data);
        Host.Run("click MenuManager.btnCampaing");
        Assert.Equal("ResourcesManager.TMPro_Gold: 120\nResourcesManager.TMPro_Gem: 4\nResourcesManager.TMPro_Ruby: 1",
            Host.Show("ResourcesManager.resourcesContainer").Replace("\r", ""));
        Assert.DoesNotContain("Welcome to TD Awaken!", Host.Show());
    }
}
