/*
 * Obstacle that links to other ShipShocker instances and periodically fires beams to them. Left
 * and back links each keep their own timer, which starts when the link is assigned. A timer is
 * held back before play begins and while the game is paused. On firing, two Beam effects run from
 * this object's tTransform and bTransform to the linked object's matching transforms. The link's
 * damage collider is enabled, and a coroutine disables it after beamDuration.
 */
using UnityEngine;
using System.Collections;

public class ShipShocker : Obstacle {

    public Transform tTransform;
    public Transform bTransform;

    public Collider lCollider;
    public Collider bCollider;

    public float beamCoolDown;
    public float beamDuration;

    public AudioClip beamAudio;
    public GameObject beamEffect;

    /// <summary>
    /// A link fires only while its partner is non-null and its timer is non-zero.
    /// </summary>
    ShipShocker lSlave = null;
    ShipShocker bSlave = null;

    /// <summary>
    /// Absolute Time.time of each link's next firing. Zero means the link was never assigned.
    /// </summary>
    float lSlaveTime;
    float bSlaveTime;

    /// <summary>
    /// Set on the first frame play is seen, after which MainPlayer is no longer queried for that.
    /// </summary>
    bool hasStarted;

    public void SetLeftSlave(ShipShocker s) {
        lSlave = s;
        // The first left firing lands a random 0 to beamDuration seconds after assignment.
        lSlaveTime = Time.time + UnityEngine.Random.Range(0, beamDuration);
    }

    public void SetBackSlave(ShipShocker s) {
        bSlave = s;
        // The first back firing uses a random 0 to beamCoolDown seconds instead.
        bSlaveTime = Time.time + UnityEngine.Random.Range(0, beamCoolDown);
    }

    /// <summary>
    /// Both damage colliders start disabled and are enabled only while a beam is running.
    /// </summary>
    public void Start() {
        lCollider.enabled = false;
        bCollider.enabled = false;
    }

    void Update () {
        if (lSlaveTime != 0 && lSlave != null) {
            // Before play starts, each frame's delta is added to the deadline, so the countdown
            // does not advance. The pause branch below does the same.
            if (!hasStarted && !MainPlayer.Instance.HasStartedPlaying()) {
                lSlaveTime += Time.deltaTime;
            } else {
                hasStarted = true;
                if (GameData.gameState == GameState.PAUSED) {
                    lSlaveTime += Time.deltaTime;
                } else if (Time.time >= lSlaveTime) {
                    var g = Instantiate(beamEffect) as GameObject;
                    var b = g.GetComponent<Beam>();
                    b.Init(tTransform.position, lSlave.tTransform.position, 0, null);

                    g = Instantiate(beamEffect) as GameObject;
                    b = g.GetComponent<Beam>();
                    b.Init(bTransform.position, lSlave.bTransform.position, 0, null);

                    if (beamAudio != null) {
                        AudioSource.PlayClipAtPoint(beamAudio, transform.position);
                    }

                    // The collider is enabled now, and the coroutine disables it beamDuration
                    // seconds later.
                    lCollider.enabled = true;
                    StartCoroutine(WaitThenStopDamagingLeft(beamDuration));

                    // The next firing comes after the beam plus the cooldown. For example, a
                    // firing at t=10 with duration 1 and cooldown 3 fires next at t=14.
                    lSlaveTime = Time.time + beamDuration + beamCoolDown;
                }
            }
        }

        // The back link repeats the left-link logic with its own timer, collider and coroutine.
        if (bSlaveTime != 0 && bSlave != null) {
            if (!hasStarted && !MainPlayer.Instance.HasStartedPlaying()) {
                bSlaveTime += Time.deltaTime;
            } else {
                hasStarted = true;
                if (GameData.gameState == GameState.PAUSED) {
                    bSlaveTime += Time.deltaTime;
                } else if (Time.time >= bSlaveTime) {
                    var g = Instantiate(beamEffect) as GameObject;
                    var b = g.GetComponent<Beam>();
                    b.Init(tTransform.position, bSlave.tTransform.position, 0, null);

                    g = Instantiate(beamEffect) as GameObject;
                    b = g.GetComponent<Beam>();
                    b.Init(bTransform.position, bSlave.bTransform.position, 0, null);

                    if (beamAudio != null) {
                        AudioSource.PlayClipAtPoint(beamAudio, transform.position);
                    }

                    bCollider.enabled = true;
                    StartCoroutine(WaitThenStopDamagingBack(beamDuration));

                    bSlaveTime = Time.time + beamDuration + beamCoolDown;
                }
            }
        }
    }

    /// <summary>
    /// Disables the left collider after the wait. Each firing starts one of these coroutines.
    /// </summary>
    IEnumerator WaitThenStopDamagingLeft(float waitTime) {
        yield return new WaitForSeconds(waitTime);
        lCollider.enabled = false;
    }

    IEnumerator WaitThenStopDamagingBack(float waitTime) {
        yield return new WaitForSeconds(waitTime);
        bCollider.enabled = false;
    }

}
