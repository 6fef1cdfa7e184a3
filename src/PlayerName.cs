/*
 * Uploads the locally stored score to a PlayFab leaderboard under a display name. Awake logs in
 * with the Android device ID. On success it fetches account info and fills and locks the name
 * field if a name already exists. Saving first sets the title display name, then sends the score
 * as the "Points" statistic, then clears the local score and loads scene 6. Each step starts only
 * from the previous step's success callback. Closing drops the score without uploading it.
 */
using PlayFab;
using PlayFab.ClientModels;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class PlayerName : MonoBehaviour
{
    public GetPlayerCombinedInfoRequestParams InfoRequestParams;

    public InputField displayName;
    public Text ProgressbarLabel;

    public Text score;
    string displaynameTitle;

    void Awake()
    {
        // Login and its callbacks are asynchronous, so the name field may be filled and locked
        // some time after the scene appears.
        SilentlyAuthenticate();
    }

    // Start is called before the first frame update
    void Start()
    {
        // Shows 0 if no score was stored.
        score.text = PlayerPrefs.GetInt("score").ToString();
    }

    public void OnSaveClicked()
    {
        // Only null or empty text is rejected, so a name made only of spaces still goes to the
        // server.
        if (string.IsNullOrEmpty(displayName.text))
        {
            ProgressbarLabel.text = "please enter a valid playername !";
            return;
        }

        // The name is set before the score is sent, so the statistic is written for an account
        // that already has its display name.
        UpdateDisplayName();
    }

    void UpdateStatistics()
    {
        var request = new UpdatePlayerStatisticsRequest();
        request.Statistics = new List<StatisticUpdate>();

        // The statistic name must match the one the leaderboard query in PlayerScoreList reads.
        var update = new StatisticUpdate
        {
            StatisticName = "Points",
            Value = PlayerPrefs.GetInt("score")
        };

        request.Statistics.Add(update);

        PlayFabClientAPI.UpdatePlayerStatistics(request, OnSetStatSuccess, OnPlayFabError);
    }

    /// <summary>
    /// All four requests share this handler. Only a taken name changes the label, and any other
    /// failure, including a failed login, leaves the UI as it was.
    /// </summary>
    void OnPlayFabError(PlayFabError error)
    {
        if (error.Error == PlayFabErrorCode.NameNotAvailable)
        {
            ProgressbarLabel.text = "Name exists already. Please give an other one!"; 
        }
    }

    void OnSetStatSuccess(UpdatePlayerStatisticsResult obj)
    {
        // The local score is cleared only after the server accepts it, so after a failed upload
        // the player can press save again with the same score.
        PlayerPrefs.SetInt("score", 0);
        SceneManager.LoadScene(6);
    }

    public void OnCloseClicked()
    {
        // Closing discards the score without uploading it.
        PlayerPrefs.SetInt("score", 0);
        SceneManager.LoadScene(2);
    }

    /// <summary>
    /// Reads the device's Settings.Secure android_id through JNI from the current activity's
    /// content resolver. CreateAccount true means the first login from a device registers a new
    /// account, and later logins reuse it.
    /// </summary>
    void SilentlyAuthenticate(System.Action<LoginResult> callback = null)
    {
        AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject contentResolver = currentActivity.Call<AndroidJavaObject>("getContentResolver");
        AndroidJavaClass secure = new AndroidJavaClass("android.provider.Settings$Secure");
        string android_id = secure.CallStatic<string>("getString", contentResolver, "android_id");


        LoginWithAndroidDeviceIDRequest request = new LoginWithAndroidDeviceIDRequest()
        {
            TitleId = PlayFabSettings.TitleId,
            AndroidDevice = SystemInfo.deviceModel,
            OS = SystemInfo.operatingSystem,
            AndroidDeviceId = android_id,
            CreateAccount = true,
            InfoRequestParameters = InfoRequestParams

        };

        PlayFabClientAPI.LoginWithAndroidDeviceID(request, OnLoginSuccess, OnPlayFabError);


    }

    void OnLoginSuccess(LoginResult result)
    {
        GetAccountInformation();
    }

    void UpdateDisplayName()
    {
        if (!string.IsNullOrEmpty(displayName.text))
        {
            var request = new UpdateUserTitleDisplayNameRequest()
            {
                DisplayName = displayName.text
            };

            PlayFabClientAPI.UpdateUserTitleDisplayName(request, OnUpdateUserSuccess, OnPlayFabError);
        }
    }

    void OnUpdateUserSuccess(UpdateUserTitleDisplayNameResult obj)
    {
        // Runs only after the display name update succeeded.
        UpdateStatistics();
    }

    void GetAccountInformation()
    {
        var request = new GetAccountInfoRequest();
        PlayFabClientAPI.GetAccountInfo(request, OnAccountInfo, OnPlayFabError);

    }

    void OnAccountInfo(GetAccountInfoResult obj)
    {
        // DisplayName is null when the account has no name yet. When it has one, the field shows
        // it read-only, so a later save sends the same name again.
        displaynameTitle = obj.AccountInfo.TitleInfo.DisplayName;
        if (displaynameTitle != null)
        {
            displayName.text = displaynameTitle;
            displayName.readOnly = true;
        }
    }
}
