using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Represents a rex dinosaur enemy.
/// </summary>
public class Rex : Enemy
{
    /// <summary>
    /// The collider to be turned off until the rex is supposed to bite.
    /// </summary>
    public Collider damageCollider;
    /// <summary>
    /// The collider to be turned on until the rex is supposed to bite.
    /// </summary>
    public Collider gibEaterCollider;
    /// <summary>
    /// The name of the animation to play upon hitting a player with a short range attack.
    /// </summary>
    public string shortAttackAnim = string.Empty;
    /// <summary>
    /// The name of the animation to play upon hitting a player with a long range attack.
    /// </summary>
    public string longAttackAnim = string.Empty;
    /// <summary>
    /// The sound to play when a bite hits.
    /// </summary>
    public AudioClip biteHitAudio;
    /// <summary>
    /// The sound to play when a bite misses.
    /// </summary>
    public AudioClip biteMissAudio;
    /// <summary>
    /// The layer mask to test against to determine if a player has been hit.
    /// </summary>
    private const int biteLayerMask = 1 << 8;
    /// <summary>
    /// Flag indicating whether or not a rex has been instantiated.
    /// </summary>
    private static bool rexExists;
    /// <summary>
    /// The slice index at which the next Rex is allowed to be created.
    /// </summary>
    private static int nextRexIndex = 65;
    /// <summary>
    /// The time at which the last rex was created.
    /// </summary>
    private static float lastRexTime;
    /// <summary>
    /// The minimum physical distance between temporally adjacent rexes.
    /// </summary>
    private const int minRexPhysicalSpacing = 50;
    /// <summary>
    /// The maximum physical distance between temporally adjacent rexes.
    /// </summary>
    private const int maxRexPhysicalSpacing = minRexPhysicalSpacing+30;
    /// <summary>
    /// The minimum temporal distance between spatially adjacent rexes.
    /// </summary>
    private const float minRexTemporalSpacing = 15;

    /// <summary>
    /// Resets the rex state between levels.
    /// </summary>
    public static void ResetRexState()
    {
        // Clearing all three statics lets the next level spawn a rex from slice 65 onward with no
        // leftover time gate.
        lastRexTime = 0;
        rexExists = false;
        nextRexIndex = 65;
    }

    /// <summary>
    /// Turns on the rex trigger to allow players to get bitten.
    /// </summary>
    public void EnableBiting()
    {
        if (damageCollider != null)
            damageCollider.enabled = true;

        if (gibEaterCollider != null)
            gibEaterCollider.enabled = true;
    }

    /// <summary>
    /// Turns off the rex trigger to prevent players from getting bitten.
    /// </summary>
    public void DisableBiting()
    {
        if (damageCollider != null)
            damageCollider.enabled = false;

        if (gibEaterCollider != null)
            gibEaterCollider.enabled = false;
    }

    /// <summary>
    /// Attempts to create a new rex on the specified slice.
    /// </summary>
    /// <param name="slice">The slice to attempt to create a rex on.</param>
    /// <returns>The rex, if instantiation was OK; otherwise null.</returns>
    public static Rex TryCreate(Slice slice)
    {
        if (rexExists)
            return null;

        // Both gates must pass: the slice must be at or past the spacing index, and at least 15
        // seconds must have passed since the last spawn.
        if (slice.Index() < nextRexIndex || Time.time - lastRexTime < minRexTemporalSpacing)
            return null;

        // Random.Range with ints excludes the upper bound, so x is in -5..14.
        int x = UnityEngine.Random.Range(-5, 15);
        GameObject obj = PrefabFactory.Instance.CreateRex();
        Rex rex = obj.GetComponent<Rex>();
        rex.transform.position = new Vector3(x, slice.SurfaceHeight(), slice.Index());
        // Ground position and target start equal, so the rex begins standing still on its spawn
        // cell.
        rex.groundPosition = rex.transform.position;
        rex.groundTarget = rex.groundPosition;
        rex.slice = slice;
        rex.targetSlice = slice;
        // The slice is told about the rex before the statics are updated, so a later TryCreate in
        // the same frame already sees rexExists.
        slice.AddEnemy(rex);
        rexExists = true;
        // The next index lands 50..79 slices ahead, since the int Range excludes 80; for example
        // slice 70 gives 120..149.
        nextRexIndex = slice.Index() + UnityEngine.Random.Range(minRexPhysicalSpacing, maxRexPhysicalSpacing);
        lastRexTime = Time.time;
        return rex;
    }

