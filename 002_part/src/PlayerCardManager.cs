using System.Collections.Generic;
using Valbezo.Game;

/// <summary>
/// The player's cards, kept in the save (PowerCards and PassiveCards of the PERSITENT values).
/// </summary>
public class PlayerCardManager
{
	public List<PowerCard> GetPowerCards()
	{
		List<PowerCard> cards;
		return UserSettings.Instance.GetStoredValue(EEnvDict.PERSITENT, "PowerCards", out cards) ? cards : new List<PowerCard>();
	}

	public List<PassiveCard> GetPassiveCards()
	{
		List<PassiveCard> cards;
		return UserSettings.Instance.GetStoredValue(EEnvDict.PERSITENT, "PassiveCards", out cards) ? cards : new List<PassiveCard>();
	}
}
