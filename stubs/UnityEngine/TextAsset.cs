// Stand-in for Unity's TextAsset.
namespace UnityEngine
{
	public sealed class TextAsset : Object
	{
		private readonly string _text;

		internal TextAsset(string text) { _text = text; }

		public string text { get { return _text; } }

		public override string ToString() { return _text; }
	}
}
