/*
 * Base behaviour for debris. While asleep its rigidbodies are kinematic and its colliders are off.
 * StartGibbing detaches it, turns physics and particles back on and schedules destruction after
 * ttl. The force, torque and gravity helpers act only after gibbing has started and affect every
 * child rigidbody. Collision sounds play at most once per half second.
 */
using UnityEngine;

public class Gibs : MonoBehaviour {
	public bool startAsleep = false;
	public bool keepParent = false;
	public float ttl = 3.0f;

	bool gibbing = false;
	const float minTimeBetweenSounds = 0.5f;
	float timeOfLastSound;

	protected virtual void Awake () {
		if (startAsleep) {
			Sleep ();
		}
		else {
			StartGibbing();
		}
	}

	public bool IsGibbing () {
		return gibbing;
	}

	public void StartGibbing () {
		if (gibbing) {
			return;
		}

		if (!keepParent) {
			// Copying lossyScale into localScale after unparenting keeps the world size: with a
			// parent scale of 2 and a local scale of 1, the object stays size 2.
			Vector3 localScale = transform.lossyScale;
			transform.parent = null;
			transform.localScale = localScale;
		}

		WakeUp();
		gibbing = true;
		
		// A ttl of zero or below leaves the gibs alive indefinitely.
		if (ttl > 0.0f) {
			Destroy (gameObject, ttl);
		}		
	}

	public void Sleep () {
		Rigidbody[] bodies = gameObject.GetComponentsInChildren<Rigidbody> ();
		foreach (Rigidbody rb in bodies) {
			rb.isKinematic = true;
			rb.detectCollisions = false;
			rb.Sleep ();
		}
		
		Collider[] colliders = gameObject.GetComponentsInChildren<Collider> ();
		foreach (Collider collider in colliders) {
			collider.enabled = false;
		}
	}

	public void WakeUp () {
		Rigidbody[] bodies = gameObject.GetComponentsInChildren<Rigidbody> ();
		foreach (Rigidbody rb in bodies) {
			rb.WakeUp();
			rb.detectCollisions = true;
			rb.isKinematic = false;
		}
	
		Collider[] colliders = gameObject.GetComponentsInChildren<Collider> ();
		foreach (Collider collider in colliders) {
			collider.enabled = true;
		}
		
		ParticleFix[] particles = GetComponentsInChildren<ParticleFix>();
		foreach (ParticleFix particle in particles) {
			particle.Play(true);
		}
	}

	public void AddForce (Vector3 force, ForceMode forceMode = ForceMode.Force) {
		if (!gibbing) {
			return;
		}
		
		// Only continuous forces get an extra random upward push, up to the force's magnitude. A
		// force of length 10 adds 0 to 10 upward, picked separately for each rigidbody.
		float yBoost = force.magnitude;
		if (forceMode != ForceMode.Force) {
			yBoost = 0.0f;
		}
		Rigidbody[] bodies = gameObject.GetComponentsInChildren<Rigidbody> ();
		foreach (Rigidbody rb in bodies) {
			rb.AddForce (force + Vector3.up * UnityEngine.Random.Range (0.0f, yBoost), forceMode);
		}
	}

	public void AddTorque (Vector3 torque) {
		if (!gibbing) {
			return;
		}

		Rigidbody[] bodies = gameObject.GetComponentsInChildren<Rigidbody> ();
		foreach (Rigidbody rb in bodies) {
			rb.AddTorque (torque);
		}
	}
	
	public void ZeroGravity () {
		if (!gibbing) {
			return;
		}

		Rigidbody[] bodies = gameObject.GetComponentsInChildren<Rigidbody> ();
		foreach (Rigidbody rb in bodies) {
			rb.useGravity = false;
		}
	}

	void OnCollisionEnter () {
		if (GetComponent<AudioSource>() != null) {
			if (Time.time - timeOfLastSound < minTimeBetweenSounds) {
				return;
			}
			GetComponent<AudioSource>().Play();
			timeOfLastSound = Time.time;
		}
	}
}
