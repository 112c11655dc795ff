/*
 * Drives a hopping grid enemy. Each frame Update counts down the attack and hop cooldowns,
 * finishes any turn, and moves groundPosition toward groundTarget along an arc from getHopHeight;
 * when it is standing still it calls either Attack or pickTarget. pickTarget asks ChooseDirection
 * for up to five candidate steps and records each rejected one in failedDirections. It reserves
 * the destination cell through Slice.Claim before the enemy moves. On landing, Update releases the
 * old claim, adopts the new one and moves the enemy between slice lists. OnDestroy releases every
 * claim that is still held.
 */
using UnityEngine;
using System.Collections.Generic;

public class Enemy : MonoBehaviour, IColliderAccessor
{
	protected MainPlayer player;
	public bool ignoreClaims = false;
	public AudioClip[] moveSoundClips;
	public float moveSoundProbability = 1f;
	public AudioClip hopSound;
	public AudioClip landingSound;
	public AudioClip regularDeathSound;
	public Object splashEffectPrefab; 
	public AudioClip splashSound;
	public AudioClip carHitSound;
	public int health;
	public float activationRange;
	public string idlePose = string.Empty;
	public float hopSpeed;
	public float turnSpeed;
	public float minHopPeriod;
	public float maxHopPeriod;
	public float minPreferredDistance;
	public float maxPreferredDistance;
	public int primaryAttackDamage;
	public float primaryAttackDuration;
	public float minPrimaryAttackPeriod;
	public float maxPrimaryAttackPeriod;
	public float minPrimaryAttackRange;
	public float maxPrimaryAttackRange;
	public string primaryAttackPose = string.Empty;
	public string primaryAttackAnimation = string.Empty;
	public float primaryAttackWarningPeriod;
	public bool hasSecondaryAttack = false;
	public int secondaryAttackDamage;
	public float secondaryAttackDuration;
	public float minSecondaryAttackPeriod;
	public float maxSecondaryAttackPeriod;
	public float minSecondaryAttackRange;
	public float maxSecondaryAttackRange;
	public string secondaryAttackPose = string.Empty;
	public string secondaryAttackAnimation = string.Empty;
	public float secondaryAttackWarningPeriod;
	/// <summary>
	/// Grid position without hop height; Update rebuilds transform.position from it every frame.
	/// </summary>
	protected Vector3 groundPosition;
	protected Vector3 groundTarget;
	protected Slice slice;
	protected Slice targetSlice;
	protected bool isTurning;
	protected Vector3 turnDirection;
	/// <summary>
	/// curClaim is the slice cell reserved under the enemy and nextClaim the one reserved for the
	/// pending hop; OnDestroy releases both unless ignoreClaims is set.
	/// </summary>
	protected int curClaim;
	protected int nextClaim;
	protected bool movementCoolingDown;
	protected float movementCoolDownRemaining;
	protected bool primaryAttackCoolingDown;
	protected float primaryAttackCoolDownRemaining;
	protected bool secondaryAttackCoolingDown;
	protected float secondaryAttackCoolDownRemaining;
	protected bool isAttacking;
	/// <summary>
	/// Directions already returned by ChooseDirection during the current search. Each call adds its
	/// pick so the next call tries another, and pickTarget clears the list on success or after
	/// every attempt fails.
	/// </summary>
	protected List<Direction> failedDirections;
  	private bool isBouncing;
	private Vector3 bounceScale = new Vector3(1.1f, 0.8f, 1.1f);
	private Vector3 restScale = new Vector3(1f, 1f, 1f);
	private float unbounceSpeed = 2f;
	public float hopHeightMultiplier = 1f;
	private bool isTutorialEnemy = false;
	/// <summary>
	/// Makes the character-based health scaling in Damage run only on the first hit.
	/// </summary>
	private bool triedDoubleHealth = false;
	public bool doesStep = true;
  	public Floater curFloater;
  	public Floater nextFloater;
  	public int nextFloaterClaim;
  	public int curFloaterClaim;
  	/// <summary>
  	/// Set when a target is picked while riding a floater. Update then tries to claim the landing
  	/// cell each frame, and Shift stops moving groundTarget until that claim succeeds.
  	/// </summary>
  	private bool jumpToLog;
  	private bool jumpOffLog;
	private bool hasPickedTarget = false;
	private bool firstMoveToTarget = false;

	public void MakeTutorialEnemy()
	{
		isTutorialEnemy = true;
	}

