/*
 * Enemy that shoots projectiles. Four factory methods spawn different prefabs but place each one
 * the same way, on a slice's surface at column x, and claim that cell. Attack fires when off
 * cooldown, in range and with no layer 9 or 10 collider between it and the player. It sets the
 * attack and movement cooldowns, faces the player and runs a coroutine that shows a warning pose,
 * then fires a bullet straight ahead.
 */
using UnityEngine;
using System.Collections;
using static MapGenerator;

public class Gunner : Enemy {
	public Transform muzzleTransform;
	public GameObject bulletProjectile;
	public AudioClip shootAudio;
	
	/// <summary>
	/// Layers 9 and 10 (value 1536) block the line of sight check; shootLayerMask adds layer 11
	/// (value 3584).
	/// </summary>
	int checkLayerMask = 1 << 9 | 1 << 10;
	int shootLayerMask = 1 << 9 | 1 << 10 | 1 << 11;
	
	/// <summary>
	/// Hides the base Enemy factory and returns the Enemy type, unlike the typed variants below.
	/// </summary>
	public new static Enemy Create (Slice slice, int x) {
		GameObject gameObject = PrefabFactory.Instance.CreateGunner ();
		
		Gunner gunner;
		gunner = gameObject.GetComponent<Gunner> ();
		gunner.transform.position = new Vector3 (x, slice.SurfaceHeight(), slice.Index ());
		gunner.groundPosition = gunner.transform.position;
		gunner.groundTarget = gunner.groundPosition;
		gunner.slice = slice;
		gunner.targetSlice = slice;
		
		// The slice records this enemy and marks column x as claimed; curClaim keeps that column
		// on the Enemy base.
		slice.AddEnemy (gunner);
		slice.Claim (x);
		gunner.curClaim = x;
		
		return gunner;
	}

	/// <summary>
	/// Uses the same placement steps as Create with a different prefab.
	/// </summary>
	public static Gunner CreateSnow (Slice slice, int x) {
		GameObject gameObject = PrefabFactory.Instance.CreateSnowGunner ();
		
		Gunner gunner = gameObject.GetComponent<Gunner> ();
		gunner.transform.position = new Vector3 (x, slice.SurfaceHeight(), slice.Index ());
		gunner.groundPosition = gunner.transform.position;
		gunner.groundTarget = gunner.groundPosition;
		gunner.slice = slice;
		gunner.targetSlice = slice;
		
		slice.AddEnemy (gunner);
		slice.Claim (x);
		gunner.curClaim = x;
		
		return gunner;
	}
	
	public static Gunner CreateSand (Slice slice, int x) {
		GameObject gameObject = PrefabFactory.Instance.CreateSandGunner ();
		
		Gunner gunner = gameObject.GetComponent<Gunner> ();
		gunner.transform.position = new Vector3 (x, slice.SurfaceHeight(), slice.Index ());
		gunner.groundPosition = gunner.transform.position;
		gunner.groundTarget = gunner.groundPosition;
		gunner.slice = slice;
		gunner.targetSlice = slice;
		
		slice.AddEnemy (gunner);
		slice.Claim (x);
		gunner.curClaim = x;
		
		return gunner;
	}

	public static Gunner CreateLight (Slice slice, int x) {
		GameObject gameObject = PrefabFactory.Instance.CreateLightDroid ();
		
		Gunner gunner = gameObject.GetComponent<Gunner> ();
		gunner.transform.position = new Vector3 (x, slice.SurfaceHeight(), slice.Index ());
		gunner.groundPosition = gunner.transform.position;
		gunner.groundTarget = gunner.groundPosition;
		gunner.slice = slice;
		gunner.targetSlice = slice;
		
		slice.AddEnemy (gunner);
		slice.Claim (x);
		gunner.curClaim = x;
		
		return gunner;
	}

	protected override void Start () {
		base.Start ();
	}

