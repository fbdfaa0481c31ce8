// Stand-in for Unity's AsyncOperation: a scene load that goes on over frames.
namespace UnityEngine
{
	public sealed class AsyncOperation : YieldInstruction
	{
		public float progress { get; internal set; }
		public bool isDone { get; internal set; }

		internal override bool Ready { get { return isDone; } }
	}
}
