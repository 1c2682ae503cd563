using UnityEngine;

/// <summary>
/// The faces of one deck. Each field is named suit + rank (Const.SUITS, Const.RANKS with "T" for
/// ten), e.g. SA, HT, D2, because CardControl finds a card's face by that name through
/// reflection; RW and BW are the red and black jokers.
/// </summary>
[System.Serializable]
public class DeckItem
{
    [Header("Spades")]
    public Sprite SA, SK, SQ, SJ, ST, S9, S8, S7, S6, S5, S4, S3, S2;

    [Header("Clubs")]
    public Sprite CA, CK, CQ, CJ, CT, C9, C8, C7, C6, C5, C4, C3, C2;

    [Header("Diamonds")]
    public Sprite DA, DK, DQ, DJ, DT, D9, D8, D7, D6, D5, D4, D3, D2;

    [Header("Hearts")]
    public Sprite HA, HK, HQ, HJ, HT, H9, H8, H7, H6, H5, H4, H3, H2;

    [Header("Jokers")]
    public Sprite RW, BW;
}
