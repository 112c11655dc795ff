/*
 * Launches a projectile through its rigidbody instead of moving it each frame. Init sets position,
 * facing and damage values, removes components outside the level, applies one velocity change, and
 * schedules destruction after timeToLive. Update is overridden with an empty body.
 */
using UnityEngine;
using System.Collections.Generic;

public class PhysicsProjectile : Projectile {

	public override void Init(Vector3 origin, Vector3 direction, int damage, float forceMultiplier, ImpactStrength impactStrength, int level=0) {
		hitObjects = new List<GameObject>();
		transform.position = origin;
		transform.forward = direction;
		this.damage = damage;
		this.forceMultiplier = forceMultiplier;
		this.impactStrength = impactStrength;
		
		for (int i = 0; i < projectileComponents.Length; i++) {
			ProjectileComponent pc = projectileComponents[i];
			// Keeps a component only when level lies within its min..max range; any other is
			// destroyed.
			if (pc.minLevel > level || pc.maxLevel < level) {
				Destroy(pc);
			}
		}
		
		// VelocityChange ignores mass. Example: direction (0,0,2) with speed 10 gives a velocity
		// change of (0,4,10).
		GetComponent<Rigidbody>().AddForce(direction.normalized*speed + Vector3.up*4f, ForceMode.VelocityChange);
		
		Destroy(gameObject, timeToLive);
	}
	
	protected override void Update () {}
}
