/*
 * Drives the name-entry scene 5 and the leaderboard scene 6 through Program's text commands and
 * compares the printed screen lines. Enter registers one player: the ANDROID_ID variable picks the
 * device, the score pref supplies the score, and the save command returns the next screen. Rows
 * keeps only the rank, username and score lines, in screen order, so a whole board can be compared
 * as one array.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Name entry (scene 5) and the leaderboard (scene 6) against the PlayFab stand-in; each device
/// id is another player.
/// </summary>
public class LeaderboardTests : SceneTest
{
    /// <summary>
    /// Returns the screen after save, which is scene 6 when the name is accepted and scene 5 again
    /// when it is refused.
    /// </summary>
    static string Enter(string device, string name, int score)
    {
        Environment.SetEnvironmentVariable("ANDROID_ID", device);
        PlayerPrefs.SetInt("score", score);
        Program.Begin(5);
        Program.Do("name " + name);
        return Program.Do("save");
    }

    static string[] Rows(string screen) =>
        screen.Split('\n').Where(line => line.StartsWith("Rank: ") || line.StartsWith("Username: ") || line.StartsWith("Score: ")).ToArray();

    [Fact]
    public void NameEntrySendsNameThenScoreAndOpensTheLeaderboard()
    {
        PlayerPrefs.SetInt("score", 500);
        string screen = Program.Begin(5);
        Assert.Equal("500", Shown(screen, "score"));
        Assert.Equal("", Shown(screen, "displayName"));

        Program.Do("name Ann");
        screen = Program.Do("save");
        Assert.StartsWith("scene 6", screen);
        Assert.Equal(new[] { "Rank: 1", "Username: Ann", "Score: 500" }, Rows(screen));
        // Sending the name also resets the score pref to 0.
        Assert.Equal(0, PlayerPrefs.GetInt("score"));
        Assert.Contains("ad: banner shown", console.ToString());
    }

    [Fact]
    public void EmptyOrTakenNamesAreRefusedAKnownNameIsLockedAndCloseDropsTheScore()
    {
        Enter("a", "Ann", 300);

        PlayerPrefs.SetInt("score", 700);
        Environment.SetEnvironmentVariable("ANDROID_ID", "b");
        Program.Begin(5);
        string screen = Program.Do("save");
        Assert.StartsWith("scene 5", screen);
        Assert.Equal("please enter a valid playername !", Shown(screen, "ProgressbarLabel"));
        screen = Enter("b", "Ann", 700);
        Assert.StartsWith("scene 5", screen);
        Assert.Equal("Name exists already. Please give an other one!", Shown(screen, "ProgressbarLabel"));
        // A refused name leaves the score pref untouched at 700.
        Assert.Equal(700, PlayerPrefs.GetInt("score"));

        Environment.SetEnvironmentVariable("ANDROID_ID", "a");
        Program.Begin(5);
        // Device a already owns Ann, so the name field ignores the typed Zed and shows the name as
        // locked.
        Assert.Equal("Ann (locked)", Shown(Program.Do("name Zed"), "displayName"));
        Assert.StartsWith("scene 2", Program.Do("close"));
        Assert.Equal(0, PlayerPrefs.GetInt("score"));
    }

    [Fact]
    public void LeaderboardShowsTheTopNineInOrderAndTheRoundShowsTheTenth()
    {
        foreach (int n in Enumerable.Range(1, 11)) Enter("device" + n, "P" + n, n * 100);
        // Eleven players score 100 to 1100; the board lists n from 11 down to 3 as rank 12 - n, so
        // P11 is rank 1 and P3 rank 9, while P2 and P1 are left off.
        Assert.Equal(Enumerable.Range(3, 9).Reverse().SelectMany(n => new[] { "Rank: " + (12 - n), "Username: P" + n, "Score: " + n * 100 }),
            Rows(Program.Begin(6)));

        console.GetStringBuilder().Clear();
        Assert.StartsWith("scene 0", Program.Do("back"));
        Assert.Contains("ad: banner destroyed", console.ToString());

        Program.Begin(1);
        Assert.Equal("P11", Object.FindObjectOfType<GameManagerScript>().playerName.text);
        // The round shows the last device's name, P11, and 200, the score of P2, the tenth-ranked
        // player just below the board.
        Assert.Equal("200", Object.FindObjectOfType<GameManagerScript>().pnlRankText.text);
    }
}
