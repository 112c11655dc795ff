/*
 * Breaks into gibs the first time the player or an enemy enters its trigger. The player also takes
 * one damage and the poof effect plays. Any other collider is ignored.
 */
using UnityEngine;

public class Cactus : MonoBehaviour {

    public ParticleFix poof;
    private bool didBreak;

    private void OnTriggerEnter(Collider other) {
        // didBreak makes the cactus react only once.
        if (didBreak) {
            return;
        }

        MainPlayer p = other.gameObject.GetComponent<MainPlayer>();
        Enemy e = other.gameObject.GetComponent<Enemy>();

        if (p != null) {
            didBreak = true;
            p.Damage(1);
            Gibs[] gibs = GetComponentsInChildren<Gibs>();
            for (int i = 0; i < gibs.Length; i++) {
                gibs[i].StartGibbing();
            }
            poof.Play();
        } else if (e != null) {
            didBreak = true;
            Gibs[] gibs = GetComponentsInChildren<Gibs>();
            for (int i = 0; i < gibs.Length; i++) {
                gibs[i].StartGibbing();
            }
        }
    }
}
