/// <summary>
/// PlayerPrefs keys for the look of the game and the saved single game. deck, back and background
/// are ints (an index into GameManager.decks, backs, backgrounds) and the names of their
/// RuleSwitch objects, so they are localization keys too (key, key + "V" + index).
/// </summary>
public static class Pref
{
    public const string deck = "deck";
    public const string back = "back";
    public const string background = "background";

    //Saved single game (bools kept through Tools.SetBoolPlayerPref)
    public const string isSave = "isSave";
    public const string saveIsClockwise = "saveIsClockwise";
}
