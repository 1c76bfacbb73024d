using UnityEngine;
using Xunit;

public class ServerSessionTests
{
    /// <summary>
    /// The first start creates a guest and keeps its name and password in PlayerPrefs; the second
    /// start must come back as the same player and fetch the daily key, here with dailyReward 1.
    /// </summary>
    [Fact]
    public void FirstStartCreatesAGuestAndKeepsItsCredentialsTheNextStartLogsInWithThemAndFetchesTheDailyKey()
    {
        string data = Game.NewDataFolder();
        var (server, url) = Game.StartServer(data);
        try
        {
            Game.Start(data, url);
            User guest = LoadDataServ.instance.itemDB.user;
            Assert.Equal("ROLE_GUEST", guest.role);
            Assert.Equal((guest.username, guest.password), (PlayerPrefs.GetString("Username"), PlayerPrefs.GetString("Password")));

            Game.Start(data, url);
            Assert.Equal((guest.playerID, guest.username), (LoadDataServ.instance.itemDB.user.playerID, LoadDataServ.instance.itemDB.user.username));
            Assert.Equal(1, LoadDataServ.instance.itemDB.keysUserPerDay.dailyReward);
        }
        finally { server.Stop(); }
    }

    /// <summary>
    /// The fields keep what was typed between Message calls, so each call changes only the fields
    /// it names; before the successful register, for example, only the confirm field is typed
    /// again.
    /// </summary>
    [Fact]
    public void LogInRegisterPageChecksTheFieldsRegistersLogsInAndReportsTheServersAnswers()
    {
        string data = Game.NewDataFolder();
        var (server, url) = Game.StartServer(data);
        try
        {
            Game.Start(data, url);
            Host.Run("click MenuManager.btnRanking");
            Host.Run("click RankingManager.logIn.btnLogIn");
            // With both fields empty, the empty-fields message comes back in full with its path.
            Assert.Equal("LogInRegister.LogIn.TMPro_Message: Username and password can't be empty.", Message("LogIn", "click LogInRegister.LogIn.btnLogin"));
            Host.Run("click LogInRegister.LogIn.btnRegister");
            Assert.Contains("Username is too short", Message("Register", "type LogInRegister.Register.InputField_UserName bob", "click LogInRegister.Register.btnRegister"));
            Assert.Contains("Password is too short", Message("Register", "type LogInRegister.Register.InputField_UserName alice", "type LogInRegister.Register.InputField_Password short", "click LogInRegister.Register.btnRegister"));
            Assert.Contains("Passwords don't match.", Message("Register", "type LogInRegister.Register.InputField_Password pass#word1", "type LogInRegister.Register.InputField_ConfirmPassword password2", "click LogInRegister.Register.btnRegister"));
            Assert.Contains("You have successfully registered.", Message("Register", "type LogInRegister.Register.InputField_ConfirmPassword pass#word1", "click LogInRegister.Register.btnRegister"));
            // Two simulated seconds let the server's answer arrive before the state is checked.
            Host.Run("wait 2");
            Assert.True(LoadDataServ.instance.loggedIn);
            Assert.Equal(("alice", "ROLE_USER"), (LoadDataServ.instance.itemDB.user.username, LoadDataServ.instance.itemDB.user.role));
            // The next start logs in with the kept credentials.
            Game.Start(data, url);
            Assert.True(LoadDataServ.instance.loggedIn);

            // Spaces around the name and password are dropped on register as on log-in.
            Game.Start(Game.NewDataFolder(), url);
            Host.Run("click MenuManager.btnRanking");
            Host.Run("click RankingManager.logIn.btnLogIn");
            Host.Run("click LogInRegister.LogIn.btnRegister");
            // The text is set directly, so the spaces around ' bob1 ' and ' password1 ' reach the
            // form; the stored name must come back as bob1.
            foreach (string field in new[] { "UserName", "Password", "ConfirmPassword" })
                Host.Find("LogInRegister.Register.InputField_" + field).GetComponent<TMPro.TMP_InputField>().text = field == "UserName" ? " bob1 " : " password1 ";
            Host.Run("click LogInRegister.Register.btnRegister");
            Host.Run("wait 2");
            Assert.Equal(("bob1", true), (LoadDataServ.instance.itemDB.user.username, LoadDataServ.instance.loggedIn));

            // Another player (a new data folder) meets the taken name and a wrong password.
            Game.Start(Game.NewDataFolder(), url);
            Host.Run("click MenuManager.btnRanking");
            Host.Run("click RankingManager.logIn.btnLogIn");
            Host.Run("click LogInRegister.LogIn.btnRegister");
            Assert.Contains("Username has already been taken.", Message("Register", "type LogInRegister.Register.InputField_UserName alice", "type LogInRegister.Register.InputField_Password password9",
                "type LogInRegister.Register.InputField_ConfirmPassword password9", "click LogInRegister.Register.btnRegister"));
            Host.Run("click LogInRegister.Register.btnLogin");
            Assert.Contains("Invalid username or password.", Message("LogIn", "type LogInRegister.LogIn.InputField_UserName alice", "type LogInRegister.LogIn.InputField_Password wrong", "click LogInRegister.LogIn.btnLogin"));
            // Once the server is stopped, a log-in with the right password gets the not-responding
            // message.
            server.Stop();
            Assert.Contains("Server isn't responding.", Message("LogIn", "type LogInRegister.LogIn.InputField_Password pass#word1", "click LogInRegister.LogIn.btnLogin"));
        }
        finally { server.Stop(); }
    }

    /// <summary>
    /// Runs the commands in order, then returns the page's TMPro_Message line in 'path: text' form.
    /// </summary>
    static string Message(string page, params string[] commands)
    {
        foreach (string command in commands)
            Host.Run(command);
        return Host.Show("LogInRegister." + page + ".TMPro_Message");
    }
}
