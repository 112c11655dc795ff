/*
 * Controls the player in a lane-based hopper: touch swipes and gamepad input become one-unit hops
 * between map slices, Update animates squatting, hopping and turning each frame, and trigger
 * contacts become damage or a death sequence. Movement is the pair groundPosition and hopDest: hop
 * picks hopDest (a claimed tile or a floater cell) and shifts the prev/cur/next slice indices by
 * the delta MapGenerator returns, then Update slides groundPosition toward it and, on arrival,
 * swaps tile claims, checks for deadly ground and runs any hop queued mid-flight. Each death
 * method acts only from DeathState.None, sets its state and starts WaitThenDie, which reports the
 * death only if that state still holds; Continue restores play at a checkpoint. The static targets
 * list feeds auto-aim, and activePickups supplies speed, magnet and shield effects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MainPlayer : MonoBehaviour
{
	[SerializeField]
	private GameObject tapFinger;

	/// <summary>
	/// Static, so it is shared by every MainPlayer and outlives scene loads; Awake empties it and
	/// GetAutoAimDirection reads it.
	/// </summary>
	public static List<Transform> targets = new List<Transform>();
	/// <summary>
	/// Adds the transform only if it is absent, so registering twice still gives one entry and one
	/// removal clears it.
	/// </summary>
	public static void RegisterTarget(Transform t)
	{
		if (!targets.Contains(t))
		{
			targets.Add(t);
		}
	}

	/// <summary>
	/// List.Remove on a transform that is not in the list simply returns false, so deregistering
	/// twice is harmless.
	/// </summary>
	public static void DeregisterTarget(Transform t)
	{
		targets.Remove(t);
	}

	public DeathCamera deathCamera;

	public AudioClip killShieldSound;
	public AudioClip skeletonSound;
	public AudioClip weaponDiscardSound;
	public AudioClip deathJingle;
	public AudioClip washDeathSound;
	public AudioClip burnDeathSound;
	public AudioClip electrocutionSound;
	public AudioClip carImpactSound;
	[Header("Audio Assets")]
	public AudioClip splashSound;
	public AudioClip hopSound;
	public AudioClip fastHopSound;
	public AudioSource shieldAudioSource;

	[Header("On screen assets")]
	public GameObject gameplayUI;
	public SlideInGUIItem attackControlsContainer;
	public GameObject shootControlsLeft;
	public GameObject meleeControlsLeft;

	[Header("Pickup Stuff")]
	public Magnet magnet;

	[Header("Death Sequence Stuff")]
	public ParticleFix fireParticles;
	public ParticleFix smokeParticles;
	public ParticleFix shockParticles;
	public ParticleFix ashParticles;
	public ParticleFix splashParticles;
	public ParticleFix toxicSplashParticles;
	public Gibs skeleton;
	//
	public LayerMask capsuleCastMask;
	private CapsuleCollider capsuleCollider;
	private Hero hero;
	//
	private static MainPlayer _instance;
	/// <summary>
	/// Lazily found with FindObjectOfType on first access and cached; stays null when no MainPlayer
	/// exists in the scene.
	/// </summary>
	public static MainPlayer Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<MainPlayer>();
			}
			return _instance;
		}
	}
	//
	private Direction directionOfTravel; //memory for when the player can hit the floater;
	/// <summary>
	/// groundPosition is the point the body follows along the ground and hopDest is where the
	/// current hop ends; equal values mean the player is standing, which squat and hop test before
	/// acting.
	/// </summary>
	private Vector3 groundPosition;
	private Vector3 hopDest;
	/// <summary>
	/// A hop requested while airborne is stored here and run on landing; only the latest request is
	/// kept.
	/// </summary>
	private Direction nextHopDir;
	//
	private int nextSliceInd;
	private int curSliceInd;
	private int prevSliceInd;
	//
	private const float baseHopSpeed = 6.0f;
	private bool isSquatting;
	private bool isTurning;
	private Vector3 turnDirection;
	/// <summary>
	/// True while a touch is held, which keeps the squat pose after it reaches squatScale.
	/// </summary>
	private bool isHolding;

	//For Floaters
	private Floater floater;
	/// <summary>
	/// Cell index on the bound floater; sideways hops on the floater step it by one.
	/// </summary>
	private int floaterIndex;
	//

	//
	private DeathState deathState;
	private ICar dragger;
	/// <summary>
	/// Seconds since a Burn, Shock or Crumble began; shockParam instead restarts at zero after each
	/// flicker.
	/// </summary>
	private float deathParam;
	private float shockParam;
	private bool skeletonDropped;
	private bool hasPlayedDeathJingle;
	//
	private Vector3 startHopDest;
	private Vector3 startGroundPos;
	private const float dragSlideSpeed = 0.05f;
	//
	private Transform autoAimTarget;
	/// <summary>
	/// Compared against a squared distance, so the real auto-aim range is 4 units.
	/// </summary>
	private const float maxAutoAimDistance = 16.0f;
	private const int autoAimLayerMask = 1 << 10;  //buildings and rocks
	private const float castYOffset = 0.4f;

	//
	private const float squashScaleSpeed = 0.7f;
	private const float squashTime = 2.0f;
	//
	private const float dragTime = 3.0f;
	//
	private const float burnTime = 3.0f;
	private const float shockTime = 2.0f;
	private const float shockFlickerTime = 0.1f;
	private const float drownTime = 3.0f;
	private const float drownSpeed = 12.0f;
	private const float sweepTime = 3.0f;
	//
	private bool hasStartedPlaying;
	//
	private Vector2 hopSwipeStart;
	//
	private Vector2 shootStart;
	/// <summary>
	/// Both are set in Start from the screen DPI; minShootSqr is a squared pixel distance.
	/// </summary>
	private float minSwipe;
	private float minShootSqr;

	//Slice claims
	private Slice curClaimSlice;
	private int curClaim;
	private Slice nextClaimSlice;
	private int nextClaim;

	//Achievement tracking
	private int numHops;
	private Direction lastHopDir = Direction.None;

	//Scales and speeds
	private Vector3 squatScale = new Vector3(1.1f, 0.8f, 1.1f);
	private Vector3 restScale = new Vector3(1.0f, 1.0f, 1.0f);
	private float squatSpeed = 2.0f;
	private float unsquatSpeed = 4.0f;
	private float turnSpeed = 15.0f;
	private float hopSpeed = 6.0f;
	private Vector3 squashScaleStart = new Vector3(1.2f, 0.2f, 1.2f);
	private Vector3 squashScaleEnd = new Vector3(1.5f, 0.1f, 1.5f);
	private Vector3 dragScale = new Vector3(1.5f, 0.8f, 0.2f);

	//Tracking pickup state
	private List<Pickup> activePickups;

	/// <summary>
	/// Moves all three positions by the same delta, so the gap between groundPosition and hopDest,
	/// and with it the hop arc from getHopHeight, is unchanged.
	/// </summary>
	public void Shift(Vector3 delta)
	{
		groundPosition += delta;
		hopDest += delta;
		transform.position += delta;
	}

	/// <summary>
	/// Returns early once health is already zero so a dead player does not rerun a death; a hit
	/// that reaches zero picks Shock or Crumble, otherwise the camera damage effect plays. Example:
	/// health 2, two hits of 1 give a damage flash, then Crumble. The hurt sound plays on both.
	/// </summary>
	public void Damage(int damage, bool shock = false)
	{
		if(GameData.playerHealth <= 0) { return; }
		GameData.playerHealth -= damage;
		if (GameData.playerHealth <= 0)
		{
			if(shock) { Shock(); }
			else { Crumble(); }
		}
		else
		{
			GameCamera.DoDamageEffect();
		}
		SoundsManager.PlaySound(SoundType.HURT);
	}

	/// <summary>
	/// Contacts are checked in order: harmful explosion, damaging collider, then hazards (car,
	/// TCDCar, shocker, enemy, flame); the first two damage the player and destroy the object.
	/// </summary>
	void OnTriggerEnter(Collider other)
	{
		var shocker = other.gameObject.GetComponent<Shocker>();
		var enemy = other.gameObject.GetComponent<Enemy>();
		var flame = other.gameObject.GetComponent<Flame>();
		var car = other.gameObject.GetComponent<Car>();
		var tcd = other.gameObject.GetComponent<TCDCar>();
		var phe = other.gameObject.GetComponent<PlayerHarmingExplosion>();
		var pdc = other.gameObject.GetComponent<PlayerDamagingCollider>();
		if(flame != null) { Debug.LogFormat("FLAME HIT PLATYER"); }
		if (phe != null)
		{
			Damage(phe.Damage(transform.position));
			Destroy(phe.gameObject);
		}
		else if (pdc != null)
		{
			Damage(pdc.damage);
			Destroy(pdc.gameObject);
		}
		else if (car != null || tcd != null || shocker != null || enemy != null || flame != null)
		{
			// A shield absorbs any hazard: the hazard's collider is turned off so it does not hit
			// again, enemies are destroyed with a laser effect, flames stop, and the shield is
			// emptied.
			if (HasShield())
			{
				other.enabled = false;
				if (car != null)
				{
					//pass
				}
				else if (enemy != null)
				{
					enemy.Damage(1000, transform.position, Vector3.zero, DestructionEffect.Laser);
				}
				else if (flame != null)
				{
					flame.StopParticles();
				}
				KillShield();
			}
			else if (car != null || tcd != null)
			{
				// Car contacts do nothing during the first half of a burn, 1.5 s of the 3 s
				// burnTime.
				if(deathState == DeathState.Burn && deathParam < burnTime/2.0f) 
				{
					//pass
				}
				else if(car != null)
				{
					// Builds a slab at the car's rear: Bounds takes a size, so it is half the
					// car's width, its full height and extents.z/8 deep, centred 7/8 of the
					// half-length behind the centre. Example: extents.z 2 gives a 0.25-deep slab
					// from 1.625 to 1.875 behind centre. A rear hit drags facing forward, the
					// mirrored front slab drags facing back, and any other contact squashes.
					var extents = other.bounds.extents;
					var backBounds = new Bounds(other.bounds.center + Vector3.back*extents.z*7.0f/8.0f, new Vector3(extents.x, 2.0f*extents.y, extents.z/8.0f));
					if(GetComponent<Collider>().bounds.Intersects(backBounds))
					{
						Drag(car, transform.position, Vector3.forward);//tag drag car with mevement direction
					}
					else
					{
						var frontBounds = new Bounds(other.bounds.center + Vector3.forward*extents.z*7.0f/8.0f, new Vector3(extents.x, 2.0f*extents.y, extents.z/8.0f));
						if(GetComponent<Collider>().bounds.Intersects(frontBounds))
						{
							Drag(car, transform.position, Vector3.back);
						}
						else
						{
							Squash();
						}
					}
				}
				else
				{
					// Same rear and front slab test as for Car, with the TCDCar as the dragger.
					var extents = other.bounds.extents;
					var backBounds = new Bounds(other.bounds.center + Vector3.back*extents.z*7.0f/8.0f, new Vector3(extents.x, 2.0f*extents.y, extents.z/8.0f));
					if(GetComponent<Collider>().bounds.Intersects(backBounds))
					{
						Drag(tcd, transform.position, Vector3.forward);
					}
					else
					{
						var frontBounds = new Bounds(other.bounds.center + Vector3.forward*extents.z*7.0f/8.0f, new Vector3(extents.x, 2.0f*extents.y, extents.z/8.0f));
						if(GetComponent<Collider>().bounds.Intersects(frontBounds))
						{
							Drag(tcd, transform.position, Vector3.back);
						}
						else
						{
							Squash();
						}
					}
				}
			}
			else if(enemy != null)
			{
				// Without a shield, touching an enemy destroys it with 1000 damage and costs the
				// player nothing here.
				enemy.Damage(1000, transform.position, Vector3.zero, DestructionEffect.None);
			}
			else if(flame != null)
			{
				Damage(1);
			}
			else if(shocker != null)
			{
				Damage(1, true);
			}
		}
	}

	/// <summary>
	/// Inverts every skeleton renderer's enabled flag; Start calls it once and the shock flicker
	/// calls it every 0.1 s alongside hero.Toggle.
	/// </summary>
	private void ToggleSkeleton()
	{
		if (skeleton == null) { return; }
		var renderers = skeleton.gameObject.GetComponentsInChildren<Renderer>();
		for(int i=0; i<renderers.Length; i++)
		{
			renderers[i].enabled = !renderers[i].GetComponent<Renderer>().enabled;
		}
	}

	/// <summary>
	/// One-shot, guarded by skeletonDropped: forces the skeleton visible, starts its gibbing, plays
	/// the skeleton sound half a unit up, and disables every collider on the player and its
	/// children.
	/// </summary>
	private void DropSkeleton()
	{
		if (skeleton == null || skeletonDropped) { return; }
		GetComponent<Collider>().enabled = false;
		var renderers = skeleton.gameObject.GetComponentsInChildren<Renderer>();
		for(int i=0; i<renderers.Length; i++)
		{
			renderers[i].enabled = true;
		}
		skeleton.StartGibbing();
		if (skeletonSound != null) { AudioSource.PlayClipAtPoint(skeletonSound, transform.position + Vector3.up*0.5f); }
		skeletonDropped = true;

		var colliders = GetComponentsInChildren<Collider>();
		for(int i=0; i<colliders.Length; i++)
		{
			colliders[i].enabled = false;
		}
	}  

	/// <summary>
	/// Death when the x bounds check in Update finds the player standing on a floater. Like each
	/// death method, it sets deathState before starting WaitThenDie, which captures that value for
	/// its later comparison.
	/// </summary>
	void Sweep()
	{
		if(deathState != DeathState.None)
		{
			return;
		}
		PlayDeathJingle();
		if(washDeathSound != null) { AudioSource.PlayClipAtPoint(washDeathSound, transform.position + Vector3.up*0.5f); }
		DismissGameplayGUI();
		GameCamera.DoDeathEffect();
		deathState = DeathState.Sweep;
		StartCoroutine(WaitThenDie(sweepTime, deathState));
		if(hero != null)
		{
			hero.Die(deathState);
			var audio = hero.DeathAudio();
			if(audio != null) { GetComponent<AudioSource>().PlayOneShot(audio); }
		}
		ClearClaims();
	}

	/// <summary>
	/// Public; Update calls it on landing on a deadly tile without a floater, or when leaving the x
	/// bounds mid-hop or off a floater. Sinking is animated in Update.
	/// </summary>
	public void Drown()
	{
		if(deathState != DeathState.None)
		{
			return;
		}
		PlayDeathJingle();
		DismissGameplayGUI();
		GameCamera.DoDeathEffect();
		deathState = DeathState.Drown;
		StartCoroutine(WaitThenDie(drownTime, deathState));
		if(hero != null)
		{
			hero.Die(deathState);
			var audio = hero.DeathAudio();
			if(audio != null) { GetComponent<AudioSource>().PlayOneShot(audio); }
		}
		ClearClaims();
	}


	/// <summary>
	/// Resets both timers so Update flickers hero and skeleton every 0.1 s for the first 1.2 s,
	/// then hides the hero and drops the skeleton; the whole sequence lasts shockTime, 2 s.
	/// </summary>
	private void Shock()
	{
		if(deathState != DeathState.None)
		{
			return;
		}
		PlayDeathJingle();
		if(electrocutionSound != null) { AudioSource.PlayClipAtPoint(electrocutionSound, transform.position + Vector3.up*0.5f); }
		DismissGameplayGUI();
		GameCamera.DoDeathEffect();
		deathState = DeathState.Shock;
		deathParam = 0.0f;
		shockParam = 0.0f;
		if(hero != null) { hero.Char(); }
		if(shockParticles != null) { shockParticles.Play(); }
		if(smokeParticles != null) { smokeParticles.Play(); }
		if(ashParticles != null) { ashParticles.Play(); }
		//
		transform.LookAt(Camera.main.transform.position);
		StartCoroutine(WaitThenDie(shockTime, deathState));
		if(hero != null)
		{
			hero.Die(deathState);
			var audio = hero.DeathAudio();
			if(audio != null) { GetComponent<AudioSource>().PlayOneShot(audio); }
		}
		ClearClaims();
	}

	/// <summary>
	/// Death from health loss; waits dragTime (3 s) and disables every collider on the player and
	/// its children.
	/// </summary>
	private void Crumble()
	{
		if(deathState != DeathState.None)
		{
			return;
		}
		PlayDeathJingle();
		DismissGameplayGUI();
		GameCamera.DoDeathEffect();
		deathState = DeathState.Crumble;
		deathParam = 0.0f;
		StartCoroutine(WaitThenDie(dragTime, deathState));
		if(hero != null)
		{
			hero.Die(deathState);
			var audio = hero.DeathAudio();
			if(audio != null) { GetComponent<AudioSource>().PlayOneShot(audio); }
		}
		var colliders = GetComponentsInChildren<Collider>();
		for(int i=0; i<colliders.Length; i++)
		{
			colliders[i].enabled = false;
		}
		ClearClaims();
	}

	/// <summary>
	/// Releases the tile held and any tile claimed for a hop in flight; the fields themselves are
	/// left as they are.
	/// </summary>
	private void ClearClaims()
	{
		if(curClaimSlice != null)
		{
			curClaimSlice.Unclaim(curClaim);
		}
		if(nextClaimSlice != null)
		{
			nextClaimSlice.Unclaim(nextClaim);
		}
	}

	/// <summary>
	/// Fire death: chars the hero and starts fire, ash and smoke; Update hides the hero and stops
	/// the particles after 1.5 s while any hop in progress still finishes.
	/// </summary>
	private void Burn()
	{
		if(deathState != DeathState.None)
		{
			return;
		}
		PlayDeathJingle();
		if(burnDeathSound != null) { AudioSource.PlayClipAtPoint(burnDeathSound, transform.position + Vector3.up*0.5f); }
		DismissGameplayGUI();
		GameCamera.DoDeathEffect();
		deathState = DeathState.Burn;
		deathParam = 0.0f;
		if(hero != null) { hero.Char(); }
		if(fireParticles != null) { fireParticles.Play(); }
		if(ashParticles != null) { ashParticles.Play(); }
		if(smokeParticles != null) { smokeParticles.Play(); }
		StartCoroutine(WaitThenDie(burnTime, deathState));
		if(hero != null)
		{
			hero.Die(deathState);
			var audio = hero.DeathAudio();
			if(audio != null) { GetComponent<AudioSource>().PlayOneShot(audio); }
		}
		ClearClaims();
	}

	/// <summary>
	/// Flattens to squashScaleStart and drops onto the current slice's surface height; Update then
	/// grows the scale toward squashScaleEnd for the 2 s squashTime.
	/// </summary>
	public void Squash()
	{
		if(deathState != DeathState.None)
		{
			return;
		}
		PlayDeathJingle();
		if(carImpactSound != null) { AudioSource.PlayClipAtPoint(carImpactSound, transform.position + Vector3.up*0.5f); }
		DismissGameplayGUI();
		GameCamera.DoDeathEffect();
		deathState = DeathState.Squash;
		transform.localScale = squashScaleStart;
		transform.position = new Vector3(transform.position.x, curSlice().SurfaceHeight(), transform.position.z);
		StartCoroutine(WaitThenDie(squashTime, deathState));
		if(hero != null)
		{
			hero.Die(deathState);
			var audio = hero.DeathAudio();
			if(audio != null) { GetComponent<AudioSource>().PlayOneShot(audio); }
		}
		ClearClaims();
	}

	/// <summary>
	/// Flattens to dragScale, sits half a unit above the slice surface facing the given direction,
	/// and rolls a random -45 to 45 degrees about the facing axis; Update then carries the player
	/// sideways at the car's speed.
	/// </summary>
	private void Drag(ICar dragger, Vector3 position, Vector3 direction)
	{
		if(deathState != DeathState.None)
		{
			return;
		}
		PlayDeathJingle();
		if(carImpactSound != null) { AudioSource.PlayClipAtPoint(carImpactSound, transform.position + Vector3.up*0.5f); }
		DismissGameplayGUI();
		GameCamera.DoDeathEffect();
		deathState = DeathState.Drag;
		this.dragger = dragger;
		transform.localScale = dragScale;
		transform.position = new Vector3(position.x, curSlice().SurfaceHeight() + 0.5f, position.z);
		transform.forward = direction;
		transform.Rotate(0.0f, 0.0f, Random.Range(-45.0f, 45.0f));
		StartCoroutine(WaitThenDie(dragTime, deathState));
		if(hero != null)
		{
			hero.Die(deathState);
			var audio = hero.DeathAudio();
			if(audio != null) { GetComponent<AudioSource>().PlayOneShot(audio); }
		}
		ClearClaims();
	}

	private void DismissGameplayGUI()
	{
		if(gameplayUI != null) { gameplayUI.SetActive(false); }
	}

	/// <summary>
	/// Plays at most once per life; Continue clears hasPlayedDeathJingle.
	/// </summary>
	private void PlayDeathJingle()
	{
		if(hasPlayedDeathJingle)
		{
			return;
		}
		if(deathJingle != null) { SoundsManager.PlayClip(deathJingle); }
		hasPlayedDeathJingle = true;
	}

	/// <summary>
	/// Disables the root collider at once, waits, then acts only if deathState still equals the
	/// state that started it: it becomes Dead and the game controller is told, or the Play scene is
	/// reloaded when there is none. Example: a Burn interrupted by Continue at 2 s finds None at 3
	/// s and does nothing.
	/// </summary>
	private IEnumerator WaitThenDie(float waitTime, DeathState triggerDeathState)
	{
		GetComponent<Collider>().enabled = false;
		StartCoroutine(WaitThenTakeScreenshot(0.1f));
		yield return new WaitForSeconds(waitTime);
		if(triggerDeathState == deathState)
		{
			deathState = DeathState.Dead;
			var gc = GameController.GetGameController();
			if(gc != null) { gc.PlayerHasDied(); }
			else { Application.LoadLevel("Play"); }
		}
	}

	private IEnumerator WaitThenTakeScreenshot(float waitTime)
	{
		yield break;
	}

	/// <summary>
	/// Turns off every renderer and collider on the player and its children.
	/// </summary>
	private void Hide()
	{
		var renderers = gameObject.GetComponentsInChildren<Renderer>();
		for(int i=0; i<renderers.Length; i++)
		{
			renderers[i].enabled = false;
		}
		var colliders = gameObject.GetComponentsInChildren<Collider>();
		for(int i=0; i<colliders.Length; i++)
		{
			colliders[i].enabled = false;
		}
	}

	/// <summary>
	/// Releases the current floater and clears the reference.
	/// </summary>
	private void unbind()
	{
		if (floater != null)
		{
			floater.UnbindPlayer();
		}
		floater = null;
	}

	public void ShiftRightForTutorial()
	{
		groundPosition += Vector3.right;
		transform.position += Vector3.right;
	}

	private List<GameObject> startingGameObjects = new List<GameObject>();
	/// <summary>
	/// Empties the static target list whenever a player wakes, since static fields keep their
	/// contents across scene reloads.
	/// </summary>
	void Awake() {
		targets.Clear();
	}
	//
	void Start()
	{
		// Order matters: scales are made relative to the authored scale before any are used, and
		// StartMap returns the starting slice index plus an x offset added to the fixed x of 4.
		activePickups = new List<Pickup>();
		isSquatting = false;
		squatScale = Vector3.Scale(transform.localScale, squatScale);
		restScale = Vector3.Scale(transform.localScale, restScale);
		squashScaleStart = Vector3.Scale(transform.localScale, squashScaleStart);
		squashScaleEnd = Vector3.Scale(transform.localScale, squashScaleEnd);
		dragScale = Vector3.Scale(transform.localScale, dragScale);
		nextHopDir = Direction.None;
		isTurning = false;
		turnDirection = transform.forward;
		isHolding = false;
		transform.position = new Vector3(4.0f, transform.position.y, transform.position.z);
		float x = 0f;
		curSliceInd = MapGenerator.Instance.StartMap(out x);
		prevSliceInd = curSliceInd-1;
		nextSliceInd = curSliceInd+1;

		GameData.SetScore(0);

		groundPosition = new Vector3(transform.position.x + x, curSlice().SurfaceHeight() + 0.5f, transform.position.z);
		startHopDest = startGroundPos = hopDest = groundPosition;

		// Screen.dpi is 0 when unknown, giving a ratio of 1. Example: dpi 100 gives 0.31, minSwipe
		// 3.8 raised to 5, and minShootSqr 14.2 raised to 64; each floor is applied separately.
		float dotsPerCM = (Screen.dpi != 0) ? Screen.dpi / 318.0f : 1.0f;
		minSwipe = 12.0f * dotsPerCM;
		minShootSqr = minSwipe*minSwipe;

		//Cap them
		if (minSwipe < 5.0f) { minSwipe = 5.0f; }
		if (minShootSqr < 8.0f * 8.0f) { minShootSqr = 8.0f * 8.0f; }
		updateControlGUI();
		ToggleSkeleton();
		LoadStartPickups();
		DismissGameplayGUI();
		// Records the children present at start so LoadSelectedhero destroys only children added
		// later, such as a previous hero.
		foreach(Transform child in transform)
		{
			startingGameObjects.Add(child.gameObject);
		}
		// The rotation is reset before the hero loads because the hero is spawned with the
		// player's rotation.
		transform.rotation = Quaternion.identity;
		LoadSelectedhero();
	}

	IEnumerator AutoAimLoop()
	{
		yield break;
	}

	/// <summary>
	/// Destroys the old hero and every child not recorded in Start, spawns the selected hero at the
	/// player, parents it, and sets hopSpeed and health from it; Continue calls this to restore
	/// health.
	/// </summary>
	public void LoadSelectedhero()
	{
		if (hero != null) { Destroy(hero.gameObject); }
		//Destroy kids
		foreach(Transform child in transform)
		{
			if(!startingGameObjects.Contains(child.gameObject))
			{
				Destroy(child.gameObject);
			}
		}
		//
		hero = Hero.LoadHero(GameData.curCharacter, transform.position, transform.rotation);
		// Example: a multiplier of 1.5 gives hopSpeed 9 and a one-unit hop of about 0.11 s.
		hopSpeed = baseHopSpeed * hero.hopSpeedMultipler;
		hero.transform.parent = transform;
		GameData.playerHealth = hero.startingHealth;
	}

	private void LoadStartPickups()
	{
	}

	/// <summary>
	/// Replaces the first existing pickup of the same type, destroying it and disabling the magnet
	/// if it was a magnet, then enables the magnet for a new magnet and adds the pickup; removal
	/// happens after the loop so the list is not changed while enumerated.
	/// </summary>
	public void AddActivePickup(Pickup p)
	{
		var removers = new List<Pickup>();
		foreach(var pickup in activePickups)
		{
			if(pickup.pickupType == p.pickupType)
			{
				removers.Add(pickup);
				Destroy(pickup.gameObject);
				break;
			}
		}
		foreach(var pickup in removers)
		{
			switch(pickup.pickupType)
			{
				case PickupType.Magnet:
					magnet.Disable();
					break;
			}
			activePickups.Remove(pickup);
		}
		switch(p.pickupType)
		{
			case PickupType.Magnet:
				magnet.Enable();
				break;
		}
		activePickups.Add(p);
	}

	/// <summary>
	/// Each pickup's Advance returns true when expired; expired ones get a zero GUI timer, are
	/// destroyed and removed in a second pass, then the survivors' timers refresh the GUI.
	/// </summary>
	private void AdvancePickups(float t)
	{
		var removers = new List<Pickup>();
		foreach(var pickup in activePickups)
		{
			var expired = pickup.Advance(t);
			if(expired)
			{
				PowerupsGUI.UpdateGUI(pickup.pickupType, 0.0f);
				removers.Add(pickup);
				Destroy(pickup.gameObject);
			}
		}
		foreach(var pickup in removers)
		{
			switch(pickup.pickupType)
			{
				case PickupType.Magnet:
					magnet.Disable();
					break;
			}
			activePickups.Remove(pickup);
		}
		//
		RefreshPickupGUI();
	}

	private void RefreshPickupGUI()
	{
		foreach(var pickup in activePickups)
		{
			PowerupsGUI.UpdateGUI(pickup.pickupType, pickup.timer);
		}
	}

	/// <summary>
	/// The first speed pickup's multiplier replaces the hero's mud multiplier instead of combining
	/// with it; with no hero the multiplier is 1.
	/// </summary>
	private float SpeedMultiplier()
	{
		foreach(var pickup in activePickups)
		{
			if(pickup.pickupType == PickupType.Speed)
			{
				return pickup.multiplier;
			}
		}
		if (hero == null) { return 1.0f; }
		return 1.0f * hero.MudMultiplier();
	}

	private bool HasShield()
	{
		foreach(var pickup in activePickups)
		{
			if(pickup.pickupType == PickupType.Shield)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Empties every shield pickup, stops the shield loop audio and plays the kill sound half a
	/// unit above the player.
	/// </summary>
	private void KillShield()
	{
		foreach(var pickup in activePickups)
		{
			if(pickup.pickupType == PickupType.Shield)
			{
				pickup.Empty();
			}
		}
		StopShieldAudio();
		if(killShieldSound != null) { AudioSource.PlayClipAtPoint(killShieldSound, transform.position + Vector3.up*0.5f); }
	}

	void updateControlGUI()
	{
		if (InControl.InputManager.ActiveDevice.IsAttached || !hasStartedPlaying)
		{
			return;
		}
	}

	/* Input Processing */

	private Direction hopSwipeDirection = Direction.None;
	private int hopSwipeId = -1;
	private int shootId = -1;

	/// <summary>
	/// swipeDirection defaults to Forward on each touch, so a tap without a swipe hops forward;
	/// swipeSet makes only the first swipe of a touch count.
	/// </summary>
	private Direction swipeDirection = Direction.None;
	private bool swipeSet;

	/// <summary>
	/// Squats without a direction, which holds the squat but does not start a turn.
	/// </summary>
	public void OnTouchStart()
	{
		if(deathState != DeathState.None) { return; }
		swipeDirection = Direction.Forward;
		swipeSet = false;
		squat(Direction.None);
	}

	/// <summary>
	/// Hops in the stored direction; hop ignores it before the two scripted hops and queues it
	/// while airborne.
	/// </summary>
	public void OnTouchUp()
	{
		if(deathState != DeathState.None) { return; }
		hop(swipeDirection);
	}

	/// <summary>
	/// Folds the eight swipe directions into four: the three upward ones give Forward and the three
	/// downward ones give Back. Any other value leaves swipeDirection unchanged but still locks it
	/// for this touch.
	/// </summary>
	public void OnSwipe(Gesture g)
	{
		//
		if(deathState != DeathState.None) { return; }
		if (swipeSet) { return; }
		switch (g.swipe)
		{
			case EasyTouch.SwipeDirection.Up:
			case EasyTouch.SwipeDirection.UpLeft:
			case EasyTouch.SwipeDirection.UpRight:
				swipeDirection = Direction.Forward;
				break;
			case EasyTouch.SwipeDirection.Right:
				swipeDirection = Direction.Right;
				break;
			case EasyTouch.SwipeDirection.Down:
			case EasyTouch.SwipeDirection.DownLeft:
			case EasyTouch.SwipeDirection.DownRight:
				swipeDirection = Direction.Back;
				break;
			case EasyTouch.SwipeDirection.Left:
				swipeDirection = Direction.Left;
				break;
		}
		swipeSet = true;
		squat(swipeDirection);
	}

	/// <summary>
	/// Projects the screen vector onto the camera's x and z basis and normalises it; a zero input
	/// stays zero.
	/// </summary>
	private Vector3 touchVecToWorldVec(Vector2 touch)
	{
		return Vector3.Normalize(touch.x * CameraFollow.xBasis + touch.y * CameraFollow.zBasis);
	}

	/// <summary>
	/// A fresh start shows the tap hint and makes two scripted forward hops with fromInput false so
	/// they pass the numHops gate; the second finds the first in flight and is queued to run on
	/// landing. Checkpoint restarts skip these and the challenge reset, and looping hero audio
	/// restarts in both cases.
	/// </summary>
	private void StartPlaying(bool checkpoint = false)
	{
		if(!checkpoint)
		{
			StartCoroutine(ShowTapFinger());
			hop(Direction.Forward, true, false);
			hop(Direction.Forward, true, false);
		}
		if(gameplayUI != null) { gameplayUI.SetActive(true); }
		hasStartedPlaying = true;
		updateControlGUI();
		if(!checkpoint) { GameServiceManager.Instance.ClearChallengeStates(); }
		if (hero != null)
		{
			var sources = hero.GetComponents<AudioSource>();
			foreach (var source in sources)
			{
				if (source.loop)
				{
					source.Play();
				}
			}
		}
	}

	/// <summary>
	/// After 1.5 s, shows the tap hint only if the player has not hopped beyond the two scripted
	/// hops; hop hides it at the third.
	/// </summary>
	private IEnumerator ShowTapFinger()
	{
		yield return new WaitForSeconds(1.5f);
		if (numHops <= 2)
		{
			tapFinger.SetActive(true);
		}
	}

	/// <summary>
	/// The player position reaches shaders at most every 0.5 s and only after it changes, offset
	/// two units back.
	/// </summary>
	Vector3 lastShaderUpdatePosition = Vector3.zero;
	float nextShaderUpdate;
	const float shaderUpdatePeriod = 0.5f;

	const float inputThreshold = 0.1f;
	/// <summary>
	/// Edge detection so that holding the stick gives one hop per deflection.
	/// </summary>
	bool isMovePressed;

	//Added for hero movement
	Direction controllerHopDir = Direction.None;

	/// <summary>
	/// Auto-aim is recomputed at most every 0.5 s, and the cached direction is returned in between.
	/// </summary>
	const float autoAimMinPeriod = 0.5f;
	float nextAllowedAutoAimTime;
	ShootDirection lastAutoAimDirection = ShootDirection.Melee;
	ShootDirection lastShootDirection = ShootDirection.None;
	/// <summary>
	/// N is +z (Vector3.forward) and E is +x; None and Melee both shoot along the current facing.
	/// </summary>
	enum ShootDirection
	{
		N,
		NE,
		E,
		SE,
		S,
		SW,
		W,
		NW,
		None,
		Melee
	};

	/// <summary>
	/// Runs in order: anchor snapping before play, pause check, start of play, shader update, death
	/// animations (which return before any input or movement), controller input, squat or hop
	/// progress, turning, final placement, the x bounds check, attacking and pickup timers.
	/// </summary>
	void Update()
	{
		if (!hasStartedPlaying && StartGameAnchor.current != null)
		{
			// Until play starts, all three positions follow the start anchor.
			groundPosition = hopDest = transform.position = StartGameAnchor.current.position;
		}
		if(GameData.gameState == GameState.PAUSED)
		{
			return;
		}

		if (!hasStartedPlaying && GameData.gameState == GameState.PLAYING)
		{
			StartPlaying();
		}

		if (Time.time >= nextShaderUpdate && transform.position != lastShaderUpdatePosition)
		{
			Shader.SetGlobalVector("_PlayerPos", transform.position + Vector3.back * 2.0f);
			nextShaderUpdate = Time.time + shaderUpdatePeriod;
			lastShaderUpdatePosition = transform.position;
		}
		//
		switch(deathState)
		{
			// Scale moves 0.7 units per second as a vector; with a unit starting scale the gap of
			// about 0.44 is closed in about 0.62 s.
			case DeathState.Squash:
				transform.localScale = Vector3.MoveTowards(transform.localScale, squashScaleEnd, squashScaleSpeed * Time.deltaTime);
				return;
			// After 1.5 s the IsPlaying check makes the hide-and-stop step run once; the hop in
			// progress keeps moving at hopSpeed without the speed multiplier.
			case DeathState.Burn:
				deathParam += Time.deltaTime;
				if(deathParam > burnTime/2.0f)
				{
					if(fireParticles != null && fireParticles.IsPlaying())
					{
						if(hero != null) { hero.Hide(); }
						fireParticles.Stop();
						if(ashParticles != null) { ashParticles.Stop(); }
						if(smokeParticles != null) { smokeParticles.Stop(); }
					}
				}
				groundPosition = Vector3.MoveTowards(groundPosition, hopDest, Time.deltaTime * hopSpeed);
				transform.position = new Vector3(groundPosition.x, groundPosition.y + getHopHeight() - (restScale.y - transform.localScale.y)*0.5f, groundPosition.z);
				return;
			// For 1.2 s the hero and skeleton flip each time shockParam passes 0.1 s, about 12
			// flips; afterwards the IsPlaying check makes the hide, particle stop and skeleton
			// drop happen once.
			case DeathState.Shock:
				deathParam += Time.deltaTime;
				shockParam += Time.deltaTime;
				if(deathParam > 1.2f)
				{
					if(shockParticles != null && shockParticles.IsPlaying())
					{
						if(hero != null) { hero.Hide(); }
						shockParticles.Stop();
						if(ashParticles != null) { ashParticles.Stop(); }
						if(smokeParticles != null) { smokeParticles.Stop(); }
						DropSkeleton();
					}
				}
				else if(shockParam > shockFlickerTime)
				{
					shockParam = 0.0f;
					if(hero != null) { hero.Toggle(); }
					ToggleSkeleton();
				}
				return;
			// Sinks 12 units per second and drifts along x at the water's speed when the current
			// slice has Water.
			case DeathState.Drown:
				transform.position += Vector3.down * drownSpeed * Time.deltaTime;
				var water = curSlice().GetComponent<Water>();
				if(water != null)
				{
					transform.position += Vector3.right * water.Speed() * Time.deltaTime;
				}
				return;
			case DeathState.Sweep:
				return;
			case DeathState.Dead:
				return;
			// Rides along x at the dragger's speed while sinking 0.05 units per second.
			case DeathState.Drag:
				if(dragger != null)
				{
					transform.position += Vector3.right * dragger.Speed() * Time.deltaTime;
				}
				transform.position += Vector3.down * dragSlideSpeed * Time.deltaTime;
				return;
		}

		ProcessControllerInput();

		//
		var speedMultiplier = SpeedMultiplier();
		// Squatting moves toward squatScale and ends once it is reached, unless a touch is still
		// held.
		if (isSquatting)
		{
			transform.localScale = Vector3.MoveTowards(transform.localScale, squatScale, Time.deltaTime * squatSpeed * speedMultiplier);
			if (transform.localScale == squatScale && !isHolding)
			{
				isSquatting = false;
			}
		}
		else
		{
			// Linear motion at hopSpeed times the speed multiplier; a one-unit hop at 6 with
			// multiplier 1 lands after about 1/6 s.
			if (groundPosition != hopDest)
			{
				groundPosition = Vector3.MoveTowards(groundPosition, hopDest, Time.deltaTime * hopSpeed * speedMultiplier);
				// Landing: indices shift first so that curSlice is the landed slice for the claim
				// swap, the deadly-tile check and Step.
				if (groundPosition == hopDest)
				{
					Shader.SetGlobalVector("_PlayerPos", transform.position + Vector3.back * 2.0f);

					if(floater != null)
					{
						floater.Bump();
					}

					// Forward and back landings move all three indices by one, in addition to the
					// delta hop already applied from UpdateProgress.
					if(directionOfTravel == Direction.Forward)
					{
						curSliceInd += 1;
						nextSliceInd += 1;
						prevSliceInd += 1;

						GameServiceManager.Instance.VisitedPlanet(curSlice());
					}
					else if(directionOfTravel == Direction.Back)
					{
						curSliceInd -= 1;
						nextSliceInd -= 1;
						prevSliceInd -= 1;
					}
					//
					if(curClaimSlice != null)
					{
						curClaimSlice.Unclaim(curClaim);
					}
					curClaimSlice = nextClaimSlice;
					curClaim = nextClaim;

					nextClaimSlice = null;
					nextClaim = 0;
					//
					if(floater == null && curSlice().DeathAt((int)groundPosition.x))
					{
						Drown();
						return;
					}
					else if(floater == null && hero.doesStep)
					{
						curSlice().Step(groundPosition - 0.5f * Vector3.up, transform.rotation);
					}

					// Snapping to the squat scale gives a landing squash that the unsquat below
					// relaxes; the queued hop is run with fromInput false so the start gate cannot
					// drop it.
					transform.localScale = squatScale;
					directionOfTravel = Direction.None;
					if (nextHopDir != Direction.None)
					{
						hop(nextHopDir, false, false);
					}
					nextHopDir = Direction.None;
					// A checkpoint is recorded on each landing, using the current claim even when
					// it is null.
					GameController.MakeCheckpoint(curClaimSlice, curClaim);
					
				}
			}
			// Runs every frame the player is not squatting, including mid-hop.
			transform.localScale = Vector3.MoveTowards(transform.localScale, restScale, Time.deltaTime * unsquatSpeed * speedMultiplier);
		}
		if (isTurning)
		{
			// Turns at most 15 radians per second scaled by the multiplier, so a 90 degree turn
			// takes about 0.1 s; turning stops only when forward exactly matches the target.
			Vector3 newDirection = Vector3.RotateTowards(transform.forward, turnDirection, turnSpeed * Time.deltaTime * speedMultiplier, 0.0f);
			transform.rotation = Quaternion.LookRotation(newDirection);
			if (transform.forward == turnDirection)
			{
				isTurning = false;
			}
		}
		//
		transform.position = new Vector3(groundPosition.x, groundPosition.y + getHopHeight() - (restScale.y - transform.localScale.y)*0.5f, groundPosition.z);
		//Check for Drown/Floor
		if(transform.position.x < -1.0f || transform.position.x >= 10.0f)
		{
			if(groundPosition != hopDest || floater == null)
			{
				Drown();
			}
			else
			{
				Sweep();
			}
			return;
		}

		// While the hero attacks, a shot is fired every frame in the auto-aim direction, which is
		// cached for up to 0.5 s.
		if (hero != null && (hero.IsAttacking()))
		{
			var sd = GetAutoAimDirection();
			switch (sd)
			{
				case ShootDirection.N:
					shoot(Vector3.forward);
					break;
				case ShootDirection.NE:
					shoot(Vector3.forward + Vector3.right);
					break;
				case ShootDirection.E:
					shoot(Vector3.right);
					break;
				case ShootDirection.SE:
					shoot(Vector3.back + Vector3.right);
					break;
				case ShootDirection.S:
					shoot(Vector3.back);
					break;
				case ShootDirection.SW:
					shoot(Vector3.back + Vector3.left);
					break;
				case ShootDirection.W:
					shoot(Vector3.left);
					break;
				case ShootDirection.NW:
					shoot(Vector3.forward + Vector3.left);
					break;
				case ShootDirection.None:
					shoot(transform.forward);
					break;
				case ShootDirection.Melee:
					shoot(transform.forward);
					break;
			}
			lastShootDirection = sd;
		}


		// Pickup timers run only during PLAYING.
		if (GameData.gameState == GameState.PLAYING)
		{
			AdvancePickups(Time.deltaTime);
		}
	}

	/// <summary>
	/// Does nothing without an attached device; before play, any press dismisses the overlay and
	/// marks the move as pressed so the same press does not hop once play begins.
	/// </summary>
	void ProcessControllerInput()
	{
		var inputDevice = InControl.InputManager.ActiveDevice;
		if (!inputDevice.IsAttached)
		{
			return;
		}

		if (GameData.gameState != GameState.PLAYING)
		{
			if (inputDevice.AnyButton.WasPressed || inputDevice.LeftStick.WasPressed || inputDevice.RightStick.WasPressed || inputDevice.DPad.WasPressed)
			{
				StartMenuController.DismissOverlay();
				isMovePressed = true;
				return;
			}
		}

		if (inputDevice.Action4.WasPressed)
		{
			hop(Direction.Forward);
		}

		// Stick and D-pad are summed with a per-axis dead zone of 0.1; a hop fires only on the
		// first frame of a deflection, along the dominant axis, and goes through the normal hop
		// gates.
		var stickVec = (inputDevice.LeftStick.Vector + inputDevice.DPad.Vector);
		if (Mathf.Abs(stickVec.x) < inputThreshold && Mathf.Abs(stickVec.y) < inputThreshold)
		{
			isMovePressed = false;
			controllerHopDir = Direction.None;
		}
		else if (inputDevice.LeftStick.WasReleased || inputDevice.DPad.WasReleased)
		{
			isMovePressed = false;
			controllerHopDir = Direction.None;
		}
		else
		{
			if (!isMovePressed)
			{
				controllerHopDir = MoveDirectionFromInputVector(stickVec);
				transform.localScale = squatScale;
				hop(controllerHopDir);
			}
			isMovePressed = true;
		}

		// Any fire button held or pressed triggers a melee attack and returns, so Action1 and the
		// right stick are not read that frame.
		if (inputDevice.Action3.WasPressed || inputDevice.RightTrigger.WasPressed || inputDevice.RightBumper.WasPressed || inputDevice.Action3.IsPressed || inputDevice.RightTrigger.IsPressed || inputDevice.RightBumper.IsPressed)
		{
			TriggerDown();
			lastShootDirection = ShootDirection.Melee;
			return;
		}
		if (inputDevice.Action3.WasReleased || inputDevice.RightTrigger.WasReleased || inputDevice.RightBumper.WasReleased)
		{
			TriggerUp();
			lastShootDirection = ShootDirection.None;
		}
		// An Action1 press starts an attack with the auto-aim direction and holding it keeps
		// triggering; each returns before the right stick is read.
		if (inputDevice.Action1.WasPressed)
		{
			TriggerDown();
			lastShootDirection = GetAutoAimDirection();
			return;
		}
		if (inputDevice.Action1.IsPressed)
		{
			TriggerDown();
			return;
		}
		if (inputDevice.Action1.WasReleased)
		{
			TriggerUp();
			lastShootDirection = ShootDirection.None;
		}
		// Right stick outside the dead zone attacks in its direction; inside it, with no other
		// fire input active, TriggerUp is called every frame.
		var shootVec = (inputDevice.RightStick.Vector);
		if (Mathf.Abs(shootVec.x) < inputThreshold && Mathf.Abs(shootVec.y) < inputThreshold)
		{
			TriggerUp();
			lastShootDirection = ShootDirection.None;
		}
		else
		{
			TriggerDown();
			lastShootDirection = ShootDirectionFromInputVector(shootVec);
		}
	}

	/// <summary>
	/// Picks the nearest target within squared distance 16 whose line from just below the player to
	/// just above the target is not blocked on layer 10. It then maps the angle from +z in the xz
	/// plane into 45 degree sectors, with the sign of x choosing east or west. Example: a target at
	/// (+3, 0, +3) is at 45 degrees and gives NE; no visible target gives Melee.
	/// </summary>
	ShootDirection GetAutoAimDirection()
	{
		if (Time.time < nextAllowedAutoAimTime)
		{
			return lastAutoAimDirection;
		}
		nextAllowedAutoAimTime = Time.time + autoAimMinPeriod;

		Transform autoAimTarget = null;
		float closestDist = 100.0f;
		//
		for(int i=0; i<targets.Count; i++)
		{
			var t = targets[i];
			float dist = Vector3.SqrMagnitude(transform.position - t.transform.position);
			if(dist < closestDist && dist < maxAutoAimDistance)
			{
				if (!Physics.Linecast(transform.position - Vector3.up * 0.25f, t.position + Vector3.up * 0.25f, autoAimLayerMask))
				{
					closestDist = dist;
					autoAimTarget = t;
				}
			}
		}

		if(autoAimTarget == null)
		{
			lastAutoAimDirection = ShootDirection.Melee;
			return lastAutoAimDirection;
		}
		

		var tdir = (autoAimTarget.position - transform.position);
		var target = new Vector2(tdir.x, tdir.z);
		

		float angle = Vector2.Angle(target, Vector2.up);
		if(angle < 22.5f)
		{
			lastAutoAimDirection = ShootDirection.N;
			return lastAutoAimDirection;
		}
		else if(angle >= 22.5f && angle < 67.5f)
		{
			if (target.x > 0.0f)
			{
				lastAutoAimDirection = ShootDirection.NE;
				return lastAutoAimDirection;
			}
			else
			{
				lastAutoAimDirection = ShootDirection.NW;
				return lastAutoAimDirection;
			}
		}
		else if(angle >= 67.5f && angle < 112.5f)
		{
			if (target.x > 0.0f)
			{
				lastAutoAimDirection = ShootDirection.E;
				return lastAutoAimDirection;
			}
			else
			{
				lastAutoAimDirection = ShootDirection.W;
				return lastAutoAimDirection;
			}
		}
		else if(angle >= 112.5f && angle < 157.5f)
		{
			if (target.x > 0.0f)
			{
				lastAutoAimDirection = ShootDirection.SE;
				return lastAutoAimDirection;
			}
			else
			{
				lastAutoAimDirection = ShootDirection.SW;
				return lastAutoAimDirection;
			}
		}
		else if(angle >= 157.5f)
		{
			lastAutoAimDirection = ShootDirection.S;
			return lastAutoAimDirection;
		}

		lastAutoAimDirection = ShootDirection.Melee;
		return lastAutoAimDirection;
	}


	/// <summary>
	/// The larger axis wins and a tie goes vertical. Example: (0.8, 0.3) gives Right, (0.7, -0.7)
	/// gives Back.
	/// </summary>
	private Direction MoveDirectionFromInputVector(Vector2 vec)
	{
		if (Mathf.Abs(vec.x) > Mathf.Abs(vec.y))
		{
			if (vec.x < 0.0f)
			{
				return Direction.Left;
			}
			else
			{
				return Direction.Right;
			}
		}
		else
		{
			if (vec.y < 0.0f)
			{
				return Direction.Back;
			}
			else
			{
				return Direction.Forward;
			}
		}
	}

	/// <summary>
	/// Sectors are 50 degrees for N, E and S and 40 for the diagonals: N below 25, NE or NW from 25
	/// to 65, E or W from 65 to 115, SE or SW from 115 to 155, S from 155. Example: (1, 0.3) is
	/// about 73 degrees and gives E.
	/// </summary>
	private ShootDirection ShootDirectionFromInputVector(Vector2 vec)
	{
		float angle = Vector2.Angle(vec, Vector2.up);
		if (angle < 25.0f)
		{
			return ShootDirection.N;
		}
		else if (angle >= 25.0f && angle < 65.0f)
		{
			if (vec.x > 0.0f)
			{
				return ShootDirection.NE;
			}
			else
			{
				return ShootDirection.NW;
			}
		}
		else if (angle >= 65.0f && angle < 115.0f)
		{
			if (vec.x > 0.0f)
			{
				return ShootDirection.E;
			}
			else
			{
				return ShootDirection.W;
			}
		}
		else if (angle >= 115.0f && angle < 155.0f)
		{
			if (vec.x > 0.0f)
			{
				return ShootDirection.SE;
			}
			else
			{
				return ShootDirection.SW;
			}
		}
		else if (angle >= 155.0f)
		{
			return ShootDirection.S;
		}
		
		return ShootDirection.Melee;
	}

	/// <summary>
	/// The arc is sin(remaining horizontal distance times pi), clamped to 0..1 and halved, then
	/// scaled by the hero's HopMultiplier: 0.5 units left gives a peak of 0.5, while 0 or 1 left
	/// gives 0. Above 1 unit, for example 1.5, the sine is negative and the clamp keeps the player
	/// on the ground.
	/// </summary>
	private float getHopHeight()
	{
		var distance = new Vector3(groundPosition.x - hopDest.x, 0.0f, groundPosition.z - hopDest.z).magnitude;
		var height = Mathf.Min(1.0f, Mathf.Max(0.0f, Mathf.Sin(distance * Mathf.PI))) * 0.5f;
		if(hero != null) { height *= hero.HopMultiplier(); }
		return height;
	}

	/// <summary>
	/// Ignored mid-hop; a direction also starts a turn to face it, while None only holds the squat.
	/// </summary>
	private void squat(Direction d)
	{
		//overrides distance...
		if (groundPosition != hopDest)
		{
			return;
		}
		//
		Vector3 dir;
		switch (d)
		{
			case Direction.Forward:
				dir = Vector3.forward;
				break;
			case Direction.Back:
				dir = Vector3.back;
				break;
			case Direction.Left:
				dir = Vector3.left;
				break;
			case Direction.Right:
				dir = Vector3.right;
				break;
			default:
				isHolding = true;
				isSquatting = true;
				return;
		}

		isHolding = true;
		isSquatting = true;
		isTurning = true;
		turnDirection = dir;
	}

	/// <summary>
	/// Computes the grid cell one unit away (from startGroundPos on the first scripted hop) and
	/// tries a floater first, then a walkable tile that Claim accepts. If neither succeeds hopDest
	/// is unchanged, yet numHops has still been counted and the squat is released.
	/// </summary>
	private void hop(Direction d, bool first = false, bool fromInput = true)
	{
		// Player input is ignored until two hops have counted; the scripted start hops pass
		// fromInput false.
		if (fromInput && numHops < 2)
		{
			return;
		}

		// While airborne the request is queued and replaces any earlier one.
		if (groundPosition != hopDest)
		{
			nextHopDir = d;
			return;
		}

		numHops++;
		if (tapFinger.activeSelf && numHops >= 3)
		{
			tapFinger.SetActive(false);
		}
		lastHopDir = d;

		var nextPos = groundPosition;
		if (first) { nextPos = startGroundPos; }
		var nextDir = Vector3.zero;
		switch (d)
		{
			case Direction.Forward:
				nextDir = Vector3.forward;
				nextPos += Vector3.forward;
				break;
			case Direction.Back:
				nextDir = Vector3.back;
				nextPos += Vector3.back;
				break;
			case Direction.Left:
				nextDir = Vector3.left;
				nextPos += Vector3.left;
				break;
			case Direction.Right:
				nextDir = Vector3.right;
				nextPos += Vector3.right;
				break;
			default:
				return;
		}


		if(capsuleCollider == null)
		{
			capsuleCollider = GetComponent<CapsuleCollider>();
		}
		var rayOrigin = nextPos;
		rayOrigin.x = nextPos.x;
		rayOrigin.y = nextPos.y;

		// Only the landing cell is rounded; rayOrigin keeps the exact x for floater lookups.
		// Mathf.Round sends halves to the even number, so 2.5 becomes 2.
		nextPos.x = (int)Mathf.Round(nextPos.x);
		nextPos.z = (int)Mathf.Round(nextPos.z);

		// Floaters are looked up both at their current position and where they will be after one
		// hop's time.
		float hopTime = 1.0f/(hopSpeed);
		switch (d)
		{
			case Direction.Forward:
				// Forward needs the current slice to allow progress; a floater on the next slice
				// wins over its ground, and binding to it releases any previous floater.
				if(curSlice().PlayerCanProgress())
				{
					var nextFloater = nextSlice().FloaterAt(rayOrigin.x,0.0f);
					if (nextFloater == null)
						nextFloater = nextSlice().FloaterAt(rayOrigin.x,hopTime);

					if (nextFloater != null) {
						if (this.floater != null) {
							this.floater.UnbindPlayer ();
						}
						this.floater = nextFloater;
						directionOfTravel = d;
						this.floater.BindPlayer (this);
						floaterIndex = nextFloater.IndexAt (rayOrigin.x);
						hopDest = nextFloater.PositionAt (floaterIndex) + Vector3.up * 0.5f;
						// UpdateProgress takes the landing row and returns a delta that shifts all
						// three slice indices together.
						var dPos = MapGenerator.Instance.UpdateProgress ((int)nextPos.z);
						prevSliceInd += dPos;
						curSliceInd += dPos;
						nextSliceInd += dPos;
					} else if (nextSlice().WalkableAt((int)nextPos.x) && nextSlice().Claim((int)nextPos.x)) {
						if (this.floater != null) {
							this.floater.UnbindPlayer ();
						}
						// Leaving a conveyor slice removes the player from it and landing on one
						// adds the player and offsets the target from the exact x.
						if (curSlice() is StarshipConveyor) 
						{
							((StarshipConveyor)curSlice()).RemovePlayer();
						}
						nextClaimSlice = nextSlice();
						nextClaim = (int)nextPos.x;
						if (nextClaimSlice is StarshipConveyor) 
						{
							((StarshipConveyor)nextClaimSlice).AddPlayer(this);
						}
						if (nextClaimSlice is StarshipConveyor) 
						{
							nextPos = ((StarshipConveyor)nextClaimSlice).OffsetTarget(new Vector3(rayOrigin.x, nextPos.y, nextPos.z));
						}
						floater = null;
						directionOfTravel = d;
						hopDest = new Vector3 (nextPos.x, nextSlice ().SurfaceHeight () + 0.5f, nextPos.z);
						//special hunter first hop
						if(numHops==1 && GameData.curCharacter == 9) {
							hopDest += Vector3.up;
						}
						var dPos = MapGenerator.Instance.UpdateProgress ((int)nextPos.z);
						prevSliceInd += dPos;
						curSliceInd += dPos;
						nextSliceInd += dPos;
					}
				}
				break;
			case Direction.Back:
				// A back hop returns without releasing the squat or updating the score when there
				// is no previous slice or the current slice forbids backtracking.
				if(prevSlice() == null) { return; }
				if(!curSlice().AllowBacktrack()) { return; }
				var lastSlice = prevSlice();
				var prevFloater = lastSlice.FloaterAt(rayOrigin.x,0.0f);
				if (prevFloater == null)
					prevFloater = lastSlice.FloaterAt(rayOrigin.x,hopTime);

				if (prevFloater != null) {
					if (this.floater != null) {
						this.floater.UnbindPlayer ();
					}
					this.floater = prevFloater;
					directionOfTravel = d;
					this.floater.BindPlayer (this);
					floaterIndex = prevFloater.IndexAt (rayOrigin.x);
					hopDest = prevFloater.PositionAt (floaterIndex) + Vector3.up * 0.5f;
					var dPos = MapGenerator.Instance.UpdateProgress ((int)nextPos.z);
					prevSliceInd += dPos;
					curSliceInd += dPos;
					nextSliceInd += dPos;
				} else if (lastSlice.WalkableAt((int)nextPos.x) && lastSlice.Claim((int)nextPos.x)) {
					if (this.floater != null) {
						this.floater.UnbindPlayer ();
					}

					if (curSlice() is StarshipConveyor) 
					{
						((StarshipConveyor)curSlice()).RemovePlayer();
					}
					nextClaimSlice = lastSlice;
					nextClaim = (int)nextPos.x;
					if (nextClaimSlice is StarshipConveyor) 
					{
						((StarshipConveyor)nextClaimSlice).AddPlayer(this);
					}
					if (nextClaimSlice is StarshipConveyor) 
					{
						nextPos = ((StarshipConveyor)nextClaimSlice).OffsetTarget(new Vector3(rayOrigin.x, nextPos.y, nextPos.z));
					}
					floater = null;
					directionOfTravel = d;
					hopDest = new Vector3(nextPos.x, lastSlice.SurfaceHeight() + 0.5f, nextPos.z);
					var dPos = MapGenerator.Instance.UpdateProgress((int)nextPos.z);
					prevSliceInd += dPos;
					curSliceInd += dPos;
					nextSliceInd += dPos;
				}
				break;
			default:
				//Need to first check if we have the ability to hop on the floater
				Floater lastFloater = floater;
				if(floater != null)
				{
					int i;
					if(d == Direction.Left) {
						i = -1;
					}
					else {
						i = 1;
					}

					if (floater.WalkableAt(floaterIndex + i))
					{
						floaterIndex += i;
						hopDest = floater.PositionAt(floaterIndex) + Vector3.up * 0.5f;
						break;
					}
				}

				var sideFloater = curSlice().FloaterAt(rayOrigin.x,0.0f);
				if (sideFloater == null)
					sideFloater = curSlice().FloaterAt(rayOrigin.x,hopTime);

				// Excluding the floater already bound stops a blocked floater step from rebinding
				// to the same floater.
				if (sideFloater != null && sideFloater != lastFloater) {
					if (this.floater != null) {
						this.floater.UnbindPlayer ();
					}
					this.floater = sideFloater;
					directionOfTravel = d;
					this.floater.BindPlayer (this);
					floaterIndex = sideFloater.IndexAt (rayOrigin.x);
					hopDest = sideFloater.PositionAt (floaterIndex) + Vector3.up * 0.5f;
				} else if (curSlice().WalkableAt((int)nextPos.x) && curSlice().Claim((int)nextPos.x)) {
					if (this.floater != null) {
						this.floater.UnbindPlayer ();
					}
					nextClaimSlice = curSlice();
					nextClaim = (int)nextPos.x;
					if(nextClaimSlice is StarshipConveyor) 
					{
						nextPos = ((StarshipConveyor)nextClaimSlice).OffsetTarget(new Vector3(rayOrigin.x, nextPos.y, nextPos.z));
					}
					floater = null;
					directionOfTravel = d;
					hopDest = new Vector3(nextPos.x, curSlice().SurfaceHeight() + 0.5f, nextPos.z);
				}
				break;
		}
		isHolding = false;
		isSquatting = false;
		//
		if (nextPos != groundPosition)
		{
			isTurning = true;
			switch(d)
			{
				case Direction.Forward:
					turnDirection = Vector3.forward;
					TutorialController.HideGUI(TutorialTriggerType.Hop);
					break;
				case Direction.Back:
					turnDirection = Vector3.back;
					break;
				case Direction.Left:
					turnDirection = Vector3.left;
					TutorialController.HideGUI(TutorialTriggerType.TurnLeft);
					break;
				case Direction.Right:
					turnDirection = Vector3.right;
					TutorialController.HideGUI(TutorialTriggerType.TurnRight);
					break;
			}
			//Rotate legs
			transform.Rotate(0.0f, 1.0f, 0.0f);
			//
			if(directionOfTravel != Direction.None || floater != null)
			{
				PlayHopAudio(SpeedMultiplier() > 1.0f);
				iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);
				PlayHopAnimation();
			}
		}


		// Score is the landing row's z of a hop that moves, and only ever goes up. Achievements need
		// an exact match on 300, 600 or 1200.
		int score = (int)nextPos.z;
		if(hopDest != groundPosition && score > GameData.GetScore())
		{
			GameData.SetScore(score);
			if(score == 300) { GameServiceManager.Instance.UnlockAchievement(AchievementType.GET300); }
			else if(score == 600) { GameServiceManager.Instance.UnlockAchievement(AchievementType.GET600); }
			else if(score == 1200) { GameServiceManager.Instance.UnlockAchievement(AchievementType.PARSECS); }
		}

		// Only ground hops set nextClaimSlice, so after a floater hop hero.isSinking keeps its
		// previous value.
		if(nextClaimSlice != null && hero != null)
		{
			hero.isSinking = (nextClaimSlice.gameObject.tag == "Sinky");
		}
	}

	private void PlayShieldAudio()
	{
		if(shieldAudioSource != null)
		{
			shieldAudioSource.Play();
		}
	}

	private void StopShieldAudio()
	{
		if(shieldAudioSource != null)
		{
			shieldAudioSource.Stop();
		}
	}

	/// <summary>
	/// The hero's extra movement sound plays whenever present; the hero's own hop clip replaces the
	/// defaults, otherwise hopSound or fastHopSound plays by speed.
	/// </summary>
	private void PlayHopAudio(bool fast)
	{
		if(GetComponent<AudioSource>() == null) { return; }
		if(hero != null)
		{
			var movementAudio = hero.AdditionalMovementSound();
			if(movementAudio != null) { GetComponent<AudioSource>().PlayOneShot(movementAudio); }
			//
			var audio = hero.HopAudio(fast);
			if(audio != null) { GetComponent<AudioSource>().PlayOneShot(audio); return; }
		}
		//
		if(!fast && hopSound != null) { GetComponent<AudioSource>().PlayOneShot(hopSound); }
		else if(fast && fastHopSound != null) { GetComponent<AudioSource>().PlayOneShot(fastHopSound); }
	}

	private void PlayHopAnimation()
	{
		if(hero != null)
		{
			hero.PlayIdlePose();
		}
	}

	public void TriggerDown()
	{
		hero.TriggerDown();
	}

	/// <summary>
	/// Resuming the turn makes the player swing back from the shot direction to turnDirection.
	/// </summary>
	public void TriggerUp()
	{
		hero.TriggerUp();
		lastShootDirection = ShootDirection.None;
		isTurning = true;
	}

	/// <summary>
	/// Faces the shot at once and adjusts turnDirection so the player later settles on a matching
	/// side: a NW shot while turned right settles forward, while turned back it settles left.
	/// Cardinal shots set it directly, and the attack fires one frame later.
	/// </summary>
	private void shoot(Vector3 d)
	{
		if(deathState != DeathState.None)
		{
			return;
		}
		transform.forward = d.normalized;
		//Turn in the art direction
		switch(lastShootDirection)
		{
			case ShootDirection.NW:
				if(turnDirection == Vector3.right) { turnDirection = Vector3.forward; }
				else if(turnDirection == Vector3.back) { turnDirection = Vector3.left; }
				break;
			case ShootDirection.NE:
				if(turnDirection == Vector3.left) { turnDirection = Vector3.forward; }
				else if(turnDirection == Vector3.back) { turnDirection = Vector3.right; }
				break;
			case ShootDirection.SW:
				if(turnDirection == Vector3.right) { turnDirection = Vector3.back; }
				else if(turnDirection == Vector3.forward) { turnDirection = Vector3.left; }
				break;
			case ShootDirection.SE:
				if(turnDirection == Vector3.left) { turnDirection = Vector3.back; }
				else if(turnDirection == Vector3.forward) { turnDirection = Vector3.right; }
				break;
			case ShootDirection.N:
				turnDirection = Vector3.forward;
				break;
			case ShootDirection.E:
				turnDirection = Vector3.right;
				break;
			case ShootDirection.S:
				turnDirection = Vector3.back;
				break;
			case ShootDirection.W:
				turnDirection = Vector3.left;
				break;
		}
		StartCoroutine(DelayedShoot(Vector3.zero, d));
	}

	/// <summary>
	/// Waits one frame, then attacks with zero offset and the direction as passed, which is not
	/// normalised.
	/// </summary>
	IEnumerator DelayedShoot(Vector3 offset, Vector3 direction)
	{
		yield return null;
		hero.PrimaryAttack(offset, direction);
	}

	/// <summary>
	/// Each Down records its direction and triggers; the matching Up releases only if that
	/// direction is still the latest, so letting go of an older button does not stop a newer
	/// attack.
	/// </summary>
	public void NDown()
	{
		lastShootDirection = ShootDirection.N;
		TriggerDown();
	}

	public void NUp()
	{
		if (lastShootDirection == ShootDirection.N)
		{
			lastShootDirection = ShootDirection.None;
			TriggerUp();
		}
	}

	public void NEDown()
	{
		lastShootDirection = ShootDirection.NE;
		TriggerDown();
	}

	public void NEUp()
	{
		if (lastShootDirection == ShootDirection.NE)
		{
			lastShootDirection = ShootDirection.None;
			TriggerUp();
		}
	}

	public void EDown()
	{
		lastShootDirection = ShootDirection.E;
		TriggerDown();
	}

	public void EUp()
	{
		if (lastShootDirection == ShootDirection.E)
		{
			lastShootDirection = ShootDirection.None;
			TriggerUp();
		}
	}

	public void SEDown()
	{
		lastShootDirection = ShootDirection.SE;
		TriggerDown();
	}

	public void SEUp()
	{
		if (lastShootDirection == ShootDirection.SE)
		{
			lastShootDirection = ShootDirection.None;
			TriggerUp();
		}
	}

	public void SDown()
	{
		lastShootDirection = ShootDirection.S;
		TriggerDown();
	}

	public void SUp()
	{
		if (lastShootDirection == ShootDirection.S)
		{
			lastShootDirection = ShootDirection.None;
			TriggerUp();
		}
	}

	public void SWDown()
	{
		lastShootDirection = ShootDirection.SW;
		TriggerDown();
	}

	public void SWUp()
	{
		if (lastShootDirection == ShootDirection.SW)
		{
			lastShootDirection = ShootDirection.None;
			TriggerUp();
		}
	}

	public void WDown()
	{
		lastShootDirection = ShootDirection.W;
		TriggerDown();
	}

	public void WUp()
	{
		if (lastShootDirection == ShootDirection.W)
		{
			lastShootDirection = ShootDirection.None;
			TriggerUp();
		}
	}

	public void NWDown()
	{
		lastShootDirection = ShootDirection.NW;
		TriggerDown();
	}

	public void NWUp()
	{
		if (lastShootDirection == ShootDirection.NW)
		{
			lastShootDirection = ShootDirection.None;
			TriggerUp();
		}
	}

	public void MeleeDown()
	{
		lastShootDirection = ShootDirection.Melee;
		TriggerDown();
	}

	public void MeleeUp()
	{
		if (lastShootDirection == ShootDirection.Melee)
		{
			lastShootDirection = ShootDirection.None;
			TriggerUp();
		}
	}

	/// <summary>
	/// Looked up from MapGenerator on every call, so index shifts take effect immediately.
	/// </summary>
	public Slice curSlice()
	{
		return MapGenerator.Instance.SliceAtIndex(curSliceInd);
	}

	Slice nextSlice()
	{
		return MapGenerator.Instance.SliceAtIndex(nextSliceInd);
	}

	Slice prevSlice()
	{
		return MapGenerator.Instance.SliceAtIndex(prevSliceInd);
	}

	public int SliceIndex()
	{
		return curSlice().Index();
	}

	public Vector3 GroundPosition() { return groundPosition; }
	public Vector3 GroundTarget() { return hopDest; }
	public Floater Floater() { return floater;}
	public bool HasStartedPlaying() {return hasStartedPlaying;}
	/// <summary>
	/// True during any death animation as well as after Dead.
	/// </summary>
	public bool IsDead() { return deathState != DeathState.None; } 

	/// <summary>
	/// Same test as the landing check: a deadly tile at the truncated x, with no floater.
	/// </summary>
	public bool ShouldDrown()
	{
		if(floater == null && curSlice().DeathAt((int)groundPosition.x))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Restarts at a checkpoint: Rex enemies are destroyed, other enemies and plants take 999
	/// damage, then player state, hero, claim, position and slice indices are reset before play
	/// resumes as a checkpoint start.
	/// </summary>
	public void Continue(Slice atSlice, int atIndex)
	{
		var enemies = Enemy.FindObjectsOfType<Enemy>();
		for(int i=0; i<enemies.Length; i++)
		{
			var e = enemies[i];
			if(e is Rex)
			{
				Destroy(e.gameObject);
			}
			else
			{
				e.Damage(999, e.transform.position, Vector3.up, DestructionEffect.None);
			}
		}
		var biteyPlants = BiteyPlant.FindObjectsOfType<BiteyPlant>();
		for(int i=0; i<biteyPlants.Length; i++)
		{
			var bp = biteyPlants[i];
			bp.Hit(999, ImpactStrength.All);
		}

		var shootys = ShootyFlower.FindObjectsOfType<ShootyFlower>();
		for(int i=0; i<shootys.Length; i++)
		{
			var s = shootys[i];
			s.Hit(999, ImpactStrength.All);
		}

		// The scale resets to Vector3.one, not restScale, and the rotation to identity before the
		// hero is reloaded with it.
		deathState = DeathState.None;
		transform.localScale = Vector3.one;
		transform.localRotation = Quaternion.identity;
		LoadSelectedhero();
		atSlice.Claim(atIndex);
		curClaimSlice = atSlice;
		curClaim = atIndex;
		// Stands on tile x = atIndex, half a unit above the slice surface, at the slice's z.
		transform.position = groundPosition = hopDest = new Vector3(atIndex, atSlice.SurfaceHeight() + 0.5f, atSlice.transform.position.z);
		curSliceInd = MapGenerator.Instance.SliceIndex(atSlice);
		nextSliceInd = curSliceInd + 1;
		prevSliceInd = curSliceInd - 1;
		Debug.LogFormat("curSliceInd = {0}, slice = {1}", curSliceInd, MapGenerator.Instance.SliceAtIndex(curSliceInd).name);
		// A checkpoint start skips the scripted hops, the tap hint and the challenge reset.
		StartPlaying(true);
		GameData.gameState = GameState.PLAYING;
		var audios = GetComponentsInChildren<AudioSource>();
		for(int i=0; i<audios.Length; i++)
		{
			audios[i].enabled = true;
		}
		// Re-enables the root collider that WaitThenDie turned off, and clears the jingle flag so
		// the next death plays it again.
		GetComponent<Collider>().enabled = true;
		hasPlayedDeathJingle = false;
		GameCamera.UndoDeathEffect();
		GameController.GetGameController().StartPlaying(true);
	}
}
