using UnityEngine;

/// <summary>
/// Hosts the coroutines of the get-more-games service calls. It lives over scene loads, as the
/// service's singleton does.
/// </summary>
public class WebCoroutiner : MonoBehaviour
{
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}
}
