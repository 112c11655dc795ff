using UnityEngine;

/// <summary>
/// A trigger volume on the player: coins inside it fly to the player while the magnet is enabled.
/// </summary>
public class Magnet : MonoBehaviour {

	public float attractSpeed = 6f;

	private bool isEnabled;

	public void Enable() {
		isEnabled = true;
	}

	public void Disable() {
		isEnabled = false;
	}

	public bool IsEnabled() {
		return isEnabled;
	}

	/// <summary>
	/// Units per second; farther coins move faster so they catch up with a running player.
	/// </summary>
	public float AttractSpeed(Vector3 coinPosition) {
		return attractSpeed * (1f + Vector3.Distance(transform.position, coinPosition));
	}

	void OnTriggerEnter(Collider other) {
		Pickup p = other.GetComponent<Pickup>();
		if (p != null) {
			p.AddMagnet(this);
		}
	}

	void OnTriggerExit(Collider other) {
		Pickup p = other.GetComponent<Pickup>();
		if (p != null) {
			p.RemoveMagnet(this);
		}
	}
}
