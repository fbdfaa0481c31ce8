/*
 * Holds the per-item settings of one entry in a GameItemList: how many to give per purchase,
 * whether to give despite unmet gameplay dependencies, and whether a quantity promo applies.
 * Values are fixed at construction. The copy constructor lets the list hand out copies instead of
 * its stored instances.
 */
namespace Valbezo
{
	public class GameItemInfoWithinShopEntry
	{
		public GameItemInfoWithinShopEntry(bool ignoreGameplayDependencies, int count, bool takePromoIntoAccount)
		{
			IgnoreGameplayDependencies = ignoreGameplayDependencies;
			TakePromoIntoAccount = takePromoIntoAccount;
			Quantity = count;
		}
		
		public GameItemInfoWithinShopEntry(GameItemInfoWithinShopEntry copy)
		{
			IgnoreGameplayDependencies = copy.IgnoreGameplayDependencies;
            TakePromoIntoAccount = copy.TakePromoIntoAccount;
			Quantity = copy.Quantity;
		}

		public int Quantity
		{
			get; private set;
		}
		public bool IgnoreGameplayDependencies
		{
			get; private set;
		}
		public bool TakePromoIntoAccount
        {
			get; private set;
		}
	}
}
