// A stand-in for TD Awaken's game server (not the real one): it answers the routes under /tdawaken/ that the
// game's LoadDataServ and LogInRegister call, on 127.0.0.1, keeping its data in a JSON file. Lists are JSON
// arrays, with the field names and numeric enums of the game's ItemDatabaseServ.cs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Web;

public class GameServer
{
    public class User { public int playerID; public string username; public string password; public string role; }
    public class Score { public int playerID; public int mapID; public int typeStage; public int difficulty; public int score; public int rating; public string period; }
    public class Message { public int id; public int playerID; public string msg; public int typeReward; public int amount; public string expireDate; }
    public class CheckIn { public int playerID; public string lastDay; public int cleared; }
    public class Reward { public int id; public string description; public int typeReward; public int amount; }
    public class AdShow { public int storeID; public int typeAd; }

    public class Data
    {
        public int nextPlayerID = 1;
        public int nextMessageID = 1;
        public List<User> users = new List<User>();
        public List<Score> scores = new List<Score>();
        public List<Message> messages = new List<Message>();
        public List<CheckIn> checkIns = new List<CheckIn>();
        public List<Reward> rewardHighScore = new List<Reward>
        {
            new Reward { id = 1, description = "1st place", typeReward = 2, amount = 3 },
            new Reward { id = 2, description = "2nd place", typeReward = 1, amount = 10 },
            new Reward { id = 3, description = "3rd place", typeReward = 0, amount = 500 },
        };
        public List<Reward> rewardTotalScore = new List<Reward>
        {
            new Reward { id = 1, description = "1st place", typeReward = 2, amount = 5 },
            new Reward { id = 2, description = "Top 10", typeReward = 0, amount = 300 },
        };
        // Gold 0, Gem 1, Ruby 2, one reward a day of the 7-day check-in.
        public List<Reward> dailyRewards = new List<Reward>
        {
            new Reward { id = 1, typeReward = 0, amount = 50 }, new Reward { id = 2, typeReward = 0, amount = 100 },
            new Reward { id = 3, typeReward = 1, amount = 2 }, new Reward { id = 4, typeReward = 0, amount = 150 },
            new Reward { id = 5, typeReward = 1, amount = 4 }, new Reward { id = 6, typeReward = 0, amount = 250 },
            new Reward { id = 7, typeReward = 2, amount = 1 },
        };
        // PlayStore 0, AppStore 1, Amazon 2; SkippableVideo 0, RewardVideo 1.
        public List<AdShow> adShow = new List<AdShow>
        {
            new AdShow { storeID = 0, typeAd = 0 }, new AdShow { storeID = 0, typeAd = 1 },
            new AdShow { storeID = 1, typeAd = 0 }, new AdShow { storeID = 1, typeAd = 1 },
            new AdShow { storeID = 2, typeAd = 1 },
        };
    }

