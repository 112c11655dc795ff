/*
 * Gibs subclass for a thrown grenade that spawns its explosion effect, with a random rotation, at
 * its position just before ttl elapses.
 */
using UnityEngine;
using System.Collections;

public class Grenade : Gibs {
	public GameObject explosionEffect;
	
	public static Grenade Create (Vector3 position, Quaternion rotation) {
		GameObject gameObject = PrefabFactory.Instance.CreateGrenade ();
		
		Grenade grenade = gameObject.GetComponent<Grenade> ();
		grenade.transform.position = position;
		grenade.transform.rotation = rotation;
		
		return grenade;
	}
	
	protected override void Awake () {
		base.Awake ();
		StartCoroutine (WaitThenExplode (ttl));
	}
	
	IEnumerator WaitThenExplode (float waitTime) {
		// Subtracting 0.01 s fires ahead of the ttl destruction that StartGibbing schedules, while
		// the object still exists.
		yield return new WaitForSeconds (waitTime - 0.01f);
		if (explosionEffect != null) {
			Instantiate (explosionEffect, transform.position, Random.rotation);
		}
	}
}
