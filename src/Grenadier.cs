/*
 * Enemy that lobs grenades. Create places it on a slice's surface at column x and claims that
 * cell. Attack fires only when off cooldown, inside the range band and with no layer-10 collider
 * between it and the player. It then sets cooldowns, faces the player and starts a coroutine that
 * shows a warning pose, plays the throw and spawns a Grenade from the hand. ChooseDirection picks
 * a grid step toward the player.
 */
using UnityEngine;
using System.Collections;
using static MapGenerator;

public class Grenadier : Enemy {
	public Transform handTransform;

	/// <summary>
	/// Only layer 10 (value 1024) is tested by the line of sight check.
	/// </summary>
	int checkLayerMask = 1 << 10;

	public new static Grenadier Create (Slice slice, int x) {
		GameObject gameObject = PrefabFactory.Instance.CreateGrenadier ();
		
		Grenadier grenadier;
		grenadier = gameObject.GetComponent<Grenadier> ();
		// Grid placement: x is the column, the height comes from the slice surface, and z is the
		// slice index.
		grenadier.transform.position = new Vector3 (x, slice.SurfaceHeight(), slice.Index ());
		grenadier.groundPosition = grenadier.transform.position;
		grenadier.groundTarget = grenadier.groundPosition;
		grenadier.slice = slice;
		grenadier.targetSlice = slice;
		
		slice.AddEnemy (grenadier);
		slice.Claim (x);
		grenadier.curClaim = x;
		
		return grenadier;
	}

	protected override void Start () {
		base.Start ();
	}

	protected override bool Attack() {
		if (player == null) {
			TurnToGrid ();
			return false;
		}
		
		// Distance is measured on the ground plane only, so height differences do not affect
		// range.
		Vector3 relativePosition = player.GroundTarget () - groundPosition;
		relativePosition.y = 0.0f;
		float distance = relativePosition.magnitude;
		
		RaycastHit raycastHit;		
		if (!primaryAttackCoolingDown && distance > minPrimaryAttackRange && distance < maxPrimaryAttackRange
		    && !Physics.Linecast (groundPosition + Vector3.up * 0.5f, player.GroundTarget() + Vector3.up * 0.5f, out raycastHit, checkLayerMask)){
			// The cooldown covers the warning, the attack and a random gap: with a warning of 1, a
			// duration of 0.5 and a gap of 2 to 4, the next throw is 3.5 to 5.5 s away.
			// movementCoolingDown stays false until LaunchGrenade sets it.
			primaryAttackCoolDownRemaining = primaryAttackWarningPeriod + primaryAttackDuration + Random.Range(minPrimaryAttackPeriod, maxPrimaryAttackPeriod);
			primaryAttackCoolingDown = true;
			movementCoolDownRemaining = 0.5f;
			movementCoolingDown = false;
			turnDirection = relativePosition.normalized;
			isTurning = true;
			isAttacking = true;
			StartCoroutine(WarnAndThrow (distance));
			return true;
		}
		else {
			TurnToGrid();
			return false;
		}
	}
	
	/// <summary>
	/// Snaps turnDirection to its dominant axis, with ties going to z: (0.6, 0, -0.8) becomes back
	/// and (-0.9, 0, 0.3) becomes left.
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
	/// The pose shows at a quarter of the warning period and the throw starts at its end: with a 2
	/// s period, the pose is at 0.5 s and the throw at 2 s.
	/// </summary>
	IEnumerator WarnAndThrow(float distance) {
		yield return new WaitForSeconds(primaryAttackWarningPeriod * 0.25f);
		//Show the attack
		Warn();
		yield return new WaitForSeconds(primaryAttackWarningPeriod * 0.75f);
		//Launch
		Throw(distance);
	}

	void Warn() {
		if (primaryAttackPose != string.Empty) {
			GetComponent<Animation>().Play (primaryAttackPose);
		}
	}

	void Throw(float distance) {
		//Play animation
		if (primaryAttackAnimation != string.Empty) {
			GetComponent<Animation>().Play(primaryAttackAnimation);
			// The grenade leaves the hand only after the throw clip's full length has played.
			StartCoroutine(WaitThenLaunchGrenade(GetComponent<Animation>().GetClip(primaryAttackAnimation).length, distance));
		}
		else {
			LaunchGrenade(distance);
		}
	}
	
	IEnumerator WaitThenLaunchGrenade (float waitTime, float distance) {
		yield return new WaitForSeconds (waitTime);

		LaunchGrenade (distance);
	}

