/*
 * Groups GameItems with their per-entry settings so that one purchase can give them all. Give and
 * VirtuallyGive repeat the whole set count times, skipping items whose dependencies are unmet
 * unless the entry says to ignore them, and applying an active promo to entries that allow it.
 * Give writes the real counts and then synchronizes settings only if every item reported success.
 * VirtuallyGive writes into a VirtualShopSave instead. The ownership and consumability checks are
 * computed from the items' current state each time they are read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

namespace Valbezo
{
	// Describe a collection of GameItem that can be given to a player (most likely by purchasing a shop entry)
	public class GameItemList : IEnumerable<GameItem>
	{
		/// <summary>
		/// Handlers are hooked to the items present when the first subscriber is added. Items added
		/// later do not raise this event.
		/// </summary>
		public event Action SomethingHasChanged
		{
			add
			{
				// The item handlers are attached only when the first subscriber arrives, so each
				// item is hooked once however many subscribers join.
				if (_somethingHasChanged == null)
				{
					foreach (KeyValuePair<GameItem, GameItemInfoWithinShopEntry> pair in _gameItems)
					{
						pair.Key.OwnedCountHasChanged += OnOwnedCountHasChanged;
					}
				}
				_somethingHasChanged += value;
			}
			remove
			{
				_somethingHasChanged -= value;
				// The item hooks are removed only once the last subscriber has gone.
				if (_somethingHasChanged == null)
				{
					foreach (KeyValuePair<GameItem, GameItemInfoWithinShopEntry> pair in _gameItems)
					{
						pair.Key.OwnedCountHasChanged -= OnOwnedCountHasChanged;
					}
				}
			}
		}
		
		private void OnOwnedCountHasChanged(GameItem item, int oldValue, int newValue)
		{
			if (_somethingHasChanged != null)
			{
				_somethingHasChanged();
			}
		}
		
		IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
		
		public IEnumerator<GameItem> GetEnumerator()
		{
			foreach (KeyValuePair<GameItem, GameItemInfoWithinShopEntry> pair in _gameItems)
			{
				yield return pair.Key;
			}
		}

		public GameItemList()
		{
			_gameItems = new Dictionary<GameItem, GameItemInfoWithinShopEntry>();
		}

		public bool Give(int count, QuantityPromo promo)
		{
			bool success = true;
			for (int i = 0; i < count; ++i)
			{
				foreach (KeyValuePair<GameItem, GameItemInfoWithinShopEntry> pair in _gameItems)
				{
					bool mandatoryItemIsSatisfied = pair.Key.DependenciesAreSatisfied();
					// This comes down to "dependencies met, or the entry ignores them".
					if (mandatoryItemIsSatisfied || (!mandatoryItemIsSatisfied && pair.Value.IgnoreGameplayDependencies))
					{
						int quantity = pair.Value.Quantity;
						// The promo is applied per item on each round. With count 2 and a quantity
						// of 10, promo.ApplyPromo(10) is given twice.
						if (pair.Value.TakePromoIntoAccount && promo != null && promo.Activated)
							quantity = promo.ApplyPromo(quantity);

						// The non-short-circuit & keeps giving the remaining items after one
						// reports failure.
						success = success & pair.Key.Give(quantity);
					}
				}
			}

			if (success)
                Valbezo.Game.UserSettings.Instance.Synchronize();

			return success;
		}

		public void VirtuallyGive(VirtualShopSave save, int count, QuantityPromo promo)
		{
			for (int i = 0; i < count; ++i)
			{
				foreach (KeyValuePair<GameItem, GameItemInfoWithinShopEntry> pair in _gameItems)
				{
					bool mandatoryItemIsSatisfied = pair.Key.DependenciesAreSatisfied();
					// Uses the same selection as Give, but writes only into the virtual save and
					// reports nothing.
					if (mandatoryItemIsSatisfied || (!mandatoryItemIsSatisfied && pair.Value.IgnoreGameplayDependencies))
					{
						int quantity = pair.Value.Quantity;
						if (pair.Value.TakePromoIntoAccount && promo != null && promo.Activated)
							quantity = promo.ApplyPromo(quantity);

						pair.Key.VirtuallyGive(quantity, save);
					}
				}
			}
		}

		public void Restore()
		{
			foreach (KeyValuePair<GameItem, GameItemInfoWithinShopEntry> pair in _gameItems)
			{
				// Items already owned keep their count; only unowned ones are set to exactly 1.
				if (!pair.Key.IsOwned)
                    pair.Key.SetOwnedCount(1);
			}
		}

		public bool DependenciesAreVirtuallySatisfied(VirtualShopSave vss)
		{
			foreach (KeyValuePair<GameItem, GameItemInfoWithinShopEntry> pair in _gameItems)
			{
				// One item with unmet virtual dependencies makes the whole list fail.
				if (!pair.Key.DependenciesAreVirtuallySatisfied(vss))
				{
					return false;
				}
			}
			return true;
		}

		[Obsolete("Can't be used anymore, use GetGameItem(name : string) instead")]
		public GameItemInfoWithinShopEntry this[int i]
		{
			// The index follows the dictionary's Values order, and each read copies all the values
			// into a new array.
			get { return _gameItems.Values.ToArray()[i];}
		}
		
		public void AddGameItem(GameItem item)
		{
			// The overloads fill in the defaults: dependencies are respected, the quantity is 1,
			// and promos apply.
			AddGameItem(item, false);
		}
		
		public void AddGameItem(GameItem item, bool ignoreDependencies)
		{
			AddGameItem(item, ignoreDependencies, 1);
		}
		
		public void AddGameItem(GameItem item, bool ignoreDependencies, int count)
		{
			AddGameItem(item, ignoreDependencies, count, true);
		}
		
		public void AddGameItem(GameItem item, bool ignoreDependencies, int count, bool takePromoIntoAccount)
		{
			// Dictionary.Add throws when the same GameItem is added twice.
			_gameItems.Add(item, new GameItemInfoWithinShopEntry(ignoreDependencies, count, takePromoIntoAccount));
		}
		
		public bool RemoveItem(GameItem item)
		{
			if (!_gameItems.ContainsKey(item))
				return false;
			
			_gameItems.Remove(item);
			return true;
		}
		public bool RemoveItem(string name)
		{
			List<GameItem> items = new List<GameItem>();
			foreach (var kv in _gameItems)
				if (kv.Key.Name == name)
				{
					items.Add(kv.Key);
					// Only the first item with a matching name is removed, even if several share
					// it.
					break;
				}
			foreach (var i in items)
				_gameItems.Remove(i);

			return items.Count != 0;
		}
		
		public GameItem GetGameItem(string name)
		{
			foreach (KeyValuePair<GameItem, GameItemInfoWithinShopEntry> pair in _gameItems)
			{
				if (pair.Key.Name == name)
				{
					return pair.Key;
				}
			}
			
			return null;
		}
		
		public System.Collections.Generic.ICollection<GameItem> Items
		{
			// The live key collection of the dictionary, so it reflects later adds and removes.
			get { return _gameItems.Keys; }
		}
		// returns a copy of the value stored in the dictionnary (copy constructor)
		public GameItemInfoWithinShopEntry this[GameItem item]
		{
			get { return new GameItemInfoWithinShopEntry(_gameItems[item]); }
		}
		
		public bool IsNonConsumableOnly
		{
			// For an empty list, IsConsumableOnly is true (0 == 0), so this is false.
			get { return !IsConsumableOnly && !Items.Any(gameItem => gameItem.Consumable); }
		}
		
		public bool IsConsumableOnly
		{
			// True when every item is consumable, and also for an empty list.
			get { return Items.Where(gameItem => gameItem.Consumable).Count() == Items.Count; }
		}
		
		public bool IsOwned
		{
			// True when every item is owned; an empty list also counts as owned.
			get { return Items.Where(gameItem => gameItem.IsOwned).Count() == Items.Count; }
		}
		
		public bool ContainsOwnedItemsReducingCost
		{
			// Always false.
			get { return false; }
		}
		
		Dictionary<GameItem, GameItemInfoWithinShopEntry> _gameItems;
		Action _somethingHasChanged;
	}
}
