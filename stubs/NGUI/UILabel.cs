// Stand-in for NGUI's UILabel: no renderer, the text it shows.
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = "";
}
