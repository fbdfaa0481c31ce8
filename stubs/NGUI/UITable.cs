// Stand-in for NGUI's UITable: Reposition lays the active children out in cells, columns a line
// (0: one column).
using UnityEngine;

public class UITable : MonoBehaviour
{
	public int columns = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	public void Reposition()
	{
		NGUITools.LayOutInCells(transform, columns == 0 ? 1 : columns, cellWidth, cellHeight);
	}
}
