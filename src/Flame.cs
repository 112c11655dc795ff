/*
 * Moves a flame along x each unpaused frame; once it leaves x 0 to 9 it stops its particles and is
 * destroyed two seconds later.
 */
using UnityEngine;

public class Flame : MonoBehaviour {

	public ParticleFix particles;

	float speed;

	bool dying = false;

	public void SetSpeed(float speed){
		this.speed = speed;
	}

	void Update(){
		if (GameData.gameState == GameState.PAUSED) {
			return;
		}
		if (dying) {
			return;
		}
		transform.position += Vector3.right * speed * Time.deltaTime;
		if (transform.position.x < 0 || transform.position.x > 9) {
			// This flag makes the two-second destroy get scheduled only once while the flame
			// lingers.
			dying = true;
			StopParticles ();
			Destroy (gameObject, 2);
		}
	}

	public void StopParticles(){
		if (particles != null) {
			particles.Stop (true);
		}
	}

}
