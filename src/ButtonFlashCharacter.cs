/*
 * Flashes a UI Image between its starting color and flashColor while
 * GameData.newCharacterAvailable is 1. Pressing the character button clears that flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonFlashCharacter : MonoBehaviour {

	private Color originalColor;
	public Color flashColor;
	public float flashOn = 0.16f;
	public float flashOff = 0.30f;

	private Image image;
	private float changeTime;
	private bool isColor1;

	// Use this for initialization
	void Start () {
		image = GetComponent <Image> ();
		originalColor = image.color;
	}

	// Update is called once per frame
	void Update () {
		if (GameData.newCharacterAvailable == 1) {
			// isColor1 means the original color is showing. The original is held for flashOff
			// seconds and the flash color for flashOn seconds.
			if ((isColor1 && Time.time - changeTime >= flashOff) || (!isColor1 && Time.time - changeTime >= flashOn)) {
				if (isColor1) {
					image.color = flashColor;
					isColor1 = false;
				} else {
					image.color = originalColor;
					isColor1 = true;
				}
				changeTime = Time.time;
			}
		}
	}

	void OnEnable () {
		isColor1 = true;
		// On the first enable OnEnable runs before Start, when image has not been fetched yet.
		if (image != null) {
			image.color = originalColor;
		}
		changeTime = Time.time;
	}

	public void CharButtonPressed () {
		GameData.newCharacterAvailable = 0;
	}
}