    /// <summary>
    /// Called when the rex self-destructs.
    /// </summary>
    protected override void OnDestroy()
    {
        // Clearing the flag here is what allows TryCreate to spawn another rex once this one is
        // gone.
        rexExists = false;
        base.OnDestroy();
    }

    /// <summary>
    /// Called when the object is initialized.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        // Both bite colliders start off; only EnableBiting turns them back on.
        DisableBiting();
    }

    /// <summary>
    /// Attempts to perform an attack by biting a player.
    /// </summary>
    /// <returns>True if the enemy attacked; otherwise false.</returns>
    protected override bool Attack()
    {
        if (player == null)
        {
            TurnToGrid();
            return false;
        }

        // Bite player
        Vector3 pos = player.GroundTarget() - groundPosition;
        // The vertical difference is dropped so range checks measure only ground distance.
        pos.y = 0;
        float mag = pos.magnitude;

        // If not on cooldown and within attack range, bite
        if (!primaryAttackCoolingDown &&
            mag > minPrimaryAttackRange &&
            mag < maxPrimaryAttackRange)
        {
            // The cooldown covers the warning and the attack plus a random idle gap, so a new bite
            // cannot begin while the coroutine is still running.
            primaryAttackCoolDownRemaining = primaryAttackWarningPeriod + primaryAttackDuration + UnityEngine.Random.Range(minPrimaryAttackPeriod, maxPrimaryAttackPeriod);
            primaryAttackCoolingDown = true;

            // Stop moving to bite
            movementCoolDownRemaining = 0;
            // Movement cooldown is cleared here; Bite sets it to 2 seconds once the attack ends.
            movementCoolingDown = false;
            turnDirection = pos.normalized;
            isTurning = true;
            isAttacking = true;

            // Don't allow movement
            StartCoroutine(WarnAndBite());

            return true;
        }
        else
        {
            TurnToGrid();
            return false;
        }
    }

    /// <summary>
    /// Turns to the nearest direction on the grid.
    /// </summary>
    private void TurnToGrid()
    {
        // The direction snaps to whichever axis dominates; a tie goes to the z axis.
        if (Mathf.Abs(turnDirection.x) > Mathf.Abs(turnDirection.z))
        {
            if (turnDirection.x < 0)
                turnDirection = Vector3.left;
            else
                turnDirection = Vector3.right;
        }
        else
        {
            if (turnDirection.z < 0)
                turnDirection = Vector3.back;
            else
                turnDirection = Vector3.forward;
        }

        isTurning = true;
    }

    /// <summary>
    /// Gives the warning animation some time to play out before playing the attack animation.
    /// </summary>
    private IEnumerator WarnAndBite()
    {
        // The warning pose starts after a quarter of the warning period, and the bite comes after
        // the remaining three quarters.
        yield return new WaitForSeconds(primaryAttackWarningPeriod * 0.25f);

        WarnBite();

        yield return new WaitForSeconds(primaryAttackWarningPeriod * 0.75f);

        Bite();
    }

    /// <summary>
    /// Plays the warning animation when the rex is preparing to bite.
    /// </summary>
    private void WarnBite()
    {
        if (primaryAttackPose != string.Empty)
            GetComponent<Animation>().Play(primaryAttackPose);
    }

    /// <summary>
    /// Plays the bite animation.
    /// </summary>
    private void Bite()
    {
        // Stop trying to move (make sure we stop) and allow movement
        isAttacking = false;
        // After biting, the rex waits 2 seconds before it moves again.
        movementCoolDownRemaining = 2.0f;
        movementCoolingDown = true;

        // Play hit audio
        if (biteHitAudio != null)
            GetComponent<AudioSource>().PlayOneShot(biteHitAudio);

        // Play attack animation
        Vector3 playerPosition = player.GroundPosition() - groundPosition;
        playerPosition.y = 0.0f;

        string attackAnimation = string.Empty;
        // A ground distance over 1.6 units picks the long attack animation; 1.6 or less picks the
        // short one.
        if (playerPosition.magnitude > 1.6f)
            attackAnimation = longAttackAnim;
        else
            attackAnimation = shortAttackAnim;

        if (attackAnimation != string.Empty)
            GetComponent<Animation>().Play(attackAnimation);
    }
    #region Exploration
    /// <summary>
    /// Chooses the next direction to take on a straight line away from the player (for exploration behavior).
    /// </summary>
    /// <returns>The starting direction.</returns>
    protected override Vector3 ChooseDirection()
    {
        if (player.IsDead())
        {
            // With the player dead, the rex walks off toward whichever side is nearer, using x = 5
            // as the dividing line.
            if (groundPosition.x < 5.0f)
                return Vector3.left;
            else
                return Vector3.right;
        }

        Vector3 d = Vector3.zero;
        Direction direction = Direction.None;
        Vector3 diff = player.transform.position - groundPosition;

        // While a floater is set, the rex always heads back.
        if (curFloater != null)
        {
            d = Vector3.back;
            direction = Direction.Back;
        }
        // Prefer to attack ideal side of player
        else if (slice.Index() == player.SliceIndex() && !player.IsDead())
        {
            if (diff.x < 0 && !failedDirections.Contains(Direction.Left))
            {
                d = Vector3.left;
                direction = Direction.Left;
            }
            else if (!failedDirections.Contains(Direction.Right))
            {
                d = Vector3.right;
                direction = Direction.Right;
            }
            else if (!failedDirections.Contains(Direction.Back))
            {
                d = Vector3.back;
                direction = Direction.Back;
            }
            else if (!failedDirections.Contains(Direction.Forward))
            {
                d = Vector3.forward;
                direction = Direction.Forward;
            }
        }
        else if (slice.Index() < player.SliceIndex() && !player.IsDead())
        {
            if (!failedDirections.Contains(Direction.Forward))
            {
                d = Vector3.forward;
                direction = Direction.Forward;
            }
            else if (diff.x < 0 && !failedDirections.Contains(Direction.Left))
            {
                d = Vector3.left;
                direction = Direction.Left;
            }
            else if (!failedDirections.Contains(Direction.Right))
            {
                d = Vector3.right;
                direction = Direction.Right;
            }
            else if (!failedDirections.Contains(Direction.Back))
            {
                d = Vector3.back;
                direction = Direction.Back;
            }
        }
        else if (Mathf.Round(groundPosition.x) == Mathf.Round(player.transform.position.x) && !player.IsDead())
        {
            if (!failedDirections.Contains(Direction.Back))
            {
                d = Vector3.back;
                direction = Direction.Back;
            }
            else if (diff.x < 0 && !failedDirections.Contains(Direction.Left))
            {
                d = Vector3.left;
                direction = Direction.Left;
            }
            else if (!failedDirections.Contains(Direction.Right))
            {
                d = Vector3.right;
                direction = Direction.Right;
            }
            else if (!failedDirections.Contains(Direction.Forward))
            {
                d = Vector3.forward;
                direction = Direction.Forward;
            }
        }
        // Otherwise, we want to go towards the player
        else
        {
            if (Mathf.Abs(diff.x) > Mathf.Abs(diff.z))
            {
                if (diff.x < 0 && !failedDirections.Contains(Direction.Left))
                {
                    d = Vector3.left;
                    direction = Direction.Left;
                }
                else if (diff.x > 0 && !failedDirections.Contains(Direction.Right))
                {
                    d = Vector3.right;
                    direction = Direction.Right;
                }
                else if (diff.z < 0 && !failedDirections.Contains(Direction.Back))
                {
                    d = Vector3.back;
                    direction = Direction.Back;
                }
                else if (!failedDirections.Contains(Direction.Forward))
                {
                    d = Vector3.forward;
                    direction = Direction.Forward;
                }
            }
            else
            {
                if (diff.z < 0 && !failedDirections.Contains(Direction.Back))
                {
                    d = Vector3.back;
                    direction = Direction.Back;
                }
                else if (diff.z > 0 && !failedDirections.Contains(Direction.Forward))
                {
                    d = Vector3.forward;
                    direction = Direction.Forward;
                }
                else if (diff.x < 0 && !failedDirections.Contains(Direction.Left))
                {
                    d = Vector3.left;
                    direction = Direction.Left;
                }
                else if (!failedDirections.Contains(Direction.Right))
                {
                    d = Vector3.right;
                    direction = Direction.Right;
                }
            }
        }

        // Each choice is recorded as failed so the next call tries another direction; when all
        // four are already listed, None is recorded and a zero vector is returned.
        failedDirections.Add(direction);
        return d;
    }

    /// <summary>
    /// Determines whether or not a rex should step onto the specified exploration direction.
    /// </summary>
    /// <param name="s">The slice to test.</param>
    /// <returns>True if the slice should be filtered, otherwise false.</returns>
    protected override bool FilterSlice(Slice s)
    {
        // These slice types are never entered by a rex.
        if (s is Lava || s is Desert || s is ForestPlatforms || s is Town || s is TownRoad)
            return true;

        return false;
    }
    #endregion
}
