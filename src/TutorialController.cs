using UnityEngine;

/// <summary>
/// Shows one tutorial hint per TutorialTriggerType, each hidden again after its time runs out.
/// </summary>
public class TutorialController : MonoBehaviour {

	// One hint per TutorialTriggerType, in enum order; null for types without one.
	public GameObject[] hints = new GameObject[0];

	private float[] hideTimes = new float[(int)TutorialTriggerType.NumTypes];
	private static TutorialController instance;

	void Awake() {
		instance = this;
	}

	void Update() {
		for (int i = 0; i < hints.Length; i++) {
			if (hints[i] != null && hints[i].activeSelf && Time.time >= hideTimes[i]) {
				hints[i].SetActive(false);
			}
		}
	}

	private static GameObject Hint(TutorialTriggerType type) {
		if (instance == null || (int)type >= instance.hints.Length) {
			return null;
		}
		return instance.hints[(int)type];
	}

	public static void ShowGUI(TutorialTriggerType type, float seconds) {
		GameObject hint = Hint(type);
		if (hint != null) {
			hint.SetActive(true);
			instance.hideTimes[(int)type] = Time.time + seconds;
		}
	}

	public static void HideGUI(TutorialTriggerType type) {
		GameObject hint = Hint(type);
		if (hint != null) {
			hint.SetActive(false);
		}
	}
}
