/*
 * Holds the catalogue read from the versioned catalogue file and forwards purchases and restores
 * to a store driver. The constructor loads the stored catalogue and then picks the driver:
 * EditorTestShop in the editor, BillingHubShop when that plugin is enabled, else
 * GoogleAndroidShop. It inits the driver, and only then asks the file manager to refresh.
 * LoadCatalogue, which is also handed to that manager, rebuilds every table from the parsed XML.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Valbezo.Utils;

namespace Valbezo
{
	/// <summary>
	/// The catalogue (game items and shop entries, from the versioned catalogue file), the soft
	/// currency, and the store's driver for in-app purchases and restores.
	/// </summary>
	public class Shop
	{
		private static Shop _instance = null;
		public static Shop Instance
		{
			get
			{
				if (_instance == null)
					_instance = new Shop();
				return _instance;
			}
		}

		public event Action<int> moneyHasChangedEvent;

		private Dictionary<string, GameItem> _gameItems = new Dictionary<string, GameItem>();
		private List<ShopEntry> _shopEntries = new List<ShopEntry>();
		private GameItem _money;
		private ShopDriver _driver;
		private VersionedFileManager _catalogueFile;

		private Shop()
		{
			new GameObject("ShopManager").AddComponent<ShopManager>();
			// The check passed here is true only when Parse finds a Shop root.
			_catalogueFile = new VersionedFileManager(text => Parse(text) != null, LoadCatalogue,
				BuildConfigVariables.Instance.GetVariable("valbezo.shop.server.url"), "Shop", "Catalogue");
			LoadCatalogue();

			if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
				_driver = new EditorTestShop();
			else if (PlatformBridge.Instance.IsPluginEnabled("com.valbezo.billinghub"))
				_driver = new BillingHubShop();
			else
				_driver = new GoogleAndroidShop();
			_driver.init();

			_catalogueFile.RefreshFileAndCheckForDownload();
		}

		private bool LoadCatalogue()
		{
			XMLElement root = Parse(_catalogueFile.GetVersionedFileContent());
			if (root == null)
			{
				ValbezoDebug.LogError("[Shop] The catalogue could not be read");
				return false;
			}

			// Fresh collections rather than Clear: a failed parse returns above and keeps the
			// previous catalogue.
			_gameItems = new Dictionary<string, GameItem>();
			_shopEntries = new List<ShopEntry>();
			_money = null;
			// All items exist after this first pass, so dependsOn and Item may name items declared
			// later in the file. A repeated name overwrites, and the last money item wins.
			foreach (XMLElement node in root.Children.Where(n => n.value == "GameItem"))
			{
				GameItem item = new GameItem(Attribute(node, "name"), Attribute(node, "consumable") == "true");
				_gameItems[item.Name] = item;
				if (Attribute(node, "money") == "true")
					_money = item;
			}
			foreach (XMLElement node in root.Children.Where(n => n.value == "GameItem" && Attribute((XMLElement)n, "dependsOn") != null))
				_gameItems[Attribute(node, "name")].AddDependency(_gameItems[Attribute(node, "dependsOn")]);
			foreach (XMLElement node in root.Children.Where(n => n.value == "ShopEntry"))
			{
				ShopEntry entry = new ShopEntry(Attribute(node, "name"), Attribute(node, "inApp") == "true");
				foreach (XMLElement child in node.Children)
				{
					if (child.value == "Item")
						entry.Items.AddGameItem(_gameItems[Attribute(child, "name")], Attribute(child, "ignoreDependencies") == "true", int.Parse(Attribute(child, "count") ?? "1"), Attribute(child, "promo") != "false");
					else if (child.value == "Tag")
						entry.SetTag(Attribute(child, "name"), Attribute(child, "value"));
				}
				_shopEntries.Add(entry);
			}
			if (_money != null)
				_money.OwnedCountHasChanged += (item, oldValue, newValue) => { if (moneyHasChangedEvent != null) moneyHasChangedEvent(newValue); };
			return true;
		}

		private static XMLElement Parse(string text)
		{
			try
			{
				XMLElement root = new XMLParser(text).Parse();
				// Unparsable text, whose exception is swallowed, and a root other than Shop both
				// give null.
				return root.value == "Shop" ? root : null;
			}
			catch (Exception)
			{
				return null;
			}
		}

		private static string Attribute(XMLElement node, string name)
		{
			XMLAttribute attribute = node.Attributes.FirstOrDefault(a => a.name == name);
			// A missing attribute gives null, which every == "true" test reads as false.
			return attribute == null ? null : attribute.value;
		}

		public int CurrentMoney
		{
			get { return _money == null ? 0 : _money.OwnedCount; }
		}

		public GameItem GetGameItem(string name)
		{
			GameItem item;
			return _gameItems.TryGetValue(name, out item) ? item : null;
		}

		public ShopEntry GetShopEntry(string name)
		{
			return _shopEntries.FirstOrDefault(entry => entry.Name == name);
		}

		public IEnumerable<ShopEntry> GetShopEntriesWithTag(string tag)
		{
			return _shopEntries.Where(entry => entry.HasTag(tag));
		}

		public bool InAppsCanBeRestored
		{
			get { return _driver.CanRestoreItems; }
		}

		/// <summary>
		/// Buys an in-app entry through the store; its items come with the completed purchase.
		/// </summary>
		public bool BuyItem(string shopEntryName)
		{
			return _driver.buyItem(shopEntryName);
		}

		public void RestoreItems()
		{
			_driver.RestoreItems();
		}
	}
}
