using UnityEngine;

/// <summary>
/// Beside a UILabel: shows the localised text of KeyLoc and follows the language when it changes.
/// An empty key leaves the label to the code that sets its text.
/// </summary>
public class UILabelValbezo : MonoBehaviour
{
	[SerializeField]
	private string _keyLoc = string.Empty;

	public string KeyLoc
	{
		get { return _keyLoc; }
		set
		{
			_keyLoc = value;
			Refresh();
		}
	}

	void OnEnable()
	{
		ValbezoLocManager.EventLanguageHasChangedForGUI += Refresh;
		Refresh();
	}

	void OnDisable()
	{
		ValbezoLocManager.EventLanguageHasChangedForGUI -= Refresh;
	}

	private void Refresh()
	{
		if (!string.IsNullOrEmpty(_keyLoc))
			GetComponent<UILabel>().text = ValbezoLocManager.GetLocalisation(_keyLoc);
	}
}
