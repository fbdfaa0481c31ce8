// Stand-in for NGUI's UIGrid: Reposition lays the active children out in cells, maxPerLine a line
// (0: one line).
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public int maxPerLine = 0;

	public void Reposition()
	{
		NGUITools.LayOutInCells(transform, maxPerLine, cellWidth, cellHeight);
	}
}
