// Stand-in for NGUI's UIPanel: no renderer, an alpha and the cached transform.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;

	public Transform cachedTransform { get { return transform; } }
}
