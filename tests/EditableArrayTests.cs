/*
 * Checks that EditablePointArray and EditableTransformArray convert their entries between local
 * and world space when GameObjectChildren is switched, and which gizmos they draw for each display
 * flag. The constructor places the holder under a parent that is moved, turned and scaled, so any
 * part of the transform that is missed shows up as a wrong value. Marker creates real child
 * transforms so that the engine itself computes the expected world values. Gizmos.Drawn records
 * every shape drawn and is cleared between steps.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EditableArrayTests : EngineTest
{
	/// <summary>
	/// Its world transform combines the parent's offset of 10 on x, turn of 90 degrees about y and
	/// scale of 2 with its own local offset and turn.
	/// </summary>
	readonly GameObject _holder;

	public EditableArrayTests()
	{
		_holder = new GameObject("Holder");
		GameObject parent = new GameObject("Parent");
		parent.transform.position = new Vector3(10, 0, 0);
		parent.transform.localRotation = Quaternion.Euler(new Vector3(0, 90, 0));
		parent.transform.localScale = new Vector3(2, 2, 2);
		_holder.transform.parent = parent.transform;
		_holder.transform.localPosition = new Vector3(0, 5, 0);
		_holder.transform.localRotation = Quaternion.Euler(new Vector3(30, 0, 0));
	}

	// A child of the holder at the local position, to read its world position from the engine.
	Transform Marker(Vector3 local, Vector3 euler)
	{
		Transform marker = new GameObject("Marker").transform;
		marker.parent = _holder.transform;
		marker.localPosition = local;
		marker.localRotation = Quaternion.Euler(euler);
		return marker;
	}

	/// <summary>
	/// Two quaternions give the same rotation when the absolute value of their dot product is 1,
	/// and q and -q give -1, hence Abs; the 0.9999 threshold allows float error.
	/// </summary>
	static void SameRotation(Quaternion expected, Vector3 actualEuler)
	{
		Quaternion a = Quaternion.Euler(actualEuler);
		float dot = expected.x * a.x + expected.y * a.y + expected.z * a.z + expected.w * a.w;
		Assert.True(System.Math.Abs(dot) > 0.9999f, "rotation differs: " + actualEuler);
	}

	[Fact]
	public void PointArrayKeepsWorldPositionsWhenSwitchingSpace()
	{
		EditablePointArray array = _holder.AddComponent<EditablePointArray>();
		Vector3[] local = { new Vector3(1, 0, 0), new Vector3(0, 2, 3) };
		array.points = (Vector3[])local.Clone();

		// Setting this to false converts the stored points to world space, so each entry must
		// equal the world position of a child placed at the old local point.
		array.GameObjectChildren = false;
		for (int i = 0; i < local.Length; ++i)
			Near(Marker(local[i], Vector3.zero).position, array[i]);

		// Switching back must give the original local values again, within the tolerance of Near.
		array.GameObjectChildren = true;
		for (int i = 0; i < local.Length; ++i)
			Near(local[i], array[i]);
	}

	[Fact]
	public void TransformArrayKeepsWorldPositionsAndRotationsWhenSwitchingSpace()
	{
		EditableTransformArray array = _holder.AddComponent<EditableTransformArray>();
		EditableTransformArray.CustomTransform entry = new EditableTransformArray.CustomTransform();
		entry.position = new Vector3(1, 2, 3);
		entry.rotation = new Vector3(10, 20, 30);
		array.transforms = new[] { entry };
		Transform marker = Marker(entry.position, entry.rotation);

		array.GameObjectChildren = false;
		Near(marker.position, array[0].position);
		// Rotations are compared as quaternions because different Euler triples can describe the
		// same rotation.
		SameRotation(marker.rotation, array[0].rotation);

		array.GameObjectChildren = true;
		Near(new Vector3(1, 2, 3), array[0].position);
		SameRotation(Quaternion.Euler(new Vector3(10, 20, 30)), array[0].rotation);
	}

	[Fact]
	public void PointGizmosFollowTheDisplayFlags()
	{
		EditablePointArray array = _holder.AddComponent<EditablePointArray>();
		array.points = new[] { new Vector3(1, 0, 0), new Vector3(0, 1, 0), new Vector3(0, 0, 1) };

		_holder.SendMessage("OnDrawGizmos");
		// With the default flags, nothing is drawn while the object is not selected.
		Assert.Empty(Gizmos.Drawn);

		_holder.SendMessage("OnDrawGizmosSelected");
		// Three points give three links to the father plus two links between consecutive points,
		// which makes 5 lines, along with one wire sphere per point.
		Assert.Equal(5, Gizmos.Drawn.Count(s => s.Kind == "Line"));
		Assert.Equal(3, Gizmos.Drawn.Count(s => s.Kind == "WireSphere" && s.Radius == 2));
		// Every shape is drawn through the holder's local-to-world matrix, so the origin of each
		// shape's matrix is the holder's world origin.
		Assert.All(Gizmos.Drawn, s => Near(_holder.transform.localToWorldMatrix.MultiplyPoint3x4(Vector3.zero), s.Matrix.MultiplyPoint3x4(Vector3.zero)));
		Assert.Equal(array.editorHelper.LinkToFatherColor, Gizmos.Drawn[0].Color);

		Gizmos.Drawn.Clear();
		array.editorHelper.DisplayOnlyWhenSelectedLinks = false;
		array.GameObjectChildren = false;
		_holder.SendMessage("OnDrawGizmos");
		// Once links are shown while unselected, the unselected pass draws only the two links
		// between points, all in LinkColor.
		Assert.Equal(2, Gizmos.Drawn.Count);
		Assert.All(Gizmos.Drawn, s => Assert.Equal(array.editorHelper.LinkColor, s.Color));

		Gizmos.Drawn.Clear();
		_holder.SendMessage("OnDrawGizmosSelected");
		Assert.Equal(3, Gizmos.Drawn.Count(s => s.Kind == "Line"));
		// In world space the three father links end at the holder's world position.
		Assert.All(Gizmos.Drawn.Where(s => s.Kind == "Line"), s => Near(_holder.transform.position, s.To));
	}

	[Fact]
	public void SelectedTransformGizmosDrawEachEntryAsACube()
	{
		EditableTransformArray array = _holder.AddComponent<EditableTransformArray>();
		EditableTransformArray.CustomTransform entry = new EditableTransformArray.CustomTransform();
		entry.position = new Vector3(1, 2, 3);
		array.transforms = new[] { entry, new EditableTransformArray.CustomTransform() };

		_holder.SendMessage("OnDrawGizmosSelected");
		Gizmos.Shape[] cubes = Gizmos.Drawn.Where(s => s.Kind == "Cube").ToArray();
		Assert.Equal(2, cubes.Length);
		// The cube's matrix origin is the world position of the entry, the same point the engine
		// computes for a child at that local position.
		Near(Marker(entry.position, Vector3.zero).position, cubes[0].Matrix.MultiplyPoint3x4(Vector3.zero));
		Assert.Equal(0, Gizmos.Drawn.Count(s => s.Kind == "WireSphere"));
		// After drawing, Gizmos.matrix is left as the holder's matrix.
		Near(_holder.transform.position, Gizmos.matrix.MultiplyPoint3x4(Vector3.zero));

		Gizmos.Drawn.Clear();
		array.editorHelper.DisplayOnlyWhenSelectedPointsAsSphere = false;
		_holder.SendMessage("OnDrawGizmos");
		// Turning off DisplayOnlyWhenSelectedPointsAsSphere makes the unselected pass draw a wire
		// sphere for each entry, including the default one.
		Assert.Equal(2, Gizmos.Drawn.Count(s => s.Kind == "WireSphere"));
	}
}
