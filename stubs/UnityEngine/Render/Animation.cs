// Stand-in for the Unity engine's legacy Animation and the Animator: a clip "plays" for its length and calls its events by name; nothing moves.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class AnimationEvent
	{
		public float time;
		public string functionName;
		public int intParameter;
	}

	public class AnimationClip : Object
	{
		public float length;
		internal List<AnimationEvent> events = new List<AnimationEvent>();

		public void AddEvent(AnimationEvent evt) { events.Add(evt); }
	}

	public class AnimationState
	{
		public AnimationClip clip;
		public string name;
		public float speed = 1, time;
		public bool enabled;

		public float length { get { return clip.length; } }
	}

	public class Animation : Behaviour, IEnumerable
	{
		static List<Animation> running = new List<Animation>();
		public AnimationClip clip;
		List<AnimationState> states = new List<AnimationState>();

		static Animation() { Host.OnFrameStart += Tick; }

		public AnimationState this[string name] { get { return states.Find(s => s.name == name); } }
		public IEnumerator GetEnumerator() { return states.GetEnumerator(); }
		public bool isPlaying { get { return states.Exists(s => s.enabled); } }
		public void AddClip(AnimationClip clip, string newName) { states.Add(new AnimationState { clip = clip, name = newName }); }
		public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s == null ? null : s.clip; }

		public bool Play()
		{
			if (clip == null) return false;
			if (this[clip.name] == null) AddClip(clip, clip.name);
			return Play(clip.name);
		}

		public bool Play(string name)
		{
			AnimationState p = this[name];
			if (p == null) return false;
			if (p.enabled) return true;
			foreach (AnimationState s in states) s.enabled = false;
			p.enabled = true;
			p.time = 0;
			if (!running.Contains(this)) running.Add(this);
			return true;
		}

		static void Tick()
		{
			foreach (Animation a in running.ToArray())
				if (a == null || !a.isPlaying) running.Remove(a);
				else if (a.isActiveAndEnabled) a.Step();
		}

		void Step()
		{
			foreach (AnimationState s in states.ToArray())
			{
				if (!s.enabled) continue;
				float from = s.time, to = from + Time.deltaTime * s.speed, len = s.length;
				bool end = to >= len;
				if (!end) s.time = to;
				else { s.enabled = false; s.time = 0; }
				foreach (AnimationEvent e in s.clip.events.ToArray())
					if (e.time >= from && (e.time < to || end && e.time <= len)) Fire(e);
			}
		}

		void Fire(AnimationEvent e)
		{
			foreach (MonoBehaviour b in GetComponents<MonoBehaviour>())
			{
				MethodInfo m = b.GetType().GetMethod(e.functionName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				// A method with a parameter always gets intParameter; Unity passes the parameter
				// that matches its type.
				if (m != null) m.Invoke(b, m.GetParameters().Length == 0 ? null : new object[] { e.intParameter });
			}
		}

		internal override void OnCloned() { states = states.ConvertAll(s => new AnimationState { clip = s.clip, name = s.name }); }
	}

	public class Animator : Behaviour
	{
		/// <summary>
		/// Ignored here; Unity sets the trigger on the controller.
		/// </summary>
		public void SetTrigger(string name) { }
	}
}
