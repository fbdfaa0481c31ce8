/*
 * Produces a camera offset each frame by walking the shared normalized shake points at a fixed
 * rate. The interpolated point is scaled by a ramp-in, a fade-out, an optional distance fade and
 * the scale. Init turns seconds into a ratio where 1.0 is one pass over all points, and every
 * timing field is kept in that unit. While looping, Update keeps pushing _totalRatio ahead so
 * IsFinished stays false; StopFx then restarts the fade-out from the current ratio.
 */
using UnityEngine;

// Shake that walks around the normalized shake points, ramps up during the start
// duration, fades out with the amortizement and can fade with the camera distance.
public class AmortizedRandomShake : CameraFx
{
	private float		_inverseSquarredCameraFadeDistance;
	private Transform	_t;
	private bool		_looping;
	private float		_scale;
	private float		_totalRatio;
	private float		_startEndRatio;
	private float		_timeRatioFactor;
	private float		_amortizement;
	private float		_inverseEndStartRatio;
	private float		_inverseEndMinusEndStartRatio;
	private float		_currentRatio;
	private float		_duration;
	private Transform	_camera;

	public AmortizedRandomShake(float scale, float frequency, float duration, float amortizement, float startDuration)
	{
		Init (scale, frequency, duration, amortizement, startDuration, 0.0f, null, null, false);
	}

	public AmortizedRandomShake(float scale, float frequency, float duration, float amortizement, float startDuration,
	                            float fadeDistance, Transform t, Transform camera, bool looping)
	{
		Init (scale, frequency, duration, amortizement, startDuration, fadeDistance, t, camera, looping);
	}

	/// <summary>
	/// The position is totalRatio times the point count. With 8 points, a ratio of 0.3 gives 2.4,
	/// so points 2 and 3 are mixed with weight 0.4 on point 3. The modulo wraps the last point back
	/// to the first.
	/// </summary>
	private static Vector3 LinearRandomShake(float totalRatio)
	{
		int pointCount = _randomShakeNormalizedPoints.Length;
		int floorIndex = Mathf.FloorToInt (totalRatio * pointCount);
		int currentIndex = floorIndex % pointCount;
		float lerpFactor = totalRatio * pointCount - floorIndex;
		int nextIndex = (currentIndex + 1) % pointCount;
		return lerpFactor * _randomShakeNormalizedPoints[nextIndex] + (1.0f - lerpFactor) * _randomShakeNormalizedPoints[currentIndex];
	}

	private void Init(float scale, float frequency, float duration, float amortizement, float startDuration,
	                  float fadeDistance, Transform t, Transform camera, bool looping)
	{
		_inverseSquarredCameraFadeDistance = 1.0f / (fadeDistance * fadeDistance);
		_t = t;
		_camera = camera;
		_looping = looping;
		_scale = scale;
		_amortizement = amortizement;
		// Frequency is in points per second: frequency 16 over 8 points gives 2 passes per second,
		// so a duration of 1 gives _totalRatio 2.
		_timeRatioFactor = frequency / _randomShakeNormalizedPoints.Length;
		_duration = duration;
		_totalRatio = _timeRatioFactor * duration;
		_inverseEndStartRatio = 1.0f / (_timeRatioFactor * startDuration);
		_startEndRatio = _timeRatioFactor * startDuration;
		_inverseEndMinusEndStartRatio = 1.0f / (_totalRatio - _timeRatioFactor * startDuration);
	}

	public void StopFx()
	{
		_looping = false;
		// While looping, the last Update set _totalRatio about one duration ahead, so the fade-out
		// lasts about one duration from here.
		_inverseEndMinusEndStartRatio = 1.0f / (_totalRatio - _currentRatio);
		_startEndRatio = _currentRatio;
	}

	public override bool IsFinished
	{
		get { return !_looping && _currentRatio >= _totalRatio; }
	}

	public override Vector3 Update(float dt)
	{
		_currentRatio += dt * _timeRatioFactor;

		float amortizeFactor;
		if (_looping)
		{
			_totalRatio = _currentRatio + _duration * _timeRatioFactor;
			amortizeFactor = 1.0f;
		}
		else
		{
			// Stays 1 until _startEndRatio, then falls to 0 at _totalRatio, shaped by the
			// exponent: halfway through the fade, amortizement 2 gives 0.5 squared, which is 0.25.
			amortizeFactor = Mathf.Pow (Mathf.Clamp (1.0f - (_currentRatio - _startEndRatio) * _inverseEndMinusEndStartRatio, 0.0f, 1.0f), _amortizement);
		}

		float startFactor = Mathf.Clamp (_currentRatio * _inverseEndStartRatio, 0.0f, 1.0f);

		float distanceFactor = 1.0f;
		if (_t != null && _camera != null)
		{
			float squaredDistance = (_t.position - _camera.position).sqrMagnitude;
			// The fade is linear in squared distance: fade distance 10 and distance 5 give 1 -
			// 25/100 = 0.75, and from 10 on the factor is 0.
			distanceFactor = 1.0f - Mathf.Clamp (squaredDistance * _inverseSquarredCameraFadeDistance, 0.0f, 1.0f);
		}

		return _scale * startFactor * distanceFactor * amortizeFactor * LinearRandomShake (_currentRatio);
	}
}
