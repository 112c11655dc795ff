using UnityEngine;

/// <summary>
/// Short-lived trigger box that hurts the player who touches it by damage.
/// </summary>
public class PlayerDamagingCollider : MonoBehaviour {
	public int damage = 1;

	public void Init(Vector3 position, Vector3 size, float lifetime) {
		transform.position = position;
		GetComponent<BoxCollider>().size = size;
		Destroy(gameObject, lifetime);
	}
}
