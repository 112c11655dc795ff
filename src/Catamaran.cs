using UnityEngine;

/// <summary>
/// The boat at the start beach; it plays its takeoff animation when a run starts.
/// </summary>
public class Catamaran : MonoBehaviour {

	public string takeoffAnimation = "Takeoff";

	public static Catamaran Instance { get; private set; }

	void Awake() {
		Instance = this;
	}

	public void Animate() {
		GetComponent<Animation>().Play(takeoffAnimation);
	}
}
