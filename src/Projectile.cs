using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Hero projectile: flies straight along its facing at speed, hurts the first enemy or obstacle it
/// touches, spawns its impact effect there and is gone; unspent, it dies after timeToLive.
/// </summary>
public class Projectile : MonoBehaviour {

	public float speed;
	public float timeToLive;
	public DestructionEffect destructionEffect;
	public GameObject impactEffect;
	public ProjectileComponent[] projectileComponents;

	protected List<GameObject> hitObjects;
	protected int damage;
	protected float forceMultiplier;
	protected ImpactStrength impactStrength;

	public virtual void Init(Vector3 origin, Vector3 direction, int damage, float forceMultiplier, ImpactStrength impactStrength, int level = 0) {
		hitObjects = new List<GameObject>();
		transform.position = origin;
		transform.forward = direction;
		this.damage = damage;
		this.forceMultiplier = forceMultiplier;
		this.impactStrength = impactStrength;
		// Parts meant for other weapon levels are removed.
		foreach (ProjectileComponent pc in projectileComponents) {
			if (pc.minLevel > level || pc.maxLevel < level) {
				Destroy(pc);
			}
		}
		Destroy(gameObject, timeToLive);
	}

	protected virtual void Update() {
		if (GameData.gameState == GameState.PAUSED) {
			return;
		}
		transform.position += transform.forward * speed * Time.deltaTime;
	}

	void OnTriggerEnter(Collider other) {
		if (!other.isTrigger) {
			Hit(other.gameObject);
		}
	}

	void OnCollisionEnter(Collision collision) {
		Hit(collision.gameObject);
	}

	// Ends on anything solid but the player; an enemy made of several colliders is hurt once.
	void Hit(GameObject other) {
		if (other.GetComponentInParent<MainPlayer>() != null || hitObjects.Contains(other)) {
			return;
		}
		hitObjects.Add(other);
		Enemy e = other.GetComponentInParent<Enemy>();
		Obstacle o = other.GetComponentInParent<Obstacle>();
		if (e != null) {
			hitObjects.Add(e.gameObject);
			e.Damage(damage, transform.position, transform.forward * 100 * forceMultiplier, destructionEffect, true);
		} else if (o != null) {
			o.Hit(damage, impactStrength);
		}
		if (impactEffect != null) {
			Instantiate(impactEffect, transform.position, transform.rotation);
		}
		Destroy(gameObject);
	}
}
