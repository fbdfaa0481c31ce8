// Stand-in for NGUI's UIButton: a press is the OnClick message sent to its object.
using UnityEngine;

public class UIButton : MonoBehaviour
{
}
