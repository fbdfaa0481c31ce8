/*
 * Opens the game-center, achievement and leaderboard screens, and answers HasExternalSystemUI for
 * a given system UI.
 */
namespace Valbezo
{
	public interface IUserSystemUI
	{
		void ShowGameCenterUI();
		void ShowAchievementsUI();
		void ShowAllLeaderboardsUI();
		void ShowLeaderboardsUI(uint leaderboardId);
		bool HasExternalSystemUI(EUserGameCenterSytemUI ui);
	}
}
