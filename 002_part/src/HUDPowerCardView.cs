using UnityEngine;

/// <summary>
/// Shows a power card: its strength, and its rarity, effect and projectile.
/// </summary>
public class HUDPowerCardView : MonoBehaviour
{
	public UILabel _strengthLabel;
	public UILabel _kindLabel;

	public void SetCard(PowerCard card)
	{
		_strengthLabel.text = card.Strength.ToString();
		_kindLabel.text = card.Rarity + " " + card.EffectType + " " + card.ProjectileType;
	}
}