	public int Health()
	{
		return health;
	}
	
	void OnTriggerEnter(Collider other)
	{
	}
	
	/// <summary>
	/// Returns true when the enemy is already dead or this hit kills it. On the first call health
	/// is multiplied by 4 when GameData.curCharacter is 9, or by 2 when it is 14; for example,
	/// health 3 becomes 12 before the damage is subtracted. An enemy already at zero health returns
	/// early, so a second killing hit does not run a destruction effect again.
	/// </summary>
	public virtual bool Damage(int damage, 
	                           Vector3 position, 
	                           Vector3 force, 
	                           DestructionEffect effect, 
	                           bool isWeapon = false)
	{
		if (!triedDoubleHealth) {
			if (GameData.curCharacter == 9) {
				health *= 4;
			} else if (GameData.curCharacter == 14) {
				health *= 2;
			}
			triedDoubleHealth = true;
		}
		if (health <= 0) {
			return true;
		}
		health -= damage;
		if (health <= 0) {
			// Electricity, Fire and Laser go to the virtual hooks; every other effect, including
			// None and Explosion, goes to explode.
			switch(effect) {
			case DestructionEffect.Electricity:
				Electrify();
				break;
			case DestructionEffect.Fire:
				Burn();
				break;
			case DestructionEffect.Laser:
				Melt();
				break;
			default:
				explode(force, effect);
				break;
			}
			return true;
		}
		return false;
	}

	virtual protected void Electrify() {
		
	}
	
	virtual protected void Burn() {
		
	}
	
	virtual protected void Melt() {
		
	}
	
	virtual protected void Start() {
		player = MainPlayer.Instance;
		// Movement starts flagged as cooling down with zero time remaining, so the flag clears on
		// the first PLAYING frame. The attack timers start at random values so enemies do not all
		// fire at once.
		movementCoolDownRemaining = 0;
		movementCoolingDown = true;
		primaryAttackCoolDownRemaining = Random.Range(minPrimaryAttackPeriod, maxPrimaryAttackPeriod);
		primaryAttackCoolingDown = true;
		secondaryAttackCoolDownRemaining = Random.Range(minSecondaryAttackPeriod, maxSecondaryAttackPeriod);
		secondaryAttackCoolingDown = true;
		failedDirections = new List<Direction>();
		// Makes both scales relative to the starting scale; for example, a localScale of (2,2,2)
		// gives a bounce scale of (2.2,1.6,2.2).
		bounceScale = Vector3.Scale(transform.localScale, bounceScale);
		restScale = Vector3.Scale(transform.localScale, restScale);
		if (idlePose != string.Empty)
		{
			GetComponent<Animation>().Play(idlePose);
		}
	}
	
	/// <summary>
	/// Moves the enemy and its target by delta. While jumpOffLog is pending, groundTarget is left
	/// alone because Update rebuilds it from the rounded groundPosition once the landing cell is
	/// claimed.
	/// </summary>
	public void Shift(Vector3 delta)
	{
		groundPosition += delta;
		if (!jumpOffLog)
		{
			groundTarget += delta;
		}
		transform.position += delta;
	}

	public Vector3 GroundPosition() {
		return groundPosition;
	}
	
