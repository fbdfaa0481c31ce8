// Stand-in for NGUI's UIPanel: no renderer, an alpha, a clip range (x, y, width, height) and the
// cached transform.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;
	public Vector4 clipRange;

	public Transform cachedTransform { get { return transform; } }
}
