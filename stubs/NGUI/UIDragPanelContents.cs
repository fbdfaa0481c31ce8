// Stand-in for NGUI's UIDragPanelContents: the panel that dragging this content moves.
using UnityEngine;

public class UIDragPanelContents : MonoBehaviour
{
	public UIDraggablePanel draggablePanel;
}
