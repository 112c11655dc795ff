/*
 * Rewrites a Text label every frame with the stored share count out of 5, using 0 when no count is
 * saved.
 */
using UnityEngine;

public class SharesCountText : MonoBehaviour {
	UnityEngine.UI.Text shareText;

	void Start() {
		shareText = this.GetComponent<UnityEngine.UI.Text>();
	}

	void Update () {
		shareText.text = string.Format("INVITED FRIENDS {0}/5", PlayerPrefs.GetInt("numSharesDone", 0));
	}
}
