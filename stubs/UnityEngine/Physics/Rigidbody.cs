// Stand-in for the Unity engine's Rigidbody (velocity and gravity, no collision response), ForceMode, Collision and RaycastHit.
namespace UnityEngine
{
	public enum ForceMode { Force, VelocityChange }

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public bool detectCollisions { get; set; } = true;
		public float mass { get; set; } = 1;
		internal Vector3 accel, angAccel;
		internal bool sleeping;

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (isKinematic)
				return;
			sleeping = false;
			if (mode == ForceMode.Force) accel += force / mass;
			else velocity += force;
		}

		public void AddTorque(Vector3 torque)
		{
			if (isKinematic)
				return;
			sleeping = false;
			angAccel += torque / mass;
		}

		public void Sleep()
		{
			sleeping = true;
			velocity = angularVelocity = accel = angAccel = Vector3.zero;
		}

		public void WakeUp() { sleeping = false; }

		internal void Step(float dt)
		{
			if (isKinematic || sleeping)
			{
				accel = angAccel = Vector3.zero;
				return;
			}
			velocity += (accel + (useGravity ? Physics.gravity : Vector3.zero)) * dt;
			// No angular drag is applied, so spin never decays; a Unity body loses spin to its
			// default angular drag of 0.05.
			Vector3 w = angularVelocity + angAccel * dt;
			angularVelocity = w.magnitude > 7 ? w.normalized * 7 : w;
			accel = angAccel = Vector3.zero;
			Transform t = transform;
			t.position += velocity * dt;
			float a = angularVelocity.magnitude;
			if (a > 0)
				t.rotation = Quaternion.AngleAxis(a * dt * Mathf.Rad2Deg, angularVelocity) * t.rotation;
		}
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
	}
}
