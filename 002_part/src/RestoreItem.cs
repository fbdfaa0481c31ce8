using UnityEngine;

/// <summary>
/// The offers screen's restore-purchases item: clicking it restores through the Shop.
/// </summary>
public class RestoreItem : MonoBehaviour
{
	void OnClick()
	{
		Valbezo.Shop.Instance.RestoreItems();
	}
}
