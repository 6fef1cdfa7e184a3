/*
 * Shows the top of the "Points" leaderboard. Awake requests the ad banner and logs in with the
 * Android device ID. A successful login triggers the leaderboard query, and each returned entry
 * becomes a child row built from the prefab with its Rank, Username and Score texts filled in.
 * Errors are only logged, so on failure the list stays empty. Back removes the banner and loads
 * scene 0.
 */
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class PlayerScoreList : MonoBehaviour
{
    public GameObject playerScoreEntryPrefab;

    public AddMob ads;
    public GetPlayerCombinedInfoRequestParams InfoRequestParams;

    void Awake()
    {
        ads.RequestBanner();
        SilentlyAuthenticate();
    }


    void GetLeaderBoard()
    {
        // Starting at position 0 with at most 9 results gives the first nine ranks.
        PlayFabClientAPI.GetLeaderboard(new GetLeaderboardRequest
        {

            StartPosition = 0,
            MaxResultsCount = 9,
            StatisticName = "Points"
        }, OnGetLeaderBoardSucces, OnPlayFabError);
    }

    void SilentlyAuthenticate(System.Action<LoginResult> callback = null)
    {
        AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject contentResolver = currentActivity.Call<AndroidJavaObject>("getContentResolver");
        AndroidJavaClass secure = new AndroidJavaClass("android.provider.Settings$Secure");
        string android_id = secure.CallStatic<string>("getString", contentResolver, "android_id");


        // Uses the same device ID as PlayerName, so both scenes log in to the same account.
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
        GetLeaderBoard();
    }

    /// <summary>
    /// Only logged, and nothing is shown to the player.
    /// </summary>
    void OnPlayFabError(PlayFabError error)
    {
        Debug.Log("errorError " + error.Error);
        Debug.Log("error.ErrorMessage " + error.ErrorMessage);

    }

    void OnGetLeaderBoardSucces(GetLeaderboardResult obj)
    {
        // Rows are appended in the order returned, without clearing earlier children, so each
        // successful query adds a new set of rows.
        foreach (PlayerLeaderboardEntry item in obj.Leaderboard)
        {
            GameObject newScoreBoardentry = Instantiate(playerScoreEntryPrefab);
            // Passing false keeps the prefab's local position, rotation and scale under this
            // object rather than its world placement.
            newScoreBoardentry.transform.SetParent(transform, false);
            // Position is zero-based, so position 0 is shown as rank 1.
            newScoreBoardentry.transform.Find("Rank").GetComponent<Text>().text = (item.Position + 1).ToString();
            // The prefab needs children named exactly "Rank", "Username" and "Score" for these
            // lookups to find them.
            newScoreBoardentry.transform.Find("Username").GetComponent<Text>().text = item.DisplayName.ToString();
            newScoreBoardentry.transform.Find("Score").GetComponent<Text>().text = item.StatValue.ToString();

        }
    }
    public void OnBackClicked()
    {
        ads.DestroyBanner();
        SceneManager.LoadScene(0);

    }
}
