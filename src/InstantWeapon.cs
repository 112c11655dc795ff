/*
 * Fires one or more hitscan shots per call. Each shot is turned sideways within the spread angle
 * and ray-cast against three obstacle layers. The hits are then walked from nearest to farthest:
 * enemies take damage, and obstacles either let the shot through or stop it. Each shot draws a
 * tracer line from the visual origin to the point where it stopped. Ammo drops once per call, and
 * the return value tells the caller whether the weapon has run dry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class InstantWeapon : Weapon
{
    public UnityEngine.Object hitObject;
    public Color tracerStartColor;
    public Color tracerEndColor;
    public int concurrentShots;
    public float spreadAngle;
    public float tracerDuration;
    public float stoppingPower;
    public SoundType shootSoundType;

    //Shoot in the specified direction
    protected override bool attack(Vector3 visualOrigin, Vector3 shotOrigin, Vector3 direction)
    {
        //Don't worry about the vertical difference between the visual origin and the actual origin
        float impactHeight;
        // With several pellets, the rays start at the visual origin and impacts need no offset. A
        // single shot keeps the separate shot origin and measures how far the visual origin lies
        // along the aim line.
        if (concurrentShots > 1)
        {
            //Special case for shotguns
            shotOrigin = visualOrigin;
            impactHeight = 0;
        }
        else
        {
            // This is the offset between the two origins, projected onto the aim direction. Hit
            // distances are measured from shotOrigin, so subtracting this length places impact
            // objects correctly along a line that starts at visualOrigin.
            impactHeight = Vector3.Project(visualOrigin - shotOrigin, direction).magnitude;
        }

        // Holds enemies killed by any pellet in this call, so each kill is counted once even if
        // several pellets land.
        List<Enemy> hitEnemies = new List<Enemy>();
        int hitEnemiesCount = 0;

        if (ammo > 0)
        {
            SoundsManager.PlaySound(shootSoundType);

            for (int i = 0; i < concurrentShots; i++)
            {
                // A per-pellet set, so one pellet damages an enemy at most once even when its ray
                // crosses several of that enemy's colliders.
                List<Enemy> shotsHitEnemies = new List<Enemy>();

                //Deviate the shot from the main direction randomly within the bounds of within half each side
                Vector3 shotDirection;
                // A single shot gets a random angle in [-spread/2, spread/2]. Pellets are spaced
                // evenly at the centres of equal sub-arcs. For example, 3 pellets with a spread of
                // 30 give angles of -10, 0 and 10 degrees.
                if (concurrentShots == 1)
                {
                    shotDirection = Quaternion.AngleAxis((UnityEngine.Random.Range(0f, 1f)) * spreadAngle - spreadAngle * 0.5f, Vector3.up) * direction;
                }
                else
                {
                    shotDirection = Quaternion.AngleAxis(((i + 0.5f) / concurrentShots) * spreadAngle - spreadAngle * 0.5f, Vector3.up) * direction;
                }

                Vector3 endPoint = visualOrigin + shotDirection * range;

                //Search inwards
                RaycastHit[] hits;
                List<RaycastHit> inwardsHits = new List<RaycastHit>();
                // Bitmask for layers 9, 10 and 11 (512 + 1024 + 2048 = 3584).
                int obstacleLayers = 1 << 9;
                obstacleLayers |= 1 << 10;
                obstacleLayers |= 1 << 11;
                hits = Physics.RaycastAll(shotOrigin, shotDirection, range, obstacleLayers);

                foreach (RaycastHit hit in hits)
                {
                    inwardsHits.Add(hit);
                }
                bool stopped = false;
                // RaycastAll does not return hits in distance order. The loop therefore repeatedly
                // takes the nearest remaining hit and removes it, so hits are handled front to
                // back until something stops the shot.
                while (inwardsHits.Count > 0 && !stopped)
                {
                    RaycastHit closest = inwardsHits[0];
                    foreach (RaycastHit hit in inwardsHits)
                    {
                        if (hit.distance < closest.distance)
                        {
                            closest = hit;
                        }
                    }
                    Enemy e = closest.collider.gameObject.GetComponent<Enemy>();
                    if (e != null && !shotsHitEnemies.Contains(e))
                    {
                        shotsHitEnemies.Add(e);
                        // The push force scales with stoppingPower, as the shot direction times
                        // 500 times stoppingPower.
                        bool killed = e.Damage(damage, closest.point, shotDirection * 500 * stoppingPower, destructionEffect, true);
                        
                        if (killed && !hitEnemies.Contains(e))
                        {
                            hitEnemies.Add(e);
                            hitEnemiesCount++;
                        }

                        PlayFleshImpactSound();
                        // A non-piercing shot stops at the first enemy it damages. The tracer end
                        // moves to the hit distance along the ray, measured from the visual
                        // origin.
                        if (piercing == Piercing.None)
                        {
                            endPoint = visualOrigin + shotDirection * closest.distance;
                            stopped = true;
                        }
                    }
                    else
                    {
                        Obstacle obstacle = closest.collider.gameObject.GetComponent<Obstacle>();
                        if (obstacle != null)
                        {
                            // The impact object is spawned at every obstacle hit, including
                            // obstacles the shot passes through. Colliders that carry neither
                            // Enemy nor Obstacle are skipped.
                            if (hitObject != null)
                            {
                                UnityEngine.Object.Instantiate(hitObject, visualOrigin + shotDirection * (closest.distance - impactHeight), Quaternion.LookRotation(shotDirection));
                            }
                            // The obstacle decides whether the weapon's piercing level gets
                            // through; if it does not, the tracer ends at this hit.
                            if (!obstacle.CanPierce(piercing))
                            {
                                endPoint = closest.point;
                                endPoint = visualOrigin + shotDirection * closest.distance;
                                stopped = true;
                            }
                        }
                    }
                    inwardsHits.Remove(closest);
                }

                // The tracer lasts at least 0.05 seconds, so a zero duration still shows briefly.
                LineFader.Create(visualOrigin, endPoint, Mathf.Max(tracerDuration, 0.05f), tracerStartColor, tracerEndColor);
            }
        }

        // Ammo drops by one per call whatever the pellet count. The call returns true once ammo
        // reaches zero or below.
        return --ammo <= 0;
    }
}