    static readonly JsonSerializerOptions json = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };
    readonly string dataFile;
    readonly Func<DateTime> now;
    readonly Random random = new Random();
    HttpListener listener;
    Data data;

    public GameServer(string dataFile, Func<DateTime> now = null)
    {
        this.dataFile = dataFile;
        this.now = now ?? (() => DateTime.Now);
        data = File.Exists(dataFile) ? JsonSerializer.Deserialize<Data>(File.ReadAllText(dataFile), json) : new Data();
    }

    public void Start(int port)
    {
        listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        listener.BeginGetContext(OnRequest, null);
    }

    public void Stop()
    {
        listener.Close();
    }

    void OnRequest(IAsyncResult result)
    {
        HttpListenerContext context;
        try { context = listener.EndGetContext(result); }
        catch (Exception) { return; }
        listener.BeginGetContext(OnRequest, null);
        int status;
        string body;
        lock (data)
        {
            try { (status, body) = Handle(context.Request); }
            catch (Exception e) { (status, body) = (500, "[]"); Console.WriteLine(e); }
            File.WriteAllText(dataFile, JsonSerializer.Serialize(data, json));
        }
        context.Response.StatusCode = status;
        byte[] bytes = Encoding.UTF8.GetBytes(status == 304 ? string.Empty : body);
        context.Response.ContentType = "application/json";
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        context.Response.Close();
    }

    static string Json(object value) { return JsonSerializer.Serialize(value, json); }

    string Today { get { return now().ToString("yyyyMMdd"); } }
    string Period { get { return now().ToString("yyyyMM"); } }

    (int, string) Handle(HttpListenerRequest request)
    {
        string path = Uri.UnescapeDataString(request.Url.AbsolutePath);
        const string root = "/tdawaken/";
        if (!path.StartsWith(root))
            return (404, "[]");
        string[] parts = path.Substring(root.Length).Split('/', 2);
        string route = parts[0];
        string[] args = parts.Length > 1 && parts[1].Length > 0 ? parts[1].Split('&') : new string[0];
        var form = new Dictionary<string, string>();
        if (request.HttpMethod == "POST")
        {
            var fields = HttpUtility.ParseQueryString(new StreamReader(request.InputStream).ReadToEnd());
            foreach (string key in fields.AllKeys)
                form[key] = fields[key];
        }

        switch (request.HttpMethod + " " + route)
        {
            case "GET createGuestUser": return CreateGuestUser();
            case "POST logIn": return LogIn(form["username"], form["password"]);
            case "POST register": return Register(int.Parse(form["playerID"]), form["username"], form["password"]);
            case "POST rankingData":
                data.scores.Add(new Score
                {
                    playerID = int.Parse(form["playerID"]), mapID = int.Parse(form["mapID"]), typeStage = int.Parse(form["typeStage"]),
                    difficulty = int.Parse(form["difficulty"]), score = int.Parse(form["score"]), rating = int.Parse(form["rating"]), period = Period,
                });
                return (200, "[]");
            case "GET rankingHighScore": return Ranking(args, scores => (scores.Max(s => s.score), scores.Max(s => s.rating)));
            case "GET rankingTotalScore": return Ranking(args, scores => (scores.Sum(s => s.score), scores.Sum(s => s.rating)));
            case "GET rewardRankingHighScore": return (200, Json(data.rewardHighScore));
            case "GET rewardRankingTotalScore": return (200, Json(data.rewardTotalScore));
            case "GET rankingLeftDay":
                int left = DateTime.DaysInMonth(now().Year, now().Month) - now().Day + 1;
                return (200, Json(new[] { new { dayLeft = left + (left == 1 ? " day" : " days") } }));
            case "GET keysUserPerDay": return (200, Json(new[] { new { dailyReward = CheckInOf(int.Parse(args[0])).lastDay == Today ? 0 : 1 } }));
            case "POST checkInDailyReward": return PostCheckIn(int.Parse(form["playerID"]));
            case "GET userProgressCheckInDailyReward":
                CheckIn progress = CheckInOf(int.Parse(args[0]));
                return (200, Json(data.dailyRewards.Select(r => new { r.id, r.typeReward, r.amount, clear = r.id <= progress.cleared })));
            case "GET messageUserData":
                int player = int.Parse(args[0]);
                return (200, Json(data.messages.Where(m => m.playerID == player).Select(m => new { m.id, m.msg, m.typeReward, m.amount, m.expireDate })));
            case "POST messageUserData":
                int removed = data.messages.RemoveAll(m => m.playerID == int.Parse(form["playerID"]) && m.id == int.Parse(form["id"]));
                return (removed > 0 ? 200 : 404, "[]");
            case "GET adShow":
                int store = int.Parse(args[0]);
                return (200, Json(data.adShow.Where(a => a.storeID == store)));
        }
        return (404, "[]");
    }

    (int, string) CreateGuestUser()
    {
        int id = data.nextPlayerID++;
        var user = new User { playerID = id, username = "Guest" + id, password = Password(), role = "ROLE_GUEST" };
        data.users.Add(user);
        return (200, Json(new[] { user }));
    }

    string Password()
    {
        const string chars = "abcdefghijkmnpqrstuvwxyz23456789";
        return new string(Enumerable.Range(0, 10).Select(_ => chars[random.Next(chars.Length)]).ToArray());
    }

    (int, string) LogIn(string username, string password)
    {
        User user = data.users.FirstOrDefault(u => u.username == username && u.password == password);
        return user == null ? (404, "[]") : (200, Json(new[] { user }));
    }

    (int, string) Register(int playerID, string username, string password)
    {
        if (data.users.Any(u => u.username == username && u.playerID != playerID))
            return (304, string.Empty);
        User user = data.users.FirstOrDefault(u => u.playerID == playerID);
        if (user == null)
            return (500, "[]");
        user.username = username;
        user.password = password;
        user.role = "ROLE_USER";
        return (200, Json(new[] { user }));
    }

    // The players of a track in this period, ranked by the score the rule gives; getAllPlayers False keeps the asking player's line.
    (int, string) Ranking(string[] args, Func<List<Score>, (int score, int rating)> rule)
    {
        int mapID = int.Parse(args[0]), typeStage = int.Parse(args[1]), difficulty = int.Parse(args[2]), playerID = int.Parse(args[3]);
        bool all = bool.Parse(args[4]);
        var lines = data.scores
            .Where(s => s.mapID == mapID && s.typeStage == typeStage && s.difficulty == difficulty && s.period == Period)
            .GroupBy(s => s.playerID)
            .Select(g => new { playerID = g.Key, result = rule(g.ToList()) })
            .Select(x => new { x.playerID, total = x.result.score, x.result.rating })
            .OrderByDescending(x => x.total).ToList()
            .Select((x, i) => new
            {
                x.playerID,
                line = new
                {
                    place = i + 1, username = data.users.FirstOrDefault(u => u.playerID == x.playerID)?.username ?? string.Empty,
                    mapID, typeStage, difficulty, score = x.total, x.rating,
                },
            });
        return (200, Json(lines.Where(x => all || x.playerID == playerID).Select(x => x.line)));
    }

    CheckIn CheckInOf(int playerID)
    {
        CheckIn checkIn = data.checkIns.FirstOrDefault(c => c.playerID == playerID);
        if (checkIn == null)
            data.checkIns.Add(checkIn = new CheckIn { playerID = playerID, lastDay = string.Empty });
        return checkIn;
    }

    // Uses today's key: the next day of the 7-day progress is cleared and its reward reaches the player as a message.
    (int, string) PostCheckIn(int playerID)
    {
        CheckIn checkIn = CheckInOf(playerID);
        if (checkIn.lastDay == Today)
            return (304, string.Empty);
        checkIn.lastDay = Today;
        checkIn.cleared = checkIn.cleared % data.dailyRewards.Count + 1;
        Reward reward = data.dailyRewards[checkIn.cleared - 1];
        data.messages.Add(new Message
        {
            id = data.nextMessageID++, playerID = playerID, msg = "Daily check-in reward, day " + checkIn.cleared,
            typeReward = reward.typeReward, amount = reward.amount, expireDate = now().AddDays(30).ToString("yyyy-MM-dd"),
        });
        return (200, "[]");
    }
}
