namespace Valbezo.Game
{
	/// <summary>
	/// The dictionaries of the player's stored values. TEMPORARY values are never saved.
	/// </summary>
	public enum EEnvDict
	{
		Shop,
		Player,
		PERSITENT,
		TEMPORARY
	}
}
