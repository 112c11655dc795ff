/*
 * A herd animal that walks along its facing direction at the speed given to Init and removes
 * itself once it leaves the lane. While enabled it is registered as a target with MainPlayer. Its
 * trigger squashes or damages the player, kills enemies outright and breaks obstacles in its path.
 * When it is broken itself, it throws its gibs forward and disables its colliders.
 */
using UnityEngine;

public class Herder : Obstacle {

    public AudioClip[] stepAudios;
    public bool        doesSquash = false;

    const float animSpeedMul = 0.25f;

    float speed;
    public AudioClip thudAudio;

    public void PlayStepAudio(int index)
    {
        // Indices past the end of stepAudios are ignored.
        if (index < stepAudios.Length)
        {
            GetComponent<AudioSource>().PlayOneShot(stepAudios[index]);
        }
    }

    /// <summary>
    /// Checks for a player, then an enemy, then an obstacle, and returns after the first match, so
    /// a collider carrying several of these components is handled only once.
    /// </summary>
    void OnTriggerEnter (Collider other) {
        MainPlayer player = other.GetComponent<MainPlayer>();
        if (player != null)
        {
            if (doesSquash)
            {
                player.Squash();
            }
            else
            {
                player.Damage(1, false);
            }

            if (thudAudio != null)
            {
                GetComponent<AudioSource>().PlayOneShot(thudAudio);
            }

            return;
        }

        Enemy enemy = other.GetComponent<Enemy>();
        if (enemy != null)
        {
            enemy.Damage(999, transform.position, Vector3.zero, DestructionEffect.None, false);

            if (thudAudio != null)
            {
                GetComponent<AudioSource>().PlayOneShot(thudAudio);
            }

            return;
        }

        Obstacle obs = other.GetComponent<Obstacle>();
        if (obs != null)
        {
            // Destroy anything he hits.
            obs.Hit(999, ImpactStrength.High);

            if (thudAudio != null &&   // Play clip.
                !(obs is ShakeObstacle)) // Ignore fist as it playes its own.
            {
                GetComponent<AudioSource>().PlayOneShot(thudAudio);
            }

            return;
        }

    }

    public void Init(Vector3 pos, Vector3 dir, float speed)
    {
        this.speed       = speed;
        transform.position = pos;
        transform.forward = dir;

        // Set the speed for the animations so the speed of the steps match.
        foreach (AnimationState animState in GetComponent<Animation>())
        {
            // Scales animation playback with movement speed so the steps match the ground covered;
            // e.g. speed 2 plays at 0.5x.
            animState.speed = speed * animSpeedMul;
        }
    }

	void Update() 
	{
        // Don't move until speed has been set.
        if (speed == 0 || GameData.gameState == GameState.PAUSED)
        {
            return;
        }

        // Only the PAUSED state stops movement, so animals keep walking in the other non-playing
        // states.
        transform.position += transform.forward * speed * Time.deltaTime;

        // These bounds lie one unit beyond Herd's spawn points at -5 and 15, so a freshly spawned
        // animal is not removed on its first frame.
        if (transform.position.x < -6  ||
            transform.position.x > 16)
        {
            Destroy(gameObject);
        }
	}

    protected override void Break()
    {
        if (breakAudio != null)
        {
            AudioSource.PlayClipAtPoint(breakAudio, transform.position);
        }

        foreach (Gibs gib in GetComponentsInChildren<Gibs>())
        {
            gib.StartGibbing();
            // Pushes each gib along the direction of travel at half the walking speed.
            gib.AddForce(transform.forward * speed * 0.5f, ForceMode.VelocityChange);
        }

        foreach (Collider col in GetComponentsInChildren<Collider>())
        {
            // Colliders are switched off immediately because Destroy only takes effect at the end
            // of the frame, and until then triggers could still fire.
            col.enabled = false;
        }

        Destroy(gameObject);
    }


    protected virtual void OnEnable()
    {
        MainPlayer.RegisterTarget(transform);
    }

    void OnDisable()
    {
        MainPlayer.DeregisterTarget(transform);
    }
}
