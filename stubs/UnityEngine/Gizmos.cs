// Stand-in for Unity's Gizmos: there is no renderer, so nothing is drawn; each call is kept in
// Drawn (stand-in only) with the colour and matrix in force, so a run can see what was drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Gizmos
	{
		/// <summary>Stand-in only: one shape drawn.</summary>
		public struct Shape
		{
			public string Kind;
			public Vector3 From;
			public Vector3 To;
			public float Radius;
			public Color Color;
			public Matrix4x4 Matrix;
		}

		/// <summary>Stand-in only: what was drawn since the last Reset.</summary>
		public static readonly List<Shape> Drawn = new List<Shape>();

		public static Color color { get; set; }
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

		public static void DrawLine(Vector3 from, Vector3 to) { Keep("Line", from, to, 0); }
		public static void DrawWireSphere(Vector3 center, float radius) { Keep("WireSphere", center, center, radius); }
		public static void DrawCube(Vector3 center, Vector3 size) { Keep("Cube", center, size, 0); }

		private static void Keep(string kind, Vector3 from, Vector3 to, float radius)
		{
			Drawn.Add(new Shape { Kind = kind, From = from, To = to, Radius = radius, Color = color, Matrix = matrix });
		}

		internal static void Reset()
		{
			Drawn.Clear();
			color = new Color();
			matrix = Matrix4x4.identity;
		}
	}
}
