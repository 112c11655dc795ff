/*
 * Tracks Gibs that were already gibbing when they entered the trigger, and each frame slides them
 * along +x at speed units per second. The null check skips tracked gibs that were destroyed before
 * they exited.
 */
using UnityEngine;
using System.Collections.Generic;

public class GibPusher : MonoBehaviour {
	public float speed = 0.0f;

	List<Gibs> gibs;

	void Start () {
		gibs = new List<Gibs> ();
	}

	void OnTriggerEnter (Collider other) {
		Gibs newGib = other.GetComponent<Gibs>();
		if (newGib != null && !gibs.Contains (newGib) && newGib.IsGibbing()) {
			gibs.Add (newGib);
		}
	}

	void OnTriggerExit (Collider other) {
		Gibs newGib = other.GetComponent<Gibs>();
		if (newGib != null && gibs.Contains (newGib) && newGib.IsGibbing()) {
			gibs.Remove (newGib);
		}
	}

	void Update () {
		foreach (Gibs gib in gibs) {
			if (gib != null) {
				gib.transform.position = gib.transform.position + Vector3.right * speed * Time.deltaTime;
			}
		}
	}
}
