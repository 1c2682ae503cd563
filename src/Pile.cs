/*
 * Holds an id-tagged card list whose Move transfers one card to another pile and reports the
 * source pile id, card id and target pile id to the table.
 */
using UnityEngine;
using System.Collections.Generic;

public class Pile {
    public int id;
    private ITable table;
    public List<Card> cards = new List<Card>();

    public Pile(int _id, ITable _table) {
        id = _id;
        table = _table;
    }

    public void Move(Card card, Pile targetPile) {
        cards.Remove(card);
        targetPile.cards.Add(card);
        table.Move(id, card.id, targetPile.id);
    }
}
