/*
 * Ignite starts every listed particle effect and light and records that it is burning. No method
 * here turns it off again.
 */
using UnityEngine;

public class Burner : MonoBehaviour {

    public ParticleFix[] particles;
    public Light[] lights;
    private bool isBurning;

    public void Ignite() {
        for (int i = 0; i < particles.Length; i++) {
            particles[i].Play();
        }
        for (int i = 0; i < lights.Length; i++) {
            lights[i].enabled = true;
        }
        isBurning = true;
    }

    public bool IsBurning() {
        return isBurning;
    }
}
