// Stand-in for the Unity engine's coroutines and the yield instructions they wait on.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float s;
		public WaitForSeconds(float seconds) { s = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal static List<Coroutine> all = new List<Coroutine>();

		internal MonoBehaviour owner;
		internal bool done;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object wait;
		int frame;
		double until;

		internal Coroutine(MonoBehaviour b, IEnumerator e)
		{
			owner = b;
			stack.Push(e);
		}

		internal static void StopAll(MonoBehaviour b)
		{
			foreach (var c in all) if (ReferenceEquals(c.owner, b)) c.done = true;
		}

		internal void Run()
		{
			while (stack.Count > 0)
			{
				var e = stack.Peek();
				try
				{
					if (!e.MoveNext())
					{
						stack.Pop();
						continue;
					}
				}
				catch (Exception x)
				{
					Debug.LogException(x);
					break;
				}
				if (e.Current is IEnumerator n)
				{
					stack.Push(n);
					continue;
				}
				wait = e.Current;
				frame = Time.frameCount;
				if (wait is WaitForSeconds w) until = Time.t + w.s - 1e-6;
				return;
			}
			done = true;
		}

		// phase: 0 after Update, 1 after FixedUpdate, 2 at the end of the frame
		internal static void Resume(int phase)
		{
			int n = all.Count;
			for (int i = 0; i < n; i++)
			{
				var c = all[i];
				if (c.done) continue;
				if (c.owner.destroyed || !c.owner.go.activeInHierarchy)
				{
					c.done = true;
					continue;
				}
				var w = c.wait;
				bool ready = w is WaitForFixedUpdate ? phase == 1 : w is WaitForEndOfFrame ? phase == 2
					: phase == 0 && c.frame < Time.frameCount && (w is WaitForSeconds ? Time.t >= c.until : w is WWW www ? www.isDone : !(w is Coroutine k) || k.done);
				if (ready) c.Run();
			}
		}
	}
}
