/*
 * An enemy that shoots at the player from its muzzles. Attack checks horizontal range and
 * cooldown, sets the attack and movement cooldowns, turns toward the player, tilts the head toward
 * a point below the player, and starts WarnAndShoot, which plays a warning pose and then fires one
 * projectile per muzzle at that point. Update eases the head toward targetHeadRotation, and
 * ChooseDirection picks an axis step toward the player, skipping failed directions, and resets the
 * head tilt.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Walker : Enemy
{
	#region Warning Effects
	public Transform[] muzzleTransforms;
	public GameObject bulletProjectile;
    public AudioClip shootAudio;
	public Transform headPivot;
	
	private Quaternion baseHeadRotation;
	private Quaternion targetHeadRotation;
	
	private Vector3 shotTarget;
	private int checkLayerMask = 1536; //Check layers i.e. obstacles, enemies
	private int shootLayerMask = 1536 | 2048; //Shoot layers i.e. obstacles, enemies, main player
	#endregion
	#region Public Interface
	/// <summary>
	/// Places the walker at column x, at the slice's surface height and z = slice index, sets
	/// groundPosition and groundTarget to that point, and registers the walker with the slice.
	/// </summary>
	public static Walker Create(Slice slice, int x)
	{
		GameObject obj = PrefabFactory.Instance.CreateWalker();
		Walker walker = obj.GetComponent<Walker>();
		walker.transform.position = new Vector3(x, slice.SurfaceHeight(), slice.Index());
		walker.groundPosition = walker.transform.position;
		walker.groundTarget = walker.groundPosition;
		walker.slice = slice;
		walker.targetSlice = slice;
		
		slice.AddEnemy(walker);
		return walker;
	}
	#endregion
	
	// Use this for initialization
	protected override void Start ()
	{
		base.Start ();
		baseHeadRotation = headPivot.localRotation;
		targetHeadRotation = baseHeadRotation;
	}

	// Update is called once per frame
	protected override void Update ()
	{		
		base.Update();
		
		// The head turns at most 90 degrees per second, so a 45-degree tilt takes half a second.
		headPivot.localRotation = Quaternion.RotateTowards(headPivot.localRotation, targetHeadRotation, Time.deltaTime * 90.0f);
	}
	
	protected override bool Attack()
	{		
		if(player == null) 
		{
			TurnToGrid();
			return false;
		}

		//Get muzzle transform (average of a bunch) for targeting check
		Vector3 firePosition = groundPosition;
		if(muzzleTransforms.Length > 0) 
		{
			firePosition = Vector3.zero;
			foreach(Transform muzzle in muzzleTransforms)
			{
				firePosition += muzzle.position;
				firePosition /= muzzleTransforms.Length;
			}
		}
		
		Vector3 dirToPlayer = player.GroundTarget() - groundPosition;
		// Zeroing y makes the range test purely horizontal.
		dirToPlayer.y = 0f;
		float lineLength = dirToPlayer.magnitude;
		
		// Fires only when off cooldown and strictly between the minimum and maximum range. The
		// cooldown spans the warning, the attack duration and a random gap, so a new attack cannot
		// begin until this one has finished.
		if(!primaryAttackCoolingDown && lineLength > minPrimaryAttackRange && lineLength < maxPrimaryAttackRange)
		{
			primaryAttackCoolDownRemaining = primaryAttackWarningPeriod + primaryAttackDuration + UnityEngine.Random.Range(minPrimaryAttackPeriod, maxPrimaryAttackPeriod);
			primaryAttackCoolingDown = true;
			
			movementCoolDownRemaining = primaryAttackWarningPeriod + primaryAttackDuration + UnityEngine.Random.Range(minHopPeriod, maxHopPeriod);
			movementCoolingDown = true;
			
			turnDirection = dirToPlayer.normalized;
			isTurning = true;
			
			isAttacking = true;
			
			// WarnAndShoot waits before doing anything else, so shotTarget, assigned below, is set
			// before Shoot reads it.
			StartCoroutine(WarnAndShoot());
			
			//Rotate head
			
			//shoot
			shotTarget = player.GroundTarget() - Vector3.up * 0.5f;
			
			// The tilt angle is -90 + atan(dist/height) in degrees + 10. For example, dist 3 and
			// height 1 give atan(3) ≈ 71.6, so the angle is ≈ -8.4. With a positive dist and
			// height 0, the ratio is infinite, atan gives 90, and the angle is 10.
			float height = Mathf.Abs(headPivot.position.y - shotTarget.y);
			float dist = lineLength; 										
			float angle = -90.0f 
							+ Mathf.Rad2Deg * Mathf.Atan(dist/height) 
							+ 10.0f;										// enemy shoots low so bullet doesn't crash

			targetHeadRotation = Quaternion.AngleAxis(angle, Vector3.right) * baseHeadRotation;

			return true;			
		}
		else
		{
			//Turn to nearest grid line if we don't want to fire
			TurnToGrid();
			return false;
		}
	}	
	
	/// <summary>
	/// Snaps turnDirection to its dominant world axis, keeping the sign. Ties and the zero vector
	/// take the z branch, so (0.6, 0, -0.8) becomes back and (0, 0, 0) becomes forward.
	/// </summary>
	private void TurnToGrid()
	{
		if(Mathf.Abs(turnDirection.x) > Mathf.Abs(turnDirection.z))
		{
			if(turnDirection.x < 0) { turnDirection = Vector3.left; }
			else { turnDirection = Vector3.right; }
		}
		else
		{
			if(turnDirection.z < 0) { turnDirection = Vector3.back; }
			else { turnDirection = Vector3.forward; }
		}
		isTurning = true;
	}
	
	/// <summary>
	/// Splits the warning period 25/75: with a 2 s period, the pose plays at 0.5 s and the shot
	/// fires at 2 s.
	/// </summary>
	private IEnumerator WarnAndShoot()
	{
		yield return new WaitForSeconds(primaryAttackWarningPeriod * 0.25f);
		Warn();
		yield return new WaitForSeconds(primaryAttackWarningPeriod * 0.75f);
		Shoot();
	}
	
	private void Warn()
	{
		if(primaryAttackPose != string.Empty)
		{
			GetComponent<Animation>().Play(primaryAttackPose);
		}
	}
	
	/// <summary>
	/// Fires one projectile per non-null muzzle, each aimed from its own muzzle at shotTarget, and
	/// plays the sound once per projectile. The movement cooldown then restarts from the moment of
	/// the shot.
	/// </summary>
	private void Shoot()
	{
		foreach(Transform muzzle in muzzleTransforms) 
		{
			if(muzzle != null && bulletProjectile != null)
			{
				GameObject proj = UnityEngine.Object.Instantiate(bulletProjectile) as GameObject;
				EnemyProjectile projScript = proj.GetComponent<EnemyProjectile>();
				projScript.Init(muzzle.position, shotTarget - muzzle.position, this);
                if (shootAudio != null)
                {
                    GetComponent<AudioSource>().PlayOneShot(shootAudio);
                }
            }
		}	
		
		movementCoolDownRemaining = primaryAttackWarningPeriod + primaryAttackDuration + UnityEngine.Random.Range(minHopPeriod, maxHopPeriod);
		movementCoolingDown = true;

		isAttacking = false;
		
		if(primaryAttackAnimation != string.Empty)
		{
			GetComponent<Animation>().Play(primaryAttackAnimation);
		}
	}
	
	/// <summary>
	/// Picks one axis step by priority and records it in failedDirections, so repeated calls before
	/// that set is emptied work down the list. A floater forces back. With the player alive, the
	/// order depends on position: on the same slice index, the player's side comes first; on a
	/// lower index, forward comes first; on the same rounded x, back comes first. Otherwise the
	/// larger of |dx| and |dz| decides which axis is tried first, so (-3, 0, 1) gives left. When
	/// every candidate has failed, it returns zero and records Direction.None.
	/// </summary>
	protected override Vector3 ChooseDirection()
	{
		Vector3 direction = Vector3.zero;
		Direction directionType = Direction.None;
		Vector3 dirToPlayer = player.transform.position - groundPosition;
		

		//If we're on a floating slice pick back, otherwise try to move towards the player or into the player's slice
		if(curFloater != null) { direction = Vector3.back; directionType = Direction.Back; }
		else if(slice.Index() == player.SliceIndex() && !player.IsDead())
		{
			//If we're on the same path as the player, then loop towards the player
			if(dirToPlayer.x < 0 && !failedDirections.Contains(Direction.Left))
			{ 
				direction = Vector3.left; directionType = Direction.Left;
			}
			else if(!failedDirections.Contains(Direction.Right))
			{
				direction = Vector3.right; directionType = Direction.Right;
			}
			else if(!failedDirections.Contains(Direction.Back))
			{
				direction = Vector3.back; directionType = Direction.Back;
			}
			else if(!failedDirections.Contains(Direction.Forward))
			{
				direction = Vector3.forward; directionType = Direction.Forward;
			}
		}
		else if(slice.Index() < player.SliceIndex() && !player.IsDead())
		{
			//If we're on a path ahead of the player, then move towards the player
			if(!failedDirections.Contains(Direction.Forward))
			{
				direction = Vector3.forward; directionType = Direction.Forward;
			}
			else if(dirToPlayer.x < 0 && !failedDirections.Contains(Direction.Left))
			{
				direction = Vector3.left; directionType = Direction.Left;
			}
			else if(!failedDirections.Contains(Direction.Right))
			{
				direction = Vector3.right; directionType = Direction.Right;
			}
			else if(!failedDirections.Contains(Direction.Back))
			{
				direction = Vector3.back; directionType = Direction.Back;
			}			
		}
		else if(Mathf.Round(groundPosition.x) == Mathf.Round(player.transform.position.x) && !player.IsDead())
		{
			//If we't on the same x coordiante path as the player (but a different slice) move towards the player's slice
			if(!failedDirections.Contains(Direction.Back))
			{ 
				direction = Vector3.back; directionType = Direction.Back;
			}
			else if(dirToPlayer.x < 0  && !failedDirections.Contains(Direction.Left))
			{ 
				direction = Vector3.left; directionType = Direction.Left;
			}
			else if(!failedDirections.Contains(Direction.Right))
			{
				direction = Vector3.right; directionType = Direction.Right;
			}
			else if(!failedDirections.Contains(Direction.Forward))
			{
				direction = Vector3.forward; directionType = Direction.Forward;
			}					
		}
		else if(Mathf.Abs(dirToPlayer.x) > Mathf.Abs(dirToPlayer.z))
		{
			//Try x directions first
			if(dirToPlayer.x < 0 && !failedDirections.Contains(Direction.Left))
			{ 
				direction = Vector3.left; directionType = Direction.Left;
			}
			else if(dirToPlayer.x > 0 && !failedDirections.Contains(Direction.Right)) 
			{ 
				direction = Vector3.right; directionType = Direction.Right;
			}				
			else if(dirToPlayer.z < 0 && !failedDirections.Contains(Direction.Back)) 
			{ 
				direction = Vector3.back; directionType = Direction.Back;
			}
			else if(!failedDirections.Contains(Direction.Forward)) 
			{ 
				direction = Vector3.forward; directionType = Direction.Forward;
			}				
		}
		else
		{
			//Otherwise try z directions first
			if(dirToPlayer.z < 0 && !failedDirections.Contains(Direction.Back))
			{ 
				direction = Vector3.back; directionType = Direction.Back;
			}
			else if(dirToPlayer.z > 0 && !failedDirections.Contains(Direction.Forward))
			{ 
				direction = Vector3.forward; directionType = Direction.Forward;
			}
			else if(dirToPlayer.x < 0 && !failedDirections.Contains(Direction.Left))
			{ 
				direction = Vector3.left; directionType = Direction.Left;
			}
			else if(!failedDirections.Contains(Direction.Right))
			{
				direction = Vector3.right; directionType = Direction.Right;
			}
		}	
		
		failedDirections.Add(directionType);
		
		//Rotate head back to base
		targetHeadRotation = baseHeadRotation;
		
		return direction;
	}			
}