	virtual protected void Update()
	{
		if (isTutorialEnemy)
		{
			return;
		}
		
		// Without a current and a target slice the enemy cannot move or claim cells, so it
		// destroys itself.
		if (slice == null || targetSlice == null)
		{
			Destroy(gameObject);
			return;
		}
		
		if (GameData.gameState == GameState.PAUSED) {
			return;
		}

		var hopHeight = 0f;

		// Cooldowns tick only in PLAYING, so other non-paused states freeze attack and hop timers
		// while the enemy is still drawn.
		if (primaryAttackCoolingDown && GameData.gameState == GameState.PLAYING)
		{
			primaryAttackCoolDownRemaining -= Time.deltaTime;
			if (primaryAttackCoolDownRemaining <= 0)
			{
				primaryAttackCoolingDown = false;
			}
		}

		if (hasSecondaryAttack && secondaryAttackCoolingDown && GameData.gameState == GameState.PLAYING)
		{
			secondaryAttackCoolDownRemaining -= Time.deltaTime;
			if (secondaryAttackCoolDownRemaining <= 0)
			{
				secondaryAttackCoolingDown = false;
			}
		}
		
		if (movementCoolingDown && GameData.gameState == GameState.PLAYING)
		{
			movementCoolDownRemaining -= Time.deltaTime;
			if (movementCoolDownRemaining <= 0)
			{
				movementCoolingDown = false;
			}
		}

		if (isTurning)
		{
			Vector3 turnTarget = Vector3.RotateTowards(transform.forward, turnDirection, turnSpeed * Time.deltaTime, 0);
			transform.rotation = Quaternion.LookRotation(turnTarget);
			// Snaps to the exact direction once within one degree, so a tiny leftover angle cannot
			// keep isTurning set.
			if (Vector3.Angle(transform.forward, turnDirection) < 1)
			{
				transform.forward = turnDirection;
				isTurning = false;
			}
		}
		else if (groundPosition != groundTarget)
		{
			if (firstMoveToTarget) {
				PlayMoveSound();
				firstMoveToTarget = false;
				if (idlePose != string.Empty)
				{
					GetComponent<Animation>().Play(idlePose);
				}
			}
			if (jumpToLog)
			{
				Floater targetFloater = targetSlice.FloaterAt(groundTarget.x, 0);
				if (targetFloater != null)
				{
					int targetFloaterClaim = targetFloater.IndexAt(groundTarget.x);
					if (targetFloater.Claim(targetFloaterClaim))
					{
						if (curFloater != null) {
							curFloater.UnbindEnemy(this);
						}
						groundTarget = targetFloater.PositionAt(targetFloaterClaim);
						nextFloater = targetFloater;
						nextFloater.BindEnemy(this);
						nextFloaterClaim = targetFloaterClaim;
					}
				}
				jumpToLog = false;
			}
			bool shouldPause = false;
			if (jumpOffLog) {
				// Leaving a floater means claiming the cell at the rounded x on the target slice.
				// If that cell is taken, shouldPause holds the enemy in place and the claim is
				// retried next frame.
				int claimPoint = (int) Mathf.Round(groundPosition.x);
				if (targetSlice.Claim(claimPoint)) {
					nextClaim = claimPoint;
					groundTarget = new Vector3(claimPoint, targetSlice.SurfaceHeight(), targetSlice.Index());
					if (curFloater != null) {
						curFloater.UnbindEnemy(this);
					}
					jumpOffLog = false;
				}
				else {
					shouldPause = true;
				}
			}
			
			if (!shouldPause) {
				groundPosition = Vector3.MoveTowards(groundPosition, groundTarget, Time.deltaTime * hopSpeed);
				
				// Landing. The previous claim is released before curClaim is overwritten with
				// nextClaim; doing it the other way round would release the new cell and keep the
				// old one reserved.
				if (groundPosition == groundTarget)
				{
					movementCoolingDown = true;
					movementCoolDownRemaining = Random.Range(minHopPeriod, maxHopPeriod);
					if (doesStep) {
						targetSlice.Step(groundPosition, transform.rotation);
					}
					if (curFloater != null) {
						curFloater.Unclaim(curFloaterClaim);
						curFloater = null;
					}
					else if (!ignoreClaims) {
						slice.Unclaim(curClaim);
					}
					
					if (nextFloater != null) {
						curFloater = nextFloater;
						curFloater.Bump();
						curFloaterClaim = nextFloaterClaim;
						nextFloater = null;
					}
					else if (!ignoreClaims) {
						curClaim = nextClaim;
					}
					
					if (targetSlice != slice)
					{
						slice.RemoveEnemy(this);
						targetSlice.AddEnemy(this);
						slice = targetSlice;
					}
					
					// Squashes the enemy to bounceScale; the isBouncing block below eases it back
					// to restScale at unbounceSpeed per second.
					transform.localScale = bounceScale;
					isBouncing = true;
					
					// A deadly cell kills only when the enemy is not on a floater; int.MaxValue
					// ensures the kill whatever health remains.
					if (slice.DeathAt((int)groundPosition.x) && curFloater == null) {
						Damage(int.MaxValue, transform.position, Vector3.down * 50 + slice.Force(), DestructionEffect.None);
						
						if (splashEffectPrefab != null){
							Instantiate(splashEffectPrefab, groundPosition, Quaternion.identity);
							if (splashSound != null){
								AudioSource.PlayClipAtPoint(splashSound, transform.position + .5f * Vector3.up);
							}
						}
					}
					else if (landingSound != null) {
						GetComponent<AudioSource>().PlayOneShot(landingSound);
						if (this is Rex) {
	                        	iOSHapticFeedback.Instance.Trigger (iOSHapticFeedback.iOSFeedbackType.ImpactLight);
						}
					} 
				}
				else
				{
					hopHeight = getHopHeight();
				}
			}
		}
		else if (!isAttacking)
		{
			// When an attack is ready, the enemy moves instead of attacking on a 1-in-9 roll
			// (Random.Range(0, 9) yields 0 to 8), or if the player has not started or is dead.
			if (!primaryAttackCoolingDown || ((!secondaryAttackCoolingDown) && hasSecondaryAttack))
			{
				if (Random.Range(0, 9) == 0 || !player.HasStartedPlaying() || player.IsDead())
				{
					if (!movementCoolingDown) 
					{
						pickTarget();
					}
				}
				else if (!Attack()) {
					if(!movementCoolingDown) 
					{
						pickTarget();
					}
				}
			} else if (!movementCoolingDown) {
				pickTarget();
			}
		}

		if (isBouncing)
		{
			transform.localScale = Vector3.MoveTowards(transform.localScale, restScale, Time.deltaTime * unbounceSpeed);
			if (transform.localScale == restScale)
			{
				isBouncing = false;
			}
		}

		// Hop height is zero except mid-hop, so this also puts the transform back on the ground
		// after landing.
		transform.position = groundPosition + Vector3.up * hopHeight;
		
		// An enemy whose x leaves the range from -1 up to, but not including, 10 explodes unless
		// ignoreClaims is set.
		if (transform.position.x < -1 || transform.position.x >= 10)
		{
			if (!ignoreClaims)
			{
				explode(Vector3.zero, DestructionEffect.None);
			}
		}
	}

