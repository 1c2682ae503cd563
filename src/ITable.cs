/*
 * Table contract: start a round from a play pile, move cards between piles by id, apply state
 * changes, and end rounds.
 */
using System.Collections.Generic;

public interface ITable
{
	void StartRound(List<Card> playPile);

	void Move(int sourcePileId, int cardId, int targetPileId);

	void ChangeState(bool setPlayerActive, Player queue, GameState gameState, int nDrawCards, string requiredSuit, string requiredRank, bool canTakeCard, bool isClockwise);

	void EndRound(List<Player> players, GameState GameState, Player lastGameWinner);
}
