// Stand-in for Unity's AudioClip: no audio device, a clip is only a named object.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
	}
}