	void LaunchGrenade (float distance) {
		Grenade projectile = Grenade.Create(handTransform.position, handTransform.rotation);
		// The launch direction mixes two parts forward with one part up, about 26.6° above
		// horizontal. The magnitude scales with distance, so a target 4 units away gets 2200, and
		// Gibs.AddForce adds a random upward boost on top.
		projectile.AddForce((transform.forward * 2.0f + transform.up).normalized * 550.0f * distance);
		projectile.AddTorque(projectile.transform.right * -2000);
		
		// isAttacking ends here at the release, and movement may resume 0.5 s later.
		movementCoolDownRemaining = 0.5f;
		movementCoolingDown = true;
		isAttacking = false;
	}

	/// <summary>
	/// Branches are checked in order: on a floater, step back; on the same slice as a living
	/// player, step left or right toward it; with the player on a later slice, step forward; in the
	/// same rounded column, step back; otherwise, follow the larger axis of the offset. Each branch
	/// skips directions already in failedDirections.
	/// </summary>
	protected override Vector3 ChooseDirection () {
		Vector3 direction = Vector3.zero;
		Direction directionEnum = Direction.None;
		Vector3 relativePosition = player.transform.position - groundPosition;

		if (curFloater != null) {
			direction = Vector3.back;
			directionEnum = Direction.Back;
		}
		else if(slice.Index () == player.SliceIndex () && !player.IsDead()) {
			if(relativePosition.x < 0 && !failedDirections.Contains(Direction.Left)) {
				direction = Vector3.left;
				directionEnum = Direction.Left;
			}
			else if(!failedDirections.Contains(Direction.Right)){
				direction = Vector3.right;
				directionEnum = Direction.Right;
			}
			else if(!failedDirections.Contains(Direction.Back)){
				direction = Vector3.back;
				directionEnum = Direction.Back;
			}
			else if(!failedDirections.Contains(Direction.Forward)){
				direction = Vector3.forward;
				directionEnum = Direction.Forward;
			}
		}
		else if(slice.Index () < player.SliceIndex () && !player.IsDead()) {
			if(!failedDirections.Contains(Direction.Forward)){
				direction = Vector3.forward;
				directionEnum = Direction.Forward;
			}
			else if(relativePosition.x < 0 && !failedDirections.Contains(Direction.Left)) {
				direction = Vector3.left;
				directionEnum = Direction.Left;
			}
			else if(!failedDirections.Contains(Direction.Right)){
				direction = Vector3.right;
				directionEnum = Direction.Right;
			}
			else if(!failedDirections.Contains(Direction.Back)){
				direction = Vector3.back;
				directionEnum = Direction.Back;
			}
		}
		else if(Mathf.Round (groundPosition.x) == Mathf.Round (player.transform.position.x) && !player.IsDead()) {
			if(!failedDirections.Contains(Direction.Back)){
				direction = Vector3.back;
				directionEnum = Direction.Back;
			}
			else if(relativePosition.x < 0 && !failedDirections.Contains(Direction.Left)) {
				direction = Vector3.left;
				directionEnum = Direction.Left;
			}
			else if(!failedDirections.Contains(Direction.Right)){
				direction = Vector3.right;
				directionEnum = Direction.Right;
			}
			else if(!failedDirections.Contains(Direction.Forward)){
				direction = Vector3.forward;
				directionEnum = Direction.Forward;
			}
		}
		else {
			if(Mathf.Abs (relativePosition.x) > Mathf.Abs (relativePosition.z)) {
				if(relativePosition.x < 0 && !failedDirections.Contains(Direction.Left)) {
					direction = Vector3.left;
					directionEnum = Direction.Left;
				}
				else if(relativePosition.x > 0 && !failedDirections.Contains(Direction.Right)) {
					direction = Vector3.right;
					directionEnum = Direction.Right;
				}
				else if(relativePosition.z < 0 && !failedDirections.Contains(Direction.Back)) {
					direction = Vector3.back;
					directionEnum = Direction.Back;
				}
				else if(!failedDirections.Contains(Direction.Forward)){
					direction = Vector3.forward;
					directionEnum = Direction.Forward;
				}
			}
			else {
				if(relativePosition.z < 0 && !failedDirections.Contains(Direction.Back)) {
					direction = Vector3.back;
					directionEnum = Direction.Back;
				}
				else if(relativePosition.z > 0 && !failedDirections.Contains(Direction.Forward)) {
					direction = Vector3.forward;
					directionEnum = Direction.Forward;
				}
				else if(relativePosition.x < 0 && !failedDirections.Contains(Direction.Left)) {
					direction = Vector3.left;
					directionEnum = Direction.Left;
				}
				else if(!failedDirections.Contains(Direction.Right)){
					direction = Vector3.right;
					directionEnum = Direction.Right;
				}
			}
		}
		// Recording the choice makes the next call fall through to another direction; when every
		// candidate has failed, Vector3.zero is returned and Direction.None is recorded.
		failedDirections.Add (directionEnum);
		return direction;
	}
}
