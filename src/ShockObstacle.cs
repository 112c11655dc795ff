/*
 * Obstacle driven by two independent random timers. The shock timer plays shock particles and
 * sound, then spawns a player-damaging collider at damagerPosition. The spark timer emits a burst
 * from each spark particle system and plays a spark sound. Both deadlines are seeded in Start, and
 * Update does nothing while paused.
 */
using UnityEngine;

public class ShockObstacle : Obstacle {

    public float minCoolDown = 1;
    public float maxCoolDown = 1;

    public ParticleFix[] sparkParticles;
    public ParticleFix shockParticles;
    public AudioClip sparkSound;
    public AudioClip shockSound;

    public GameObject damager;
    public Transform damagerPosition;

    float nextShock;
    float nextSpark;

    const float minSparkPeriod = 0.5f;
    const float maxSparkPeriod = 3;

    const int minSparks = 5;
    const int maxSparks = 10;

    void Start () {
        // The float overload of Random.Range is inclusive at both ends, so the first shock comes 1
        // second after Start with the default cooldowns.
        nextShock = Time.time + UnityEngine.Random.Range(minCoolDown, maxCoolDown);
        nextSpark = Time.time + UnityEngine.Random.Range(minSparkPeriod, maxSparkPeriod);
    }
	
    void Update () {
        if (GameData.gameState == GameState.PAUSED) {
            return;
        }

        if (Time.time >= nextShock) {
            // If any of these references is missing, the shock is skipped, but the timer below
            // still resets.
            if (shockParticles != null && damager != null && damagerPosition != null) {
                shockParticles.Play(true);
                if (shockSound != null) {
                    // Looks up an AudioSource on this object for each sound played.
                    GetComponent<AudioSource>().PlayOneShot(shockSound);
                }

                var d = Instantiate(damager) as GameObject;
                var d2 = d.GetComponent<PlayerDamagingCollider>();
                // Instantiates the damager and calls Init on it with damagerPosition, a fixed box
                // size and 0.4.
                d2.Init(damagerPosition.position, new Vector3(0.8f, 1, 0.4f), 0.4f);
            }
            nextShock = Time.time + UnityEngine.Random.Range(minCoolDown, maxCoolDown);
        }

        if (Time.time >= nextSpark) {
            // The sparkParticles array must be non-null, because this loop does not check it.
            for (var i = 0; i < sparkParticles.Length; i++) {
                // The integer overload of Random.Range excludes its maximum, hence the +1. Each
                // system emits 5 to 10 particles.
                sparkParticles[i].Emit(UnityEngine.Random.Range(minSparks, maxSparks+1));
            }
            if (sparkSound != null) {
                GetComponent<AudioSource>().PlayOneShot(sparkSound);
            }
            nextSpark = Time.time + UnityEngine.Random.Range(minSparkPeriod, maxSparkPeriod);
        }
    }

}
