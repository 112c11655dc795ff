// Stand-in for the Unity engine's GameObject: components, activation, tag, layer, Find, messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class GameObject : Object
	{
		internal List<Component> comps = new List<Component>();
		internal Transform tr;
		internal bool active = true, keep, isPrefab;

		/// <summary>
		/// Any string is taken, unlike Unity, which rejects a tag that is not defined in the
		/// project.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// Any int is taken, unlike Unity, which only allows layers 0 to 31.
		/// </summary>
		public int layer { get; set; }
		public Transform transform => tr;
		public bool activeSelf => active;
		public bool activeInHierarchy => active && (tr.par == null || tr.par.go.activeInHierarchy);

		public GameObject(string name)
		{
			this.name = name;
			tr = new Transform();
			tr.go = this;
			comps.Add(tr);
			Host.objects.Add(this);
		}

		/// <summary>
		/// Compares the whole name only, unlike Unity, whose Find also takes a slash-separated path
		/// through parents.
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (var g in Host.objects)
				if (!g.destroyed && g.name == name && g.activeInHierarchy) return g;
			return null;
		}

		internal Component Add(Type t)
		{
			var c = (Component)Activator.CreateInstance(t, true);
			c.go = this;
			if (c is Transform n)
			{
				n.lp = tr.lp; n.lr = tr.lr; n.ls = tr.ls; n.par = tr.par; n.kids = tr.kids;
				if (n.par != null) n.par.kids[n.par.kids.IndexOf(tr)] = n;
				foreach (var k in n.kids) k.par = n;
				tr.destroyed = true;
				comps[0] = tr = n;
				return n;
			}
			comps.Add(c);
			if (c is MonoBehaviour b) Host.behaviours.Add(b);
			return c;
		}

		public Component AddComponent(Type t)
		{
			var c = Add(t);
			if (c is MonoBehaviour b && activeInHierarchy) Wake(b);
			return c;
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public T GetComponent<T>()
		{
			foreach (var c in comps) if (c is T t) return t;
			return default(T);
		}

		public T[] GetComponents<T>()
		{
			var l = new List<T>();
			foreach (var c in comps) if (c is T t) l.Add(t);
			return l.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			var a = GetComponentsInChildren<T>();
			return a.Length > 0 ? a[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var l = new List<T>();
			if (includeInactive || activeInHierarchy) Collect(l, includeInactive);
			return l.ToArray();
		}

		void Collect<T>(List<T> l, bool inc)
		{
			foreach (var c in comps) if (c is T t) l.Add(t);
			foreach (var k in tr.kids) if (inc || k.go.active) k.go.Collect(l, inc);
		}

		/// <summary>
		/// Inactive parents are searched too, unlike Unity's GetComponentInParent without
		/// includeInactive, which skips inactive objects.
		/// </summary>
		public T GetComponentInParent<T>()
		{
			for (var t = tr; t != null; t = t.par)
			{
				var c = t.go.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		public void SetActive(bool value)
		{
			if (active == value) return;
			bool was = activeInHierarchy;
			active = value;
			Changed(was);
		}

		internal void Changed(bool was)
		{
			if (was == activeInHierarchy) return;
			if (was) Deactivate();
			else Activate();
		}

		static void Wake(MonoBehaviour b)
		{
			if (!b.awoken)
			{
				b.awoken = true;
				Msg.Call(b, "Awake");
			}
			if (b.enabled && !b.destroyed && b.go.activeInHierarchy) Msg.Call(b, "OnEnable");
		}

		void Activate()
		{
			foreach (var c in comps.ToArray())
			{
				if (!activeInHierarchy) return;
				if (c is MonoBehaviour b && !b.destroyed) Wake(b);
			}
			foreach (var k in tr.kids.ToArray()) if (k.go.active && activeInHierarchy) k.go.Activate();
		}

		internal void Deactivate()
		{
			foreach (var c in comps.ToArray())
				if (c is MonoBehaviour b)
				{
					Coroutine.StopAll(b);
					if (b.awoken && b.enabled) Msg.Call(b, "OnDisable");
				}
			foreach (var k in tr.kids.ToArray()) if (k.go.active) k.go.Deactivate();
		}

		internal void Dispose()
		{
			foreach (var c in comps.ToArray())
				if (c is MonoBehaviour b && b.awoken) Msg.Call(b, "OnDestroy");
			foreach (var k in tr.kids.ToArray()) k.go.Dispose();
			foreach (var c in comps)
			{
				c.destroyed = true;
				if (c is MonoBehaviour b) Coroutine.StopAll(b);
			}
			destroyed = true;
		}

		public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);

		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Send(methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		bool Send(string m, object value)
		{
			bool any = false;
			if (!activeInHierarchy) return false;
			foreach (var c in comps.ToArray())
				if (c is MonoBehaviour b && !b.destroyed && Msg.Find(b.GetType(), m) != null)
				{
					any = true;
					Msg.Call(b, m, value);
				}
			return any;
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			if (!Broadcast(methodName) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		bool Broadcast(string m)
		{
			bool any = Send(m, null);
			foreach (var k in tr.kids.ToArray()) any |= k.go.Broadcast(m);
			return any;
		}
	}
}
