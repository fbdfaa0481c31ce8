using Valbezo.Game;

namespace Valbezo
{
	/// <summary>
	/// Children's privacy (COPPA): the age criteria are met unless the save holds a player's age
	/// under 13.
	/// </summary>
	public class TermsCOPPA
	{
		private const int MINIMUM_AGE = 13;

		private static TermsCOPPA _instance = null;
		public static TermsCOPPA Instance
		{
			get
			{
				if (_instance == null)
					_instance = new TermsCOPPA();
				return _instance;
			}
		}

		public bool IsAgeCriteriaMet()
		{
			int age;
			return !UserSettings.Instance.GetStoredValue(EEnvDict.Player, "playerAge", out age) || age >= MINIMUM_AGE;
		}
	}
}
