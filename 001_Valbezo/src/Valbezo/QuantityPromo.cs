namespace Valbezo
{
	/// <summary>
	/// A promotion on quantities: while activated, a quantity given gets its percentage bonus.
	/// </summary>
	public class QuantityPromo
	{
		public QuantityPromo(int percentBonus)
		{
			PercentBonus = percentBonus;
			Activated = true;
		}

		public bool Activated { get; set; }

		public int PercentBonus { get; private set; }

		public int ApplyPromo(int quantity)
		{
			return quantity + quantity * PercentBonus / 100;
		}
	}
}
