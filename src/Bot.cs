/*
 * Chooses a card, or a suit, for a computer player. Turn resets the best-so-far fields and runs a
 * recursive search that scores each playable card and each chain of covers it can start, reading
 * matching, hand state and rules from the shared Table. SelectSuit keeps the highest single
 * non-trump value per suit and takes the strict leader that no hand last played.
 */
using System.Collections.Generic;
using UnityEngine;

public class Bot
{
    Table table;
    Card bestCard;
    float bestCost;

    public Card Turn(List<Card> cards, string requiredSuit, string requiredRank, Table _table)
    {
        table = _table;
        if (cards.Count < 1)
            return null;
        bestCard = null;
        bestCost = 0;
        BestTurnFinder(cards, requiredSuit, requiredRank, 0, null, 0);
        return bestCard;
    }

    private void BestTurnFinder(List<Card> cards, string rSuit, string rFace, float previousCost, Card firstCard, int iteration)
    {
        for (int i = 0; i < cards.Count; i++)
        {
            if (table.isCardMatch(cards[i], iteration, rSuit, rFace))
            {
                // Cost adds up along a chain: a card of value 5 scores 5 + 10 = 15, and a value 3
                // card covering it then scores 15 + 3 + 10 = 28.
                float cost = previousCost + cards[i].value + 10f; // +10 - give any card a minimum chance
                // Non-trump cards of a suit that some hand last played lose the 10-point bonus
                // again.
                if (cards[i].rule != Key.trump && isUnwantedSuit(cards[i].suit))
                    cost -= 10f;
                if (PlayerPrefs.GetInt(Key.difficulty) != 2 && table.ruleSet.gameType == 1)
                    cost += AdditionalValueForEasyDifficulty(cards[i]);
                // Only the opening card of a chain is ever returned, so deeper calls pass it down
                // and the chain's total is compared on its behalf.
                if (iteration == 0)
                    firstCard = cards[i];
                if (cost > bestCost)
                {
                    bestCard = firstCard;
                    bestCost = cost;
                }
                List<Card> nextCards = new List<Card>();
                for (int j = 0; j < cards.Count; j++)
                {
                    if (i != j)
                        nextCards.Add(cards[j]);
                }
                // Only a mustBeCovered card continues the search: the rest of the hand is tried as
                // a cover that must match its suit and rank at the next depth.
                if (cards[i].rule == Key.mustBeCovered)
                    BestTurnFinder(nextCards, cards[i].suit, cards[i].rank, cost, firstCard, iteration + 1);
            }
        }
    }

    private bool isUnwantedSuit(string suit)
    {
        foreach (Hand hand in table.hands)
        {
            if (hand.lastCardSuit == suit)
                return true;
        }
        return false;
    }

    private int AdditionalValueForEasyDifficulty(Card card)
    {
        List<Card> humanCards = table.hands[0].player.cards;
        int additional = 0;
        for (int j = 0; j < humanCards.Count; j++)
        {
            // Difficulty 0 adds 9 and any other level adds 1, once per card, when the card is
            // drawAndPassNext or, with oneTurnSameRank off, a plain card sharing a suit or rank
            // with any card of hands[0]'s player.
            if (card.rule == Key.drawAndPassNext || ((humanCards[j].suit == card.suit || humanCards[j].rank == card.rank) && card.rule != Key.mustBeCovered && card.rule != Key.trump && !table.ruleSet.oneTurnSameRank))
            {
                if (PlayerPrefs.GetInt(Key.difficulty) == 0)
                    additional = 9;
                else
                    additional = 1;
                break;
            }
        }
        return additional;
    }

    public string SelectSuit(List<Card> cards, RuleSet ruleSet, List<Card> playerCards, Table _table)
    {
        table = _table;
        float sCost = 0f, cCost = 0f, dCost = 0f, hCost = 0f;
        for (int j = 0; j < cards.Count; j++)
        {
            if (cards[j].suit == "S" && cards[j].value > sCost && cards[j].rule != Key.trump)
                sCost = cards[j].value;
            else if (cards[j].suit == "C" && cards[j].value > cCost && cards[j].rule != Key.trump)
                cCost = cards[j].value;
            else if (cards[j].suit == "D" && cards[j].value > dCost && cards[j].rule != Key.trump)
                dCost = cards[j].value;
            else if (cards[j].suit == "H" && cards[j].value > hCost && cards[j].rule != Key.trump)
                hCost = cards[j].value;
        }

        string selectedSuit;
        // Ties fall through: with equal best values in spades and hearts and none in clubs or
        // diamonds, hearts is chosen unless unwanted, and spades is the final default.
        if (sCost > cCost && sCost > dCost && sCost > hCost && !isUnwantedSuit("S"))
            selectedSuit = "S";
        else if (cCost > dCost && cCost > hCost && !isUnwantedSuit("C"))
            selectedSuit = "C";
        else if (dCost > hCost && !isUnwantedSuit("D"))
            selectedSuit = "D";
        else if (!isUnwantedSuit("H"))
            selectedSuit = "H";
        else
            selectedSuit = "S";
        return selectedSuit;
    }
}
