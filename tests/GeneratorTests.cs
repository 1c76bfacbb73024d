/*
 * Runs the game with GamePlayGenerator passed to Host.Start on the shipped assets and checks the
 * written game-detail file, whose lines hold '|'-separated fields: track at 1, difficulty at 2,
 * round at 3, wave at 4, enemy fields at 5 to 8, count at 9 and path at 10. It then runs again on
 * a copy of the assets with two round healths lowered and checks the total count.
 */
using System.IO;
using System.Linq;
using RoundGenerator;
using UnityEngine;
using Xunit;

public class GeneratorTests
{
    [Fact]
    public void GeneratorWritesTheGameDetailOfEveryTrackWorkedOutFromTheShippedData()
    {
        string data = Game.NewDataFolder();
        Host.Start(data, "http://127.0.0.1:9/tdawaken/", Game.Assets, "GamePlayGenerator");

        string[] lines = File.ReadAllLines(Path.Combine(data, @"C:\Users\NorvoLia\Desktop\GamePlay\Generate_GameDetail.txt"));
        var detail = lines.Select(l => l.Split('|')).ToList();
        // Each track must show as many distinct round numbers as its round count: 15, 20 and 25.
        foreach (var (track, difficulty, rounds) in new[] { ("WorldMap_ID_1_Track_01", "Easy", 15), ("WorldMap_ID_1_Track_02", "Medium", 20), ("WorldMap_ID_1_Track_03", "Hard", 25) })
            Assert.Equal(rounds, detail.Where(d => d[1] == track && d[2] == difficulty).Select(d => d[3]).Distinct().Count());

        // The first track: spiders of level 1 only (100% appearance), as many as each round's health holds,
        // split over the waves by their share of the round's health, the path changing every 5 rounds.
        var group = JsonUtility.FromJson<ItemDBGroup>(File.ReadAllText(Path.Combine(Game.Assets, "StreamingAssets", "streamGamePlayGeneratorDataGroup.json")));
        var db = JsonUtility.FromJson<ItemStreamDatabase>(File.ReadAllText(Path.Combine(Game.Assets, "StreamingAssets", "streamData.json")));
        int spiderHealth = db.enemyLvInfo.Single(e => e.enemyID == Type_Enemy.Dwarf_Spider && e.enemyLv == 1).health;
        var first = detail.Where(d => d[1] == "WorldMap_ID_1_Track_01" && d[2] == "Easy").ToList();
        Assert.All(first, d => Assert.Equal(new[] { "Dwarf_Spider", "1", "0", "0" }, d.Skip(5).Take(4)));
        int[][] waves = { new[] { 0, 2, 2 }, new[] { 1, 2, 2 }, new[] { 1, 2, 3 } };
        for (int round = 1; round <= 15; round++)
        {
            var inRound = first.Where(d => d[3] == round.ToString()).ToList();
            int health = group.trackHealthInfo.Single(t => t.roundID == round).roundHealth;
            // Integer division: the spider counts of a round add up to the round's health divided
            // by one spider's health, with the remainder dropped.
            Assert.Equal(health / spiderHealth, inRound.Sum(d => int.Parse(d[9])));
            // Counts for waves 1, 2 and 3 per block of five rounds: rounds 1 to 5 give 0, 2, 2;
            // rounds 6 to 10 give 1, 2, 2; rounds 11 to 15 give 1, 2, 3.
            Assert.Equal(new[] { 1, 2, 3 }.Select(w => inRound.Where(d => d[4] == w.ToString()).Sum(d => int.Parse(d[9]))), waves[(round - 1) / 5]);
            // The path is the block number modulo 2: rounds 1 to 5 and 11 to 15 give 0, since (11
            // - 1) / 5 = 2, and rounds 6 to 10 give 1.
            Assert.All(inRound, d => Assert.Equal((round - 1) / 5 % 2, int.Parse(d[10])));
        }

        // Rounds 1 and 2 at 90 health: one spider more than the rounds hold, the last one, still goes into a round.
        string assets = Directory.CreateTempSubdirectory("tdawaken").FullName;
        Directory.CreateDirectory(Path.Combine(assets, "StreamingAssets"));
        File.Copy(Path.Combine(Game.Assets, "StreamingAssets", "streamData.json"), Path.Combine(assets, "StreamingAssets", "streamData.json"));
        group.trackHealthInfo[0].roundHealth = group.trackHealthInfo[1].roundHealth = 90;
        File.WriteAllText(Path.Combine(assets, "StreamingAssets", "streamGamePlayGeneratorDataGroup.json"), JsonUtility.ToJson(group));
        data = Game.NewDataFolder();
        Host.Start(data, "http://127.0.0.1:9/tdawaken/", assets, "GamePlayGenerator");
        lines = File.ReadAllLines(Path.Combine(data, @"C:\Users\NorvoLia\Desktop\GamePlay\Generate_GameDetail.txt"));
        Assert.Equal(76, lines.Select(l => l.Split('|')).Where(d => d[1] == "WorldMap_ID_1_Track_01" && d[2] == "Easy").Sum(d => int.Parse(d[9])));
    }
}
