/*
 * Runs a login panel and a registration panel on one menu page. Each panel sends a form POST to
 * the game server and shows a message based on the returned status code. The nested managers are
 * not MonoBehaviours, so they run their coroutines on the page's singleton and read its message
 * colors from there. A successful login stores the credentials in PlayerPrefs, copies the returned
 * user into LoadDataServ, shows the ranking and closes the page. A successful registration waits
 * 1.5 seconds and then logs in with the same credentials. Start wires both panels and reads the
 * logged-in flag, and Show uses that flag to choose which panel to display.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using TMPro;

public class LogInRegister : SimpleMenuPage<LogInRegister>
{
    /// <summary>
    /// The login panel: it checks the input fields, sends the request and reports the result.
    /// </summary>
    [System.Serializable]
    public class LogInManager: UIMenu
    {
        public TMP_InputField InputField_UserName;
        public TMP_InputField InputField_Password;
        public TextMeshProUGUI TMPro_Message;
        /// <summary>
        /// GetLogIn stores the HTTP status here as text, and it is read after the request coroutine
        /// finishes.
        /// </summary>
        private string responseCode;
        public Button btnLogin;
        public Button btnRegister;
        /// <summary>
        /// Set for the whole time a request runs; while it is set, clicks on Login and on the
        /// switch to Register are ignored.
        /// </summary>
        private bool sendingRequestHttp;
        [HideInInspector] public User user;
        /// <summary>
        /// Each call adds another listener to each button, so this runs once, from Start.
        /// </summary>
        public void SetUp()
        {
            btnLogin.onClick.AddListener(() => { Btn_LogIn(); });
            btnRegister.onClick.AddListener(() => { Btn_Register(); });
            InputField_UserName.text = string.Empty;
            InputField_Password.text = string.Empty;
            SetActive(false);
        }
        void Btn_LogIn()
        {
            if (!sendingRequestHttp)
            {
                // Fields that are empty or contain only whitespace are rejected without sending
                // anything, and the trimmed values are the ones sent.
                if (InputField_UserName.text.Trim() != string.Empty && InputField_Password.text.Trim() != string.Empty)
                {
                    // The page singleton runs the coroutine because this nested class cannot start
                    // one itself.
                    Singleton<LogInRegister>.instance.StartCoroutine(RequestLogIn(InputField_UserName.text.Trim(), InputField_Password.text.Trim()));
                }
                else
                {
                    SetText("Username and password can't be empty.", Singleton<LogInRegister>.instance.colorErrorMessage);
                }
            }
        }
        void Btn_Register()
        {
            if (!sendingRequestHttp)
            {
                Close();
                Singleton<LogInRegister>.instance.Register.SetActive(true);
            }
        }
        public IEnumerator RequestLogIn(string username, string password)
        {
            sendingRequestHttp = true;
            TMPro_Message.text = string.Empty;
            // The wait ensures responseCode and user are set before they are read below.
            yield return Singleton<LogInRegister>.instance.StartCoroutine(GetLogIn(username, password));
            // The message area was just cleared, so a status other than 200, 404, 500 or 0 leaves
            // it empty.
            SetText(responseCode);
            if (responseCode == "200")
            {
                PlayerPrefs.SetString(PlayerPrefsKey.username, username);
                PlayerPrefs.SetString(PlayerPrefsKey.password, password);
                PlayerPrefs.SetInt(PlayerPrefsKey.register, 1);
                // A nested class can call the enclosing page's private method.
                Singleton<LogInRegister>.instance.SuccessfulLogin();
            }
            // The flag is cleared on every outcome, which makes the buttons work again.
            sendingRequestHttp = false;
        }
        IEnumerator GetLogIn(string username, string password)
        {
            WWWForm form = new WWWForm();
            form.AddField("username", username);
            form.AddField("password", password);
            UnityWebRequest www = UnityWebRequest.Post(ServerKey.url + "logIn/", form);
            yield return www.SendWebRequest();
            string data = www.downloadHandler.text;
            // The status is turned into a string and matched as text in SetText; for example, 200
            // becomes "200".
            responseCode = www.responseCode.ToString();
            // The body and status are copied out before Dispose releases the request.
            www.Dispose();
            // Every square bracket anywhere in the text is removed, so a one-element array such as
            // [{...}] becomes the bare object {...}.
            data = data.Replace("[", string.Empty).Replace("]", string.Empty);
            // An empty body leaves user as it was from any earlier request.
            if (data.Length != 0)
            {
                // JsonUtility needs an object at the top level, so the user object is wrapped
                // under a "user" key and read back through ItemDatabaseServ.
                data = "{\"user\":" + data + "}";
                user = JsonUtility.FromJson<ItemDatabaseServ>(data).user;
            }
        }
        /// <summary>
        /// Picks the message and color for a status code, then sends whatever text is showing as a
        /// login analytics event, even when no case matched and the text is empty.
        /// </summary>
        void SetText(string statusCode)
        {
            if (statusCode == "200")
            {
                TMPro_Message.text = ResponseRequestHttp.SuccessfulLogin.GetMessage();
                TMPro_Message.color = Singleton<LogInRegister>.instance.colorMessage;
            }
            else if (statusCode == "404")
            {
                TMPro_Message.text = ResponseRequestHttp.UsernameOrPasswordDoesntExist.GetMessage();
                TMPro_Message.color = Singleton<LogInRegister>.instance.colorErrorMessage;
            }
            else if (statusCode == "500")
            {
                TMPro_Message.text = ResponseRequestHttp.FailedLogin.GetMessage();
                TMPro_Message.color = Singleton<LogInRegister>.instance.colorErrorMessage;
            }
            else if (statusCode == "0")
            {
                TMPro_Message.text = ResponseRequestHttp.ServerIsntResponding.GetMessage();
                TMPro_Message.color = Singleton<LogInRegister>.instance.colorErrorMessage;
            }
            AnalyticsClass.Event_Serv(AnalyticEventKey.EventName_Login, TMPro_Message.text);
        }
        void SetText(string msg, Color color)
        {
            TMPro_Message.text = msg;
            TMPro_Message.color = color;
        }
        /// <summary>
        /// Hides the panel and clears the message, but keeps the typed username and password.
        /// </summary>
        public void Close()
        {
            SetActive(false);
            TMPro_Message.text = string.Empty;
        }
        public void Show()
        {
            SetActive(true);
        }
    }
    /// <summary>
    /// The registration panel: it checks the inputs locally, posts the new account, and logs in
    /// automatically on success.
    /// </summary>
    [System.Serializable]
    public class RegisterManager : UIMenu
    {
        public TMP_InputField InputField_UserName;
        public TMP_InputField InputField_Password;
        public TMP_InputField InputField_ConfirmPassword;
        public TextMeshProUGUI TMPro_Message;
        private string responseCode;
        public Button btnLogin;
        public Button btnRegister;
        private bool sendingRequestHttp;
        public void SetUp()
        {
            btnLogin.onClick.AddListener(() => { Btn_LogIn(); });
            btnRegister.onClick.AddListener(() => { Btn_Register(); });
            SetActive(false);
        }
        void Btn_Register()
        {
            if (!sendingRequestHttp)
            {
                // The checks run in order: username of at least 4 characters, password of at least
                // 8, then a confirmation that matches after trimming. The first check that fails
                // sets the message and nothing is sent. For example, the username "abc" fails even
                // with a valid password.
                if (InputField_UserName.text.Trim().Length >= 4)
                {
                    if (InputField_Password.text.Trim().Length >= 8)
                    {
                        if(InputField_Password.text.Trim().Equals(InputField_ConfirmPassword.text.Trim()))
                        {
                            Singleton<LogInRegister>.instance.StartCoroutine(RequestRegister());
                        }
                        else
                            SetText("Passwords don't match.", Singleton<LogInRegister>.instance.colorErrorMessage);
                    }
                    else
                        SetText("Password is too short(minimum is 8 characters).", Singleton<LogInRegister>.instance.colorErrorMessage);
                }
                else
                    SetText("Username is too short(minimum is 4 characters).", Singleton<LogInRegister>.instance.colorErrorMessage);
            }
        }
        void Btn_LogIn()
        {
            if (!sendingRequestHttp)
            {
                // Close clears all three fields and the message before the login panel is shown.
                Close();
                Singleton<LogInRegister>.instance.LogIn.SetActive(true);
            }
        }
        IEnumerator RequestRegister()
        {
            sendingRequestHttp = true;
            TMPro_Message.text = string.Empty;
            yield return Singleton<LogInRegister>.instance.StartCoroutine(PostRegister());
            // 304 is shown as "user already exists"; a code outside 200, 304, 500 and 0 shows
            // nothing.
            SetText(responseCode);
            if(responseCode == "200")
            {
                PlayerPrefs.SetString(PlayerPrefsKey.username, InputField_UserName.text.Trim());
                PlayerPrefs.SetString(PlayerPrefsKey.password, InputField_Password.text.Trim());
                PlayerPrefs.SetInt(PlayerPrefsKey.register, 1);
                // The sendingRequestHttp flag stays set during this pause, so the register buttons
                // do nothing until the automatic login has been started.
                yield return new WaitForSeconds(1.5f);
                // The login coroutine is started but not waited on, so this coroutine finishes
                // straight away while the login panel's own flag tracks the request.
                Singleton<LogInRegister>.instance.StartCoroutine(Singleton<LogInRegister>.instance.LogIn.RequestLogIn(InputField_UserName.text.Trim(), InputField_Password.text.Trim()));
            }
            sendingRequestHttp = false;
        }

        public IEnumerator PostRegister()
        {
            WWWForm form = new WWWForm();
            // The current playerID is read from LoadDataServ, so its user has to be loaded before
            // registration is sent.
            form.AddField("playerID", LoadDataServ.instance.itemDB.user.playerID);
            form.AddField("username", InputField_UserName.text.Trim());
            form.AddField("password", InputField_Password.text.Trim());
            UnityWebRequest www = UnityWebRequest.Post(ServerKey.url + "register/" , form);
            yield return www.SendWebRequest();
            // Response
            if (www.isNetworkError || www.isHttpError)
            {
                responseCode = www.responseCode.ToString();
            }
            else
            {
                responseCode = www.responseCode.ToString();
            }
            www.Dispose();
        }
        void SetText(string statusCode)
        {
            if (statusCode == "200")
            {
                TMPro_Message.text = ResponseRequestHttp.SuccessfulRegister.GetMessage();
                TMPro_Message.color = Singleton<LogInRegister>.instance.colorMessage;
            }
            else if (statusCode == "304")
            {
                TMPro_Message.text = ResponseRequestHttp.UserAlreadyExist.GetMessage();
                TMPro_Message.color = Singleton<LogInRegister>.instance.colorErrorMessage;
            }
            else if (statusCode == "500")
            {
                TMPro_Message.text = ResponseRequestHttp.FailedRegister.GetMessage();
                TMPro_Message.color = Singleton<LogInRegister>.instance.colorErrorMessage;
            }
            else if (statusCode == "0")
            {
                TMPro_Message.text = ResponseRequestHttp.ServerIsntResponding.GetMessage();
                TMPro_Message.color = Singleton<LogInRegister>.instance.colorErrorMessage;
            }
            AnalyticsClass.Event_Serv(AnalyticEventKey.EventName_Register, TMPro_Message.text);
        }
        void SetText(string msg, Color color)
        {
            TMPro_Message.text = msg;
            TMPro_Message.color = color;
        }
        /// <summary>
        /// Clears the inputs and the message, so reopening the panel starts empty.
        /// </summary>
        public void Close()
        {
            SetActive(false);
            InputField_UserName.text = string.Empty;
            InputField_Password.text = string.Empty;
            InputField_ConfirmPassword.text = string.Empty;
            TMPro_Message.text = string.Empty;
        }
    }
    /// <summary>
    /// The base of both panels: showing and hiding is done by toggling containerMenu.
    /// </summary>
    public class UIMenu
    {
        public GameObject containerMenu;
        public void SetActive(bool value) { containerMenu.SetActive(value); }
    }
    public LogInManager LogIn;
    public RegisterManager Register;
    public Color colorMessage;
    public Color colorErrorMessage;
    /// <summary>
    /// A local copy of LoadDataServ's logged-in flag, which Show uses to choose the panel.
    /// </summary>
    private bool loggedIn;
    // Start is called before the first frame update
    void Start()
    {
        // Both panels are wired and hidden before Show can open one of them.
        LogIn.SetUp();
        Register.SetUp();
        SetLoggedIn(loggedIn = LoadDataServ.instance.loggedIn);
    }
    /// <summary>
    /// Stores the user and the flag globally, shows the ranking, marks this page as logged in, then
    /// closes it.
    /// </summary>
    void SuccessfulLogin()
    {
        LoadDataServ.instance.itemDB.user = LogIn.user;
        LoadDataServ.instance.loggedIn = true;
        RankingManager.instance.Show();
        SetLoggedIn(true);
        Close();
    }
    void SetLoggedIn(bool value) => loggedIn = value;
    public override void Show()
    {
        base.Show();
        // When logged out, the login panel opens and registration is hidden. When logged in, the
        // page closes again straight after base.Show.
        if (!loggedIn)
        {
            LogIn.Show();
            Register.Close();
        }
        else
        {
            LogIn.Close();
            Register.Close();
            Close();
        }
    }
}
