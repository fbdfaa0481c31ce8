using System.Collections.Generic;

namespace Valbezo
{
	/// <summary>
	/// What the shop sells under one name: the game items it gives, and its tags (name and value).
	/// </summary>
	public class ShopEntry
	{
		private Dictionary<string, string> _tags = new Dictionary<string, string>();

		public ShopEntry(string name, bool inApp)
		{
			Name = name;
			InApp = inApp;
			Items = new GameItemList();
		}

		public string Name { get; private set; }
		/// <summary>
		/// Bought through the store's driver, as opposed to with the soft currency.
		/// </summary>
		public bool InApp { get; private set; }
		public GameItemList Items { get; private set; }
		public IEnumerable<string> Tags { get { return _tags.Keys; } }

		public void SetTag(string tag, string value)
		{
			_tags[tag] = value;
		}

		public bool HasTag(string tag)
		{
			return _tags.ContainsKey(tag);
		}

		/// <summary>
		/// Null when the entry has no such tag.
		/// </summary>
		public string GetTagValue(string tag)
		{
			string value;
			return _tags.TryGetValue(tag, out value) ? value : null;
		}

		public bool NonConsumableAndOwned
		{
			get { return Items.IsNonConsumableOnly && Items.IsOwned; }
		}

		public bool DependenciesAreSatisfied()
		{
			foreach (GameItem item in Items)
				if (!item.DependenciesAreSatisfied())
					return false;
			return true;
		}
	}
}
