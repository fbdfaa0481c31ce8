// Stand-in for Unity's Collider: no physics, only whether it is enabled.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}
}
