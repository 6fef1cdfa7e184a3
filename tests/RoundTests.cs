/*
 * Plays scene 1 through Program's commands and reads the printed screen. Job tests draw with deck
 * until Playable finds a fitting face-up card; rule tests reach GameManagerScript's private
 * playCards, aCard and bCard by reflection and lay chosen cards before playing them with card n.
 * Screen slots card1 to card28 map to playCards[0] to [27]; at the deal 1 to 10 are face up and 11
 * to 28 show cardSkin. At level 1 a run of plays pays 4400, 8800, 13200, 17600 and a wrong card
 * costs 8000.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Rounds of scene 1. The job tests read the deal from the screen as a player does; the rule
/// tests first lay chosen cards into the game's own slots.
/// </summary>
public class RoundTests : SceneTest
{
    /// <summary>
    /// Reads the rank from the sprite name after its two-letter suit, e.g. he8 gives 8 and spj 11;
    /// ace is 14, so Playable's difference of 12 lets an ace meet a two as well as a king.
    /// </summary>
    static int Rank(string sprite) => sprite.Substring(2) switch { "1" => 14, "j" => 11, "q" => 12, "k" => 13, var n => int.Parse(n) };

    /// <summary>A face-up slot one rank from the active card, or 0.</summary>
    static int Playable(string screen) => Enumerable.Range(1, 10).FirstOrDefault(n =>
        Shown(screen, "card" + n) is string card && Math.Abs(Rank(card) - Rank(Shown(screen, "activeCard"))) is 1 or 12);

    static GameManagerScript Game => Object.FindObjectOfType<GameManagerScript>();

    static FieldInfo Field(string field) => typeof(GameManagerScript).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance);

    static void Set(string field, object value) => Field(field).SetValue(Game, value);

    /// <summary>
    /// The game's own list object, so Lay changes the live deal rather than a copy.
    /// </summary>
    static List<Card> PlayCards => (List<Card>)Field("playCards").GetValue(Game);

    /// <summary>
    /// Slot is 1-based like the screen's card names; suit defaults to Clubs, unlike Active's
    /// Diamonds.
    /// </summary>
    static void Lay(int slot, FaceValue value, Suit suit = Suit.Clubs) => PlayCards[slot - 1] = new Card { FaceVal = value, Suit = suit };

    static void Active(FaceValue value, Suit suit = Suit.Diamonds) => Set("aCard", new Card { FaceVal = value, Suit = suit });

    static string Repeat(string command, int times)
    {
        string screen = null;
        for (int i = 0; i < times; i++) screen = Program.Do(command);
        return screen;
    }

    [Fact]
    public void RoundDealsThePyramidAndTakesACardOneRankAway()
    {
        PlayerPrefs.SetInt("score", 50); // left by a run that ended unsent on the name entry
        string screen = Program.Begin(1);
        Assert.Equal("1/10", Shown(screen, "levelsText"));
        Assert.Equal("0", Shown(screen, "scoreText"));
        Assert.Equal("21", Shown(screen, "lblCardsLeft"));
        Assert.Equal("Player", Shown(screen, "playerName"));
        Assert.All(Enumerable.Range(1, 10), n => Assert.NotEqual("cardSkin", Shown(screen, "card" + n)));
        Assert.All(Enumerable.Range(11, 18), n => Assert.Equal("cardSkin", Shown(screen, "card" + n)));
        Assert.All(new[] { "bonusCard", "b26", "b27", "b28", "pnlScoreText" }, name => Assert.Null(Shown(screen, name)));
        Assert.True(Sound("BG_Sound").isPlaying && Sound("Shuffle_Sound").isPlaying);

        int slot;
        while ((slot = Playable(screen)) == 0) screen = Program.Do("deck");
        string card = Shown(screen, "card" + slot);
        screen = Program.Do("card " + slot);
        Assert.Equal(card, Shown(screen, "activeCard"));
        Assert.Null(Shown(screen, "card" + slot));
        // One play at level 1 pays 4400; the 50 left in the score pref is not added to the shown
        // score.
        Assert.Equal("4400", Shown(screen, "scoreText"));
        Assert.Equal("1", Shown(screen, "lblCombos"));
        Assert.True(Sound("CCard_Sound").isPlaying);
    }

    [Fact]
    public void PauseStopsTheClockAndTheMusicUntilResume()
    {
        Program.Begin(1);
        string screen = Program.Do("wait 2");
        // The slider shows elapsed seconds plus one against the level's limit: 2 seconds in, 3 of
        // 85.
        Assert.Equal("3 of 85", Shown(screen, "slider"));

        screen = Program.Do("pause");
        Assert.Equal("Paused", Shown(screen, "pauseTitle"));
        Assert.False(Sound("BG_Sound").isPlaying);
        // Five paused seconds leave it at 3.
        Assert.Equal("3 of 85", Shown(Program.Do("wait 5"), "slider"));

        screen = Program.Do("resume");
        Assert.Null(Shown(screen, "pauseTitle"));
        Assert.True(Sound("BG_Sound").isPlaying);
        Assert.Equal("4 of 85", Shown(Program.Do("wait 1"), "slider"));
    }

    [Fact]
    public void AceMeetsKingAndTwoAWrongCardCostsAndAFaceDownCardDoesNothing()
    {
        Program.Begin(1);
        Active(FaceValue.Two);
        Set("bCard", new Card { FaceVal = FaceValue.Five }); // the bonus pile opened by the third play can't take the queen
        Lay(1, FaceValue.Ace);
        Lay(2, FaceValue.King, Suit.Hearts);
        Lay(3, FaceValue.Two, Suit.Spades);
        Lay(4, FaceValue.Queen);

        // Slot 11 is still face down, so playing it changes neither the score nor the card.
        string screen = Program.Do("card 11");
        Assert.Equal("0", Shown(screen, "scoreText"));
        Assert.Equal("cardSkin", Shown(screen, "card11"));
        Assert.Equal("4400", Shown(Program.Do("card 1"), "scoreText"));
        Assert.Equal("13200", Shown(Program.Do("card 2"), "scoreText"));
        // The king is now active and the two doesn't meet it, so an ace is set to let the two be
        // the third play at 13200, total 26400.
        Active(FaceValue.Ace);
        Assert.Equal("26400", Shown(Program.Do("card 3"), "scoreText"));
        screen = Program.Do("card 4");
        // A queen fits neither the ace nor the five on the bonus pile, so it stays in slot 4 and
        // 8000 is taken: 26400 - 8000 = 18400.
        Assert.Equal("18400", Shown(screen, "scoreText"));
        Assert.NotNull(Shown(screen, "card4"));
        Assert.Equal("minus: -8000", screen.Split('\n').Last());
    }

    [Fact]
    public void ClearingBothCoveringCardsUncoversAndTowerTopsPay()
    {
        Program.Begin(1);
        Active(FaceValue.Five);
        Lay(1, FaceValue.Six);
        Lay(2, FaceValue.Seven, Suit.Hearts);
        // Slot 11 lies under slots 1 and 2 and turns face up only once both are played.
        Assert.Equal("cardSkin", Shown(Program.Do("card 1"), "card11"));
        Assert.NotEqual("cardSkin", Shown(Program.Do("card 2"), "card11"));

        Lay(27, FaceValue.Eight);
        string screen = Program.Do("card 27");
        // The third play pays 13200 and the tower top in slot 27 adds 32000, shown by the b27
        // label alone.
        Assert.Equal(4400 + 8800 + 13200 + 32000 + "", Shown(screen, "scoreText"));
        Assert.NotNull(Shown(screen, "b27"));
        Assert.Null(Shown(screen, "b26"));
    }

    [Fact]
    public void ThirdCardOfASuitPaysTheFlushAndThirdPlayOpensTheBonusPileUntilADraw()
    {
        Program.Begin(1);
        Active(FaceValue.Five);
        Lay(1, FaceValue.Six, Suit.Hearts);
        Lay(2, FaceValue.Seven, Suit.Hearts);
        Lay(3, FaceValue.Eight, Suit.Hearts);
        Program.Do("card 1");
        Assert.Null(Shown(Program.Do("card 2"), "bonusCard"));
        string screen = Program.Do("card 3");
        // Three hearts in a row add a 22000 flush to the 4400 + 8800 + 13200 run, and the bonus
        // pile opens only now.
        Assert.Equal(4400 + 8800 + 13200 + 22000 + "", Shown(screen, "scoreText"));
        Assert.NotNull(Shown(screen, "bonusCard"));

        Set("bCard", new Card { FaceVal = FaceValue.Ten, Suit = Suit.Clubs });
        Lay(4, FaceValue.Jack, Suit.Spades);
        Lay(5, FaceValue.Two, Suit.Spades);
        // The jack is three from the active eight but one from the ten on the bonus pile, so it
        // lands there and the run's fourth play pays 17600.
        screen = Program.Do("card 4");
        Assert.Equal("spj", Shown(screen, "bonusCard"));
        Assert.Equal("he8", Shown(screen, "activeCard"));
        Assert.Equal(48400 + 17600 + "", Shown(screen, "scoreText"));
        // The two of spades fits neither the eight nor the jack and costs 8000.
        Assert.Equal(66000 - 8000 + "", Shown(Program.Do("card 5"), "scoreText"));

        screen = Program.Do("deck");
        Assert.Null(Shown(screen, "bonusCard"));
        Assert.Equal("0", Shown(screen, "lblCombos"));
        Assert.Equal("20", Shown(screen, "lblCardsLeft"));
        // A draw replaces the active card, so it is no longer the eight taken from slot 3.
        Assert.NotSame(PlayCards[2], Field("aCard").GetValue(Game));
    }

    [Fact]
    public void RoundIsLostWhenTheDrawPileRunsOutOrTheClockNearsTheEnd()
    {
        Program.Begin(1);
        // Twenty-one draws empty the pile that the deal leaves at 21 cards, which ends the round
        // as lost.
        string screen = Repeat("deck", 21);
        Assert.All(Enumerable.Range(1, 28), n => Assert.Equal("gameOver", Shown(screen, "card" + n)));
        Assert.Equal("1/10", Shown(screen, "pnlRoundText"));
        Assert.True(Sound("Lose_Sound").isPlaying);
        Assert.False(Sound("BG_Sound").isPlaying);
        Assert.Contains("ad: interstitial shown", console.ToString());
        // Even a lost round moves the level pref on from 1 to 2.
        Assert.Equal(2, PlayerPrefs.GetInt("levels"));

        PlayerPrefs.SetInt("levels", 10);
        Program.Begin(1);
        // Level 10 has a 40 second limit; at 37 seconds the round is still running.
        Assert.Null(Shown(Program.Do("wait 37"), "pnlRoundText"));
        // At 38 seconds the slider reads 39 of 40 and the round ends.
        screen = Program.Do("wait 1");
        Assert.Equal("39 of 40", Shown(screen, "slider"));
        Assert.Equal("10/10", Shown(screen, "pnlRoundText"));
        Assert.True(Sound("GOver_Sound").isPlaying);
    }

    [Fact]
    public void ClearedPyramidWinsAndTalliesTheFinishDeckCardsAndSeconds()
    {
        // Each case pairs a level with its expected total: the one play, the finish bonus, 10000
        // per deck card left and 1000 per second still on the slider, which reads 6 after 5
        // seconds; level 1 gives 4400 + 80000 + 210000 + 79000.
        foreach ((int level, int won) in new[] { (1, 4400 + 80000 + 21 * 10000 + (85 - 6) * 1000), (10, 11600 + 170000 + 16 * 10000 + (40 - 6) * 1000) })
        {
            PlayerPrefs.DeleteAll();
            PlayerPrefs.SetInt("levels", level);
            Program.Begin(1);
            Program.Do("wait 5");
            Active(FaceValue.Five);
            Lay(1, FaceValue.Six);
            // Clearing the sprites of slots 2 to 28 leaves slot 1 as the last card, so playing it
            // empties the pyramid.
            foreach (int n in Enumerable.Range(2, 27)) Engine.Objects.First(o => o.name == "card" + n).GetComponent<Image>().sprite = null;

            string screen = Program.Do("card 1");
            Assert.Null(Shown(screen, "pnlScoreText"));
            Assert.True(Sound("Win_Sound").isPlaying);
            Assert.False(Sound("BG_Sound").isPlaying);
            screen = Program.Do("wait 12");
            Assert.Equal(won + "", Shown(screen, "pnlScoreText"));
            Assert.Equal(won + "", Shown(screen, "pnlHighscoreText"));
            Assert.Equal("0", Shown(screen, "lblCardsLeft"));
            Assert.Equal(won, PlayerPrefs.GetInt("score"));
            Assert.Equal(level == 1 ? 2 : 10, PlayerPrefs.GetInt("levels"));
            // At level 10 the total becomes the high score pref; after level 1 it stays 0.
            Assert.Equal(level == 1 ? 0 : won, PlayerPrefs.GetInt("heighscore"));
        }
    }

    [Fact]
    public void ContinueDealsTheNextLevelAndExitStartsOver()
    {
        Program.Begin(1);
        Repeat("deck", 21);
        // Continue after the lost round deals level 2, with 20 deck cards and an 80 second limit.
        string screen = Program.Do("continue");
        Assert.Equal("2/10", Shown(screen, "levelsText"));
        Assert.Equal("20", Shown(screen, "lblCardsLeft"));
        Assert.Equal("1 of 80", Shown(screen, "slider"));

        PlayerPrefs.SetInt("heighscore", 900);
        Assert.Equal("900", Shown(Program.Do("exit"), "highScore"));
        // Exit resets the level pref to 1 and the score pref to 0.
        Assert.Equal(1, PlayerPrefs.GetInt("levels"));
        Assert.Equal(0, PlayerPrefs.GetInt("score"));
    }

    [Fact]
    public void AfterRoundTenABestScoreGoesToNameEntryAndAnyOtherToTheEnd()
    {
        foreach ((int best, int scene) in new[] { (0, 5), (100, 2) })
        {
            PlayerPrefs.SetInt("levels", 10);
            PlayerPrefs.SetInt("score", 50);
            PlayerPrefs.SetInt("heighscore", best);
            Program.Begin(1);
            // 38 seconds end the level 10 round without a play.
            Program.Do("wait 38");
            Assert.StartsWith("scene 1", Program.Do("continue"));
            Assert.StartsWith("scene 1", Program.Do("wait 0.3"));
            // The next scene loads between 0.3 and 0.5 seconds after continue: a score of 50 beats
            // a best of 0 and goes to name entry with the score kept, while against 100 it goes to
            // scene 2 and the score is cleared.
            Assert.StartsWith("scene " + scene + "", Program.Do("wait 0.2"));
            Assert.Equal(1, PlayerPrefs.GetInt("levels"));
            Assert.Equal(scene == 5 ? 50 : 0, PlayerPrefs.GetInt("score"));
        }
    }
}
