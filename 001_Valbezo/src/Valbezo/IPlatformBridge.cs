namespace Valbezo
{
	/// <summary>
	/// What the platform (its build properties and plug-ins) tells the game; PlatformBridge hands
	/// each question to its driver.
	/// </summary>
	public interface IPlatformBridge
	{
		bool IsPluginEnabled(string sPluginName);
		string GetBuildConfigVariable(string variableName);
		bool ContainsBuildConfigVariable(string variableName);
		string GetLocalCountry();
		string GetGraphicConfigPath();
	}
}
