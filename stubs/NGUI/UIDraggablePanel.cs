// Stand-in for NGUI's UIDraggablePanel: no input device to drag it.
using UnityEngine;

public class UIDraggablePanel : MonoBehaviour
{
}
