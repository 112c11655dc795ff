using UnityEngine;
using System.Collections;

/// <summary>
/// Represents a sand worm enemy.
/// </summary>
public class SandWorm : MonoBehaviour
{
    /// <summary>
    /// The sound to play when the sand worm rises to the surface.
    /// </summary>
    public AudioClip surfaceAudio;
    /// <summary>
    /// The sound to play when the sand worm descends into the sand.
    /// </summary>
    public AudioClip digAudio;
    /// <summary>
    /// The sound to play when the sand worm bites.
    /// </summary>
    public AudioClip biteAudio;
    /// <summary>
    /// The name of the surfacing animation.
    /// </summary>
    public string surfaceAnimation;
    /// <summary>
    /// The name of the digging animation.
    /// </summary>
    public string digAnimation;
    /// <summary>
    /// The name of the attacking animation.
    /// </summary>
    public string attackingAnimation;
    /// <summary>
    /// The name of the animation that is played while the sand worm is not attacking.
    /// </summary>
    public string undergroundPose;
    /// <summary>
    /// The animation to play when the sand worm kills something.
    /// </summary>
    public string killAnimation;
    /// <summary>
    /// The minimum amount of time that the sand worm spends attacking the surface.
    /// </summary>
    private const float minAttackingTime = 3.0f;
    /// <summary>
    /// The maximum amount of time that the sand worm spends attacking the surface.
    /// </summary>
    private const float maxAttackingTime = 6.0f;
    /// <summary>
    /// The minimum amount of time that the sand worm spends sleeping.
    /// </summary>
    private const float minSleepingTime = 3.0f;
    /// <summary>
    /// The maximum amount of time that the sand worm spends sleeping.
    /// </summary>
    private const float maxSleepingTime = 6.0f;

    /// <summary>
    /// Flag indicating whether or not the worm isn't digging and is actively trying to harm the player.
    /// </summary>
    private bool isAttacking;
    /// <summary>
    /// Flag indicating whether or not the worm is currently digging into the sand.
    /// </summary>
    private bool isDigging;
    /// <summary>
    /// Flag indicating whether or not the worm is killing something.
    /// </summary>
    private bool isKilling;
    /// <summary>
    /// The ground coordinates that the worm is killing.
    /// </summary>
    private Vector3 killTarget;
    /// <summary>
    /// The direction to travel along the surface (false = right, true = left).
    /// </summary>
    private bool direction;
    /// <summary>
    /// The time at which the sand worm lunges to the surface (-1 means it does not need
    /// to be popped).
    /// </summary>
    private float nextPopUpTime = -1;
    /// <summary>
    /// The time at which the sand worm digs down to the sand.
    /// </summary>
    private float nextDigDownTime = -1;
    /// <summary>
    /// Particles for when the worm digs down.
    /// </summary>
    public ParticleFix digParticles;
    /// <summary>
    /// Particles for when the worm is in the sand.
    /// </summary>
    public ParticleFix trailParticles;
    /// <summary>
    /// The speed at which the worm moves.
    /// </summary>
    public float moveMultiplier = 1.0f;
    /// <summary>
    /// How fast the sand worm is moving.
    /// </summary>
    private float moveSpeed = 3;

    /// <summary>
    /// Attempts to attack anything the sand worm collides with.
    /// </summary>
    /// <param name="other">The collider that the sand worm has encountered.</param>
    private void OnTriggerStay(Collider other)
    {                
        // Bites only happen while surfaced, and only one kill is handled at a time.
        if (!isAttacking || isKilling)
            return;

        MainPlayer p = other.GetComponent<MainPlayer>();
        Enemy enemy = other.GetComponent<Enemy>();

        if (p != null)
        {
            isKilling = true;

            // Damage of 100 is meant to kill outright.
            p.Damage(100, false);

            // Play bite animation
            GetComponent<Animation>().Play(killAnimation);

            killTarget = p.GroundPosition();

            // Set worm orientation while it kills
            Vector3 dir = transform.position - killTarget;
            // The worm faces along the vector from the target back to itself.
            transform.forward = new Vector3(dir.x, 0, dir.z).normalized;

            // Play audio
            if (biteAudio != null)
                AudioSource.PlayClipAtPoint(biteAudio, transform.position);
        }
        else if (enemy != null)
        {
            isKilling = true;

            enemy.Damage(100, enemy.transform.position, Vector3.up * 100, DestructionEffect.None, false);

            // Play bite animation
            GetComponent<Animation>().Play(killAnimation);

            killTarget = enemy.GroundPosition();

            // Set worm orientation while it kills
            Vector3 dir = transform.position - killTarget;
            transform.forward = new Vector3(dir.x, 0, dir.z).normalized;

            // Play audio
            if (biteAudio != null)
                AudioSource.PlayClipAtPoint(biteAudio, transform.position);
        }
    }

    /// <summary>
    /// Creates a new sand worm on the specified slice.
    /// </summary>
    /// <param name="slice">The slice on which to create the sand worm.</param>
    /// <returns>The sand worm.</returns>
    public static SandWorm Create(Slice slice)
    {
        GameObject obj = PrefabFactory.Instance.CreateSandWorm();

        SandWorm sandWorm = obj.GetComponent<SandWorm>();

        // Set the position of the indicator
        sandWorm.transform.position += Vector3.forward * slice.Index() + Vector3.up * slice.SurfaceHeight();

        return sandWorm;
    }

