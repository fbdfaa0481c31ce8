// Stand-in for Unity's Camera: no renderer; the aspect is set by the host (16:9 by default).
using System.Linq;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public float aspect { get; set; } = 16f / 9f;

		public static Camera[] allCameras
		{
			get { return FindObjectsOfType(typeof(Camera)).Cast<Camera>().Where(c => c.enabled).ToArray(); }
		}
	}
}
