/// <summary>
/// Shared constants for ranks, suits, default face-card costs, pile ids and display settings, read
/// as static fields by other classes.
/// </summary>
public class Const
{
    /// <summary>
    /// Fourteen ranks and four suit letters; Card.index joins a rank and a suit in that order.
    /// </summary>
    public static readonly string[] RANKS = new string[] { "A", "K", "Q", "J", "T", "9", "8", "7", "6", "5", "4", "3", "2", "W" };
    public static readonly string[] SUITS = new string[] { "S", "C", "D", "H" };
    //cost default
    public static int costA = 11;
    public static int costK = 4;
    public static int costQ = 3;
    public static int costJ = 2;

    /// <summary>
    /// Marks an absent parameter or index; the lobby's special-card comparison tests against it.
    /// </summary>
    public static int NEGATIVE_INT = -1;

    public static int DIFFICULTY0_CHANGE_CHANCE = 100;
    public static int DIFFICULTY1_CHANGE_CHANCE = 60;

    public static int PLAY_PILE_ID = 0;
    public static int DISCARD_PILE_ID = 1;
    public static int TEMP_PILE_ID = 2;
    public static int PLAYER_ID_START_NUMBER = 3;//after servicePiles (play, discard, temp) in table.allPiles id starts with 3
    public static float PAUSE_FEW_CARD_DRAW = 0.1f;
    public static int defaultFramerate = 10;


    public static int DECK_MODERN_NO = 2;
    public static int BACK_RED_NO = 4;
    public static int BACK_GREEN_NO = 5;

    public static int DESK_BROWNWOOD_NO = 1;
    public static int HEIGHT_OF_DROPDOWN_OPTION = 50;
}
