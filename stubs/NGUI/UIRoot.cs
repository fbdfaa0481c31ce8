// Stand-in for NGUI's UIRoot: the height of the UI in virtual pixels, set by the host.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public int activeHeight = 720;
}