	protected override bool Attack() {
		if (player == null) {
			TurnToGrid ();
			return false;
		}
		
		// Range is measured on the ground plane, so height differences do not count.
		Vector3 relativePosition = player.GroundTarget () - groundPosition;
		relativePosition.y = 0.0f;
		float distance = relativePosition.magnitude;
		
		RaycastHit raycastHit;		
		if (!primaryAttackCoolingDown && distance > minPrimaryAttackRange && distance < maxPrimaryAttackRange
	    	&& !Physics.Linecast (groundPosition + Vector3.up * 0.5f, player.GroundTarget() + Vector3.up * 0.5f, out raycastHit, checkLayerMask)){
			// Both cooldowns span the warning, the attack and a random gap: with a warning of 1, a
			// duration of 0.5 and a hop period of 1 to 2, movement waits 2.5 to 3.5 s.
			primaryAttackCoolDownRemaining = primaryAttackWarningPeriod + primaryAttackDuration + Random.Range(minPrimaryAttackPeriod, maxPrimaryAttackPeriod);
			primaryAttackCoolingDown = true;
			movementCoolDownRemaining = primaryAttackWarningPeriod + primaryAttackDuration + Random.Range(minHopPeriod, maxHopPeriod);
			movementCoolingDown = true;
			turnDirection = relativePosition.normalized;
			isTurning = true;
			isAttacking = true;
			StartCoroutine(WarnAndShoot ());
			return true;
		}
		else {
			TurnToGrid();
			return false;
		}
	}
	
	/// <summary>
	/// Snaps turnDirection to its dominant axis, with ties going to z, so (0.6, 0, -0.8) becomes
	/// back; this runs whenever no attack starts.
	/// </summary>
	void TurnToGrid () {
		if(Mathf.Abs (turnDirection.x) > Mathf.Abs (turnDirection.z)) {
			if(turnDirection.x < 0) {
				turnDirection = Vector3.left;
			} else {
				turnDirection = Vector3.right;
			}
		} else {
			if(turnDirection.z < 0) {
				turnDirection = Vector3.back;
			}else {
				turnDirection = Vector3.forward;
			}
		}
		isTurning = true;
	}
	
	/// <summary>
	/// The pose shows at a quarter of the warning period and the shot comes at its end: with a 1.2
	/// s period, the pose is at 0.3 s and the shot at 1.2 s.
	/// </summary>
	IEnumerator WarnAndShoot() {
		yield return new WaitForSeconds(primaryAttackWarningPeriod * 0.25f);
		//Show the attack
		Warn();
		yield return new WaitForSeconds(primaryAttackWarningPeriod * 0.75f);
		//Shoot
		Shoot();
	}

	void Warn() {
		if (primaryAttackPose != string.Empty) {
			GetComponent<Animation>().Play (primaryAttackPose);
		}
	}

	void Shoot() {
		// The bullet flies along the gunner's facing at firing time, not toward the player's
		// position at that moment.
		Vector3 offset = transform.forward;
		
		// Without a muzzle or a bullet prefab nothing spawns, but the cooldown and isAttacking are
		// still reset below.
		if (muzzleTransform != null &&  bulletProjectile != null) {
			GameObject newBullet = GameObject.Instantiate (bulletProjectile) as GameObject;
			EnemyProjectile projectile = newBullet.GetComponent<EnemyProjectile>();
			projectile.Init(muzzleTransform.position, offset, this);
			
			if (shootAudio != null) {
				// An AudioSource is needed on the gunner whenever shootAudio is set.
				GetComponent<AudioSource>().PlayOneShot(shootAudio);
			}
		}
		
		// The movement cooldown restarts from the shot with a fresh random gap, so the gunner
		// waits another warning plus duration plus hop gap.
		movementCoolDownRemaining = primaryAttackWarningPeriod + primaryAttackDuration + Random.Range(minHopPeriod, maxHopPeriod);
		movementCoolingDown = true;
		isAttacking = false;

		//Play animation
		if (primaryAttackAnimation != string.Empty) {
			GetComponent<Animation>().Play(primaryAttackAnimation);
		}
	}
	
