using UnityEngine;

/// <summary>
/// A sound effect that the game starts.
/// </summary>
public class SimpleFx : MonoBehaviour
{
	public AudioClip _clip;

	public void StartFx()
	{
		NGUITools.PlaySound(_clip);
	}
}
