/*
 * Base component for a playable hero. In Awake it reads health, hop speed and damage for its
 * character type from GameData. The controller calls TriggerDown/TriggerUp and
 * PrimaryAttack/SecondaryAttack. Attack checks the held trigger and a cooldown that Update
 * refills, then passes the shot to the virtual primaryAttack or secondaryAttack for subclasses to
 * implement. The chosen attack animation also selects which attack transform is returned. Update
 * also bobs a hovering hero and sinks its body in mud until the player dies. LoadHero instantiates
 * a hero prefab from Resources by index.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Hero : MonoBehaviour
{
    [SerializeField] CharacterType type;

    [HideInInspector]
    public int startingHealth;
    public string idlePose = string.Empty;

    public string[] primaryAttackAnimations;
    /// <summary>
    /// Next index when cycling primary animations; it is also copied into
    /// primaryAttackTransformIndex so that transforms follow animations.
    /// </summary>
    int primaryAttackAnimationIndex = 0;
    public bool cyclePrimaryAttackAnimations = false;

    public string[] secondaryAttackAnimations;
    int secondaryAttackAnimationIndex = 0;
    public bool cycleSecondaryAttackAnimations = false;

    public AudioClip[] primaryAttackAudios;
    int primaryAttackAudioIndex = 0;
    public bool cyclePrimaryAttackAudio = false;

    public AudioClip[] secondaryAttackAudios;
    int secondaryAttackAudioIndex = 0;
    public bool cycleSecondaryAttackAudio = false;

    public AudioClip[] primaryAttackMissAudios;
    int primaryAttackMissAudioIndex = 0;
    public bool cyclePrimaryAttackMissAudio = false;

    public AudioClip[] secondaryAttackMissAudios;
    int secondaryAttackMissAudioIndex = 0;
    public bool cycleSecondaryAttackMissAudio = false;

    public AudioClip[]  hopAudios;
    public AudioClip[]  fastHopAudios;
    public AudioClip    deathSound;
    public AudioClip[]  additionalMovementSounds;
    /// <summary>
    /// Chance, from 0 to 1, that AdditionalMovementSound returns a clip; 0 or less never returns
    /// one.
    /// </summary>
    public float        additionalMovementSoundProbability = 1.0f;

    /// <summary>
    /// Paired with primaryAttackAnimations by index: entry i is used together with animation i.
    /// </summary>
    public Transform[] primaryAttackTransforms;
    public Transform[] secondaryAttackTransforms;

    public Object[] startPickups;
    public bool cycleHopAudio = false;
    int hopAudioIndex = 0;
    int fastHopAudioIndex = 0;

    int primaryAttackTransformIndex = 0;
    int secondaryAttackTransformIndex = 0;

    public GameObject[] parts;

    // Body animation.
    [HideInInspector]
    public float hopSpeedMultipler = 1.0f; // Edited based on speed multiplier.
    public float hopHeightMultiplier = 1.0f;

    // Hovering.
    bool hovering = false;
    public float hoverSpeed     = 0f;
    public float hoverMagnitude = 0f;
    float hoverParam;
    /// <summary>
    /// Resting centre of the hover bob, set in Start.
    /// </summary>
    Vector3 basePos;


    // ====================
    // Primary Variables
    // ===================

    // Attacking.
    public float primaryAttackRange = 1;
    [HideInInspector]
    public int primaryAttackDamage = 3;
    public ImpactStrength primaryAttackImpactStrength = ImpactStrength.High;
    public float primaryAttackPeriod = 0.1f; // How fast the hero attacks

    public DestructionEffect primaryAttackDestructionEffect = DestructionEffect.Explosion;
    public float primaryAttackForceMultiplier = 1.0f;

    [SerializeField] int extraBurstShots; // Each attack shoots more than once at a time.
    /// <summary>
    /// Seconds between the extra burst shots that follow the first shot.
    /// </summary>
    [SerializeField] float burstShotPeriod = 0.1f;

    // Handling hitting structures
    public ImpactStrength impactStrength = ImpactStrength.Medium;

    // Variables to control how you attack.
    float timeSinceAttack;      // How long since your last attack.

    bool triggerDown;           // Used on mobile to indicate the user is holding down the fire button.
    /// <summary>
    /// True while the trigger is held and fewer than timeoutLength seconds have passed since the
    /// last TriggerDown; when GameData.curCharacter is 4 the timeout does not apply.
    /// </summary>
    public bool IsAttacking()
    {
        return (triggerDown && (Time.time < holdAttackTimeout || GameData.curCharacter == 4));
    }

    // ========================
    // Sinking in the mud
    // ========================

    Transform   bodyTransform;
    public bool doesStep = true;
    Vector3     bodyTransformZero;
    /// <summary>
    /// The body's rest position lowered by 0.75 world units, converted into local space in Start.
    /// </summary>
    Vector3     bodyTransformSunk;
    [HideInInspector]
    public  bool isSinking = false;
    float mudMultiplier    = 1.0f;

    /// <summary>
    /// Time after which IsAttacking reports false even though the trigger is still held; each
    /// TriggerDown renews it.
    /// </summary>
    float   holdAttackTimeout;
    const float timeoutLength = 1.0f;


    public virtual void TriggerDown()
    {
        triggerDown = true;

        // Set a timeout to completely stop shooting
        holdAttackTimeout = Time.time + timeoutLength;
    }

    public virtual void TriggerUp()
    {
        triggerDown = false;
    }


    // This is set by the controlller based on direction that the player is facing
    public void PrimaryAttack(Vector3 offset, Vector3 direction)
    {
        Attack(offset, direction, true);
    }

    public void SecondaryAttack(Vector3 offset, Vector3 direction)
    {
        Attack(offset, direction, false);
    }

    /// <summary>
    /// Primary and secondary attacks share one cooldown, primaryAttackPeriod, so firing one also
    /// delays the other.
    /// </summary>
    void Attack(Vector3 offset, Vector3 direction, bool primary)
    {
        if (!triggerDown) return;

        // The shot starts at the player's position plus the controller's offset, not at this
        // transform.
        Vector3 shotOrigin = MainPlayer.Instance.transform.position + offset;

        // Update raises timeSinceAttack toward primaryAttackPeriod and stops there. This check
        // therefore passes once that much unpaused time has passed since the last shot; e.g. a 0.1
        // s period at 60 fps takes six frames.
        if (timeSinceAttack >= primaryAttackPeriod)
        {
            if (primary)
            { 
                PlayPrimaryAttackAnimation();
                primaryAttack(shotOrigin, direction);
                
            }
            else
            {
                PlaySecondaryAttackAnimation();
                secondaryAttack(shotOrigin, direction);
            }

            // Handle extra burst shots.
            if (extraBurstShots > 0)
            {
                // Burst shots always use the primary attack, even when the trigger came from a
                // secondary attack.
                StartCoroutine(Burst(extraBurstShots, burstShotPeriod, offset, direction));
            }

            // Resetting the counter starts the cooldown; burst shots run on their own timer and
            // leave it alone.
            timeSinceAttack = 0;
        }
    }

    /// <summary>
    /// Fires numShots primary shots, waiting timeBetweenShots before each one. Each shot starts
    /// from the player's current position, so the burst follows movement. It stops early if this
    /// hero has been destroyed or the player is dead.
    /// </summary>
    IEnumerator Burst(int numShots, float timeBetweenShots, Vector3 offset, Vector3 direction)
    {
        for (int i = 0; i < numShots; ++i)
        {
            yield return new WaitForSeconds(timeBetweenShots);
            if (this == null || MainPlayer.Instance.IsDead())
            {
                break;
            }

            PlayPrimaryAttackAnimation();
            primaryAttack(MainPlayer.Instance.transform.position + offset, direction);
            iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactMedium);
        }
    }

    protected void PlayPrimaryAttackSound()
    {
        if (primaryAttackAudios.Length > 0)
        {
            if (cyclePrimaryAttackAudio)
            {
                GetComponent<AudioSource>().PlayOneShot(primaryAttackAudios[primaryAttackAudioIndex]);
                // The index wraps around; e.g. with three clips the order is 0, 1, 2, 0.
                primaryAttackAudioIndex = (primaryAttackAudioIndex + 1) % primaryAttackAudios.Length;
            }
            else
            {
                GetComponent<AudioSource>().PlayOneShot(primaryAttackAudios[Random.Range(0, primaryAttackAudios.Length)]);
            }
        }
    }

    protected void PlaySecondaryAttackSound()
    {
        if (secondaryAttackAudios.Length > 0)
        {
            if (cycleSecondaryAttackAudio)
            {
                GetComponent<AudioSource>().PlayOneShot(secondaryAttackAudios[secondaryAttackAudioIndex]);
                secondaryAttackAudioIndex = (secondaryAttackAudioIndex + 1) % secondaryAttackAudios.Length;
            }
            else
            {
                GetComponent<AudioSource>().PlayOneShot(secondaryAttackAudios[Random.Range(0, secondaryAttackAudios.Length)]);
            }
        }
    }

    protected void PlayPrimaryAttackMissSound()
    {
        if (primaryAttackMissAudios.Length > 0)
        {
            if (cyclePrimaryAttackMissAudio)
            {
                GetComponent<AudioSource>().PlayOneShot(primaryAttackMissAudios[primaryAttackMissAudioIndex]);
                primaryAttackMissAudioIndex = (primaryAttackMissAudioIndex + 1) % primaryAttackMissAudios.Length;
            }
            else
            {
                GetComponent<AudioSource>().PlayOneShot(primaryAttackMissAudios[Random.Range(0, primaryAttackMissAudios.Length)]);
            }
        }
    }

    protected void PlaySecondaryAttackMissSound()
    {
        if (secondaryAttackMissAudios.Length > 0)
        {
            if (cycleSecondaryAttackMissAudio)
            {
                GetComponent<AudioSource>().PlayOneShot(secondaryAttackMissAudios[secondaryAttackMissAudioIndex]);
                secondaryAttackMissAudioIndex = (secondaryAttackMissAudioIndex + 1) % secondaryAttackMissAudios.Length;
            }
            else
            {
                GetComponent<AudioSource>().PlayOneShot(secondaryAttackMissAudios[Random.Range(0, secondaryAttackMissAudios.Length)]);
            }
        }
    }


    /// <summary>
    /// Subclasses override this to spawn the actual shot; the base version only logs.
    /// </summary>
    protected virtual void primaryAttack(Vector3 shotOrigin, Vector3 direction)
    {
        Debug.Log("Base primary attack");
    }

    protected virtual void secondaryAttack(Vector3 shotOrigin, Vector3 direction)
    {
        Debug.Log ("Base secondary attack");
    }

    /// <summary>
    /// Returns a random clip with probability additionalMovementSoundProbability, or null when the
    /// array is empty or the roll fails, so callers must handle null.
    /// </summary>
    public AudioClip AdditionalMovementSound()
    {
        if (additionalMovementSounds.Length > 0 &&
            Random.Range(0f, 1f) < additionalMovementSoundProbability)
        {
            return additionalMovementSounds[Random.Range(0, additionalMovementSounds.Length)];
        }
        else
        {
            return null;
        }
    }

    public AudioClip HopAudio(bool fast)
    {
        if (fast && fastHopAudios.Length > 0)
        {
            // The index advances before it is used, and also when the pick is random. Cycled
            // playback therefore starts at the second clip: with three clips it returns 1, 2, 0,
            // 1.
            fastHopAudioIndex = (fastHopAudioIndex + 1) % fastHopAudios.Length;
            return fastHopAudios[cycleHopAudio ? fastHopAudioIndex : Random.Range(0, fastHopAudios.Length)];
        }
        else if (!fast && hopAudios.Length > 0)
        {
            hopAudioIndex = (hopAudioIndex + 1) % hopAudios.Length;
            return hopAudios[cycleHopAudio ? hopAudioIndex : Random.Range(0, hopAudios.Length)];
        }

        // Null when the requested array is empty; fast hops do not fall back to the normal hop
        // clips.
        return null;
    }

    public AudioClip DeathAudio()
    {
        return deathSound;
    }

    public virtual float HopMultiplier()
    {
        return hopHeightMultiplier;
    }


    /// <summary>
    /// Returns the attack transform chosen by the last PlayPrimaryAttackAnimation. It returns the
    /// first transform when that index is past the end, and the hero's own transform when none are
    /// set.
    /// </summary>
    public Transform PrimaryAttackTransform()
    {
        if (primaryAttackTransforms.Length > 0)
        {
            if (primaryAttackTransformIndex < primaryAttackTransforms.Length)
            {
                return primaryAttackTransforms[primaryAttackTransformIndex];
            }
            else
            {
                return primaryAttackTransforms[0];
            }
        }
        else
        {
            return transform;
        }
    }

    public Transform SecondaryAttackTransform()
    {
        if (secondaryAttackTransforms.Length > 0)
        {
            if (secondaryAttackTransformIndex < secondaryAttackTransforms.Length)
            {
                return secondaryAttackTransforms[secondaryAttackTransformIndex];
            }
            else
            {
                return secondaryAttackTransforms[0];
            }
        }
        else
        {
            return transform;
        }
    }

    public IEnumerator WaitThenPlayIdlePose(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        PlayIdlePose();
    }

    public void PlayIdlePose()
    {
        if (idlePose != string.Empty)
        {
            GetComponent<Animation>().Play(idlePose);
        }
    }

    public void PlayPrimaryAttackAnimation()
    {
        if (primaryAttackAnimations.Length > 0)
        {
            string animationName;

            if (cyclePrimaryAttackAnimations)
            {
                animationName = primaryAttackAnimations[primaryAttackAnimationIndex];
                // The transform index takes the animation index before it advances, so transform i
                // is paired with animation i.
                primaryAttackTransformIndex = primaryAttackAnimationIndex;
                primaryAttackAnimationIndex = (primaryAttackAnimationIndex + 1) % primaryAttackAnimations.Length;
            }
            else
            {
                // One random index picks both the animation and the transform.
                primaryAttackTransformIndex = Random.Range(0, primaryAttackAnimations.Length);
                animationName = primaryAttackAnimations[primaryAttackTransformIndex];
            }

            GetComponent<Animation>().Play(animationName);

            if (idlePose != string.Empty)
            {
                // Returns to the idle pose once the attack clip has played its full length.
                StartCoroutine(WaitThenPlayIdlePose(GetComponent<Animation>().GetClip(animationName).length));
            }
        }
        else if (primaryAttackTransforms.Length > 0)
        {
            // With no animations the transform index still rotates, so successive shots alternate
            // between the attack transforms.
            primaryAttackTransformIndex = (primaryAttackTransformIndex + 1) % primaryAttackTransforms.Length;
        }
    }

    public void PlaySecondaryAttackAnimation()
    {
        if (secondaryAttackAnimations.Length > 0)
        {
            string animationName;

            if (cycleSecondaryAttackAnimations)
            {
                animationName = secondaryAttackAnimations[secondaryAttackAnimationIndex];
                secondaryAttackTransformIndex = secondaryAttackAnimationIndex;
                secondaryAttackAnimationIndex = (secondaryAttackAnimationIndex + 1) % secondaryAttackAnimations.Length;
            }
            else
            {
                secondaryAttackTransformIndex = Random.Range(0, secondaryAttackAnimations.Length);
                animationName = secondaryAttackAnimations[secondaryAttackTransformIndex];
            }

            GetComponent<Animation>().Play(animationName);

            // Unlike the primary version, this always starts the wait, because PlayIdlePose
            // ignores an empty pose; there is also no branch that only rotates transforms.
            StartCoroutine(WaitThenPlayIdlePose(GetComponent<Animation>().GetClip(animationName).length));
        }
    }

    public void Hide()
    {
        for (int i = 0; i < parts.Length; ++i)
        {
            // Hide and Toggle act only on the renderers of the listed parts, not on colliders or
            // other children.
            parts[i].GetComponent<Renderer>().enabled = false;
        }
    }

    public void Toggle()
    {
        for (int i = 0; i < parts.Length; ++i)
        {
            parts[i].GetComponent<Renderer>().enabled = !parts[i].GetComponent<Renderer>().enabled;
        }
    }

    public virtual void Char()
    {
        for (int i = 0; i < parts.Length; ++i)
        {
            // Reading material gives each renderer its own material instance, so only this hero
            // turns black.
            parts[i].GetComponent<Renderer>().material.color = Color.black;
        }
    }

    public virtual void Die(DeathState deathType)
    {
        if (deathType == DeathState.Crumble)
        {
            // Only crumble deaths break the parts apart; parts without Gibs stay whole.
            for (int i = 0; i < parts.Length; ++i)
            {
                Gibs gibs = parts[i].GetComponent<Gibs>();
                if (gibs != null)
                {
                    gibs.StartGibbing();

                    // Lifts each piece with an upward force and spins it with a random torque of
                    // up to 50 on each axis.
                    gibs.AddForce(Vector3.up * 100.0f, ForceMode.Force);
                    gibs.AddTorque(new Vector3(Random.Range(-1.0f, 1.0f),
                                               Random.Range(-1.0f, 1.0f),
                                               Random.Range(-1.0f, 1.0f)) * 50.0f);
                }
            }
        }

        // Disable audio sources
        AudioSource[] audioSources = GetComponentsInChildren<AudioSource>();
        foreach (AudioSource audio in audioSources)
        {
            // Silences every child audio source, including those used for steps and attacks.
            audio.enabled = false;
        }

        hovering = false;
        hoverParam = 0;

        iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactHeavy);
    }

    void Awake()
    {
        // Reading stats in Awake sets them before any Start runs.
        startingHealth = GameData.GetCharacterHealth(type);
        // Maps character speed 1 to 4 onto a hop speed of 0.6 to 1.5, clamped at both ends; e.g.
        // speed 2.5 lies halfway along the range and gives 1.05.
        hopSpeedMultipler = Mathf.Lerp(0.6f, 1.5f, Mathf.InverseLerp(1.0f, 4.0f,  GameData.GetCharacterSpeed(type)));
        primaryAttackDamage = GameData.GetCharacterDamage(type);
    }

    protected virtual void Start()
    {
        hoverParam = 0.0f;
        // Raising the centre by hoverMagnitude makes the sine bob run from the original position
        // up to twice the magnitude above it, never below it.
        basePos = transform.localPosition + Vector3.up * hoverMagnitude;
        if (hoverMagnitude != 0f)
        {
            hovering = true;
        }

        // Load body transform.
        Transform tempBody = transform.GetChild(0);
        // The first child is taken as the body that sinks in mud.
        if (tempBody != null)
        {
            bodyTransform       = tempBody;
            Debug.LogFormat("Grabbed body transform '{0}'", bodyTransform.name);
            bodyTransformZero   = bodyTransform.localPosition;
            // InverseTransformVector turns 0.75 world units downward into local space, so the
            // depth stays the same whatever the hero's rotation and scale.
            bodyTransformSunk   = bodyTransformZero + transform.InverseTransformVector(Vector3.down * 0.75f);
        }
        else
        {
            Debug.LogErrorFormat("Failed to grab body transform!");
        }
    }

    protected virtual void Update()
    {
        if (GameData.gameState == GameState.PAUSED) {
            return;
        }
        if (hovering)
        {
            hoverParam += Time.deltaTime;
            // Wrapping keeps the float small during long sessions.
            hoverParam %= (Mathf.PI * 2);

            transform.localPosition = basePos + Vector3.up * hoverMagnitude * Mathf.Sin(hoverParam * hoverSpeed);
        }

        if (timeSinceAttack != primaryAttackPeriod)
        {
            // Counts up to primaryAttackPeriod and stops there; Attack's cooldown check reads this
            // value.
            timeSinceAttack = Mathf.MoveTowards(timeSinceAttack, primaryAttackPeriod, Time.deltaTime);
        }

        // Sink or lift body.
        if (isSinking)
        {
            // The body sinks slowly, at 0.1 local units per second; e.g. a 0.75 drop at unit scale
            // takes 7.5 s, and the player dies once fully sunk.
            bodyTransform.localPosition = Vector3.MoveTowards(bodyTransform.localPosition, bodyTransformSunk, 0.1f * Time.deltaTime);
            if (bodyTransform.localPosition == bodyTransformSunk)
            {
                // Damage of 1000 is applied on every frame the body stays at the sunk position.
                GetComponentInParent<MainPlayer>().Damage(1000, false);
            }
        }
        else
        {
            if (bodyTransform.localPosition != bodyTransformZero)
            {
                // Leaving the mud lifts the body back at 10 units per second, far faster than it
                // sank.
                bodyTransform.localPosition = Vector3.MoveTowards(bodyTransform.localPosition, bodyTransformZero, 10 * Time.deltaTime);
            }
        }
    }

    public float MudMultiplier()
    {
        // Movement is slowed to 80% while sinking.
        return (isSinking ? 0.8f : 1.0f);
    }


    // ======
    // Static loads hero.
    // ======
    static string[] heroPaths = new string[]
    {
            "Prefabs/Heroes/Everyman",
            "Prefabs/Heroes/Owen",
            "Prefabs/Heroes/Claire",
            "Prefabs/Heroes/Geneticist",
            "Prefabs/Heroes/Mech",
            "Prefabs/Heroes/Muldoon",
            "Prefabs/Heroes/RaptorHero",
            "Prefabs/Heroes/Ty",
            "Prefabs/Heroes/Lawyer",
            "Prefabs/Heroes/Motorcyclist",
            "Prefabs/Heroes/Johnson",
            "Prefabs/Heroes/Flamer",
            "Prefabs/Heroes/Willy",
            "Prefabs/Heroes/Prof",
            "Prefabs/Heroes/Lauren",
            "Prefabs/Heroes/IndianaJones",
            "Prefabs/Heroes/Rok",
            "Prefabs/Heroes/DilophosaurusHero",
    };

    /// <summary>
    /// Indices past the end fall back to the first hero. Gibs get a random lifetime of 3 to 5
    /// seconds, inactive children included, so the pieces of a crumbled hero do not all vanish at
    /// once.
    /// </summary>
    public static Hero LoadHero(int ind, Vector3 position, Quaternion rotation)
    {
        if (ind >= heroPaths.Length)
        {
            ind = 0;
        }

        GameObject obj  = GameObject.Instantiate(Resources.Load(heroPaths[ind]), position, rotation) as GameObject;
        Hero       hero = obj.GetComponent<Hero>();

        foreach (Gibs gib in hero.GetComponentsInChildren<Gibs>(true))
        {
            gib.ttl = Random.Range(3f, 5f);
        }

        return hero;
    }
}
