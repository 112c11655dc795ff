/*
 * Destroys each object that enters its trigger, unless the object belongs to a MainPlayer
 * hierarchy.
 */
using UnityEngine;

public class GibDestroyer : MonoBehaviour {

	void OnTriggerEnter (Collider other) {
		if (other.gameObject.GetComponentInParent<MainPlayer> () != null) {
			return;
		}
		Destroy (other.gameObject);
	}
}
