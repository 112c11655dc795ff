/*
 * Once StartEmitting gives a nonzero speed, spawns barrels at its own position and rotation every
 * 3 to 6 seconds, skipping paused frames.
 */
using UnityEngine;

public class BarrelEmitter : MonoBehaviour {
	public Object barrelObject;
	
	private float speed;
	private float remainingCooldown;
	private float minCooldown = 3f;
	private float maxCooldown = 6f;

	public void StartEmitting (float speed) {
		this.speed = speed;
		// The first barrel comes after 0 to 6 seconds rather than the usual 3 to 6.
		remainingCooldown = Random.Range(0f, maxCooldown);
	}

	void Start () {
		remainingCooldown = Random.Range(minCooldown,maxCooldown);
	}
	
	void Update () {
    if (GameData.gameState == GameState.PAUSED) {
		return;
		}
		// Zero speed means StartEmitting hasn't been called, so nothing is spawned.
		if (speed == 0) {
			return;
		}
		remainingCooldown -= Time.deltaTime;

		if (remainingCooldown <= 0f) {
			emitBarrel(); 
			remainingCooldown = Random.Range(minCooldown,maxCooldown);
		}
	}

	void emitBarrel () {
		GameObject go = (GameObject) Instantiate(barrelObject, transform.position, transform.rotation);
		RollingBarrel rb = go.GetComponent<RollingBarrel>(); 
		// Each new barrel gets the speed passed to StartEmitting.
		rb.SetSpeed(speed);
	}
}
