/*
 * Exercises LoadData on its own, with no scene: both Unity data paths point at a temp folder and
 * the engine is reset, then a rating and resources are saved, loaded back, and gone after Delete.
 * The assembly attribute turns off parallel runs, so no test in the assembly runs alongside
 * another.
 */
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SaveDataTests
{
    [Fact]
    public void ProgressIsSavedLoadedBackAndGoneAfterDelete()
    {
        string folder = Directory.CreateTempSubdirectory("tdawaken").FullName;
        Application.persistentDataPath = Application.dataPath = folder;
        Engine.Reset();
        var loadData = new GameObject("LoadData").AddComponent<LoadData>();

        loadData.LoadInformation();
        loadData.UpdateRatingData(Type_Stage.WorldMap_ID_1_Track_01, Difficulty.Easy, 120, 2);
        loadData.UpdateResourcesData(50, 3, 1);
        loadData.Save();
        Assert.True(File.Exists(Path.Combine(folder, "saveData.json")));

        loadData.LoadInformation();
        RatingData rating = Assert.Single(loadData.itemDB.ratingData);
        Assert.Equal((Type_Stage.WorldMap_ID_1_Track_01, Difficulty.Easy, 120, 2), (rating.typeStage, rating.difficulty, rating.score, rating.rating));
        Assert.Equal((50, 3, 1), (loadData.itemDB.resourcesData.gold, loadData.itemDB.resourcesData.gem, loadData.itemDB.resourcesData.ruby));

        loadData.Delete();
        // After Delete, loading again gives an empty rating list and 0 gold.
        loadData.LoadInformation();
        Assert.Empty(loadData.itemDB.ratingData);
        Assert.Equal(0, loadData.itemDB.resourcesData.gold);
    }
}
