/*
 * Spawns an effect at the nearest point on this collider and plays a random sound, both scaled by
 * the size of the entering collider.
 */
using UnityEngine;

public class PlayerCollisionEffect : MonoBehaviour {

	public GameObject effectObject;
	public AudioClip[] effectSounds;

	private const float maxExtents = 1f;
	private float lastSoundEffect = 0;

	private void OnTriggerEnter(Collider other) {
		float extents = other.bounds.extents.x+other.bounds.extents.y+other.bounds.extents.z;
		// Sums the bounds extents and caps the sum at 1. Example: 0.2 + 0.3 + 0.1 gives a scale of
		// 0.6, and any sum of 1 or more gives full scale.
		float scaleFactor = Mathf.Min(extents, maxExtents)/maxExtents;
		if (effectObject != null) {
			GameObject g = GameObject.Instantiate(effectObject, GetComponent<Collider>().ClosestPointOnBounds(other.transform.position), Quaternion.identity) as GameObject;
			g.transform.localScale *= scaleFactor;
		}
		if (GetComponent<AudioSource>() != null && effectSounds.Length > 0) {
			// Sounds are throttled to at most one per 0.1 seconds.
			if (Time.time - lastSoundEffect > 0.1f) {
				GetComponent<AudioSource>().PlayOneShot(effectSounds[UnityEngine.Random.Range(0, effectSounds.Length)], scaleFactor);
				lastSoundEffect = Time.time;
			}
		}
	}
}
