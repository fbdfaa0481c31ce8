using System.Collections.Generic;
using Valbezo.Game;

namespace Valbezo
{
	/// <summary>
	/// Counts kept for a trial, over the real ones: what purchases would give, without giving it.
	/// </summary>
	public class VirtualShopSave
	{
		private Dictionary<string, int> _entries = new Dictionary<string, int>();

		public bool GetEntry(EEnvDict dict, string key, out int value)
		{
			return _entries.TryGetValue(dict + "/" + key, out value);
		}

		public void SetEntry(EEnvDict dict, string key, int value)
		{
			_entries[dict + "/" + key] = value;
		}
	}
}
