/*
 * A one-shot trap: the first MainPlayer to enter its trigger takes damage, the child gibs start
 * and the optional effect spawns, and didSpring blocks every later entry.
 */
using UnityEngine;

public class Trap : MonoBehaviour
{
	public int damage;
    public GameObject springEffect;
	bool didSpring;

	void OnTriggerEnter(Collider other) {
	    if (didSpring)
	        return;
		MainPlayer player = other.GetComponent<MainPlayer>();
		if(player != null) {
			player.Damage(damage ,false);
			didSpring = true;
            foreach (Gibs g in GetComponentsInChildren<Gibs>())
                g.StartGibbing();
            if (springEffect != null)
                Instantiate(springEffect, transform.position, transform.rotation);
		}
	}
}
