/*
 * Switches a light between off for a random cooldown from minCooldown to maxCooldown and on for
 * flickerDuration, and counts time only while the game is unpaused.
 */
using UnityEngine;

public class Flicker : MonoBehaviour {

	public Light flickerLight;
	public float minCooldown, maxCooldown, flickerDuration;

	float remainingCooldown, remainingFlicker;
	bool flickering;

	void Start(){
		flickerLight.enabled = false;
		flickering = false;
		remainingCooldown = Random.Range (minCooldown, maxCooldown);
	}

	void Update(){
		if (GameData.gameState == GameState.PAUSED) {
			return;
		}
		// Only one timer runs at a time, and the flickering flag picks which one.
		if (!flickering) {
			remainingCooldown -= Time.deltaTime;
			if (remainingCooldown <= 0) {
				flickerLight.enabled = true;
				flickering = true;
				remainingFlicker = flickerDuration;
			}
		} else {
			remainingFlicker -= Time.deltaTime;
			if (remainingFlicker <= 0) {
				flickerLight.enabled = false;
				flickering = false;
				remainingCooldown = Random.Range (minCooldown, maxCooldown);
			}
		}
	}

}
