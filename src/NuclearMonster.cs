/*
 * Drives an enemy with two attacks: a ranged spit and a close swipe. Attack starts at most one
 * attack per call and sets its cooldown, turn direction and the attacking flag. It then starts a
 * coroutine that plays a warning pose a quarter of the way through the warning period and resolves
 * the attack after the other three quarters. When no attack starts, the facing snaps to the
 * nearest grid axis. ChooseDirection picks a step toward the player from slice depth and column,
 * skips directions already in failedDirections, and records each choice there.
 */
using UnityEngine;
using System.Collections;
public class NuclearMonster : Enemy {

	public Transform mouthTransform;
	public AudioClip spitAudio;
	public AudioClip swipeHitAudio;
	public AudioClip swipeMissAudio;
	public GameObject spitProjectile;
	
	protected override void Start() {
		base.Start();
	}

	/// <summary>
	/// Returns true only when it starts an attack. Spit is tested first, so it wins wherever the
	/// two range bands overlap. Distance is horizontal because y is zeroed before taking the
	/// magnitude.
	/// </summary>
	protected override bool Attack() {
		if (player == null) {
			TurnToGrid();
			return false;
		}
		Vector3 directionToPlayer = player.GroundTarget() - groundPosition;
		directionToPlayer.y = 0;
		float distanceToPlayer = directionToPlayer.magnitude;
		
		RaycastHit hit;
		// Spit needs the distance strictly inside its band and no collider on spitLayerMask
		// between points half a unit above both ground positions.
		if (!primaryAttackCoolingDown && distanceToPlayer > minPrimaryAttackRange && distanceToPlayer < maxPrimaryAttackRange && !Physics.Linecast(groundPosition + Vector3.up * 0.5f, player.GroundTarget() + Vector3.up * 0.5f, out hit, spitLayerMask)) {
			// Cooldown spans warning, attack and a random pause, e.g. warning 1, duration 0.5 and
			// a roll of 2 give 3.5 seconds before the next spit.
			primaryAttackCoolDownRemaining = primaryAttackWarningPeriod + primaryAttackDuration + Random.Range(minPrimaryAttackPeriod, maxPrimaryAttackPeriod);
			primaryAttackCoolingDown = true;
			// Movement cooldown is left inactive here; Spit and Grab turn it on when the attack
			// resolves.
			movementCoolDownRemaining = 0.5f;
			movementCoolingDown = false;
			turnDirection = directionToPlayer.normalized;
			isTurning = true;
			isAttacking = true;
			StartCoroutine(WarnAndSpit());
			return true;
		}
		else if (!secondaryAttackCoolingDown && distanceToPlayer > minSecondaryAttackRange && distanceToPlayer < maxSecondaryAttackRange) {
			secondaryAttackCoolDownRemaining = secondaryAttackWarningPeriod + secondaryAttackDuration + Random.Range(minSecondaryAttackPeriod, maxSecondaryAttackPeriod);
			secondaryAttackCoolingDown = true;
			movementCoolDownRemaining = 0;
			movementCoolingDown = false;
			turnDirection = directionToPlayer.normalized;
			isTurning = true;
			isAttacking = true;
			StartCoroutine(WarnAndGrab());
			return true;
		}
		TurnToGrid();
		return false;
	}
	
	private void TurnToGrid() {
		// Keeps the larger of the x and z components and drops the other; a tie goes to z. For
		// example, (0.6, 0, -0.8) becomes back, and (0.8, 0, 0.8) becomes forward.
		if (Mathf.Abs(turnDirection.x) > Mathf.Abs(turnDirection.z)) {
			if (turnDirection.x < 0) {
				turnDirection = Vector3.left;
			}
			else {
				turnDirection = Vector3.right;
			}
		}
		else {
			if (turnDirection.z < 0) {
				turnDirection = Vector3.back;
			}
			else {
				turnDirection = Vector3.forward;
			}
		}
		
		isTurning = true;
	}
	
