/*
 * A short-lived blast. On Start it plays the explosion sound and damages everything within
 * damageRadius on damageLayerMask, once. It removes its Light after half of duration and destroys
 * itself after the full duration.
 */
using UnityEngine;

public class Explosion : MonoBehaviour
{
	public float duration;
	public WeaponType weaponType;
	public LayerMask damageLayerMask;
	public float damageRadius;
	public int damage;
	
	private int kills = 0;

	public void IncrementKills() {
	}
	
	/// <summary>
	/// Knockback for a point: 200 along the horizontal direction away from the centre plus 250
	/// upward. A point due east gets (200, 250, 0); a point at the centre gets (0, 250, 0), because
	/// normalizing a zero vector yields zero.
	/// </summary>
	public Vector3 Force(Vector3 pos)
	{
		
		Vector3 force = (pos - transform.position);
		force.y = 0;
		
		return force.normalized * Mathf.Min(200f) + Vector3.up * 250f;
	}
	
	void Start() {
		SoundsManager.PlaySound(SoundType.EXPLOSION);
		Destroy(gameObject, duration);
		Destroy(GetComponent<Light>(), duration / 2);
		DoDamage();
	}

	private void DoDamage() {
		Collider[] cols = Physics.OverlapSphere(transform.position, damageRadius, damageLayerMask);
		// Each collider is handled as an Obstacle, otherwise an Enemy, otherwise a Herder. Enemies
		// get a push of 220 along +x with random y and z of up to 44 either way.
		foreach (Collider col in cols) {
			Obstacle o = col.GetComponent<Obstacle>();
			if (o != null) {
				o.Hit(damage, ImpactStrength.High);
				if (o is TonTon) {
					GameServiceManager.Instance.UnlockAchievement(AchievementType.SMELLBAD);
				}
			}
			else {
				Enemy e = col.GetComponent<Enemy>();
				if (e != null) {
					e.Damage(damage, transform.position, new Vector3(10, Random.Range(-2f, 2f), Random.Range(-2f, 2f)) * 22, DestructionEffect.Explosion);
				}
				else {
					Herder h = col.GetComponent<Herder>();
					if (h != null) {
						h.Hit(damage, ImpactStrength.High);
						if (h is TonTon) {
							GameServiceManager.Instance.UnlockAchievement(AchievementType.SMELLBAD);
						}
					}
				}
			}
		}
	}
}
