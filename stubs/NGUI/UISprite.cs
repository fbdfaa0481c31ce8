// Stand-in for NGUI's UISprite: no renderer.
using UnityEngine;

public class UISprite : MonoBehaviour
{
}
