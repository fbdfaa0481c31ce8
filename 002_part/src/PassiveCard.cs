using System;

/// <summary>
/// A card that helps the player for a whole level: its effect, its strength and rarity.
/// A unique-use card is spent when used.
/// </summary>
[Serializable]
public class PassiveCard
{
	public enum EPassiveEffect
	{
		Armor,
		Speed,
		MoreCoins
	}

	public bool UniqueUse;
	public int Strength;
	public CardRarity Rarity;
	public EPassiveEffect PassiveEffect;
}
