// Stand-in for the PlayFab client SDK and the title's server, in process: players, their device
// ids, display names and statistics are kept in the JSON file named by PLAYFAB_STANDIN_FILE
// (default: one in the temp folder), so runs on different devices share one leaderboard.
// Callbacks run before the call returns. No network.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using PlayFab.ClientModels;

namespace PlayFab
{
    public static class PlayFabSettings
    {
        public static string TitleId = "stand-in";
    }

    public enum PlayFabErrorCode { NotLoggedIn, AccountNotFound, NameNotAvailable }

    public class PlayFabError
    {
        public PlayFabErrorCode Error;
        public string ErrorMessage;
    }

    public static class PlayFabClientAPI
    {
        public class Player
        {
            public string DeviceId { get; set; }
            public string DisplayName { get; set; }
            public Dictionary<string, int> Statistics { get; set; } = new Dictionary<string, int>();
        }

        static string device;

        static string StoreFile => Environment.GetEnvironmentVariable("PLAYFAB_STANDIN_FILE") ?? Path.Combine(Path.GetTempPath(), "playfab-standin.json");

        /// <summary>Reads the players, lets act answer for the logged-in one (a login may have
        /// none yet), saves them and hands the answer or the error to its callback.</summary>
        static void Call<T>(Action<T> resultCallback, Action<PlayFabError> errorCallback, Func<List<Player>, Player, object> act, bool login = false)
        {
            List<Player> players = File.Exists(StoreFile) ? JsonSerializer.Deserialize<List<Player>>(File.ReadAllText(StoreFile)) : new List<Player>();
            Player me = players.FirstOrDefault(p => p.DeviceId == device);
            object answer = me == null && !login ? Error(PlayFabErrorCode.NotLoggedIn, "log in first") : act(players, me);
            if (answer is PlayFabError error)
            {
                errorCallback(error);
                return;
            }
            File.WriteAllText(StoreFile, JsonSerializer.Serialize(players));
            resultCallback((T)answer);
        }

        static PlayFabError Error(PlayFabErrorCode code, string message) => new PlayFabError { Error = code, ErrorMessage = message };

        /// <summary>
        /// Only AndroidDeviceId and CreateAccount are read; PlayFab also needs a title id and
        /// returns the data InfoRequestParameters asks for, which this login never does.
        /// </summary>
        public static void LoginWithAndroidDeviceID(LoginWithAndroidDeviceIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback) =>
            Call(resultCallback, errorCallback, (players, me) =>
            {
                if (players.All(p => p.DeviceId != request.AndroidDeviceId))
                {
                    if (!request.CreateAccount) return Error(PlayFabErrorCode.AccountNotFound, "no player has this device");
                    players.Add(new Player { DeviceId = request.AndroidDeviceId });
                }
                device = request.AndroidDeviceId;
                return new LoginResult();
            }, true);

        public static void GetAccountInfo(GetAccountInfoRequest request, Action<GetAccountInfoResult> resultCallback, Action<PlayFabError> errorCallback) =>
            Call(resultCallback, errorCallback, (players, me) =>
                new GetAccountInfoResult { AccountInfo = new UserAccountInfo { TitleInfo = new UserTitleInfo { DisplayName = me.DisplayName } } });

        public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest request, Action<UpdateUserTitleDisplayNameResult> resultCallback, Action<PlayFabError> errorCallback) =>
            Call(resultCallback, errorCallback, (players, me) =>
            {
                // No length check on the name, where PlayFab accepts display names of 3 to 25
                // characters only.
                if (players.Any(p => p != me && p.DisplayName == request.DisplayName)) return Error(PlayFabErrorCode.NameNotAvailable, "another player has this name");
                me.DisplayName = request.DisplayName;
                return new UpdateUserTitleDisplayNameResult();
            });

        public static void UpdatePlayerStatistics(UpdatePlayerStatisticsRequest request, Action<UpdatePlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback) =>
            Call(resultCallback, errorCallback, (players, me) =>
            {
                foreach (StatisticUpdate update in request.Statistics) me.Statistics[update.StatisticName] = update.Value;
                return new UpdatePlayerStatisticsResult();
            });

        public static void GetLeaderboard(GetLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback, Action<PlayFabError> errorCallback) =>
            Call(resultCallback, errorCallback, (players, me) => new GetLeaderboardResult
            {
                Leaderboard = players.Where(p => p.Statistics.ContainsKey(request.StatisticName))
                    .OrderByDescending(p => p.Statistics[request.StatisticName])
                    .Select((p, i) => new PlayerLeaderboardEntry { Position = i, DisplayName = p.DisplayName, StatValue = p.Statistics[request.StatisticName] })
                    .Skip(request.StartPosition).Take(request.MaxResultsCount).ToList()
            });
    }
}

namespace PlayFab.ClientModels
{
    public class GetPlayerCombinedInfoRequestParams { }

    public class LoginWithAndroidDeviceIDRequest
    {
        public string TitleId, AndroidDevice, OS, AndroidDeviceId;
        public bool CreateAccount;
        public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
    }

    /// <summary>
    /// Empty here; PlayFab's LoginResult carries the player's id, a session ticket and whether the
    /// account was new.
    /// </summary>
    public class LoginResult { }

    public class GetAccountInfoRequest { }

    public class GetAccountInfoResult
    {
        public UserAccountInfo AccountInfo;
    }

    public class UserAccountInfo
    {
        public UserTitleInfo TitleInfo;
    }

    public class UserTitleInfo
    {
        public string DisplayName;
    }

    public class UpdateUserTitleDisplayNameRequest
    {
        public string DisplayName;
    }

    public class UpdateUserTitleDisplayNameResult { }

    public class UpdatePlayerStatisticsRequest
    {
        public List<StatisticUpdate> Statistics;
    }

    public class StatisticUpdate
    {
        public string StatisticName;
        public int Value;
    }

    public class UpdatePlayerStatisticsResult { }

    public class GetLeaderboardRequest
    {
        public int StartPosition, MaxResultsCount;
        public string StatisticName;
    }

    public class GetLeaderboardResult
    {
        public List<PlayerLeaderboardEntry> Leaderboard;
    }

    public class PlayerLeaderboardEntry
    {
        public int Position, StatValue;
        public string DisplayName;
    }
}
