/*
 * Holds one card's identity, scoring and rule data; Set fills identity and points and builds index
 * from rank then suit, so rank Q and suit S give QS.
 */
using UnityEngine;

[System.Serializable]
public class Card
{
    public int id;
    public string rank;
    public string suit;
    public string index;
    public int point;
    public float value;
    public string rule = string.Empty;
    public int ruleParameter;
    public string scoreRule = string.Empty;
    public bool anyNext;
    public bool wildcard;
    public int scoreIfLastCard;
    public int scoreRuleParameter;

    public void Set(int _id, string newRank, string newSuit, int _point, float _value)
    {
        id = _id;
        rank = newRank;
        suit = newSuit;
        index = rank + suit;
        point = _point;
        value = _value;
    }
}
