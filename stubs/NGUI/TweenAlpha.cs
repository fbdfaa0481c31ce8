// Stand-in for NGUI's TweenAlpha: fades the panel on its object from `from` to `to`.
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate(float factor)
	{
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
			panel.alpha = from + (to - from) * factor;
	}
}
