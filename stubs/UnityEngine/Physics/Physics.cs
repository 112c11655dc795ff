// Stand-in for the Unity engine's Physics: queries on collider boxes, and the fixed step that moves bodies and sends trigger and collision messages.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class Physics
	{
		const int DefaultLayers = -5;
		const float Inf = float.PositiveInfinity;

		public static Vector3 gravity { get; } = new Vector3(0, -9.81f, 0);

		struct Body
		{
			public Collider c;
			public Rigidbody rb;
			public Vector3 lo, hi;
		}

		struct Pair : IEquatable<Pair>
		{
			public Collider a, b;
			public bool trigger;

			public bool Equals(Pair o) { return ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b) || ReferenceEquals(a, o.b) && ReferenceEquals(b, o.a); }
			public override int GetHashCode() { return RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b); }
		}

		static Body[] world = new Body[0];
		static int worldFrame = -1;
		static HashSet<Pair> touching = new HashSet<Pair>(), ignored = new HashSet<Pair>();

		static Body[] World()
		{
			if (worldFrame != Time.frameCount)
				Build();
			return world;
		}

		static void Build()
		{
			worldFrame = Time.frameCount;
			Collider[] cs = Object.FindObjectsOfType<Collider>();
			world = new Body[cs.Length];
			for (int i = 0; i < cs.Length; i++)
			{
				Bounds b = cs[i].bounds;
				world[i] = new Body { c = cs[i], rb = cs[i].attachedRigidbody, lo = b.min, hi = b.max };
			}
		}

		static bool Live(Collider c) { return c != null && c.enabled && c.gameObject.activeInHierarchy; }

		static bool Slab(float o, float d, float lo, float hi, ref float t0, ref float t1)
		{
			if (Math.Abs(d) < 1e-12f)
				return o >= lo && o <= hi;
			float a = (lo - o) / d, b = (hi - o) / d;
			if (a > b)
			{
				float s = a;
				a = b;
				b = s;
			}
			t0 = Math.Max(t0, a);
			t1 = Math.Min(t1, b);
			return t0 <= t1;
		}

		/// <summary>
		/// Rays are tested against each collider's world axis-aligned box, not its shape, so a ray
		/// can hit the empty corner of a sphere's or capsule's box where Unity's would miss.
		/// </summary>
		static List<RaycastHit> Cast(Vector3 o, Vector3 dir, float maxDistance, int mask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			Vector3 d = dir.normalized;
			if (d == Vector3.zero)
				return hits;
			foreach (Body w in World())
			{
				float t0 = -Inf, t1 = maxDistance;
				if (!Slab(o.x, d.x, w.lo.x, w.hi.x, ref t0, ref t1) || !Slab(o.y, d.y, w.lo.y, w.hi.y, ref t0, ref t1)
					|| !Slab(o.z, d.z, w.lo.z, w.hi.z, ref t0, ref t1) || t0 < 0 || !Live(w.c) || (mask & 1 << w.c.gameObject.layer) == 0)
					continue;
				hits.Add(new RaycastHit { point = Closest(w, o + d * t0), distance = t0, collider = w.c });
			}
			hits.Sort((p, q) => p.distance.CompareTo(q.distance));
			return hits;
		}

		static Vector3 Closest(Body w, Vector3 p)
		{
			return new Vector3(Mathf.Clamp(p.x, w.lo.x, w.hi.x), Mathf.Clamp(p.y, w.lo.y, w.hi.y), Mathf.Clamp(p.z, w.lo.z, w.hi.z));
		}

		static bool First(List<RaycastHit> hits, out RaycastHit hit)
		{
			hit = hits.Count > 0 ? hits[0] : new RaycastHit();
			return hits.Count > 0;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Inf, int layerMask = DefaultLayers)
		{
			return Cast(origin, direction, maxDistance, layerMask).Count > 0;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Inf, int layerMask = DefaultLayers)
		{
			return First(Cast(origin, direction, maxDistance, layerMask), out hitInfo);
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Inf, int layerMask = DefaultLayers)
		{
			// Results come sorted nearest first; Unity leaves RaycastAll hits in no set order.
			return Cast(origin, direction, maxDistance, layerMask).ToArray();
		}

		public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultLayers)
		{
			return Raycast(start, end - start, (end - start).magnitude, layerMask);
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultLayers)
		{
			return Raycast(start, end - start, out hitInfo, (end - start).magnitude, layerMask);
		}

		/// <summary>
		/// Tests the sphere against each collider's box, not its shape, so it can report colliders
		/// that Unity would leave out.
		/// </summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1)
		{
			List<Collider> found = new List<Collider>();
			foreach (Body w in World())
				if ((Closest(w, position) - position).sqrMagnitude <= radius * radius && Live(w.c) && (layerMask & 1 << w.c.gameObject.layer) != 0)
					found.Add(w.c);
			return found.ToArray();
		}

		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
		{
			Pair p = new Pair { a = collider1, b = collider2 };
			if (ignore)
				ignored.Add(p);
			else
				ignored.Remove(p);
		}

		static bool Moving(Rigidbody rb) { return (object)rb != null && !rb.isKinematic; }

		/// <summary>
		/// Bodies are moved by velocity only and never pushed apart, and solid contacts send just
		/// OnCollisionEnter, once per new overlap; Unity also resolves the contact and sends
		/// OnCollisionStay and OnCollisionExit.
		/// </summary>
		public static void Simulate(float step)
		{
			foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>())
				rb.Step(step);
			Build();
			ignored.RemoveWhere(p => p.a == null || p.b == null);
			List<Body> list = new List<Body>();
			foreach (Body w in world)
				if (w.c.enabled && ((object)w.rb == null || w.rb.detectCollisions))
					list.Add(w);
			list.Sort((p, q) => p.lo.z.CompareTo(q.lo.z));
			HashSet<Pair> now = new HashSet<Pair>();
			for (int i = 0; i < list.Count; i++)
			{
				Body a = list[i];
				for (int j = i + 1; j < list.Count && list[j].lo.z < a.hi.z; j++)
				{
					Body b = list[j];
					if (ReferenceEquals(a.rb, b.rb))
						continue;
					bool trigger = a.c.isTrigger || b.c.isTrigger;
					if (!trigger && !Moving(a.rb) && !Moving(b.rb) || a.lo.x >= b.hi.x || b.lo.x >= a.hi.x || a.lo.y >= b.hi.y || b.lo.y >= a.hi.y)
						continue;
					Pair p = new Pair { a = a.c, b = b.c, trigger = trigger };
					if (!ignored.Contains(p))
						now.Add(p);
				}
			}
			HashSet<Pair> old = touching;
			touching = now;
			foreach (Pair p in old)
				if (p.trigger && !now.Contains(p))
				{
					Send(p.a, "OnTriggerExit", p.b);
					Send(p.b, "OnTriggerExit", p.a);
				}
			foreach (Pair p in new List<Pair>(now))
			{
				bool stay = old.Contains(p);
				if (!Live(p.a) || !Live(p.b))
				{
					if (!stay)
						now.Remove(p);
				}
				else if (p.trigger)
				{
					Send(p.a, stay ? "OnTriggerStay" : "OnTriggerEnter", p.b);
					Send(p.b, stay ? "OnTriggerStay" : "OnTriggerEnter", p.a);
				}
				else if (!stay)
				{
					Send(p.a, "OnCollisionEnter", new Collision { collider = p.b });
					Send(p.b, "OnCollisionEnter", new Collision { collider = p.a });
				}
			}
		}

		static void Send(Collider c, string message, object arg)
		{
			if (c == null || !c.gameObject.activeInHierarchy)
				return;
			GameObject g = c.gameObject;
			g.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			Rigidbody rb = c.attachedRigidbody;
			if (rb != null && rb.gameObject != g)
				rb.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}
	}
}
