/*
 * Rule-menu switch that picks a deck; its maximum follows the deck count, and the preview shows
 * that deck's SK sprite.
 */
using UnityEngine;
using UnityEngine.UI;

// Свитчеры в меню Правил
public class RuleSwitchDeck : RuleSwitch {

    public Image image;

    public override void UpdateMaxValue () {
        maxValue = GameManager.instance.decks.Length - 1;
    }

    public override void ShowValue () {
        DeckItem deckItem = GameManager.instance.decks[value];
        image.overrideSprite = deckItem.SK;
    }
}