	public void SendToBackgroundLayer() {
		if (gameObject == null) {
			return;
		}
		Transform[] children = GetComponentsInChildren<Transform>();
		foreach (Transform t in children) {
			t.gameObject.layer = 27;
		}
	}
	
	/// <summary>
	/// Starts the primary attack if it is ready, otherwise a ready secondary attack, and prefers
	/// the animation over the pose. The cooldown is the attack duration plus a random period; for
	/// example, duration 1 with a period of 2 to 4 gives 3 to 5 seconds. Movement is held for the
	/// duration plus a hop period so the enemy does not hop mid-attack.
	/// </summary>
	virtual protected bool Attack()
	{			
		if (!primaryAttackCoolingDown) {
			if (primaryAttackAnimation != string.Empty)
			{
				GetComponent<Animation>().Play(primaryAttackAnimation);
			}
			else if (primaryAttackPose != string.Empty)
			{
				GetComponent<Animation>().Play(primaryAttackPose);
			}
			primaryAttackCoolingDown = true;
			primaryAttackCoolDownRemaining = primaryAttackDuration + Random.Range(minPrimaryAttackPeriod, maxPrimaryAttackPeriod);
			movementCoolingDown = true;
			movementCoolDownRemaining = primaryAttackDuration + Random.Range(minHopPeriod, maxHopPeriod);
		} else if (!secondaryAttackCoolingDown && hasSecondaryAttack) {
			if (secondaryAttackAnimation != string.Empty)
			{
				GetComponent<Animation>().Play(secondaryAttackAnimation);
			}
			else if (secondaryAttackPose != string.Empty)
			{
				GetComponent<Animation>().Play(secondaryAttackPose);
			}
			secondaryAttackCoolingDown = true;
			secondaryAttackCoolDownRemaining = secondaryAttackDuration + Random.Range(minSecondaryAttackPeriod, maxSecondaryAttackPeriod);
			movementCoolingDown = true;
			movementCoolDownRemaining = secondaryAttackDuration + Random.Range(minHopPeriod, maxHopPeriod);
		}
		
		return true;
	}
	
	/// <summary>
	/// Hook for pickTarget: returning true rejects a candidate slice. The base version accepts
	/// every slice.
	/// </summary>
	virtual protected bool FilterSlice(Slice s)
	{
		return false;
	}
	
