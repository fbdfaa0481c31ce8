using UnityEngine;

/// <summary>
/// Shows a passive card: its strength, and its rarity and effect.
/// </summary>
public class HUDPassiveCardView : MonoBehaviour
{
	public UILabel _strengthLabel;
	public UILabel _kindLabel;

	public void SetCard(PassiveCard card)
	{
		_strengthLabel.text = card.Strength.ToString();
		_kindLabel.text = card.Rarity + " " + card.PassiveEffect;
	}
}