	/// <summary>
	/// The two waits add up to one full warning period, so the hit lands exactly
	/// secondaryAttackWarningPeriod after Attack started it; WarnAndSpit times the spit the same
	/// way.
	/// </summary>
	private IEnumerator WarnAndGrab() {
		yield return new WaitForSeconds(secondaryAttackWarningPeriod*0.25f);
		WarnGrab();
		yield return new WaitForSeconds(secondaryAttackWarningPeriod*0.75f);
		Grab();
	}
	
	private IEnumerator WarnAndSpit() {
		yield return new WaitForSeconds(primaryAttackWarningPeriod*0.25f);
		WarnSpit();
		yield return new WaitForSeconds(primaryAttackWarningPeriod*0.75f);
		Spit();
	}
	
	private void WarnGrab() {
		if (secondaryAttackPose != string.Empty) {
			GetComponent<Animation>().Play(secondaryAttackPose);
		}
	}
	
	private void WarnSpit() {
		if (primaryAttackPose != string.Empty) {
			GetComponent<Animation>().Play(primaryAttackPose);
		}
	}
	
	/// <summary>
	/// Selects only physics layer 8 for the swipe cast.
	/// </summary>
	private const int grabLayerMask = 1 << 8;
	
	/// <summary>
	/// Casts from half a unit above the ground along the current facing for
	/// maxSecondaryAttackRange. Any layer-8 hit damages MainPlayer.Instance, whatever collider was
	/// struck. A hit pauses movement for 2 seconds and a miss for 0.5.
	/// </summary>
	private void Grab() {
		isAttacking = false;
		RaycastHit hit;
		if (Physics.Linecast(groundPosition+Vector3.up*0.5f,groundPosition+Vector3.up*0.5f+transform.forward.normalized*maxSecondaryAttackRange, out hit, grabLayerMask)) {
			
			MainPlayer.Instance.Damage(secondaryAttackDamage, false);
			movementCoolDownRemaining = 2f;
			movementCoolingDown = true;
			
			if (swipeHitAudio != null) {
				GetComponent<AudioSource>().PlayOneShot(swipeHitAudio);
			}
		}
		else {
			movementCoolDownRemaining = 0.5f;
			movementCoolingDown = true;
			
			if (swipeMissAudio != null) {
				GetComponent<AudioSource>().PlayOneShot(swipeMissAudio);
			}
		}

		if (secondaryAttackAnimation != string.Empty ) {
			GetComponent<Animation>().Play(secondaryAttackAnimation);
		}
	}
	
	/// <summary>
	/// Selects only physics layer 10 for the spit line-of-sight check in Attack.
	/// </summary>
	private const int spitLayerMask = 1 << 10;
	
	/// <summary>
	/// Fires along the facing the enemy has when the warning ends, not straight at the player's
	/// current position. Without a mouth or projectile prefab nothing is fired, but the cooldown
	/// and animation still apply.
	/// </summary>
	private void Spit() {
		Vector3 directionToPlayer = transform.forward;
		
		if (mouthTransform != null && spitProjectile != null) {
			GameObject p = GameObject.Instantiate(spitProjectile) as GameObject;

			EnemyProjectile ep = p.GetComponent<EnemyProjectile>();
			ep.Init(mouthTransform.position, directionToPlayer, this);
			
			if (spitAudio != null) {
				GetComponent<AudioSource>().PlayOneShot(spitAudio);
			}
		}

		movementCoolDownRemaining = 0.5f;
		movementCoolingDown = true;
		isAttacking = false;
		
		if (primaryAttackAnimation != string.Empty ) {
		GetComponent<Animation>().Play(primaryAttackAnimation);
		}
	}

