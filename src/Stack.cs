using UnityEngine;

/// <summary>
/// A pile of cards on the table: the play pile, the discard pile and the temp pile. Its cards are
/// children of this transform, stacked with a small offset so the top (last) card is drawn last.
/// Scene: on the pile object of the gameboard; <see cref="rotation"/> is set per pile. A pile that
/// receives a card moves itself to the front of its siblings (as Hand does), so the piles and hands
/// share a parent that lies below the gameboard's messages and buttons.
/// </summary>
public class Stack : CardSetControl
{
    /// <summary>
    /// Euler rotation of every card in the pile: (0, 180, 0) shows the backs (play pile),
    /// (0, 0, 0) the faces (discard and temp piles).
    /// </summary>
    [Header("Settings")]
    public Vector3 rotation;

    const float cardOffset = 0.2f;

    /// <summary>
    /// isSet places the card at once; otherwise it flies to its place.
    /// </summary>
    public override void Add(CardControl cardControl, bool isSet)
    {
        cardControls.Add(cardControl);
        cardControl.transform.SetParent(transform);
        // Brings the pile to the front so an arriving card is drawn over the hands it passes.
        transform.SetAsLastSibling();
        int index = cardControls.Count - 1;
        cardControl.SetPosition(isSet, new Vector3(index * cardOffset, index * cardOffset, 0f), Quaternion.Euler(rotation));
    }

    public override void Move(CardControl cardControl, CardSetControl destinationSet)
    {
        cardControls.Remove(cardControl);
        destinationSet.Add(cardControl, false);
    }
}
