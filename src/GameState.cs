/// <summary>
/// Names each state a round or game can pass through.
/// </summary>
public enum GameState
{
	Normal,
	PenaltyDrawAndPass,
	PenaltyDrawAndTurn,
	PenaltySkip,
	PenaltyCover,
	OrderedSuit,
	OrderOfSuit,
	HadTurn,
	EndOfRound,
	EndOfGame,
	EndOfGameOppLeave
}
