using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the seconds left on each active power-up; a label is hidden when its time is 0.
/// </summary>
public class PowerupsGUI : MonoBehaviour {

	// One label per PickupType, in enum order; null for types without one.
	public Text[] labels = new Text[0];

	private static PowerupsGUI instance;

	void Awake() {
		instance = this;
	}

	// The HUD outlives the run: a new run starts with no power-up shown.
	void OnDisable() {
		foreach (Text label in labels) {
			if (label != null) {
				label.gameObject.SetActive(false);
			}
		}
	}

	public static void UpdateGUI(PickupType type, float timeLeft) {
		if (instance == null || (int)type >= instance.labels.Length || instance.labels[(int)type] == null) {
			return;
		}
		Text label = instance.labels[(int)type];
		label.gameObject.SetActive(timeLeft > 0f);
		label.text = Mathf.CeilToInt(timeLeft).ToString();
	}
}
