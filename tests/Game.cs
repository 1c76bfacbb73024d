using System.IO;
using UnityEngine;

// Starts the game as the example does, on a fresh data folder of the test's own.
public static class Game
{
    public static string Assets
    {
        get
        {
            string dir = Directory.GetCurrentDirectory();
            while (!Directory.Exists(Path.Combine(dir, "src", "Assets")))
                dir = Path.GetDirectoryName(dir);
            return Path.Combine(dir, "src", "Assets");
        }
    }

    public static string NewDataFolder()
    {
        return Directory.CreateTempSubdirectory("tdawaken").FullName;
    }

    /// <summary>Starts from Intro; with no server given, the address points at a closed loopback port.</summary>
    public static void Start(string dataFolder, string server = "http://127.0.0.1:9/tdawaken/")
    {
        Host.Start(dataFolder, server, Assets);
    }
}
