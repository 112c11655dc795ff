using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Counts 3, 2, 1 a second apart on its label, then resumes play and hides itself.
/// </summary>
public class CountDown : MonoBehaviour {

	public Text label;

	public void Go() {
		StopAllCoroutines();
		StartCoroutine(Count());
	}

	IEnumerator Count() {
		for (int i = 3; i > 0; i--) {
			label.text = i.ToString();
			yield return new WaitForSeconds(1f);
		}
		GameController.GetGameController().Pause(false);
		gameObject.SetActive(false);
	}
}
