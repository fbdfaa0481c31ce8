/*
 * Holds editable elements that each carry a position, an Euler rotation and a scale, with the same
 * editor gizmo helpers as a point list. Switching GameObjectChildren converts positions with the
 * object's matrices and rotations with the object's rotation, leaving each scale unchanged. Gizmos
 * follow the same split between always-drawn and selection-only elements. The selection-only
 * markers, however, are cubes placed, oriented and scaled by each element's own transform.
 */
using UnityEngine;
using System.Collections;

// A small tool for the editor to create and maintain an array of TRS
// With some gizmos helper

public class EditableTransformArray : MonoBehaviour, IEnumerable
{
	/// <summary>
	/// Because this is a class, indexer reads and enumeration hand out the stored objects, and
	/// edits made through them change the array.
	/// </summary>
	[System.Serializable]
	public class CustomTransform
	{
		public Vector3 position = Vector3.zero;
		public Vector3 scale = Vector3.one;
		/// <summary>
		/// Euler angles in degrees, as Quaternion.Euler reads them.
		/// </summary>
		public Vector3 rotation = Vector3.zero;
	}

	public CustomTransform[] transforms = new CustomTransform[0];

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
		get {return transforms.Length;}
	}
	public CustomTransform this[int i]
	{
		get {return transforms [i];}
		set {if (i >= 0 && i < transforms.Length) transforms [i] = value;}
	}
	
	// Use encapsulation for this may be useful for future draved modification
	// in term of serialization.
	private bool m_bGameObjectChildren = true;
	/// <summary>
	/// The backing field has no SerializeField, so Unity does not store it and each loaded instance
	/// starts with true. Conversion runs only on a real change of value.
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
		Matrix4x4 inverseMatrix = transform.worldToLocalMatrix;
		// A local rotation is the inverse object rotation times the world one. The Euler triple
		// read back may differ from the one written while giving the same orientation.
		Quaternion rotationInverse = Quaternion.Inverse (transform.rotation);

		for (int i = 0; i < transforms.Length; ++i) 
		{
			transforms[i].position = inverseMatrix.MultiplyPoint3x4 (transforms[i].position);
			transforms[i].rotation = (rotationInverse * Quaternion.Euler(transforms[i].rotation)).eulerAngles;
		}
	}
	private void TransformPointsToAbsoluteCoordinate()
	{
		Matrix4x4 matrix = transform.localToWorldMatrix;
		Quaternion rotation = transform.rotation;

		for (int i = 0; i < transforms.Length; ++i) 
		{
			transforms[i].position = matrix.MultiplyPoint3x4 (transforms[i].position);
			// The world rotation is the object's rotation applied on top of the element's own.
			transforms[i].rotation = (rotation * Quaternion.Euler(transforms[i].rotation)).eulerAngles;
		}
	}
	
	void  OnDrawGizmos ()
	{
		if (transforms.Length <= 0)
			return;
		
		Vector3 offset = transform.position;
		if (m_bGameObjectChildren) 
		{
			Gizmos.matrix = transform.localToWorldMatrix;
			offset = Vector3.zero;
		}
		
		if (editorHelper.DisplayLinkToFather &&
			editorHelper.DisplayOnlyWhenSelectedLinkToFather == false) 
		{
			Gizmos.color = editorHelper.LinkToFatherColor;
			foreach (CustomTransform t in transforms)
				Gizmos.DrawLine (t.position, offset);
		}
		
		if (editorHelper.DisplayLinks &&
			editorHelper.DisplayOnlyWhenSelectedLinks == false &&
			transforms.Length > 1) 
		{
			Gizmos.color = editorHelper.LinkColor;
			// Links follow array order: n transforms give n - 1 lines.
			CustomTransform previousPoint = transforms [0];
			for (int i=1; i < transforms.Length; ++i) 
			{
				Gizmos.DrawLine (previousPoint.position, transforms[i].position);
				previousPoint = transforms[i];
			}
		}
		
		if (editorHelper.DisplayPointsAsSphere &&
			editorHelper.DisplayOnlyWhenSelectedPointsAsSphere == false) 
		{
			Gizmos.color = editorHelper.SphereColor;
			foreach (CustomTransform t in transforms)
				Gizmos.DrawWireSphere(t.position, editorHelper.SphereSize);
		}
	}
	
	void  OnDrawGizmosSelected ()
	{
		// Avoid some useless calcul
		if (transforms.Length <= 0)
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
			foreach (CustomTransform t in transforms)
			{
				Gizmos.color = editorHelper.LinkToFatherColor;
				Gizmos.DrawLine (t.position, offset);
			}
		}
		
		if (editorHelper.DisplayLinks &&
			editorHelper.DisplayOnlyWhenSelectedLinks &&
			transforms.Length > 1) 
		{
			Gizmos.color = editorHelper.LinkColor;
			CustomTransform previousPoint = transforms [0];
			for (int i=1; i < transforms.Length; ++i) 
			{
				Gizmos.DrawLine (previousPoint.position, transforms[i].position);
				previousPoint = transforms[i];
			}
		}
		
		if (editorHelper.DisplayPointsAsSphere &&
			editorHelper.DisplayOnlyWhenSelectedPointsAsSphere) 
		{
			Gizmos.color = editorHelper.SphereColor;
			foreach (CustomTransform t in transforms)
			{
				// Saving and restoring the matrix means each cube's TRS is composed onto the base
				// matrix alone, not onto the previous element's.
				Matrix4x4 previousMatrix = Gizmos.matrix;
				// Multiplying on the right applies the element's TRS inside the current gizmo
				// space, so the unit cube at the origin takes the element's position, rotation and
				// scale.
				Gizmos.matrix *= Matrix4x4.TRS (t.position, Quaternion.Euler (t.rotation), t.scale);
				Gizmos.DrawCube (Vector3.zero, Vector3.one);
				Gizmos.matrix = previousMatrix;
			}
		}
	}
	
	public IEnumerator GetEnumerator()
	{
		return transforms.GetEnumerator ();
	}
}
