// Stand-in for NGUI's UITweener: moves from 0 to 1 over duration seconds of frames, then sends
// callWhenFinished to eventReceiver with the tween as value and disables itself.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method
	{
		Linear,
		EaseIn,
		EaseOut,
		EaseInOut
	}

	public Method method = Method.Linear;
	public float duration = 1f;
	public GameObject eventReceiver;
	public string callWhenFinished;

	private float _factor;
	private bool _forward = true;

	public void Play(bool forward)
	{
		_forward = forward;
		enabled = true;
	}

	void Update()
	{
		// _factor never decreases or resets, so Play(false) after a finished run snaps to 0 the
		// next frame, where NGUI tweens back.
		_factor += (duration > 0f ? Time.deltaTime / duration : 1f);
		bool finished = _factor >= 1f;
		if (finished)
			_factor = 1f;
		float linear = _forward ? _factor : 1f - _factor;
		OnUpdate(Sample(linear));
		if (finished)
		{
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
				eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
			enabled = false;
		}
	}

	private float Sample(float f)
	{
		switch (method)
		{
			case Method.EaseIn: return 1f - (float)System.Math.Sin(0.5 * System.Math.PI * (1f - f));
			case Method.EaseOut: return (float)System.Math.Sin(0.5 * System.Math.PI * f);
			case Method.EaseInOut: return f - (float)(System.Math.Sin(2.0 * System.Math.PI * f) / (2.0 * System.Math.PI));
			default: return f;
		}
	}

	protected abstract void OnUpdate(float factor);
}
