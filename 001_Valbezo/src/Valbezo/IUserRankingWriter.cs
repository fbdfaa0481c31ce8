/*
 * Submits a score with an aggregation mode, returning a result and also taking a completion
 * callback.
 */
using System;

namespace Valbezo
{
	public interface IUserRankingWriter
	{
		EUserGameCenterResult SubmitRanking(uint leaderboardId, long score, ERankingAggregation rankingAggregation, Action<EUserGameCenterResult> completionCallback);
	}
}
