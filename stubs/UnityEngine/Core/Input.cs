// Stand-in for the Unity engine's Input and KeyCode: keys the host presses for one frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None, Backspace, Tab, Return, Escape, Space, UpArrow, DownArrow, RightArrow, LeftArrow,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
	}

	public static class Input
	{
		static HashSet<KeyCode> down = new HashSet<KeyCode>(), next = new HashSet<KeyCode>();

		public static bool GetKeyDown(KeyCode key) => down.Contains(key);

		internal static void Press(KeyCode key) => next.Add(key);

		internal static void NewFrame()
		{
			var t = down;
			down = next;
			next = t;
			next.Clear();
		}

		internal static void Clear()
		{
			down.Clear();
			next.Clear();
		}
	}
}
