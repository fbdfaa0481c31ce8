namespace Valbezo
{
	/// <summary>
	/// The game centre's own screens: its achievements, its leaderboards, its whole interface.
	/// </summary>
	public enum EUserGameCenterSytemUI
	{
		Achievements,
		Leaderboards,
		GLOBAL_UI
	}
}
