/*
 * Plays the shake animation when a collider carrying a Shocker component enters this trigger.
 */
using UnityEngine;

public class ObstacleShaker : MonoBehaviour {

	public Animation shakeAnimation;

	private void OnTriggerEnter(Collider other) {
		
		Shocker shocker = other.gameObject.GetComponent<Shocker>();
		
		if (shocker != null && shakeAnimation != null) {
			shakeAnimation.Play();
		}
	}
}
