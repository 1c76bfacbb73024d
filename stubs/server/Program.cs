/*
 * Takes port and data file from arguments, then environment, then defaults, starts GameServer and
 * blocks forever.
 */
using System;
using System.IO;
using System.Threading;

// Starts the game server stand-in on 127.0.0.1.
//   --port N     (TDAWAKEN_SERVER_PORT)  [3977]
//   --data FILE  (TDAWAKEN_SERVER_DATA)  where its data is kept  [.save/server.json]
public static class Program
{
    public static void Main(string[] args)
    {
        int port = int.Parse(Setting(args, "--port", "TDAWAKEN_SERVER_PORT", "3977"));
        string file = Setting(args, "--data", "TDAWAKEN_SERVER_DATA", ".save/server.json");
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
        new GameServer(file).Start(port);
        Console.WriteLine("TD Awaken server stand-in on http://127.0.0.1:" + port + "/tdawaken/");
        Thread.Sleep(Timeout.Infinite);
    }

    static string Setting(string[] args, string option, string variable, string fallback)
    {
        int i = Array.IndexOf(args, option);
        if (i >= 0 && i + 1 < args.Length)
            return args[i + 1];
        string value = Environment.GetEnvironmentVariable(variable);
        return string.IsNullOrEmpty(value) ? fallback : value;
    }
}
