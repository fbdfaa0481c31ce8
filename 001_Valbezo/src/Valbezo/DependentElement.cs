using System.Collections.Generic;

namespace Valbezo
{
	/// <summary>
	/// Something the player may have only when each game item it depends on is owned.
	/// </summary>
	public class DependentElement
	{
		private List<GameItem> _dependencies = new List<GameItem>();

		public void AddDependency(GameItem item)
		{
			_dependencies.Add(item);
		}

		public bool DependenciesAreSatisfied()
		{
			return _dependencies.TrueForAll(item => item.IsOwned);
		}

		public bool DependenciesAreVirtuallySatisfied(VirtualShopSave save)
		{
			return _dependencies.TrueForAll(item => item.IsVirtuallyOwned(save));
		}
	}
}
