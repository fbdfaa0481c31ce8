// Stand-in for Unity's Input: a key pressed by the stand-in-only Press is down for the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		private static readonly HashSet<KeyCode> _pressed = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();

		/// <summary>Stand-in only: the player presses the key; GetKeyDown is true during the next frame.</summary>
		public static void Press(KeyCode key)
		{
			_pressed.Add(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return _down.Contains(key);
		}

		internal static void BeginFrame()
		{
			_down.Clear();
			_down.UnionWith(_pressed);
			_pressed.Clear();
		}
	}

	public enum KeyCode
	{
		None = 0,
		Escape = 27
	}
}
