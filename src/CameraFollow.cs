/*
 * Moves the camera after the player and offers static controls for the fog, starfield and star
 * particles. Start copies the Inspector references into static fields, so the static methods work
 * only after it has run, and it resets the shared follow state. Each frame the target x stays
 * within a margin, and the target z sits zOffset ahead of the player but never below minZ + 5 or
 * 2. For a second after a reset the camera jumps to the target, then eases toward it.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour {
	
	private MainPlayer player;
    public Starfield starfield;
    private static Starfield sf = null;
    public ParticleFix starParticles;
    private static ParticleFix sp;
    public ParticleSystem fogParticles;
    private static ParticleSystem fp;

    private float maxX;
	private float minX;
	private float margin = 2f;
    private static float minZ;
    private static float zOffset;

    private static float _resetTime;

    public static Vector3 xBasis;
    public static Vector3 zBasis;

    public static void IncreaseMinZ(float z) {
        // minZ only grows until Start sets it back to -5.
        minZ = Mathf.Max(minZ, z);
    }

    public static void TargetPlayer(bool reset) {
        
        if (reset) {
            zOffset = 3f;
        }
        else {
            zOffset = 0f;
        }

        if (reset) {
            // TargetPlayer(false) leaves _resetTime alone, so a snap already under way still
            // finishes.
            _resetTime = Time.time + 1f;
        }
    }

    public static void SetFogEmission(float rate) {
        fp.Play();
        fp.emissionRate = rate;
    }

    public static void PlayStars() {
        sf.Play();
        sp.Play();
    }

    public static void ClearStarParticles() {
        sp.GetComponent<ParticleSystem>().Clear();
    }

    public static void PlayStarParticles() {
        sp.Play();
    }

    public static void StopStars() {
        sf.Stop();
        sp.Stop();
    }

	// Use this for initialization
	void Start () {
        fp = fogParticles;
        sp = starParticles;
        sf = starfield;
		player = MainPlayer.Instance;
        transform.position = new Vector3 (0.5f + 3.5f, transform.position.y, player.transform.position.z) + Vector3.forward * 2f;
		maxX = 10f - margin;
		// Together with maxX this keeps x in [1.5, 8].
		minX = margin * 0.75f;
		minZ = -5f;
        zOffset = 3f;
        _resetTime = Time.time + 1f;
    }
	
	// Update is called once per frame
	void Update () {
        if (GameData.gameState == GameState.PAUSED) {
            return;
        }

        float playerXClamp = Mathf.Max(minX, Mathf.Min(maxX, player.transform.position.x));
        // x shifts left by up to 0.5 as zOffset goes from 0 to 3.
        Vector3 v = new Vector3(playerXClamp + Mathf.Lerp(0f, -0.5f, Mathf.InverseLerp(0f, 3f, zOffset))
            , transform.position.y, Mathf.Max(player.transform.position.z + zOffset, minZ + 5));
        if (v.z < 2f) {
            v.z = 2f;
        }

        if (Time.time < _resetTime) {
            transform.position = v;
		}
		else {
            float distance = (v - transform.position).sqrMagnitude;
            // The step is deltaTime times the squared gap, so a 2-unit gap closes at 4 units per
            // second and a 0.1-unit gap at 0.01.
            transform.position = Vector3.MoveTowards(transform.position, v, Time.deltaTime * distance);
        }
	}
}
