/*
 * A breakable plant that turns to face the player when near and bites at close range for one
 * damage, with a sound and an animation trigger. Update works on the horizontal vector to the
 * player, and the turn gets faster as the player comes closer. While enabled it is registered with
 * MainPlayer as a target. Breaking it plays effects, frees its space and destroys it.
 */
using UnityEngine;

public class BiteyPlant : ShakeObstacle {

    [SerializeField] private Transform rotTrans;
    [SerializeField] private Animator animator;
    private Transform playerTransform;
    private const float attackPeriod = 1f;
    private float nextAttackTime;
    [SerializeField] private AudioClip biteSound;

    private Vector3 playerVec;
    private float playerDist;

    private void Start() {
        playerTransform = MainPlayer.Instance.transform;
    }

    private void Update() {
        playerVec = playerTransform.position - transform.position;
        // Dropping the height keeps the plant's rotation level.
        playerVec.y = 0f;
        playerDist = playerVec.magnitude;

        if (playerDist < 5f) {
            // Turn rate rises from 0 at distance 5 to 8 at distance 1 or less. At distance 3 it is
            // 4, so each frame slerps 4 * deltaTime of the way.
            rotTrans.rotation = Quaternion.Slerp(rotTrans.rotation, Quaternion.LookRotation(playerVec), Mathf.Lerp(0f, 8f, Mathf.InverseLerp(5f, 1f, playerDist)) * Time.deltaTime);

            // Bites at most once per attackPeriod, and only while the game state is PLAYING.
            if (playerDist < 2f && Time.time >= nextAttackTime && GameData.gameState == GameState.PLAYING) {
                animator.SetTrigger("Attack");
                nextAttackTime = Time.time + attackPeriod;
                MainPlayer.Instance.Damage(1);
                AudioSource.PlayClipAtPoint(biteSound, transform.position);
            }
        }
    }

    protected override void Break() {
        animator.enabled = false;
        if (breakAudio != null) {
            AudioSource.PlayClipAtPoint(breakAudio, transform.position);
        }
        Gibs[] gibs = GetComponentsInChildren<Gibs>();
        for (int i = 0; i < gibs.Length; i++) {
            gibs[i].StartGibbing();
        }
        MakeSpaceWalkable();
        Destroy(gameObject);
    }

    private void OnEnable() {
        MainPlayer.RegisterTarget(transform);
    }

    private void OnDisable() {
        MainPlayer.DeregisterTarget(transform);
    }
}
