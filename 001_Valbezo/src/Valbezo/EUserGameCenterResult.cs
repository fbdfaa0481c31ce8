/*
 * Result codes that the game-center calls return or pass to callbacks.
 */
namespace Valbezo
{
	public enum EUserGameCenterResult
	{
		None,
		Success,
		ErrorUnknown,
		ErrorAborted,
		ErrorSignInFailed,
		ErrorBlacklisted
	}
}