	/// <summary>
	/// Checks in order: on a floater, step back; on the same slice as a living player, step left or
	/// right toward it; with the player on a later slice, step forward; in the same rounded column,
	/// step back; otherwise, follow the larger axis of the offset. Each branch falls back through
	/// the other directions, skipping any in failedDirections.
	/// </summary>
	protected override Vector3 ChooseDirection () {
		Vector3 direction = Vector3.zero;
		Direction directionEnum = Direction.None;
		
		Vector3 relativePosition = player.transform.position - groundPosition;
		
		if (curFloater != null) {
			direction = Vector3.back;
			directionEnum = Direction.Back;
		}
		else if (slice.Index () == player.SliceIndex () && !player.IsDead()) {
			if (relativePosition.x < 0 && !failedDirections.Contains (Direction.Left)) {
				direction = Vector3.left;
				directionEnum = Direction.Left;
			} else if (!failedDirections.Contains (Direction.Right)) {
				direction = Vector3.right;
				directionEnum = Direction.Right;
			} else if (!failedDirections.Contains (Direction.Back)) {
				direction = Vector3.back;
				directionEnum = Direction.Back;
			} else if (!failedDirections.Contains (Direction.Forward)) {
				direction = Vector3.forward;
				directionEnum = Direction.Forward;
			} 
		} 
		else if (slice.Index () < player.SliceIndex () && !player.IsDead()) {
			if (!failedDirections.Contains (Direction.Forward)) {
				direction = Vector3.forward;
				directionEnum = Direction.Forward;
			} else if (relativePosition.x < 0 && !failedDirections.Contains (Direction.Left)) {
				direction = Vector3.left;
				directionEnum = Direction.Left;
			} else if (!failedDirections.Contains (Direction.Right)) {
				direction = Vector3.right;
				directionEnum = Direction.Right;
			} else if (!failedDirections.Contains (Direction.Back)) {
				direction = Vector3.back;
				directionEnum = Direction.Back;
			} 
		} else if (Mathf.Round (groundPosition.x) == Mathf.Round (player.transform.position.x) && !player.IsDead()) {
			if (!failedDirections.Contains (Direction.Back)) {
				direction = Vector3.back;
				directionEnum = Direction.Back;
			} else if (relativePosition.x < 0 && !failedDirections.Contains (Direction.Left)) {
				direction = Vector3.left;
				directionEnum = Direction.Left;
			} else if (!failedDirections.Contains (Direction.Right)) {
				direction = Vector3.right;
				directionEnum = Direction.Right;
			} else if (!failedDirections.Contains (Direction.Forward)) {
				direction = Vector3.forward;
				directionEnum = Direction.Forward;
			} 
		} else {
			// When |x| equals |z|, the z axis is tried first.
			if (Mathf.Abs (relativePosition.x) > Mathf.Abs (relativePosition.z)) {
				if (relativePosition.x < 0 && !failedDirections.Contains (Direction.Left)) {
					direction = Vector3.left;
					directionEnum = Direction.Left;
				} else if (relativePosition.x > 0 && !failedDirections.Contains (Direction.Right)) {
					direction = Vector3.right;
					directionEnum = Direction.Right;
				} else if (relativePosition.z < 0 && !failedDirections.Contains (Direction.Back)) {
					direction = Vector3.back;
					directionEnum = Direction.Back;
				} else if (!failedDirections.Contains (Direction.Forward)) {
					direction = Vector3.forward;
					directionEnum = Direction.Forward;
				} 
			} else {
				if (relativePosition.z < 0 && !failedDirections.Contains (Direction.Back)) {
					direction = Vector3.back;
					directionEnum = Direction.Back;
				} else if (relativePosition.z > 0 && !failedDirections.Contains (Direction.Forward)) {
					direction = Vector3.forward;
					directionEnum = Direction.Forward;
				} else if (relativePosition.x < 0 && !failedDirections.Contains (Direction.Left)) {
					direction = Vector3.left;
					directionEnum = Direction.Left;
				} else if (!failedDirections.Contains (Direction.Right)) {
					direction = Vector3.right;
					directionEnum = Direction.Right;
				} 
			}				
		}
		// Recording the choice makes the next call pick another direction; when all candidates
		// have failed, Vector3.zero is returned and Direction.None is recorded.
		failedDirections.Add (directionEnum);
		return direction;
	}
}
