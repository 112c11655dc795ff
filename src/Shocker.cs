using UnityEngine;

public class Shocker : MonoBehaviour {

    /// <summary>
    /// Constant upward push of 250 units.
    /// </summary>
    public Vector3 Force() {
        return 250 * Vector3.up;
    }

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		// Pause check with nothing after it; the component has no per-frame work.
		if (GameData.gameState == GameState.PAUSED) {
            return;
        }
	}
}
