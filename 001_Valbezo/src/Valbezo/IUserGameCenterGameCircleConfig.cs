namespace Valbezo
{
	/// <summary>
	/// GameCircle's ids of the game's achievements and leaderboards, indexed by the game's ids.
	/// </summary>
	public interface IUserGameCenterGameCircleConfig : IUserGameCenterConfig
	{
		string[] AchievementsGameCircleCorrespondance { get; }
		string[] LeaderboardsGameCircleCorrespondance { get; }
	}
}
