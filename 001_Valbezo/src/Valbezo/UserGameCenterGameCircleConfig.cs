using System.Collections.Generic;

namespace Valbezo
{
	/// <summary>
	/// GameCircle's ids from the build config variables, named as the Google Play driver names them:
	/// valbezo.game.achievements.Achievement_01, _02… and valbezo.game.leaderboards.Leaderboard_01…
	/// </summary>
	public class UserGameCenterGameCircleConfig : IUserGameCenterGameCircleConfig
	{
		public UserGameCenterGameCircleConfig()
		{
			AchievementsGameCircleCorrespondance = ReadIds("valbezo.game.achievements.Achievement_");
			LeaderboardsGameCircleCorrespondance = ReadIds("valbezo.game.leaderboards.Leaderboard_");
		}

		public string[] AchievementsGameCircleCorrespondance { get; private set; }
		public string[] LeaderboardsGameCircleCorrespondance { get; private set; }

		private static string[] ReadIds(string variablePrefix)
		{
			List<string> ids = new List<string>();
			string id;
			while ((id = BuildConfigVariables.Instance.GetVariable(variablePrefix + string.Format("{0:00}", ids.Count + 1))) != null)
				ids.Add(id);
			return ids.ToArray();
		}
	}
}
