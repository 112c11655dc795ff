/*
 * Melee enemies are placed on a row cell through Place, which sets their ground position and
 * target, registers them with the row and claims the cell. Attack checks range and cooldown, turns
 * toward the player and starts WarnAndStrike. WarnAndStrike waits a quarter of the warning, plays
 * the pose, waits the rest, holds movement and calls Strike. ChooseDirection hands out the next
 * untried direction from failedDirections.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Trooper that closes in on the player and, after a warning pose, strikes whatever stands within
/// its reach along its facing.
/// </summary>
public class Melee : Enemy {

	public AudioClip hitAudio;
	public AudioClip missAudio;

	/// <summary>
	/// Only bit 8 is set, so the linecast in Strike tests colliders on layer 8 alone.
	/// </summary>
	private const int playerLayerMask = 1 << 8;

	public static Melee CreateRed(Slice slice, int x) {
		return Place(PrefabFactory.Instance.CreateMeleeRed(), slice, x);
	}

	public static Melee CreateHeavy(Slice slice, int x) {
		return Place(PrefabFactory.Instance.CreateMeleeHeavy(), slice, x);
	}

	protected static Melee Place(GameObject go, Slice slice, int x) {
		Melee m = go.GetComponent<Melee>();
		m.transform.position = new Vector3(x, slice.SurfaceHeight(), slice.Index());
		m.groundPosition = m.transform.position;
		m.groundTarget = m.groundPosition;
		m.slice = slice;
		m.targetSlice = slice;
		slice.AddEnemy(m);
		slice.Claim(x);
		m.curClaim = x;
		return m;
	}

	protected override bool Attack() {
		// The gap is measured flat: y is zeroed so height differences never block or allow an
		// attack.
		Vector3 reach = player.GroundTarget() - groundPosition;
		reach.y = 0;
		float distance = reach.magnitude;
		// Range bounds are exclusive; with min 1 and max 3, a gap of 2 attacks but gaps of 1 or 3
		// do not.
		if (primaryAttackCoolingDown || distance <= minPrimaryAttackRange || distance >= maxPrimaryAttackRange) {
			return false;
		}
		// The cooldown spans warning, strike and a random pause, so a new attack cannot begin
		// while this one runs.
		primaryAttackCoolDownRemaining = primaryAttackWarningPeriod + primaryAttackDuration + Random.Range(minPrimaryAttackPeriod, maxPrimaryAttackPeriod);
		primaryAttackCoolingDown = true;
		turnDirection = reach.normalized;
		isTurning = true;
		isAttacking = true;
		StartCoroutine(WarnAndStrike());
		return true;
	}

	private IEnumerator WarnAndStrike() {
		yield return new WaitForSeconds(primaryAttackWarningPeriod * 0.25f);
		if (primaryAttackPose != string.Empty) {
			GetComponent<Animation>().Play(primaryAttackPose);
		}
		yield return new WaitForSeconds(primaryAttackWarningPeriod * 0.75f);
		isAttacking = false;
		// Movement stays held for the strike's duration plus a random hop pause.
		movementCoolDownRemaining = primaryAttackDuration + Random.Range(minHopPeriod, maxHopPeriod);
		movementCoolingDown = true;
		Strike();
		if (primaryAttackAnimation != string.Empty) {
			GetComponent<Animation>().Play(primaryAttackAnimation);
		}
	}

	// The blow lands along the current facing, so a player who stepped away during the warning is
	// missed.
	protected virtual void Strike() {
		Vector3 from = groundPosition + Vector3.up * 0.5f;
		RaycastHit hit;
		// The line starts half a unit above ground and runs along the facing at the time of the
		// strike.
		bool landed = Physics.Linecast(from, from + transform.forward * maxPrimaryAttackRange, out hit, playerLayerMask);
		if (landed) {
			MainPlayer.Instance.Damage(primaryAttackDamage, false);
		}
		AudioClip clip = landed ? hitAudio : missAudio;
		if (clip != null) {
			GetComponent<AudioSource>().PlayOneShot(clip);
		}
	}

	// Steps along the larger gap to the player first, then the other axis toward the player, then
	// away sideways; on a floater it only steps back.
	protected override Vector3 ChooseDirection() {
		Vector3 toPlayer = player.transform.position - groundPosition;
		// An x gap of exactly 0 counts as Right.
		Direction side = toPlayer.x < 0 ? Direction.Left : Direction.Right;
		Direction away = toPlayer.x < 0 ? Direction.Right : Direction.Left;
		Direction depth = toPlayer.z < 0 ? Direction.Back : Direction.Forward;
		Direction[] order;
		if (curFloater != null) {
			order = new Direction[] { Direction.Back };
		} else if (Mathf.Abs(toPlayer.x) > Mathf.Abs(toPlayer.z)) {
			order = new Direction[] { side, depth, away };
		} else {
			order = new Direction[] { depth, side, away };
		}
		foreach (Direction d in order) {
			if (!failedDirections.Contains(d)) {
				// Each call records its pick before returning it, so repeated calls move down the
				// order.
				failedDirections.Add(d);
				switch (d) {
				case Direction.Back: return Vector3.back;
				case Direction.Forward: return Vector3.forward;
				case Direction.Left: return Vector3.left;
				default: return Vector3.right;
				}
			}
		}
		// With every direction tried, None is recorded and no step is made.
		failedDirections.Add(Direction.None);
		return Vector3.zero;
	}
}