	/// <summary>
	/// Each branch tries directions in its own priority order and skips those already failed.
	/// Example at the player's depth: the monster is at x=5 and the player at x=2, so difference.x
	/// is -3 and Left is picked unless it has failed. If Left has failed, Right is tried next even
	/// though the player is to the left.
	/// </summary>
	protected override Vector3 ChooseDirection() {

		Vector3 direction = Vector3.zero;
		Direction newDirection = Direction.None;

		Vector3 difference = player.transform.position - groundPosition;

		// A non-null curFloater forces Back and ignores failedDirections.
		if (curFloater != null) {
			direction = Vector3.back;
			newDirection = Direction.Back;
		}
		// At same depth as player
		else if (slice.Index() == player.SliceIndex() && !player.IsDead()) {

			if (difference.x < 0 && !failedDirections.Contains(Direction.Left)) {
				direction = Vector3.left;
				newDirection = Direction.Left;
			}
			else if (!failedDirections.Contains(Direction.Right)) {
				direction = Vector3.right;
				newDirection = Direction.Right;
			}
			else if (!failedDirections.Contains(Direction.Back)) {
				direction = Vector3.back;
				newDirection = Direction.Back;
			}
			else if (!failedDirections.Contains(Direction.Forward)) {
				direction = Vector3.forward;
				newDirection = Direction.Forward;
			}
		}
		// Behind player depth
		else if (slice.Index() < player.SliceIndex() && !player.IsDead()) {
			// need to move forward
			if (!failedDirections.Contains(Direction.Forward)) {
				direction = Vector3.forward;
				newDirection = Direction.Forward;
			}
			else if (difference.x < 0 && !failedDirections.Contains(Direction.Left)) {
				direction = Vector3.left;
				newDirection = Direction.Left;
			}
			else if (!failedDirections.Contains(Direction.Right)) {
				direction = Vector3.right;
				newDirection = Direction.Right;
			}
			else if (!failedDirections.Contains(Direction.Back)) {
				direction = Vector3.back;
				newDirection = Direction.Back;
			}
		}
		// Not behind player depth, but in row of player
		else if (Mathf.Round(groundPosition.x) == Mathf.Round(player.transform.position.x) && !player.IsDead()) {
			if (!failedDirections.Contains(Direction.Back)) {
				direction = Vector3.back;
				newDirection = Direction.Back;
			}
			else if (difference.x < 0 && !failedDirections.Contains(Direction.Left)) {
				direction = Vector3.left;
				newDirection = Direction.Left;
			}
			else if (!failedDirections.Contains(Direction.Right)) {
				direction = Vector3.right;
				newDirection = Direction.Right;
			}
			else if (!failedDirections.Contains(Direction.Forward)) {
				direction = Vector3.forward;
				newDirection = Direction.Forward;
			}
		}
		// Move toward the player diagonally
		else {
			// Move left or right
			if (Mathf.Abs(difference.x) > Mathf.Abs(difference.z)) {
				if (difference.x < 0 && !failedDirections.Contains(Direction.Left)) {
					direction = Vector3.left;
					newDirection = Direction.Left;
				}
				else if (difference.x > 0 && !failedDirections.Contains(Direction.Right)) {
					direction = Vector3.right;
					newDirection = Direction.Right;
				}
				else if (difference.z < 0 && !failedDirections.Contains(Direction.Back)) {
					direction = Vector3.back;
					newDirection = Direction.Back;
				}
				else if (!failedDirections.Contains(Direction.Forward)) {
					direction = Vector3.forward;
					newDirection = Direction.Forward;
				}
			}
			// Move forward or backward
			else {
				if (difference.z < 0 && !failedDirections.Contains(Direction.Back)) {
					direction = Vector3.back;
					newDirection = Direction.Back;
				}
				else if (difference.z > 0 && !failedDirections.Contains(Direction.Forward)) {
					direction = Vector3.forward;
					newDirection = Direction.Forward;
				}
				else if (difference.x < 0 && !failedDirections.Contains(Direction.Left)) {
					direction = Vector3.left;
					newDirection = Direction.Left;
				}
				else if (!failedDirections.Contains(Direction.Right)) {
					direction = Vector3.right;
					newDirection = Direction.Right;
				}
			}
		}
		
		// Recording the choice makes the next call try something else. When every direction has
		// failed, None is recorded and a zero vector is returned.
		failedDirections.Add(newDirection);
		return direction;
	}
}
