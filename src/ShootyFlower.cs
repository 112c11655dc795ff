/*
 * Shaking obstacle that spits a projectile every two seconds and registers itself as a player
 * target while enabled. Spit triggers the attack animation and waits a quarter second. It then
 * plays a sound and launches the projectile from attackTransform, passing the flower as its
 * collider source. On break the flower gibs its children, frees its space and destroys itself.
 */
using UnityEngine;
using System.Collections;

public class ShootyFlower : ShakeObstacle, IColliderAccessor {

    [SerializeField]
    Animator animator;

    [SerializeField]
    Transform attackTransform;

    [SerializeField]
    AudioClip spitSound;

    [SerializeField]
    EnemyProjectile spitProjectile;

    const float attackPeriod = 2;
    float nextAttackTime;

    Collider[] _colliders;

    void Start() {
        // The first attack lands at a random point within one period.
        nextAttackTime = Time.time + UnityEngine.Random.Range(0, attackPeriod);
    }

    void Update() {
        // Flowers hold their fire while the game is paused.
        if (Time.time >= nextAttackTime && GameData.gameState != GameState.PAUSED) {
            StartCoroutine(Spit());
            // The next attack counts from now, not from the previous deadline.
            nextAttackTime = Time.time + attackPeriod;
        }
    }

    IEnumerator Spit() {
        animator.SetTrigger("attack");
        // The projectile leaves 0.25 seconds after the animation trigger.
        yield return new WaitForSeconds(0.25F);

        if (spitSound != null) {
            AudioSource.PlayClipAtPoint(spitSound, attackTransform.position);
        }

        var ep = Instantiate(spitProjectile) as EnemyProjectile;
        ep.Init(attackTransform.position, attackTransform.forward, this);
    }

    /// <summary>
    /// The child colliders are collected on the first call and cached. Colliders added later are
    /// not included.
    /// </summary>
    public Collider[] Colliders() {
        if (_colliders == null) {
            _colliders = GetComponentsInChildren<Collider>();
        }
        return _colliders;
    }

    /// <summary>
    /// Replaces the base Break without calling it. It stops the animator before gibbing and
    /// destroying the object.
    /// </summary>
    protected override void Break() {
        animator.enabled = false;
        if (breakAudio != null) {
            AudioSource.PlayClipAtPoint(breakAudio, transform.position);
        }
        var gibs = GetComponentsInChildren<Gibs>();
        for (int i = 0; i < gibs.Length; i++) {
            gibs[i].StartGibbing();
        }
        MakeSpaceWalkable();
        Destroy(gameObject);
    }

    /// <summary>
    /// Registration pairs with the deregistration in OnDisable, so the target list follows whether
    /// the flower is enabled.
    /// </summary>
    void OnEnable() {
        MainPlayer.RegisterTarget(transform);
    }

    void OnDisable() {
        MainPlayer.DeregisterTarget(transform);
    }

}
