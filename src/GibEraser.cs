/*
 * Destroys entering objects whose Gibs component is already gibbing. It plays gibEatSound at the
 * eraser's position on every eat, or only on the first eat when playSoundOnce is set.
 */
using UnityEngine;

public class GibEraser : MonoBehaviour {
	public AudioClip gibEatSound;
	public bool playSoundOnce = false;
	bool didPlaySound = false;

	void OnTriggerEnter (Collider other) {
		Gibs gibs = other.GetComponent<Gibs> ();
		if (gibs !=  null) {
			if (gibs.IsGibbing()) {
				Destroy (other.gameObject);
				
				if (gibEatSound != null) {
					if (!didPlaySound || !playSoundOnce) {
						AudioSource.PlayClipAtPoint(gibEatSound, transform.position);
						didPlaySound = true;
					}
				}
			}
		}
	}
}
