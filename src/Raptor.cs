/*
 * Grid-walking raptor enemy built on Enemy; static factories place it on a slice and claim its
 * column. Attack decides each time whether to start a bite or snap the facing to an axis.
 * ChooseDirection picks the next step toward the player, skipping directions that already failed.
 * A bite is a timed coroutine: a warning pose at a quarter of the warning period, then a linecast
 * along the facing that damages the player on a hit. The indo variant is limited to one at a time
 * through a static flag and only accepts TownRoad slices.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Raptor : Enemy {
    
    [SerializeField]
    private bool indo;

    private static bool indoExists = false;


    public AudioClip biteHitAudio;
    public AudioClip biteMissAudio;

    /// <summary>
    /// Only bit 8 is set, so the bite linecast checks layer 8 alone.
    /// </summary>
    private const int biteLayerMask = 1 << 8;

    /// <summary>
    /// Falls back to a regular raptor when an indo one already exists or the slice is a TownRoad;
    /// otherwise spawns the indo prefab with the same placement steps as Create.
    /// </summary>
    public static Raptor CreateIndo(Slice slice, int x)
    {
        if (indoExists || (slice is TownRoad))
        {
            return Create(slice, x);
        } else
        {
            GameObject go = PrefabFactory.Instance.CreateIndoraptor();
            Raptor r = go.GetComponent<Raptor>();

            r.transform.position = new Vector3(x, slice.SurfaceHeight(), slice.Index());

            r.groundPosition = r.transform.position;
            r.groundTarget = r.groundPosition;
            r.slice = slice;
            r.targetSlice = slice;

            slice.AddEnemy(r);
            slice.Claim(x);
            r.curClaim = x;

            return r;
        }

    }

    public static Raptor Create(Slice slice, int x)
    {
        GameObject go = PrefabFactory.Instance.CreateRaptor();
        Raptor r = go.GetComponent<Raptor>();

        // x is the column, the slice's surface height is y and the slice index is z, so slices run
        // along the z axis.
        r.transform.position = new Vector3(x, slice.SurfaceHeight(), slice.Index());

        // Ground position and target start equal, so the raptor begins at rest.
        r.groundPosition = r.transform.position;
        r.groundTarget = r.groundPosition;
        r.slice = slice;
        r.targetSlice = slice;

        // Registers the enemy with the slice and claims column x; curClaim records the claimed
        // column.
        slice.AddEnemy(r);
        slice.Claim(x);
        r.curClaim = x;

        return r;
    }

    // Use this for initialization
    protected override void Start () {
        base.Start();
	}

    protected override bool Attack()
    {
        // Without a player, the raptor only squares its facing to the grid.
        if (player == null)
        {
            TurnToGrid();
            return false;
        }

        Vector3 reach = player.GroundTarget() - groundPosition;
        // Flattened so height differences do not count toward attack range.
        reach.y = 0;

        float distance = reach.magnitude;

        // Bites only off cooldown and when the flat distance is strictly between the two ranges;
        // e.g. with ranges 1 and 3, a player 2 units away is bitten but one 3 units away is not.
        if (!primaryAttackCoolingDown && distance > minPrimaryAttackRange && distance < maxPrimaryAttackRange)
        {
            // Cooldown is the warning period plus the attack duration plus a random gap between
            // the min and max attack periods.
            primaryAttackCoolDownRemaining = primaryAttackWarningPeriod + primaryAttackDuration + UnityEngine.Random.Range(minPrimaryAttackPeriod, maxPrimaryAttackPeriod);
            primaryAttackCoolingDown = true;
            // Clears the movement cooldown as the bite starts; Bite sets a new one afterwards.
            movementCoolDownRemaining = 0;
            movementCoolingDown = false;

            // Faces the exact player direction rather than a grid axis.
            turnDirection = reach.normalized;
            isTurning = true; // for ease of design, do not change
            isAttacking = true;
            StartCoroutine(WarnAndBite());
            return true;
        }

        // Out of range, the raptor snaps its facing to the nearest axis.
        TurnToGrid();

        return false;
    }

    /// <summary>
    /// Snaps turnDirection to whichever axis has the larger component, with ties going to z; e.g.
    /// (0.7, 0, 0.7) becomes forward and (-0.8, 0, 0.3) becomes left.
    /// </summary>
    private void TurnToGrid()
    {
        if (Mathf.Abs(turnDirection.x) > Mathf.Abs(turnDirection.z))
        {
            if (turnDirection.x < 0)
            {
                turnDirection = Vector3.left;
            } else
            {
                turnDirection = Vector3.right;
            }
        } else
        {
            if (turnDirection.z < 0)
            {
                turnDirection = Vector3.back;
            } else
            {
                turnDirection = Vector3.forward;
            }
        }

        isTurning = true;
    }

    private IEnumerator WarnAndBite()
    {
        // Splits the warning period 25/75: the pose plays after a quarter, and the bite lands
        // after the full period.
        yield return new WaitForSeconds(primaryAttackWarningPeriod * 0.25f);
        WarnBite();
        yield return new WaitForSeconds(primaryAttackWarningPeriod * 0.75f);
        Bite();

    }

    private void WarnBite()
    {
        if (primaryAttackPose != string.Empty)
        {
            GetComponent<Animation>().Play(primaryAttackPose);
        }
    }

    private void Bite()
    {
        // Clears the attack flag before the hit check, whether or not the bite connects.
        isAttacking = false;
        RaycastHit rayHit;

        // Casts from half a unit above the ground position along the current facing, out to
        // maxPrimaryAttackRange on layer 8 only. Any hit there damages MainPlayer.Instance rather
        // than the object that was hit.
        if (Physics.Linecast(groundPosition + Vector3.up * 0.5f, groundPosition + Vector3.up * 0.5f + transform.forward.normalized * maxPrimaryAttackRange, out rayHit, biteLayerMask))
        {
            MainPlayer.Instance.Damage(primaryAttackDamage, false);
            // A hit pauses movement for 0.5 seconds and a miss for 0.25.
            movementCoolDownRemaining = 0.5f;
            movementCoolingDown = true;
            if (biteHitAudio != null)
            {
                GetComponent<AudioSource>().PlayOneShot(biteHitAudio);
            }
        } else
        {
            movementCoolDownRemaining = 0.25f;
            movementCoolingDown = true;
            if (biteMissAudio != null)
            {
                GetComponent<AudioSource>().PlayOneShot(biteMissAudio);
            }
        }
        if (primaryAttackAnimation != string.Empty)
        {
            GetComponent<Animation>().Play(primaryAttackAnimation);
        }
    }

    /// <summary>
    /// Picks one axis step toward the player, skipping any direction already in failedDirections,
    /// and records its choice there. If every candidate is excluded, it returns zero and records
    /// Direction.None.
    /// </summary>
    protected override Vector3 ChooseDirection()
    {
        Vector3 dir = Vector3.zero;
        Direction toAdd = Direction.None;
        Vector3 toPlayer = player.transform.position - groundPosition;

        // While carried by a floater, it always steps back.
        if (curFloater != null)
        {
            dir = Vector3.back;
            toAdd = Direction.Back;
            // go back with floater;
        }
        else if (slice.Index() == player.SliceIndex() && !player.IsDead())
        {
            // On the player's slice: moves sideways toward them, trying left only when they are to
            // the left, then right, back and forward.
            if (toPlayer.x < 0 && !failedDirections.Contains(Direction.Left))
            {
                dir = Vector3.left;
                toAdd = Direction.Left;
            }
            else if (!failedDirections.Contains(Direction.Right))
            {
                dir = Vector3.right;
                toAdd = Direction.Right;
            }
            else if (!failedDirections.Contains(Direction.Back))
            {
                dir = Vector3.back;
                toAdd = Direction.Back;
            }
            else if (!failedDirections.Contains(Direction.Forward))
            {
                dir = Vector3.forward;
                toAdd = Direction.Forward;
            }
        }
        else if (slice.Index() < player.SliceIndex() && !player.IsDead())
        {
            // Player on a later slice: advances forward first, then sideways, then back.
            if (!failedDirections.Contains(Direction.Forward))
            {
                dir = Vector3.forward;
                toAdd = Direction.Forward;
            }
            else if (toPlayer.x < 0 && !failedDirections.Contains(Direction.Left))
            {
                dir = Vector3.left;
                toAdd = Direction.Left;
            }
            else if (!failedDirections.Contains(Direction.Right))
            {
                dir = Vector3.right;
                toAdd = Direction.Right;
            }
            else if (!failedDirections.Contains(Direction.Back))
            {
                dir = Vector3.back;
                toAdd = Direction.Back;
            }
        }
        else if (Mathf.Round(groundPosition.x) == Mathf.Round(player.transform.position.x) && !player.IsDead())
        {
            // Reached when the raptor is past the player's slice but in their rounded x column:
            // steps back first, then sideways, then forward.
            if (!failedDirections.Contains(Direction.Back))
            {
                dir = Vector3.back;
                toAdd = Direction.Back;
            }
            else if (toPlayer.x < 0 && !failedDirections.Contains(Direction.Left))
            {
                dir = Vector3.left;
                toAdd = Direction.Left;
            }
            else if (!failedDirections.Contains(Direction.Right))
            {
                dir = Vector3.right;
                toAdd = Direction.Right;
            }
            else if (!failedDirections.Contains(Direction.Forward))
            {
                dir = Vector3.forward;
                toAdd = Direction.Forward;
            }
        } 
        else 
        {
            // Remaining cases, a dead player included, try the axis with the larger gap first;
            // e.g. toPlayer (-3, 0, -1) tries left, then back, then forward.
            if (Mathf.Abs(toPlayer.x) > Mathf.Abs(toPlayer.z))
            {
                if (toPlayer.x < 0 && !failedDirections.Contains(Direction.Left))
                {
                    dir = Vector3.left;
                    toAdd = Direction.Left;
                }
                else if (toPlayer.x > 0 && !failedDirections.Contains(Direction.Right))
                {
                    dir = Vector3.right;
                    toAdd = Direction.Right;
                }
                else if (toPlayer.z < 0 && !failedDirections.Contains(Direction.Back))
                {
                    dir = Vector3.back;
                    toAdd = Direction.Back;
                }
                else if (!failedDirections.Contains(Direction.Forward))
                {
                    dir = Vector3.forward;
                    toAdd = Direction.Forward;
                }
            }
            else if (toPlayer.z < 0 && !failedDirections.Contains(Direction.Back))
            {
                dir = Vector3.back;
                toAdd = Direction.Back;
            }
            else if (toPlayer.z > 0 && !failedDirections.Contains(Direction.Forward))
            {
                dir = Vector3.forward;
                toAdd = Direction.Forward;
            }
            else if (toPlayer.x < 0 && !failedDirections.Contains(Direction.Left))
            {
                dir = Vector3.left;
                toAdd = Direction.Left;
            }
            else if (!failedDirections.Contains(Direction.Right))
            {
                dir = Vector3.right;
                toAdd = Direction.Right;
            }
        }

        failedDirections.Add(toAdd);

        return dir;
    }

    /// <summary>
    /// Regular raptors defer to Enemy's slice filter; the indo variant accepts TownRoad slices
    /// only.
    /// </summary>
    protected override bool FilterSlice(Slice s)
    {
        if (!indo)
        {
            return base.FilterSlice(s);
        }
        else
        {
            if (s is TownRoad)
            {
                return true;
            }
            return false;
        }
    }


    protected override void OnEnable()
    {
        base.OnEnable();
        // Marks an indo raptor as present, so CreateIndo spawns regular raptors meanwhile.
        if (indo)
        {
            indoExists = true;
        }
    }

    protected virtual void OnDestroy()
    {
        base.OnDestroy();
        // Frees the slot, so CreateIndo may spawn another indo raptor.
        if (indo)
        {
            indoExists = false;
        }
    }

}
