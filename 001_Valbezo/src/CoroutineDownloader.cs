using UnityEngine;

/// <summary>
/// Hosts the coroutines of the DistantDownloaders.
/// </summary>
public class CoroutineDownloader : MonoBehaviour
{
	private static CoroutineDownloader _instance = null;
	public static CoroutineDownloader Instance { get { return _instance; } }

	void Awake()
	{
		_instance = this;
		DontDestroyOnLoad(gameObject);
	}
}
