/*
 * Base for any group of cards: subclasses decide how a card is added and moved to another group,
 * while ClearCards destroys every card object and empties the list.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class CardSetControl : MonoBehaviour
{
    public List<CardControl> cardControls = new List<CardControl>();

    public abstract void Add(CardControl cardControl, bool isSet);
    public abstract void Move(CardControl cardControl, CardSetControl destinationSet);

    public void ClearCards()
    {
        foreach (CardControl cardControl in cardControls)
        {
            Destroy(cardControl.gameObject);
        }

        cardControls.Clear();
    }
}
