using UnityEngine;

/// <summary>
/// A shootable structure: it breaks into its gibs when its health runs out.
/// </summary>
public class Turret : MonoBehaviour {

	public int health = 1;

	/// <summary>
	/// Returns true when this hit (or an earlier one) destroyed the turret.
	/// </summary>
	public bool Damage(int damage) {
		if (health <= 0) {
			return true;
		}
		health -= damage;
		if (health > 0) {
			return false;
		}
		foreach (Gibs gib in GetComponentsInChildren<Gibs>()) {
			gib.StartGibbing();
		}
		Destroy(gameObject);
		return true;
	}
}
