using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
public class Dbg
{
    readonly ITestOutputHelper o; public Dbg(ITestOutputHelper o) { this.o = o; }
    [Fact]
    public void Run()
    {
        string data = Game.NewDataFolder();
        Game.Start(data);
        Host.Run("click TutorialHome.managerTutorialHome.step_Welcome.btnSkip");
        Host.Run("click MenuManager.btnCampaing");
        Host.Run("click Track_01");
        Host.Run("click TutorialGame.managerTutorialGame.step_InfoButtons.btnSkip");
        Host.Run("click Tile_1"); Host.Run("click ShopTowerManager.Laser_Tower"); Host.Run("click ShopTowerManager.btnConfirm");
        for (int i = 0; i < 1200; i++)
        {
            Engine.Step();
            if (Time.time < 16 || i % 10 != 0) continue;
            var shoot = (Shoot)UnityEngine.Object.FindObjectsOfType(typeof(Shoot))[0];
            var f = typeof(Shoot).GetField("state_Tower", BindingFlags.NonPublic|BindingFlags.Instance);
            var tg = (Shoot.Targets)typeof(Shoot).GetField("targets", BindingFlags.NonPublic|BindingFlags.Instance).GetValue(shoot);
            var pp = (Shoot.PivotManager)typeof(ShootPivotPoint).GetField("pivotManager").GetValue(shoot);
            string a = tg.targets.Count > 0 ? Vector3.Angle(pp.offsetPivot.forward, (tg.targets[0].position - pp.offsetPivot.position).normalized).ToString("0.0") : "-";
            var enemies = UnityEngine.Object.FindObjectsOfType(typeof(Enemy)).Cast<Enemy>().Select(e => "hp" + e.GetComponent<EnemyHealth>()._health).ToList();
            o.WriteLine($"{Time.time:0.0} state={f.GetValue(shoot)} targets={tg.targets.Count} angle={a} offy={pp.offsetPivot.position} {string.Join(";", enemies)}");
            if (Time.time > 21) break;
        }
    }
}
