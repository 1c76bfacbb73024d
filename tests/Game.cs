using System.IO;
using System.Net;
using System.Net.Sockets;

// Starts the game as the example does, on a fresh data folder of the test's own.
public static class Game
{
    public static string Assets
    {
        get
        {
            string dir = System.AppContext.BaseDirectory;
            // Walks up from the test binaries' folder until one holds src/Assets, so the tests
            // find the game's assets wherever they are built.
            while (!Directory.Exists(Path.Combine(dir, "src", "Assets")))
                dir = Path.GetDirectoryName(dir);
            return Path.Combine(dir, "src", "Assets");
        }
    }

    /// <summary>The text of the active text named name.</summary>
    public static string Text(string name) { return Host.Show(name).Split(": ", 2)[1]; }

    public static bool Active(string name) { UnityEngine.GameObject go = Host.Find(name); return go != null && go.activeInHierarchy; }

    /// <summary>Steps the game until condition holds or the simulated seconds have passed.</summary>
    public static void WaitFor(System.Func<bool> condition, float seconds = 200)
    {
        // The condition is checked before each step, so nothing is run if it already holds. Time
        // moves in 0.5 s steps, so the default 200 s allows at most 400 steps.
        for (float t = 0; t < seconds && !condition(); t += 0.5f)
            UnityEngine.Engine.Run(0.5f);
    }

    public static string NewDataFolder()
    {
        return Directory.CreateTempSubdirectory("tdawaken").FullName;
    }

    /// <summary>The server stand-in on a free loopback port, its data in the folder; returns it and its address.</summary>
    public static (GameServer server, string url) StartServer(string dataFolder)
    {
        // Port 0 lets the OS pick a free loopback port. The probe is stopped so that the server
        // can bind that port next.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        var server = new GameServer(Path.Combine(dataFolder, "server.json"));
        server.Start(port);
        return (server, "http://127.0.0.1:" + port + "/tdawaken/");
    }

    /// <summary>
    /// With the server stand-in: a first start that ends the home tutorial and lets edit change the save data,
    /// then the start the test looks at.
    /// </summary>
    public static GameServer StartHome(string dataFolder, System.Action<ItemDatabase> edit = null)
    {
        var (server, url) = StartServer(dataFolder);
        // The first start only ends the home tutorial, so the start the test looks at opens on the
        // home menu.
        Start(dataFolder, url);
        Host.Run("click TutorialHome.managerTutorialHome.step_Welcome.btnSkip");
        edit?.Invoke(LoadData.instance.itemDB);
        // Saves the edited data, so the second start loads it from saveData.json.
        LoadData.instance.Save();
        Start(dataFolder, url);
        return server;
    }

    /// <summary>Starts from Intro; with no server given, the address points at a closed loopback port.</summary>
    public static void Start(string dataFolder, string server = "http://127.0.0.1:9/tdawaken/")
    {
        Host.Start(dataFolder, server, Assets);
    }
}
