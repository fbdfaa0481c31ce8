using System;

/// <summary>
/// A card the player throws in a level: its projectile and effect, its strength and rarity.
/// A unique-use card is spent when used.
/// </summary>
[Serializable]
public class PowerCard
{
	public enum EEffectType
	{
		Damage,
		Freeze,
		Fire
	}

	public enum EProjectileType
	{
		Stone,
		Spear,
		Boulder
	}

	public bool UniqueUse;
	public int Strength;
	public CardRarity Rarity;
	public EEffectType EffectType;
	public EProjectileType ProjectileType;
}
