namespace Valbezo
{
	/// <summary>
	/// How a leaderboard keeps a player's scores: the best one, or their sum.
	/// </summary>
	public enum ERankingAggregation
	{
		Best,
		Cumulative
	}
}
