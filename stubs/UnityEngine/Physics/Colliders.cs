// Stand-in for the Unity engine's colliders: each gives a world axis-aligned box from its local box and transform.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

		public Bounds bounds
		{
			get
			{
				Vector3 c, h;
				LocalBox(out c, out h);
				Transform t = transform;
				Vector3 x = t.TransformVector(h.x, 0, 0), y = t.TransformVector(0, h.y, 0), z = t.TransformVector(0, 0, h.z);
				Bounds b = new Bounds(t.TransformPoint(c), Vector3.zero);
				b.extents = new Vector3(Mathf.Abs(x.x) + Mathf.Abs(y.x) + Mathf.Abs(z.x), Mathf.Abs(x.y) + Mathf.Abs(y.y) + Mathf.Abs(z.y), Mathf.Abs(x.z) + Mathf.Abs(y.z) + Mathf.Abs(z.z));
				return b;
			}
		}

		public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }

		internal virtual void LocalBox(out Vector3 center, out Vector3 half)
		{
			center = Vector3.zero;
			half = Vector3.one * 0.5f;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override void LocalBox(out Vector3 c, out Vector3 half)
		{
			c = center;
			half = size * 0.5f;
		}
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;

		/// <summary>
		/// The box turns and scales with each axis of the transform; Unity's sphere bounds ignore
		/// rotation and scale the radius by the largest scale axis, so the two agree only for an
		/// unrotated, uniformly scaled sphere.
		/// </summary>
		internal override void LocalBox(out Vector3 c, out Vector3 half)
		{
			c = Vector3.zero;
			half = Vector3.one * radius;
		}
	}

	public class CapsuleCollider : Collider
	{
		public float radius = 0.5f;
		public float height = 2;

		internal override void LocalBox(out Vector3 c, out Vector3 half)
		{
			c = Vector3.zero;
			half = Vector3.one * radius;
			half.y = Mathf.Max(radius, height * 0.5f);
		}
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;

		internal override void LocalBox(out Vector3 c, out Vector3 half)
		{
			base.LocalBox(out c, out half);
			if (sharedMesh != null && sharedMesh.vertices.Length > 0)
			{
				Bounds b = sharedMesh.bounds;
				c = b.center;
				half = b.extents;
			}
		}
	}
}
