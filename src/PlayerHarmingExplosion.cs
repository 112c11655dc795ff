using UnityEngine;

/// <summary>
/// Blast volume that hurts the player touching it: full damage at its centre, falling off with
/// distance to 1 at radius. It is gone after lifetime if nobody touches it.
/// </summary>
public class PlayerHarmingExplosion : MonoBehaviour {
	public int maxDamage = 1;
	public float radius = 1;
	public float lifetime = 0.5f;

	void Start() {
		Destroy(gameObject, lifetime);
	}

	public int Damage(Vector3 playerPos) {
		float falloff = 1 - (playerPos - transform.position).magnitude / radius;
		return Mathf.Max(1, Mathf.RoundToInt(maxDamage * falloff));
	}
}
