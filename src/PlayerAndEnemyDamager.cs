/*
 * Damages an Enemy entering the trigger, or otherwise a MainPlayer. An enemy is pushed by the
 * parent SnowSpeeder's force, or by zero without one. The sound plays on every entry, whoever
 * enters.
 */
using UnityEngine;

public class PlayerAndEnemyDamager : MonoBehaviour {

	public int damage;
	public AudioClip damageSound;

	private void OnTriggerEnter(Collider other) {
		Enemy e = other.gameObject.GetComponent<Enemy>();
		MainPlayer mp = other.gameObject.GetComponent<MainPlayer>();
		
		if (e != null) {
			SnowSpeeder ss = GetComponentInParent<SnowSpeeder>();
			e.Damage(damage, transform.position, ss==null ? Vector3.zero : ss.Force(), DestructionEffect.None, false);
		}
		else if (mp != null) {
			mp.Damage(damage, false);
		}
		
		if (damageSound != null) {
			AudioSource.PlayClipAtPoint(damageSound, transform.position);
		}
	}
}
