using UnityEngine;

public abstract class CameraFx
{	
	// Shake effect random points (useful for factorise some calculus)
	// Could be replaced by a static method or some procedural generation.
	// As the procedural generation can take some space too, as it remains rather small
	// It is retained that the procedural generation will not be useful unless
	// a lot of fx have to be add.
	protected readonly static float  sqrt2By2 = Mathf.Sqrt(2.0f) * 0.5f;
	/// <summary>
	/// Eight unit directions on the XY plane, 45 degrees apart but visited in a jumping order so
	/// consecutive points sit far apart and the shake reads as random.
	/// </summary>
	protected static readonly Vector3[] _randomShakeNormalizedPoints = new Vector3[]
		{
			new Vector3 (1.0f, 0.0f, 0),
			new Vector3 (-sqrt2By2, sqrt2By2, 0),
			new Vector3 (0.0f, -1.0f, 0),
			new Vector3 (sqrt2By2, sqrt2By2, 0),
			new Vector3 (-1.0f, 0.0f, 0),
			new Vector3 (sqrt2By2, -sqrt2By2, 0),
			new Vector3 (0.0f, 1.0f, 0),
			new Vector3 (-sqrt2By2, -sqrt2By2, 0)
		};

	/// <summary>
	/// True once the effect has nothing left to add and the caller can drop it.
	/// </summary>
	public abstract bool		IsFinished { get; }
	/// <summary>
	/// Called each frame with the elapsed time; returns the camera offset for that frame.
	/// </summary>
	public abstract Vector3		Update(float dt);
}
