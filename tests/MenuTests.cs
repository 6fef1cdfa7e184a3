/*
 * Checks the main menu scene 0: the stored high score, where each button leads, and the ad and URL
 * lines written to the captured console, which is cleared before each action so only that action's
 * lines are read.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class MenuTests : SceneTest
{
    [Fact]
    public void MenuShowsTheHighScoreAndEachButtonLoadsItsSceneAndDropsTheBanner()
    {
        PlayerPrefs.SetInt("heighscore", 1234);
        // Pairs of button number and the scene it loads; button 3 reloads the menu itself.
        foreach ((int button, int scene) in new[] { (1, 1), (3, 0), (4, 6), (5, 3), (6, 4) })
        {
            Assert.Equal("1234", Shown(Program.Begin(0), "highScore"));
            console.GetStringBuilder().Clear();
            Assert.StartsWith("scene " + scene + "", Program.Do("menu " + button));
            Assert.Contains("ad: banner destroyed", console.ToString());
        }
    }

    [Fact]
    public void StoreButtonKeepsTheBannerAndQuitButtonQuits()
    {
        Program.Begin(0);
        console.GetStringBuilder().Clear();
        // Button 7 stays on the menu, opens the store page and leaves the banner in place.
        Assert.StartsWith("scene 0", Program.Do("menu 7"));
        Assert.Contains("URL opened: https://play.google.com/store/apps/developer", console.ToString());
        Assert.DoesNotContain("destroyed", console.ToString());

        Program.Do("menu 2");
        Assert.True(Engine.Quit);
    }

    [Fact]
    public void BannerShowsOnMenuEndAndInfoPages()
    {
        foreach (int scene in new[] { 0, 2, 3, 4 })
        {
            console.GetStringBuilder().Clear();
            Program.Begin(scene);
            Assert.Contains("ad: banner shown", console.ToString());
        }
    }

    [Fact]
    public void BenchmarkSpawnsYellowLabelsOfTheChosenKind()
    {
        string pro = Program.Benchmark(3, 0);
        // Multiline lets ^ and $ match at each line, so every yellow label at the origin is
        // counted once; the second Benchmark argument picks TextMeshPro for 0 and TextMesh with a
        // font material for 1.
        Assert.Equal(3, Regex.Matches(pro, "^TextMeshPro \"@\" rgba 255,255,0,255 at 0,0,0$", RegexOptions.Multiline).Count);
        Assert.EndsWith("3 labels", pro);

        string mesh = Program.Benchmark(2, 1);
        Assert.Equal(2, Regex.Matches(mesh, "^TextMesh \"@\" rgba 255,255,0,255 at 0,0,0 material font material$", RegexOptions.Multiline).Count);
        Assert.EndsWith("2 labels", mesh);
    }
}
