/// <summary>
/// How rare a card is; rarer cards rank first among equally strong ones.
/// </summary>
public enum CardRarity
{
	Common,
	Rare,
	Epic
}
