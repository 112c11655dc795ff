/*
 * Fires the primary attack as hitscan beams. Each beam raycasts from shotOrigin, then walks the
 * hits from nearest to farthest. It damages enemies, turrets and obstacles until the piercing
 * rules stop it. Then it draws a Beam effect from the muzzle to the stop point and spawns an
 * impact effect there. Spread shots repeat the same steps for directions turned left and right,
 * and they share the hit lists so no enemy or turret is damaged twice in one attack. Nothing
 * happens without primaryAttackEffect, and the secondary attack does nothing.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Hero whose primary attack fires hitscan beams, optionally with symmetric spread shots.
/// </summary>
public class BeamHero : Hero {

    public GameObject primaryAttackEffect;
    public GameObject secondaryAttackEffect;
    public Piercing primaryAttackPiercing;
    public Piercing secondaryAttackPiercing;
    public GameObject primaryImpactEffect;
    public GameObject secondaryImpactEffect;
    /// <summary>
    /// Number of mirrored spread pairs. The attack fires 1 + 2 × extraSpreadShots beams, so 2 gives
    /// five beams and 0 gives only the main beam.
    /// </summary>
    [SerializeField] private int extraSpreadShots;
    /// <summary>
    /// Yaw step in degrees between successive spread pairs.
    /// </summary>
    [SerializeField] private float spreadAngle = 5f;

    /// <summary>
    /// Shared across the main shot and the spread shots so one object is damaged at most once per
    /// attack.
    /// </summary>
    List<GameObject> hitGameObjects = new List<GameObject>();
    /// <summary>
    /// Cleared at the start of each primary attack, so a kill is counted at most once per attack.
    /// </summary>
    List<GameObject> killedGameObjects = new List<GameObject>();

    /// <summary>
    /// Raycasts only see colliders on layers 9, 10, 11, 27 and 28. Colliders on any other layer
    /// neither take damage nor stop a beam.
    /// </summary>
    const int layerMask = (1 << 9) | (1 << 10) | (1 << 11) | (1 << 27) | (1 << 28);

	protected override void primaryAttack (Vector3 shotOrigin, Vector3 direction) {

        Debug.Log("primary");
		if (primaryAttackEffect != null) {
			// The effect spawns at the hero. Only its particle system is moved to the muzzle.
			GameObject attackEffect = (GameObject) Instantiate (primaryAttackEffect, transform.position, transform.rotation);
			Beam attackBeam = attackEffect.GetComponent <Beam> ();
			ParticleSystem ps = attackEffect.GetComponentInChildren<ParticleSystem> ();
			if (ps != null) {
				ps.transform.position = PrimaryAttackTransform ().position;
				ps.Play ();
			}

			// Without a Beam component, no raycast or damage happens, and only the particles play.
			if (attackBeam != null) {

				Vector3 attackPosition = PrimaryAttackTransform ().position;
				// The muzzle's lead along the shot direction over shotOrigin. Ray distances are
				// measured from shotOrigin, and subtracting this turns them into distances from
				// the muzzle.
				float cameraToPlayerDistance = Vector3.Project (attackPosition - shotOrigin, direction).magnitude;

				killedGameObjects.Clear ();
				hitGameObjects.Clear ();
				int killCount = 0;

				PlayPrimaryAttackSound ();

				Vector3 v1 = direction;
				// Default endpoint when nothing stops the beam: full range past the muzzle.
				Vector3 targetPosition = attackPosition + v1 * primaryAttackRange;

				RaycastHit[] hits;
                List<RaycastHit> hitsList = new List<RaycastHit>();
				// RaycastAll gives hits in no set order, so the loop below pulls the nearest
				// remaining hit each pass.
				hits = Physics.RaycastAll (shotOrigin, v1, primaryAttackRange, layerMask);
				foreach (RaycastHit hit in hits) {
                    hitsList.Add(hit);
				}

				bool stopAttack = false;
                // Ends when every hit is processed or something stops the beam.
                while (hitsList.Count > 0 && !stopAttack) {

                    // Linear search for the smallest distance. On ties, the earlier entry in the
                    // list wins.
                    RaycastHit closestHit = hitsList[0];
                    foreach (RaycastHit hit in hitsList) {
                        if (hit.distance < closestHit.distance) {
                            closestHit = hit;
                        }
                    }

					Enemy e = closestHit.collider.gameObject.GetComponent<Enemy> ();

					// Looking in parents lets a collider on a child part of a turret count as a
					// hit on the turret.
					Turret turret = closestHit.collider.gameObject.GetComponentInParent<Turret> ();
					if (turret == null) {
						turret = closestHit.collider.GetComponent<Turret> ();
					}

					// Enemy is checked first, so an object with both components is damaged as an
					// enemy.
					if (e != null && !hitGameObjects.Contains(e.gameObject)) {
						hitGameObjects.Add (e.gameObject);
						// The knockback force is the beam direction times 100 times the force
						// multiplier.
						bool killed = e.Damage (primaryAttackDamage, closestHit.point, v1 * 100 * primaryAttackForceMultiplier, primaryAttackDestructionEffect);
						if (killed && !killedGameObjects.Contains (e.gameObject)) {
							killedGameObjects.Add (e.gameObject);
							killCount ++;
						}
						// Enemies stop the beam unless piercing passes flesh. Turrets stop it only
						// with no piercing.
						if (primaryAttackPiercing == Piercing.None) {
							// The stop point is measured from the muzzle along the ray: the distance
							// from shotOrigin less the muzzle's lead on it.
							targetPosition = attackPosition + v1 * (closestHit.distance - cameraToPlayerDistance);
							stopAttack = true;
						}
					}
					else if (turret != null && !hitGameObjects.Contains(turret.gameObject)) {
						hitGameObjects.Add (turret.gameObject);
						bool killed = turret.Damage (primaryAttackDamage);
						if (killed && !killedGameObjects.Contains (turret.gameObject)) {
							killedGameObjects.Add (turret.gameObject);
							killCount ++;
						}
						if (primaryAttackPiercing == Piercing.None) {
							// Example: a hit 12 units from shotOrigin with a muzzle lead of 4 ends
							// the beam 8 units past the muzzle.
							targetPosition = attackPosition + v1 * (closestHit.distance - cameraToPlayerDistance);
							stopAttack = true;
						}
					}
					else {
						// Obstacles are never added to hitGameObjects. A spread beam can therefore
						// hit the same obstacle again in one attack.
						Obstacle o = closestHit.collider.gameObject.GetComponent<Obstacle> ();
						if (o != null) {
							o.Hit (primaryAttackDamage, impactStrength);
                            if (o is TonTon) {
                                // Runs on every hit to a TonTon, not only the first.
                                GameServiceManager.Instance.UnlockAchievement(AchievementType.SMELLBAD);
                            }
							// Obstacles take damage first and then decide whether this piercing
							// level passes through them.
							if (!o.CanPierce (primaryAttackPiercing)) {
								targetPosition = closestHit.point;
								targetPosition = attackPosition + v1 * (closestHit.distance - cameraToPlayerDistance);
								stopAttack = true;
							}
						}
					}
                    // Removes the processed hit so the next pass finds the next nearest one.
                    hitsList.Remove(closestHit);
				}

				// Draws the main beam from the muzzle to wherever the walk stopped, or to full
				// range.
				attackBeam.Init (attackPosition, targetPosition, 0, PrimaryAttackTransform ());
				if (primaryImpactEffect != null) {
					// Spawns even when nothing was hit, and it faces along the beam.
					Instantiate (primaryImpactEffect, targetPosition, Quaternion.LookRotation (v1));
				}

				//spread shot
				if (this.extraSpreadShots > 0) {

					Vector3 v;
					for (int i = 0; i < this.extraSpreadShots; i++) {
						// j takes the values -1 and +1, giving a mirrored pair of beams at each
						// spread step. For example, with spreadAngle 5 and two extra shots, beams
						// go at ±5 and ±10 degrees.
						for (int j = -1; j <= 1; j+=2) {

							// Each spread beam gets its own effect instance. Its particles are not
							// moved to the muzzle.
							attackEffect = (GameObject) Instantiate (primaryAttackEffect, transform.position, transform.rotation);
							attackBeam = attackEffect.GetComponent <Beam> ();

							// Rotates about the world Y axis. With spreadAngle 5, the pass with i
							// = 0 and j = -1 turns the beam by -5 degrees.
							v = Quaternion.Euler (0f, (i + 1) * j * this.spreadAngle, 0f) * direction;

							
							attackPosition = PrimaryAttackTransform ().position;
							// Uses the unrotated direction, so every spread beam gets the same
							// muzzle lead as the main beam.
							cameraToPlayerDistance = Vector3.Project (attackPosition - shotOrigin, direction).magnitude;

							killCount = 0;

							// The sound plays once more for every spread beam.
							PlayPrimaryAttackSound ();

							v1 = v;
							targetPosition = attackPosition + v1 * primaryAttackRange;

							// Hit and kill lists are not cleared here, so targets already struck
							// by an earlier beam of this attack are ignored.
							hitsList.Clear();
                            // Spread rays still start at shotOrigin, not at the muzzle.
                            hits = Physics.RaycastAll (shotOrigin, v1, primaryAttackRange, layerMask);
							foreach (RaycastHit hit in hits) {
                                hitsList.Add(hit);
							}

							// Reset so a stop on an earlier beam does not skip this beam's walk.
							stopAttack = false;

                            while (hitsList.Count > 0 && !stopAttack) {
                                RaycastHit closestHit = hitsList[0];
                                foreach (RaycastHit hit in hitsList) {
                                    if (hit.distance < closestHit.distance) {
                                        closestHit = hit;
                                    }
                                }

								Enemy e = closestHit.collider.gameObject.GetComponent<Enemy> ();

								Turret turret = closestHit.collider.gameObject.GetComponentInParent<Turret> ();
								if (turret == null) {
									turret = closestHit.collider.GetComponent<Turret> ();
								}

								if (e != null && !hitGameObjects.Contains(e.gameObject)) {
									hitGameObjects.Add (e.gameObject);
									bool killed = e.Damage (primaryAttackDamage, closestHit.point, v1 * 100 * primaryAttackForceMultiplier, primaryAttackDestructionEffect);
									if (killed && !killedGameObjects.Contains (e.gameObject)) {
										killedGameObjects.Add (e.gameObject);
										killCount ++;
									}
									if (primaryAttackPiercing == Piercing.None) {
										targetPosition = attackPosition + v1 * (closestHit.distance - cameraToPlayerDistance);
										stopAttack = true;
									}
								}
								else if (turret != null && !hitGameObjects.Contains(turret.gameObject)) {
									hitGameObjects.Add (turret.gameObject);
									bool killed = turret.Damage (primaryAttackDamage);
									if (killed && !killedGameObjects.Contains (turret.gameObject)) {
										killedGameObjects.Add (turret.gameObject);
										killCount ++;
									}
									if (primaryAttackPiercing == Piercing.None) {
										targetPosition = attackPosition + v1 * (closestHit.distance - cameraToPlayerDistance);
										stopAttack = true;
									}
								}
								else {
									Obstacle o = closestHit.collider.gameObject.GetComponent<Obstacle> ();
									if (o != null) {
										o.Hit (primaryAttackDamage, impactStrength);
                                        if (o is TonTon) {
                                            GameServiceManager.Instance.UnlockAchievement(AchievementType.SMELLBAD);
                                        }
										if (!o.CanPierce (primaryAttackPiercing)) {
											targetPosition = closestHit.point;
											targetPosition = attackPosition + v1 * (closestHit.distance - cameraToPlayerDistance);
											stopAttack = true;
										}
									}
								}
                                // Drops the processed hit so the next pass finds the next nearest
                                // one.
                                hitsList.Remove(closestHit);
							}

							// Each spread beam is drawn with its own endpoint, computed with its
							// rotated direction.
							attackBeam.Init (attackPosition, targetPosition, 0, PrimaryAttackTransform ());
							if (primaryImpactEffect != null) {
								Instantiate (primaryImpactEffect, targetPosition, Quaternion.LookRotation (v1));
							}
						}
					}
				}
			}
		}
	}

	protected override void secondaryAttack (Vector3 shotOrigin, Vector3 direction) {
	}
}
