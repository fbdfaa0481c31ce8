// Stand-in for NGUI's NGUITools.
using UnityEngine;

public static class NGUITools
{
	/// <summary>Instantiates the prefab under the parent, at its origin.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab);
		go.name = prefab.name;
		if (parent != null)
		{
			go.transform.parent = parent.transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localRotation = Quaternion.Euler(Vector3.zero);
			// Unlike NGUI's AddChild, the child's layer is not set to the parent's.
			go.transform.localScale = Vector3.one;
		}
		return go;
	}

	public static void SetActive(GameObject go, bool state)
	{
		go.SetActive(state);
	}

	/// <summary>No audio device: the sound is logged.</summary>
	public static void PlaySound(AudioClip clip)
	{
		if (clip != null)
			Debug.Log("[NGUI] PlaySound " + clip.name);
	}

	internal static void LayOutInCells(Transform t, int perLine, float cellWidth, float cellHeight)
	{
		int index = 0;
		for (int i = 0; i < t.childCount; ++i)
		{
			Transform child = t.GetChild(i);
			if (!child.gameObject.activeSelf)
				continue;
			int column = perLine > 0 ? index % perLine : index;
			int line = perLine > 0 ? index / perLine : 0;
			child.localPosition = new Vector3(column * cellWidth, -line * cellHeight, child.localPosition.z);
			++index;
		}
	}
}