	/// <summary>
	/// Chooses and reserves the next hop. The enemy stays idle until the player starts, and while
	/// its slice index exceeds the player's by more than activationRange: with the player at 10 and
	/// a range of 5, an enemy at 16 waits but one at 15 moves. It also stays idle while the player
	/// is on a Starship and the enemy is not.
	/// </summary>
	protected void pickTarget()
	{
		if (!player.HasStartedPlaying()) {
			return;
		}
		
		if (slice.Index() > player.SliceIndex() + activationRange) {
			return;
		}
		
		if (player.curSlice() is Starship && !(slice is Starship))
		{
			return;
		}
		
		int attemptsLeft = 4;
		
		// The post-decrement test runs the loop five times, with attemptsLeft going from 4 down to
		// 0. After five failures attemptsLeft ends at -1, which the check after the loop uses to
		// reset failedDirections.
		for (Vector3 dir = ChooseDirection(); attemptsLeft-- >= 0; dir = ChooseDirection()) {
			if (dir == Vector3.zero) {
				continue;
			}
			Vector3 attemptPosition = groundPosition + dir;
			Slice attemptSlice = MapGenerator.Instance.SliceAt(attemptPosition.z);
			if (attemptSlice is Starship && !(slice is Starship))
			{
				continue;
			}
			
			if (attemptSlice != null) {
				Water water = attemptSlice.GetComponent<Water>();
				// Water slices, deadly cells and slices rejected by FilterSlice are never
				// targeted.
				if (water != null || attemptSlice.DeathAt((int)Mathf.Round(attemptPosition.x)) || FilterSlice(attemptSlice)) {
					continue;
				}
				// From a floater the landing cell is not claimed here; Update claims it through
				// the jumpOffLog path.
				if (curFloater != null) {
					jumpOffLog = true;
				}
				else {
					// A cell that cannot be claimed is skipped. Enemies with ignoreClaims skip
					// claiming altogether.
					if (!(ignoreClaims || attemptSlice.Claim((int)Mathf.Round(attemptPosition.x)))) {
						continue;
					}
					if (!ignoreClaims) {
						nextClaim = (int)Mathf.Round(attemptPosition.x);
					}
					attemptPosition.y = attemptSlice.SurfaceHeight();
				}
				failedDirections.Clear();
				targetSlice = attemptSlice;
				groundTarget = new Vector3((int)Mathf.Round(attemptPosition.x), attemptPosition.y, (int)Mathf.Round(attemptPosition.z));
				// On a floater the enemy always faces back. Otherwise it turns only when the
				// direction changes, so repeated hops in one direction need no turn.
				if (curFloater != null) {
					turnDirection = Vector3.back;
					isTurning = true;
				}
				else {
					if (dir != turnDirection) {
						turnDirection = dir.normalized;
						isTurning = true;
					}
				}
				break;
			}
			else {
				continue;
			}
		}
		if (attemptsLeft < 0) {
			failedDirections.Clear();
		}
		// These flags are set even when no target was found. firstMoveToTarget is read only while
		// groundPosition differs from groundTarget, so the move sound plays at the start of the
		// next real hop.
		hasPickedTarget = true;
		firstMoveToTarget = true;
  	}

	/// <summary>
	/// Returns one unit step, or Vector3.zero when every allowed direction is already in
	/// failedDirections. On a floater it always steps back, and on the living player's slice it
	/// only tries back. Below the player's slice index it tries back, then left, then right.
	/// Otherwise a 1-in-4 roll steers left or right toward the player's x when more than half a
	/// unit away, falling back to back; the other rolls try back, left, right in order.
	/// </summary>
	virtual protected Vector3 ChooseDirection()
	{
		Vector3 dir = Vector3.zero;
      	Direction newDirection = Direction.None;

		var distance = 0f;

		if (curFloater != null) {
			dir = Vector3.back;
        	newDirection = Direction.Back;

    	} else if (slice.Index() == player.SliceIndex() && !player.IsDead()) {

			if (!failedDirections.Contains(Direction.Back))
			{
				dir = Vector3.back;
				newDirection = Direction.Back;
			}

		} else if (slice.Index() < player.SliceIndex()) {

			if (!failedDirections.Contains(Direction.Back))
			{
				dir = Vector3.back;
				newDirection = Direction.Back;
			}
			else if (!failedDirections.Contains(Direction.Left))
			{
				dir = Vector3.left;
				newDirection = Direction.Left;
			}
			else if (!failedDirections.Contains(Direction.Right))
			{
				dir = Vector3.right;
				newDirection = Direction.Right;
			}

		} else {
			int random = Random.Range(0, 4);
			switch (random)
			{
				case 0:
			  		distance = player.transform.position.x - groundPosition.x;
			  		if (distance < -.5f && !failedDirections.Contains(Direction.Left))
			  		{
				  		dir = Vector3.left;
			      		newDirection = Direction.Left;
			  		}
			  		else if (distance > .5f && !failedDirections.Contains(Direction.Right))
			  		{
				  		dir = Vector3.right;
			      		newDirection = Direction.Right;
			  		}
			  		else if (!failedDirections.Contains(Direction.Back))
			  		{
				  		dir = Vector3.back;
			      		newDirection = Direction.Back;
			  		}
					break;
				default:
					if (!failedDirections.Contains(Direction.Back))
					{
						dir = Vector3.back;
			      		newDirection = Direction.Back;
					}
					else if (!failedDirections.Contains(Direction.Left))
					{
				  		dir = Vector3.left;
			      		newDirection = Direction.Left;
					}
					else if (!failedDirections.Contains(Direction.Right))
					{
				  		dir = Vector3.right;
			      		newDirection = Direction.Right;
					}
					break;
			}
		}
		
		// Records the pick, or None when nothing was left, so the next call in the same search
		// tries something else.
		failedDirections.Add(newDirection);
		return dir;
	}
	  
