/// <summary>
/// The game's objects that its screens reach one another through.
/// </summary>
public static class CavemenSingleton
{
	public static MainMenuCavemenScreen MainMenuCavemenScreen;
	public static CavemenMenuFlow MenuFlow;
	public static PlayerCardManager PlayerCardManager = new PlayerCardManager();
}
