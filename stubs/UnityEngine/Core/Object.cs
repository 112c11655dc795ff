// Stand-in for the Unity engine's Object: names, the destroyed-object rule, Instantiate, Destroy, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string nm;

		public virtual string name { get { return nm; } set { nm = value; } }

		public override string ToString() => name + " (" + GetType().FullName + ")";

		public static bool operator ==(Object a, Object b)
		{
			if ((object)a == null || a.destroyed) return (object)b == null || b.destroyed;
			return (object)a == b;
		}

		public static bool operator !=(Object a, Object b) => !(a == b);

		public static implicit operator bool(Object o) => o != null;

		public static Object Instantiate(Object original) => Clone(original, false, default(Vector3), default(Quaternion));

		public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, false, default(Vector3), default(Quaternion));

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, true, position, rotation);

		public static void Destroy(Object obj) => Destroy(obj, 0f);

		public static void Destroy(Object obj, float t)
		{
			if ((object)obj != null) Host.doomed.Add(new KeyValuePair<Object, double>(obj, Time.t + t));
		}

		/// <summary>
		/// Under a parent this keeps the whole root, while Unity applies DontDestroyOnLoad only to
		/// root objects and warns otherwise.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			var g = target as GameObject ?? ((Component)target).gameObject;
			g.transform.root.gameObject.keep = true;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			var a = FindObjectsOfType<T>();
			return a.Length > 0 ? a[0] : null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var r = new List<T>();
			foreach (var g in Host.objects)
			{
				if (g.destroyed || !g.activeInHierarchy) continue;
				if (g is T gt) r.Add(gt);
				foreach (var c in g.comps) if (c is T t) r.Add(t);
			}
			return r.ToArray();
		}

		/// <summary>
		/// Destroying a Transform does nothing and logs nothing, while Unity refuses it with an
		/// error.
		/// </summary>
		internal static void Kill(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject g)
			{
				if (g.activeInHierarchy) g.Deactivate();
				g.Dispose();
				if (g.tr.par != null) g.tr.par.kids.Remove(g.tr);
			}
			else if (o is Component c && !(o is Transform))
			{
				if (c is MonoBehaviour b)
				{
					Coroutine.StopAll(b);
					if (b.awoken && b.enabled && c.go.activeInHierarchy) Msg.Call(b, "OnDisable");
					if (b.awoken) Msg.Call(b, "OnDestroy");
				}
				c.go.comps.Remove(c);
				c.destroyed = true;
			}
			else if (!(o is Component)) o.destroyed = true;
		}

		static Object Clone(Object o, bool place, Vector3 pos, Quaternion rot)
		{
			var src = o as GameObject ?? (o as Component)?.go;
			if ((object)src == null)
			{
				var c = (Object)o.MemberwiseClone();
				c.destroyed = false;
				return c;
			}
			var map = new Dictionary<Object, Object>();
			var root = CloneTree(src, false, map);
			// Every instance field is copied, private and unserialized ones too, and other objects
			// such as dictionaries are shared; Unity copies only serialized fields.
			foreach (var kv in map)
				if (kv.Key is Component s)
					foreach (var f in Fields(s.GetType())) f.SetValue(kv.Value, Copy(f.GetValue(s), map));
			foreach (var v in map.Values) (v as Component)?.OnCloned();
			root.name = src.name + "(Clone)";
			if (place)
			{
				root.tr.lp = pos;
				root.tr.lr = rot;
			}
			// A clone of a Host.MakePrefab prefab starts active though the prefab is held
			// inactive; Unity copies the original's own active flag.
			root.SetActive(src.activeSelf || src.isPrefab);
			return map[o];
		}

		static GameObject CloneTree(GameObject s, bool active, Dictionary<Object, Object> map)
		{
			var g = new GameObject(s.name);
			g.active = active;
			g.tag = s.tag;
			g.layer = s.layer;
			if (s.tr.GetType() != typeof(Transform)) g.AddComponent(s.tr.GetType());
			g.tr.lp = s.tr.lp;
			g.tr.lr = s.tr.lr;
			g.tr.ls = s.tr.ls;
			map[s] = g;
			map[s.tr] = g.tr;
			for (int i = 1; i < s.comps.Count; i++) map[s.comps[i]] = g.Add(s.comps[i].GetType());
			foreach (var k in s.tr.kids)
			{
				var c = CloneTree(k.go, k.go.active, map);
				c.tr.par = g.tr;
				g.tr.kids.Add(c.tr);
			}
			return g;
		}

		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		static FieldInfo[] Fields(Type type)
		{
			if (fieldCache.TryGetValue(type, out var r)) return r;
			var l = new List<FieldInfo>();
			for (var t = type; t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
				if (t != typeof(MonoBehaviour) && t != typeof(Transform))
					l.AddRange(t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic));
			return fieldCache[type] = l.ToArray();
		}

		static object Copy(object v, Dictionary<Object, Object> map)
		{
			if (v == null || v is string || v is Delegate) return v;
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			var t = v.GetType();
			if (v is Array a)
			{
				var r = (Array)a.Clone();
				if (a.Rank == 1 && !t.GetElementType().IsValueType)
					for (int i = 0; i < a.Length; i++) r.SetValue(Copy(a.GetValue(i), map), i);
				return r;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var r = (IList)Activator.CreateInstance(t);
				foreach (var e in (IList)v) r.Add(Copy(e, map));
				return r;
			}
			if (t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly)
			{
				var r = RuntimeHelpers.GetUninitializedObject(t);
				for (var b = t; b != null; b = b.BaseType)
					foreach (var f in b.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
						f.SetValue(r, Copy(f.GetValue(v), map));
				return r;
			}
			return v;
		}
	}
}
