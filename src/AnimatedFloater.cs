/*
 * A floater moved by outside animation rather than buoyancy. After each frame it measures its own
 * displacement and moves bound players and enemies by the same amount. It also derives its
 * velocity from that shift and scales its sound with speed.
 */
using UnityEngine;

public class AnimatedFloater: Floater {
	public AudioClip[] animationSounds;

	private Vector3 prevPos;
	private Vector3 prevVel;

	void Start () {
		// Zero length, speeds and heights, because motion comes from animation; Update is
		// overridden empty, so the base Update never runs.
		length = 1;
		downSpeed = 0;
		upSpeed = 0;
		SetFloatHeights(0);
		prevPos = transform.position;
	}
	
	override public float SurfaceHeight () {
		return transform.position.y;
	}

	void LateUpdate() {
    if (GameData.gameState == GameState.PAUSED) {
         // While paused, the position is pinned to the last recorded one.
         transform.position = prevPos;
         return;
    }
		Vector3 shift = transform.position - prevPos;
		if (boundPlayer != null) {
			boundPlayer.Shift(shift);
		}

		foreach (Enemy boundEnemy in boundEnemies) {
			if (boundEnemy != null) {
				boundEnemy.Shift(shift);
			}
		}

		prevPos = transform.position;
		prevVel = shift*1/Time.deltaTime;
		// Full volume is reached at 7 units per second; for example, 3.5 gives 0.5.
		GetComponent<AudioSource>().volume = prevVel.magnitude/7f;
	}
	
	override protected void Update () {
	}

	override public Vector3 Velocity() {
		return prevVel; 
	}
}
