namespace Valbezo
{
	/// <summary>
	/// What a game centre driver needs to know of the game; each driver reads its own kind.
	/// </summary>
	public interface IUserGameCenterConfig
	{
	}
}
