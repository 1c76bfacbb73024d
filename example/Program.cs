using System;

// Starts TD Awaken from its first scene and reads typed commands on standard input, one a line.
// Settings come from the command line or the environment, with defaults that work from the repository root:
//   --data DIR      (TDAWAKEN_DATA)    where the save data and PlayerPrefs are kept      [.save]
//   --server URL    (TDAWAKEN_SERVER)  the game server's address                          [http://127.0.0.1:3977/tdawaken/]
//   --assets DIR    (TDAWAKEN_ASSETS)  the game's Assets folder (Resources, StreamingAssets) [src/Assets]
//   --scene NAME                       the first scene                                    [Intro]
public static class Program
{
    public static int Main(string[] args)
    {
        string data = Setting(args, "--data", "TDAWAKEN_DATA", ".save");
        string server = Setting(args, "--server", "TDAWAKEN_SERVER", "http://127.0.0.1:3977/tdawaken/");
        string assets = Setting(args, "--assets", "TDAWAKEN_ASSETS", "src/Assets");
        string scene = Setting(args, "--scene", null, Type_Scene.Intro.ToString());

        Host.Start(data, server, assets, scene);
        Console.WriteLine("ready: " + Host.Run("scene"));
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            string answer = Host.Run(line);
            if (answer.Length > 0)
                Console.WriteLine(answer);
        }
        return 0;
    }

    static string Setting(string[] args, string option, string variable, string fallback)
    {
        int i = Array.IndexOf(args, option);
        if (i >= 0 && i + 1 < args.Length)
            return args[i + 1];
        string value = variable != null ? Environment.GetEnvironmentVariable(variable) : null;
        return string.IsNullOrEmpty(value) ? fallback : value;
    }
}
