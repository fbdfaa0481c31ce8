/*
 * Unlocks an achievement by its numeric id and returns the outcome directly.
 */
namespace Valbezo
{
	public interface IUserAchievementWriter
	{
		EUserGameCenterResult UnlockAchievement(int achievementId);
	}
}
