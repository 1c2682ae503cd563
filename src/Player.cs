/*
 * Holds a seat's id, nickname, round and total scores, reset, elimination and leave flags, and a
 * hand pile whose id is the player id.
 */
using System.Collections.Generic;


public class Player {
    public int id = Const.NEGATIVE_INT;
    public string nickname;
    public int roundScore = 0;
    public int score = 0;
    public bool wasScoreReset;
    public bool isGameOver;
    public Pile pile;
    public List<Card> cards;
    public bool isLeave = false;
    public bool isBeforePlayer;

    public Player(int playerId, string _nickname, ITable table) {
        id = playerId;
        nickname = _nickname;
        SetPile(playerId, table);
        score = 0;
        wasScoreReset = false;
        isGameOver = false;
    }

    public void SetPile(int playerId, ITable table) {
        pile = new Pile(playerId, table);
        // cards and pile.cards refer to one list, so Pile.Move and cards.Clear change the same
        // hand.
        cards = pile.cards;
    }
}