    /// <summary>
    /// Called when the object is instantiated.
    /// </summary>
    private void Start()
    {
        // The first surfacing is spread over 0..6 seconds so worms do not all surface together.
        nextPopUpTime = Time.time + UnityEngine.Random.Range(0, maxSleepingTime);

        GetComponent<Animation>().Play(undergroundPose);

        moveSpeed *= UnityEngine.Random.Range(0.8f, 1.2f);
    }

    /// <summary>
    /// Moves the worm between horizontal boundaries and swaps it between
    /// underground and surface phases.
    /// </summary>
    private void Update()
    {
        if (GameData.gameState == GameState.PAUSED)
            return;

        if (!isKilling)
        {
             // A value of -1 means not scheduled, so both timers are ignored until they are set.
             if (Time.time >= nextPopUpTime && nextPopUpTime > 0 && !isAttacking && !isDigging)
            {
                StartCoroutine(StartAttacking());
            }
            else if (Time.time >= nextDigDownTime && nextDigDownTime > 0 && isAttacking)
            {
                StartCoroutine(StopAttacking());
            }
            else if (isAttacking && !isDigging)
            {
                if (!direction)
                {
                    transform.position += Vector3.right * moveSpeed * moveMultiplier * Time.deltaTime;
                    
                    // The worm patrols between x = 0 and x = 9, clamping and turning around at
                    // each end.
                    if (transform.position.x > 9)
                    {
                        direction = !direction;
                        transform.position = new Vector3(9, transform.position.y, transform.position.z);
                        transform.forward = -transform.forward;
                    }
                }
                else
                {
                    transform.position += Vector3.left * moveSpeed * moveMultiplier * Time.deltaTime;

                    if (transform.position.x < 0)
                    {
                        direction = !direction;
                        transform.position = new Vector3(0, transform.position.y, transform.position.z);
                        transform.forward = -transform.forward;
                    }
                }
            }
        }
        else
        {
            // Move towards the kill target; the kill ends there.
            transform.position = Vector3.MoveTowards(transform.position, killTarget, Time.deltaTime * moveSpeed);
            isKilling = transform.position != killTarget;
        }
    }

    /// <summary>
    /// Allows the worm to actually bite. Called as animation event.
    /// </summary>
    public void SetIsAttacking()
    {
        // This is called from an animation event, so bites start partway through surfacing, not
        // when the coroutine begins.
        isAttacking = true;
    }

    /// <summary>
    /// Pops the worm from the ground in a random direction.
    /// </summary>
    private IEnumerator StartAttacking()
    {
        isDigging = true;

        direction = UnityEngine.Random.Range(0, 2) == 0;

        // The int Range gives a whole-number x from 0 to 9.
        transform.position = new Vector3(UnityEngine.Random.Range(0, 10), transform.position.y, transform.position.z);
        transform.forward = direction ? Vector3.right : Vector3.left;

        nextDigDownTime = Time.time + UnityEngine.Random.Range(minAttackingTime, maxAttackingTime);

        GetComponent<Animation>().Play(surfaceAnimation);

        // Play audio
        if (surfaceAudio != null)
            AudioSource.PlayClipAtPoint(surfaceAudio, transform.position);

        // The extra 0.1 seconds gives the surfacing clip time to finish before the attack loop
        // plays.
        yield return new WaitForSeconds(GetComponent<Animation>().GetClip(surfaceAnimation).length + 0.1f);

        if (!isKilling)
        {
            GetComponent<Animation>().Play(attackingAnimation);
        }

        isDigging = false;
    }

    /// <summary>
    /// Digs the warm into the ground.
    /// </summary>
    private IEnumerator StopAttacking()
    {
        if (!isKilling)
        {
            isDigging = true;

            nextPopUpTime = Time.time + UnityEngine.Random.Range(minSleepingTime, maxSleepingTime);
            // Bites stop as soon as digging starts, not at the end of the dig animation.
            isAttacking = false;

            GetComponent<Animation>().Play(digAnimation);

            // Play Audio
            if (digAudio != null)
                AudioSource.PlayClipAtPoint(digAudio, transform.position);

            yield return new WaitForSeconds(GetComponent<Animation>().GetClip(digAnimation).length + 0.1f);

            // A kill that starts during the dig keeps its animation instead of being overwritten.
            if (!isKilling)
            {
                GetComponent<Animation>().Play(undergroundPose);
            }

            isDigging = false;
        }
    }

    /// <summary>
    /// Disables the worm's colliders.
    /// </summary>
    public void DisableColliders()
    {
        foreach (Collider col in GetComponentsInChildren<Collider>())
            col.enabled = false;
    }

    /// <summary>
    /// Enables the worm's colliders.
    /// </summary>
    public void EnableColliders()
    {
        foreach (Collider col in GetComponentsInChildren<Collider>())
            col.enabled = true;
    }

	/// <summary>
	/// Plays the digging particles.
	/// </summary>
	public void PlayDigParticles()
	{
		digParticles.Play(true);
	}

	/// <summary>
	/// Stops the digging particles.
	/// </summary>
	public void StopDigParticles()
	{
		digParticles.Stop(true);
	}

	/// <summary>
	/// Plays the trail particles.
	/// </summary>
	public void PlayTrailParticles()
	{
		trailParticles.Play(true);
	}
	
	/// <summary>
	/// Stops the trail particles.
	/// </summary>
	public void StopTrailParticles()
	{
		trailParticles.Stop(true);
	}
}
