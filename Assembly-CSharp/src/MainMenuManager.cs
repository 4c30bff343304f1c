/*
 * Runs the login screen. OnLogin lower-cases the three fields, checks they are filled (the
 * subscription code only outside legacy config) and starts a chain of coroutines: IValidateHost
 * posts the code to the subscription service and, on success, sets the server host and video
 * settings and initialises SFSManager; IValidateSFS then waits for the connection attempt to end,
 * sends the login and starts a 10 second timeout. OnLoginFailed shows the matching error and
 * returns to the login panel. Each frame, Update handles Tab and Enter and shows loading progress.
 */
using System.Collections;
using UnityEngine;
using TMPro;
using UnityEngine.Networking;

public class MainMenuManager : MonoBehaviour
{
    public enum ErrorType
    {
        SUBSCRIPTION,
        MISSING_LOGIN_INFO,
        CONNECTION,
        DEFAULT
    }

    [Header("Loading")]
    [SerializeField] private GameObject loginContent;
    [SerializeField] private GameObject loadingContent;
    [SerializeField] private TextMeshProUGUI loadingPrecentageText;
    [SerializeField] private float loadingPrecentage;

    [Header("Login")]
    public GameObject loginMenu;
    public TMP_InputField userField;
    public TMP_InputField passwordField;
    public TMP_InputField codeField;
    public string user = "";
    public string password = "";
    public string subscriptionCode = "";
    /// <summary>
    /// Coroutines cannot return values, so the sub-steps report through these flags, which are
    /// reset at the start of each attempt.
    /// </summary>
    private bool isSFSConnected = false;
    private bool isHostValid = false;

    [Header("Simulation Select")]
    public GameObject simulationMenu;

    [Header("Error Handling")]
    [SerializeField] private GameObject userErrorContent;
    [SerializeField] private GameObject passwordErrorContent;
    [SerializeField] private GameObject subscriptionCodeErrorContent;
    [SerializeField] private TMP_Text loginErrorContent;
    [SerializeField] private GameObject versionErrorContent;

    /// <summary>
    /// Set by ICheckForTimeout and read by OnLoginFailed's default branch to tell a timeout from
    /// other failures.
    /// </summary>
    [SerializeField] private bool isTimeout = false;
    /// <summary>
    /// Kept so a non-timeout failure can stop the pending timeout check.
    /// </summary>
    private Coroutine timeoutCoroutine;

    private void Start()
    {
        CheckPlayerPrefs();
    }

    private void Update()
    {
        ReadForInput();
        DisplayLoadingPrecentage();
    }

    public void OnLogin()
    {
        // All three values are lower-cased, so the login and the cached values are lower-case.
        user = userField.text.ToLower();
        password = passwordField.text.ToLower();
        subscriptionCode = codeField.text.ToLower();

        // Clears earlier error marks and swaps the login panel for the loading panel before any
        // check can fail.
        userErrorContent.SetActive(false);
        passwordErrorContent.SetActive(false);
        loginErrorContent.gameObject.SetActive(false);
        subscriptionCodeErrorContent.SetActive(false);
        loginContent.SetActive(false);
        loadingContent.SetActive(true);

        if(!GameManager.main.useLegacyConfig)
        {
            if(user == "" || password == "" || subscriptionCode == "")
            {
                OnLoginFailed(ErrorType.MISSING_LOGIN_INFO);
                return;
            }
        }
        else
        {
            if(user == "" || password == "")
            {
                OnLoginFailed(ErrorType.MISSING_LOGIN_INFO);
                return;
            }
        }

        StartCoroutine(IValidateLoginCredentials(user, password, subscriptionCode));
    }

    public void OnLoginFailed(ErrorType _errorType = ErrorType.DEFAULT)
    {
        // Every branch ends by showing the login panel again and hiding the loading panel.
        switch(_errorType)
        {
            case ErrorType.SUBSCRIPTION:
                loginErrorContent.text = "ERROR: Subscription Code Invalid";
                loginErrorContent.gameObject.SetActive(true);
                subscriptionCodeErrorContent.SetActive(true);
                break;
            case ErrorType.MISSING_LOGIN_INFO:
                // Marks each empty field, so several can be flagged at once.
                if(user == "") userErrorContent.SetActive(true);                
                if(password == "") passwordErrorContent.SetActive(true);                
                if(subscriptionCode == "") subscriptionCodeErrorContent.SetActive(true);
                loginErrorContent.text = "ERROR: Missing Login Info";
                loginErrorContent.gameObject.SetActive(true);
                break;
            case ErrorType.CONNECTION:
                loginErrorContent.text = "ERROR: Could not connect. Server may be unavailable.";
                loginErrorContent.gameObject.SetActive(true);
                break;
            default:
                if(isTimeout)
                {
                    loginErrorContent.text = "ERROR: Connection Timeout";
                    loginErrorContent.gameObject.SetActive(true);
                }
                else
                {
                    // Not a timeout, so the pending timeout check is stopped before it could
                    // report a second failure.
                    StopCoroutine(timeoutCoroutine);
                }
                break;
        }
        loginContent.SetActive(true);
        loadingContent.SetActive(false);
    }

