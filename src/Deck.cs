using System;
using System.Collections.Generic;

/// <summary>
/// A full deck of 52 cards. Draw takes the top card off, so CardsLeft falls by one each draw.
/// </summary>
public class Deck
{
    private static readonly Random random = new Random();
    private List<Card> cards = new List<Card>();

    public Deck()
    {
        foreach (Suit suit in Enum.GetValues(typeof(Suit)))
        {
            foreach (FaceValue faceVal in Enum.GetValues(typeof(FaceValue)))
            {
                cards.Add(new Card { Suit = suit, FaceVal = faceVal });
            }
        }
    }

    public int CardsLeft
    {
        get { return cards.Count; }
    }

    public void Shuffle()
    {
        for (int i = cards.Count - 1; i > 0; i--)
        {
            int j = random.Next(i + 1);
            Card swap = cards[i];
            cards[i] = cards[j];
            cards[j] = swap;
        }
    }

    public Card Draw()
    {
        Card top = cards[cards.Count - 1];
        cards.RemoveAt(cards.Count - 1);
        return top;
    }
}
