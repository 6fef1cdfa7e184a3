/*
 * Tests Deck and AudioManager on their own: a shuffled deck deals every card exactly once, and
 * each AudioManager call changes only the sound it names.
 */
using System.Collections.Generic;
using Xunit;

public class OwnClassTests : SceneTest
{
    [Fact]
    public void ShuffledDeckDealsFiftyTwoDifferentCards()
    {
        Deck deck = new Deck();
        deck.Shuffle();
        HashSet<(Suit, FaceValue)> dealt = new HashSet<(Suit, FaceValue)>();
        // HashSet.Add returns false on a repeat, and CardsLeft must drop by one per draw down to
        // 0.
        for (int left = 51; left >= 0; left--)
        {
            Card card = deck.Draw();
            Assert.True(dealt.Add((card.Suit, card.FaceVal)));
            Assert.Equal(left, deck.CardsLeft);
        }
    }

    [Fact]
    public void AudioManagerActsOnTheNamedSoundOnly()
    {
        // Starting scene 1 sets BG_Sound looping and Shuffle_Sound playing, which the pause and
        // stop checks rely on.
        Program.Begin(1);
        AudioManager audio = UnityEngine.Object.FindObjectOfType<AudioManager>();
        Assert.True(Sound("BG_Sound").loop);
        Assert.Equal("BG_Sound", Sound("BG_Sound").clip.name);

        audio.Pause("BG_Sound");
        Assert.False(Sound("BG_Sound").isPlaying);
        Assert.True(Sound("Shuffle_Sound").isPlaying);
        audio.Unpause("BG_Sound");
        Assert.True(Sound("BG_Sound").isPlaying);
        audio.Stop("Shuffle_Sound");
        Assert.False(Sound("Shuffle_Sound").isPlaying);
        Assert.True(Sound("BG_Sound").isPlaying);
        audio.Play("Win_Sound");
        Assert.True(Sound("Win_Sound").isPlaying);
        Assert.False(Sound("Lose_Sound").isPlaying);
    }
}
