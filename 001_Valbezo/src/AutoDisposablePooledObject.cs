using UnityEngine;

// Added by an auto-disposable Pool to each of its instances: an instance in use goes back to its
// pool by itself when it is disabled.
public class AutoDisposablePooledObject : MonoBehaviour
{
	public Pool ThePool;

	void OnDisable()
	{
		if (ThePool != null && ThePool.ActiveInstances.Contains(gameObject))
			ThePool.DisposeInstance(gameObject);
	}
}
