/*
 * After StartEmitting gives it a nonzero speed, this spawns a Flame here every 2.5 to 3.5 unpaused
 * seconds, passes the speed on and plays the attached sound if there is one.
 */
using UnityEngine;

public class FlameEmitter : MonoBehaviour {

	public Object flameObject;
	float speed;

	float remainingCooldown;

	float minCooldown = 2.5f;
	float maxCooldown = 3.5f;

	public void StartEmitting(float speed){
		this.speed = speed;
	}

	void Start(){
		remainingCooldown = Random.Range (minCooldown, maxCooldown);
	}

	void Update(){
		if (GameData.gameState == GameState.PAUSED) {
			return;
		}
		// Speed stays zero until StartEmitting is called, so the cooldown does not run before
		// then.
		if (speed == 0) {
			return;
		}
		remainingCooldown -= Time.deltaTime;
		if (remainingCooldown <= 0) {
			emitFlame ();
			remainingCooldown = Random.Range (minCooldown, maxCooldown);
		}
	}

	void emitFlame(){
		GameObject flameObj = Instantiate (flameObject, transform.position, transform.rotation) as GameObject;
		Flame flame = flameObj.GetComponent<Flame> ();
		flame.SetSpeed (speed);
        if (GetComponent<AudioSource>() != null)
        {
            GetComponent<AudioSource>().Play();
        }
	}
}