	/// <summary>
	/// Arc over the remaining horizontal distance d: (1 - (2d - 1)^2) times hopHeightMultiplier,
	/// clamped to 0..1. It is 0 at d = 0 and d = 1 and peaks at d = 0.5; d = 0.25 gives 0.75 times
	/// the multiplier, and any d above 1 gives 0.
	/// </summary>
	private float getHopHeight()
	{
		var distance = new Vector3(groundPosition.x - groundTarget.x, 0, groundPosition.z - groundTarget.z).magnitude;
		return Mathf.Min(1f, Mathf.Max(0, (1 - Mathf.Pow(2 * distance - 1, 2)) * hopHeightMultiplier));
	}
	
	/// <summary>
	/// Releases every slice and floater claim still held, so a destroyed enemy leaves no cell
	/// reserved.
	/// </summary>
	virtual protected void OnDestroy()
	{
		if (slice != null && !ignoreClaims) {
			slice.Unclaim(curClaim);
		}
		if (targetSlice != null && !ignoreClaims)
		{
			targetSlice.Unclaim(nextClaim);
		}
		if (curFloater != null) {
			curFloater.Unclaim(curFloaterClaim);
			curFloater.UnbindEnemy(this);
		}
		if (nextFloater != null) {
			nextFloater.Unclaim(nextFloaterClaim);
			nextFloater.UnbindEnemy(this);
		}
	}
	
	/// <summary>
	/// For Explosion each gib gets the force rotated in its own random direction, which scatters
	/// them; for other effects every gib gets the same push.
	/// </summary>
	virtual protected void explode(Vector3 force, DestructionEffect effect, bool isWeapon = false)
	{
		PlayRegularDeathSound();
		Gibs[] gibs = GetComponentsInChildren<Gibs>();
		foreach (Gibs gib in gibs)
		{
			Quaternion rotation = Quaternion.identity;
			if (effect == DestructionEffect.Explosion) {
				rotation = Random.rotation;
			}
			gib.StartGibbing();
			gib.AddForce(rotation * force, ForceMode.Force);
		}
		
		Destroy(gameObject);
	}
	
	/// <summary>
	/// Plays the hop sound, then with probability moveSoundProbability one random clip from
	/// moveSoundClips. Plays nothing outside PLAYING.
	/// </summary>
	virtual protected void PlayMoveSound()
	{
		if (GameData.gameState != GameState.PLAYING) {
			return;
		}
		if (GetComponent<AudioSource>() != null && hopSound != null) {
			GetComponent<AudioSource>().PlayOneShot(hopSound);
		}
		if ((Random.Range(0f, 1f) < moveSoundProbability) && GetComponent<AudioSource>() != null && moveSoundClips.Length > 0)
		{
			GetComponent<AudioSource>().PlayOneShot(moveSoundClips[Random.Range(0, moveSoundClips.Length)]);
		}
	}

	virtual protected void PlayRegularDeathSound() {
		if (regularDeathSound != null) {
			AudioSource.PlayClipAtPoint(regularDeathSound, transform.position + Vector3.up * .5f);
		}
	}

	Collider[] _colliders;

	/// <summary>
	/// Collects the child colliders on the first call; later calls return that same array.
	/// </summary>
	public Collider[] Colliders() {
		if (_colliders == null) {
			_colliders = GetComponentsInChildren<Collider>();
		}

		return _colliders;
	}

	virtual protected void OnEnable() {
		MainPlayer.RegisterTarget(this.transform);
	}

	private void OnDisable() {
		MainPlayer.DeregisterTarget(this.transform);
	}
}
