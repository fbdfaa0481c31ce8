using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One shop entry in the offers screen: its title, subtitle and description (localisation keys,
/// each with a font size, -1 keeping the label's own) and its sprites. Clicking it buys the entry
/// through the Shop.
/// </summary>
public class PromoItem : MonoBehaviour
{
	public class LabelInfo
	{
		public LabelInfo(string key, float fontSize)
		{
			this.key = key;
			this.fontSize = fontSize;
		}

		public string key;
		public float fontSize;
	}

	public class SpriteInfo
	{
		public string spriteName;

		/// <summary>
		/// Null for a tag value that names no sprite.
		/// </summary>
		public static SpriteInfo FromTag(string value)
		{
			if (string.IsNullOrEmpty(value) || value.Trim().Length == 0)
				return null;
			return new SpriteInfo { spriteName = value.Trim() };
		}
	}

	public class PromoInfo
	{
		public string shopEntryName;
		public LabelInfo title;
		public LabelInfo subtitle;
		public LabelInfo description;
		public List<SpriteInfo> additionalSprites = new List<SpriteInfo>();
	}

	public UILabelValbezo _title;
	public UILabelValbezo _subtitle;
	public UILabelValbezo _description;
	public GameObject _spritePrefab;

	private PromoInfo _info;

	/// <summary>
	/// Row and column of the item; the table lays the items out itself.
	/// </summary>
	public void Init(int row, int column, PromoInfo info)
	{
		_info = info;
		ShowLabel(_title, info.title);
		ShowLabel(_subtitle, info.subtitle);
		ShowLabel(_description, info.description);
		foreach (SpriteInfo sprite in info.additionalSprites)
			NGUITools.AddChild(gameObject, _spritePrefab).name = sprite.spriteName;
	}

	private static void ShowLabel(UILabelValbezo label, LabelInfo info)
	{
		label.KeyLoc = info.key;
		// An NGUI label's font size is its scale.
		if (info.fontSize > 0)
			label.transform.localScale = new Vector3(info.fontSize, info.fontSize, 1);
	}

	void OnClick()
	{
		Valbezo.Shop.Instance.BuyItem(_info.shopEntryName);
	}
}
