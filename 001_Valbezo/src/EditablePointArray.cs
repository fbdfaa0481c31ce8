/*
 * Stores an editable list of points on a GameObject and draws them as editor gizmos. The
 * GameObjectChildren flag says whether the points are in the object's local space or in world
 * space. Its setter converts every stored point when the flag actually flips. OnDrawGizmos draws
 * each element type whose only-when-selected option is off, and OnDrawGizmosSelected draws those
 * whose option is on, so each element type is drawn by one of the two.
 */
using UnityEngine;
using System.Collections;

// A small tool for the editor to create and maintain an array of point
// With some gizmos helper

public class EditablePointArray : MonoBehaviour, IEnumerable {
	public Vector3[] points = new Vector3[0];

	[System.Serializable]
	public class EditorHelper {
		public bool DisplayLinkToFather = true;
		public bool DisplayOnlyWhenSelectedLinkToFather = true;
		public Color LinkToFatherColor = new Color(0, 1, 0, 1);

		public bool DisplayLinks = true;
		public bool DisplayOnlyWhenSelectedLinks = true;
		public Color LinkColor = new Color(0, 0, 1, 1);

		// Point Indexes is for the gizmos of selected point in editor
		public bool DisplayPointIndexes = true;
		public bool DisplayOnlyWhenSelectedPointIndexes = true;

		public bool DisplayPointsAsSphere = true;
		public bool DisplayOnlyWhenSelectedPointsAsSphere = true;
		public float SphereSize = 2;
		public Color SphereColor = new Color(1, 0, 0, 1);
		public int selectedIndex = -1;
	}
	public EditorHelper editorHelper = new EditorHelper();

	// For a better control or serialization if this script has to be extended
	public int Count
	{
		get {return points.Length;}
	}
	public Vector3 this[int i]
	{
		get {return points [i];}
		// Out-of-range writes are ignored, while reads go straight to the array and throw on a bad
		// index.
		set {if (i >= 0 && i < points.Length) points [i] = value;}
	}

	// Use encapsulation for this may be useful for future draved modification
	// in term of serialization.
	[HideInInspector][SerializeField]
	private bool m_bGameObjectChildren = true;
	/// <summary>
	/// Conversion runs before the new flag is stored and only on a real change; assigning the
	/// current value leaves the points as they are.
	/// </summary>
	public bool GameObjectChildren
	{
		get{return m_bGameObjectChildren;}
		set
		{
			if (m_bGameObjectChildren == true && value == false)
				TransformPointsToAbsoluteCoordinate();
			if (m_bGameObjectChildren == false && value == true)
				TransformPointsToGameObjectCoordinate();
			m_bGameObjectChildren = value;

		}
	}
	private void TransformPointsToGameObjectCoordinate()
	{
		// worldToLocalMatrix undoes position, rotation and scale together, so a world point at the
		// object's position becomes (0,0,0).
		Matrix4x4 inverseMatrix = transform.worldToLocalMatrix;

		for (int i = 0; i < points.Length; ++i) 
			points [i] = inverseMatrix.MultiplyPoint3x4 (points [i]);
	}
	private void TransformPointsToAbsoluteCoordinate()
	{
		// localToWorldMatrix applies the object's position, rotation and scale, so a local (0,0,0)
		// becomes transform.position.
		Matrix4x4 matrix = transform.localToWorldMatrix;
		for (int i = 0; i < points.Length; ++i) 
			points [i] = matrix.MultiplyPoint3x4 (points [i]);
	}

	void  OnDrawGizmos ()
	{
		if (points.Length <= 0)
			return;

		Vector3 offset = transform.position;
		// Local points are drawn through the object's matrix, so the father link ends at the local
		// origin; world points link to transform.position instead.
		if (m_bGameObjectChildren) 
		{
			Gizmos.matrix = transform.localToWorldMatrix;
			offset = Vector3.zero;
		}

		if (editorHelper.DisplayLinkToFather &&
			editorHelper.DisplayOnlyWhenSelectedLinkToFather == false) 
		{
			Gizmos.color = editorHelper.LinkToFatherColor;
			foreach (Vector3 pt in points)
				Gizmos.DrawLine (pt, offset);
		}

		if (editorHelper.DisplayLinks &&
			editorHelper.DisplayOnlyWhenSelectedLinks == false &&
			points.Length > 1) 
		{
			Gizmos.color = editorHelper.LinkColor;
			Vector3 previousPoint = points [0];
			// Links join consecutive points in array order and do not close the loop: 3 points
			// give 2 lines.
			for (int i=1; i < points.Length; ++i) 
			{
				Gizmos.DrawLine (previousPoint, points[i]);
				previousPoint = points[i];
			}
		}

		if (editorHelper.DisplayPointsAsSphere &&
			editorHelper.DisplayOnlyWhenSelectedPointsAsSphere == false) 
		{
			Gizmos.color = editorHelper.SphereColor;
			foreach (Vector3 pt in points)
				Gizmos.DrawWireSphere(pt, editorHelper.SphereSize);
		}
	}

	void  OnDrawGizmosSelected ()
	{
		// Avoid some useless calcul
		if (points.Length <= 0)
			return;

		Vector3 offset = transform.position;
		if (m_bGameObjectChildren) 
		{
			Gizmos.matrix = transform.localToWorldMatrix;
			offset = Vector3.zero;
		}

		if (editorHelper.DisplayLinkToFather &&
			editorHelper.DisplayOnlyWhenSelectedLinkToFather) 
		{
			foreach (Vector3 pt in points)
			{
				Gizmos.color = editorHelper.LinkToFatherColor;
				Gizmos.DrawLine (pt, offset);
			}
		}
		
		if (editorHelper.DisplayLinks &&
			editorHelper.DisplayOnlyWhenSelectedLinks &&
			points.Length > 1) 
		{
			Gizmos.color = editorHelper.LinkColor;
			Vector3 previousPoint = points [0];
			for (int i=1; i < points.Length; ++i) 
			{
				Gizmos.DrawLine (previousPoint, points[i]);
				previousPoint = points[i];
			}
		}
		
		if (editorHelper.DisplayPointsAsSphere &&
			editorHelper.DisplayOnlyWhenSelectedPointsAsSphere) 
		{
			Gizmos.color = editorHelper.SphereColor;
			foreach (Vector3 pt in points)
				Gizmos.DrawWireSphere(pt, editorHelper.SphereSize);
		}
	}

	/// <summary>
	/// Enumerates the points array itself, yielding boxed Vector3 values.
	/// </summary>
	public IEnumerator GetEnumerator()
	{
		return points.GetEnumerator ();
	}
}