    private void CheckPlayerPrefs()
    {
        if(!GameManager.main.useLegacyConfig)
        {
            if(PlayerPrefs.GetString("SubscriptionCode") != null) 
            {
                codeField.text = PlayerPrefs.GetString("SubscriptionCode");
            }
        }
        else
        {
            codeField.gameObject.SetActive(false);
        }
    }

    public void CachePlayerPrefs()
    {
        PlayerPrefs.SetString("Username", user);
        // The password key is removed, so only the username and subscription code persist.
        PlayerPrefs.DeleteKey("Password");
        PlayerPrefs.SetString("SubscriptionCode", subscriptionCode);
    }

    private void ReadForInput()
    {
        ReadForTab();
        ReadForEnter();
    }

    private void ReadForTab()
    {
        // Tab moves from user to password to code; from any other focus, including the code field,
        // it returns to the user field.
        if (Input.GetKeyDown(KeyCode.Tab)) 
        {
            if(userField.isFocused) 
            {
                passwordField.Select();
                passwordField.ActivateInputField();
                return;
            }
            if(passwordField.isFocused) 
            {
                codeField.Select();
                codeField.ActivateInputField();
                return;
            }
            userField.Select();
            userField.ActivateInputField();
        }
    }

    private void ReadForEnter()
    {
        if (Input.GetKeyDown(KeyCode.Return)) 
        {
            if(password != null)
            {
                OnLogin();
            }
        }
    }

    private void DisplayLoadingPrecentage()
    {
        if(GameManager.main.isLoading)
        {
            try
            {
                // E.g. progress 0.423 becomes CeilToInt(42.3) = 43 and shows "43%"; any exception
                // here is ignored and leaves the last text.
                loadingPrecentageText.text = Mathf.CeilToInt(GameManager.main.loadingOperation.progress * 100).ToString() + "%";
            }
            catch (System.Exception)
            {
            }

        }
    }

    public void OnVersionError()
    {
        versionErrorContent.SetActive(true);
    }

    public void OnDownload()
    {
        Application.OpenURL(SFSManager.main.downloadUrl);
        // Opens the download page, then Global.DelayedQuit is started with a 2 second delay.
        StartCoroutine(Global.DelayedQuit(2f));
    }

    /// <summary>
    /// If still connected but not logged in 10 seconds after login was sent, the attempt counts as
    /// timed out and the connection is reset.
    /// </summary>
    private IEnumerator ICheckForTimeout()
    {
        isTimeout = false;
        yield return new WaitForSeconds(10);
        // A null MySelf while connected means the login has not completed.
        if(SFSManager.main.SFS.IsConnected && SFSManager.main.SFS.MySelf == null)
        {
            isTimeout = true;
            SFSManager.main.ResetSFS();
            OnLoginFailed(ErrorType.DEFAULT);
        }
    }

    private IEnumerator IValidateLoginCredentials(string _username, string _password, string _code)
    {
        isSFSConnected = false;
        isHostValid = false;

        // The host check must finish first, since outside legacy config it sets SFSManager's host
        // and calls Init before the connection check.
        yield return IValidateHost(_code);

        if(isHostValid)
        {
            yield return IValidateSFS(_username, _password);
        }

        // isSFSConnected is set once the login is sent, not when it succeeds, so the values are
        // cached before the server answers.
        if(isSFSConnected) CachePlayerPrefs();
    }

    private IEnumerator IValidateSFS(string _username, string _password)
    {        
        yield return new WaitUntil(() => !SFSManager.main.SFS.IsConnecting);
        // If the attempt ended unconnected, this method sends no login and reports no error
        // itself.
        if(SFSManager.main.SFS.IsConnected)
        {
            SFSManager.main.Login(_username, _password);
            timeoutCoroutine = StartCoroutine(ICheckForTimeout());
            isSFSConnected = true;
        }
    }

    private IEnumerator IValidateHost(string _code)
    {
        if(!GameManager.main.useLegacyConfig)
        {
            WWWForm form = new WWWForm();
            form.AddField("code", _code);

            UnityWebRequest postRequest = UnityWebRequest.Post(GameManager.main.loginConfig.subscriptionUrl, form);
            // This token gets a Bearer prefix; the video token stored below is later sent without
            // one.
            postRequest.SetRequestHeader("Authorization", "Bearer " + GameManager.main.loginConfig.loginAuthorizationToken);

            yield return postRequest.SendWebRequest();

            if (postRequest.isNetworkError || postRequest.isHttpError)
            {
                OnLoginFailed();
            }
            else
            {
                string jsonData = postRequest.downloadHandler.text;
                LoginResponse response = JsonUtility.FromJson<LoginResponse>(jsonData);
                
                // A parsed reply with success false counts as an invalid subscription code.
                if(!response.success)
                {
                    OnLoginFailed(ErrorType.SUBSCRIPTION);
                }
                else
                {
                    SFSManager.main.host = response.response.host;
                    // A slash is appended so FireMenuManager can add the bucket path and file name
                    // directly.
                    GameManager.main.serverConfig.videoServerUrl = response.response.assets_path + "/";
                    GameManager.main.serverConfig.videoAuthorizationToken = response.response.auth_key;
                    SFSManager.main.Init();
                    isHostValid = true;
                }
            }
        }
        else
        {
            // Legacy config skips the web check and initialises with whatever host is already set.
            SFSManager.main.Init();
            isHostValid = true;
        }
    }
}
