/// <summary>
/// The suits, by the names CheckFlushBonus reads.
/// </summary>
public enum Suit { Diamonds, Hearts, Spades, Clubs }

/// <summary>
/// Two counts 2 and King 13; Ace is 14, so CanCardBePlayed's wrap joins it to both King and Two.
/// </summary>
public enum FaceValue { Two = 2, Three, Four, Five, Six, Seven, Eight, Nine, Ten, Jack, Queen, King, Ace }

/// <summary>
/// One playing card. A card is dealt face up; NewGame turns the covered ones down.
/// </summary>
public class Card
{
    public Suit Suit { get; set; }
    public FaceValue FaceVal { get; set; }
    public bool IsCardUp { get; set; } = true;
}
