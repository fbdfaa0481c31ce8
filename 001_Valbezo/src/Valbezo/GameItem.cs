/*
 * Tracks how many of a named item the player owns. The count is stored in UserSettings under the
 * Shop dictionary, keyed by the item's name, so it lives in the settings store and not in the
 * object. Each write through OwnedCount raises OwnedCountHasChanged with the old and new values.
 * The Virtually methods work on a VirtualShopSave instead, falling back to the real count when the
 * save has no entry for the item.
 */
namespace Valbezo
{
	// Represents an object that belongs to the player and which the player can keep between sessions or between games 
	public class GameItem : DependentElement
	{
		public GameItem(string name, bool consumable)
		{
			this.Name = name;
			this.Consumable = consumable;
		}
		
		public delegate void OwnedCountHasChangedEvent(GameItem item, int oldValue, int newValue);
		public event OwnedCountHasChangedEvent OwnedCountHasChanged;

		public bool Use()
		{
			// A non-consumable item is never used up, and an unowned item has nothing left to use.
			if (!IsOwned || !Consumable)
			{
				return false;
			}
			OwnedCount--;
			return true;
		}
		
		public bool Give(int quantity)
		{
			// The quantity is not checked, so a negative value lowers the count; the method always
			// reports success.
			OwnedCount += quantity;
			return true;
		}
		
		public void SetOwnedCount(int quantity)
		{
			OwnedCount = quantity;
		}

		public void VirtuallyGive(int quantity, VirtualShopSave save)
		{
			int saveOwnedCount;

			// On the first virtual gift the save has no entry, so the value starts from the real
			// count. With 2 owned, giving 3 stores 5; giving 1 more stores 6.
			if (!save.GetEntry(Valbezo.Game.EEnvDict.Shop, Name, out saveOwnedCount))
			{
				saveOwnedCount = OwnedCount + quantity;
			}
			else
			{
				saveOwnedCount += quantity;
			}
			save.SetEntry(Valbezo.Game.EEnvDict.Shop, Name, saveOwnedCount);
		}

		public bool IsVirtuallyOwned(VirtualShopSave virtualSave)
		{
			int saveOwnedCount;
			if (!virtualSave.GetEntry(Valbezo.Game.EEnvDict.Shop, Name, out saveOwnedCount))
			{
				// With no virtual entry, virtual ownership matches real ownership.
				saveOwnedCount = OwnedCount;
			}

			return saveOwnedCount > 0;
		}
		
		public int OwnedCount
		{
			get
			{
				int ownedCount;
				if (Valbezo.Game.UserSettings.Instance.GetStoredValue(Valbezo.Game.EEnvDict.Shop, Name, out ownedCount))
				{
					return ownedCount;
				}
				// A name with no stored value counts as zero owned.
				return 0;
			}
			set
            {
                int oldValue;
                // The old value is read before writing so the event can report it; a missing entry
                // counts as 0.
                if (!Valbezo.Game.UserSettings.Instance.GetStoredValue(Valbezo.Game.EEnvDict.Shop, Name, out oldValue))
                {
                    oldValue = 0;
                }

                Valbezo.Game.UserSettings.Instance.SetStoredValue(Valbezo.Game.EEnvDict.Shop, Name, value);

                // The event fires on every write, even when the value did not change.
                if (this.OwnedCountHasChanged != null)
                {
                    this.OwnedCountHasChanged(this, oldValue, value);
                }
            }
		}
		
		public bool IsOwned
		{
			get { return OwnedCount > 0; }
		}
		
		public string Name
		{
			get; private set;
		}

		public bool Consumable
		{
			get; private set;
		}

		public bool NonConsumableAndOwned
		{
			// True only for items that can't be consumed and are held at least once, the kind a
			// single purchase covers for good.
			get { return !Consumable && IsOwned; }
		}
	}
}
