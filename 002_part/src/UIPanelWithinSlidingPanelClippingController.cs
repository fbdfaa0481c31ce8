using UnityEngine;

/// <summary>
/// A panel inside a sliding (draggable) panel: its clipping follows the sliding panel's.
/// </summary>
public class UIPanelWithinSlidingPanelClippingController : MonoBehaviour
{
	public UIPanel SlidingPanel { get; set; }

	void Update()
	{
		if (SlidingPanel != null)
			GetComponent<UIPanel>().clipRange = SlidingPanel.clipRange;
	}
}
