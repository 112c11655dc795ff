/*
 * A fire vent that erupts at random intervals: it plays the fire and steam particles and enables
 * damageCollider for half a second, then a coroutine disables it again. Sound and a lava sun flash
 * happen only within three slices of the player.
 */
using System.Collections;
using UnityEngine;

public class FireChasm : Colorable {
    public Collider damageCollider;
    public ParticleFix fireParticles;
    public ParticleFix steamParticles;
    public float minCooldown = 3;
    public float maxCooldown = 6;
    public AudioClip fireAudio;

    private const float damageDuration = 0.5f;
    private float nextFire;
    private int index;
    private bool hasIndex;

    private int Index() {
        if (!hasIndex) {
            index = GetComponentInParent<Slice>().Index();
        }
        return index;
    }

    void Start() {
        // Delays the first eruption by a random cooldown. The collider starts disabled, so the
        // chasm does no damage until then.
        nextFire = Time.time + Random.Range(minCooldown, maxCooldown);
        damageCollider.enabled = false;
        GetComponentInParent<Slice>().Index();
    }

    void Update() {
        if (Time.time >= nextFire) {
            fireParticles.Play();
            steamParticles.Play();
            damageCollider.enabled = true;
            StartCoroutine(WaitThenStopDamaging(damageDuration));
            // Adding damageDuration makes the cooldown count from the end of the damage window.
            // Erupting at 10 with a roll of 4 disables damage at 10.5 and erupts again at 14.5.
            nextFire = Time.time + Random.Range(minCooldown, maxCooldown) + damageDuration;
            if (fireAudio != null && Mathf.Abs(Index() - MainPlayer.Instance.SliceIndex()) <= 3) {
                AudioSource.PlayClipAtPoint(fireAudio, damageCollider.transform.position, 0.5f);
                Sun.Flash(SunStateType.Lava);
            }
        }
    }

    private IEnumerator WaitThenStopDamaging(float waitTime) {
        yield return new WaitForSeconds(waitTime);
        damageCollider.enabled = false;
    }
}
