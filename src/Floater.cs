/*
 * A platform that drifts along x, sinks to a loaded height when bumped and rises back otherwise,
 * and moves its bound player, enemies and coin by the same offset. Positions on its top are
 * integer cells 0 to length-1, and callers claim them one at a time. Update first moves it
 * vertically and shifts its riders, then applies the horizontal drift and the spacing push, and
 * shifts the riders again. It destroys the platform once x leaves -5 to 15.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Floater : MonoBehaviour {

	public AudioClip[] bumpSounds;
	int bumpSoundIndex = 0;

	protected float unloadedHeight;
	protected float loadedHeight;

	protected bool[] claims = new bool[3];

	protected int length;

	protected MainPlayer boundPlayer;

	protected Pickup boundCoin;

	protected float downSpeed;
	protected float upSpeed;

	protected float speed;

	protected Floater nextFloater;

	protected Vector3 physicalScale;

	protected List<Enemy> boundEnemies;

	bool bumping = false;

	public FloaterDestroyDelegate DestroyDelegate;

	public Vector3 Force(){
		return Vector3.right * speed * 50;
	}

	public void Bump(){
		bumping = true;
		if (GetComponent<AudioSource> () != null && bumpSounds.Length > 0) {
			GetComponent<AudioSource> ().PlayOneShot (bumpSounds [bumpSoundIndex]);
			// Cycles through the clips so that consecutive bumps differ, starting from the random
			// index chosen in Awake.
			bumpSoundIndex = (bumpSoundIndex + 1) % bumpSounds.Length;
		}
	}

	public void SetFloatHeights(float dy){
		unloadedHeight = transform.position.y;
		loadedHeight = transform.position.y - dy;
	}

	public void BindCoin(Pickup coin){
		boundCoin = coin;
	}

	public void BindPlayer(MainPlayer player){
		boundPlayer = player;
	}

	public void UnbindPlayer(){
		boundPlayer = null;
	}

	public void BindEnemy(Enemy e){
		if (!boundEnemies.Contains (e)) {
			boundEnemies.Add (e);
		}
	}

	public void UnbindEnemy(Enemy e){
		boundEnemies.Remove (e);
	}

	/// <summary>
	/// Succeeds only for an in-range cell that is not already claimed, so two callers cannot hold
	/// the same cell.
	/// </summary>
	public bool Claim(int x){
		if (!WalkableAt (x)) {
			return false;
		}
		if (claims [x]) {
			return false;
		}
		claims [x] = true;
		return true;
	}

	public void Unclaim(int x){
		if (!WalkableAt (x)) {
			return;
		}
		claims [x] = false;
	}

	public virtual float SurfaceHeight(){
		return transform.position.y + physicalScale.y / 2;
	}

	public bool WalkableAt (int x) {
		if (x < 0 || x >= length) {
			return false;
		}
		return true;
	}

	public Vector3 PositionAt(int ind){
		// Gives cell centres. For length 3 at x 5, index 0 maps to x 4 and index 2 maps to x 6.
		return new Vector3 (transform.position.x - length / 2f + ind + 0.5f, SurfaceHeight (), transform.position.z);
	}

	public int IndexAt(float x){
		// dx is the offset from the left edge. For length 3 at x 5, an x of 4.2 gives dx 0.7 and
		// index 0, any dx below 1 gives 0, and any dx of 2 or more clamps to index 2.
		float dx = x - (transform.position.x - length / 2f); 
		for (int i = 1; i < length; i++) {
			if (dx < i) {
				return i - 1;
			}
		}
		return length - 1;
	}

	public int Length(){
		return length;
	}

	void OnDestroy(){
		if (DestroyDelegate != null) {
			DestroyDelegate (this);
		}
		UnbindPlayer ();
		if (boundCoin != null) {
			Destroy (boundCoin.gameObject);
		}
	}

	void Awake(){
		bumpSoundIndex = UnityEngine.Random.Range (0, bumpSounds.Length);
		physicalScale = transform.localScale;
		boundEnemies = new List<Enemy>();
	}

	protected virtual void Update(){
		if (GameData.gameState == GameState.PAUSED) {
			return;
		}
		Vector3 startPos = transform.position;
		if (bumping) {
			Vector3 loadedPos = new Vector3 (transform.position.x, loadedHeight, transform.position.z);
			transform.position = Vector3.MoveTowards (transform.position, loadedPos, Time.deltaTime * downSpeed);
			if (transform.position == loadedPos) {
				bumping = false;
			}
		} else {
			Vector3 unloadedPos = new Vector3 (transform.position.x, unloadedHeight, transform.position.z);
			transform.position = Vector3.MoveTowards (transform.position, unloadedPos, Time.deltaTime * upSpeed);
		}
		// The vertical offset goes to the riders so they stay on the surface as it sinks or rises.
		Vector3 dif = transform.position - startPos;
		if (boundPlayer != null) {
			boundPlayer.Shift (dif);
		}
		foreach (Enemy e in boundEnemies) {
			if (e != null) {
				e.Shift (dif);
			}
		}
		if (boundCoin != null) {
			boundCoin.transform.position += dif;
		}
		if (speed == 0) {
			return;
		}
		// Outside x 0 to 10 the drift speeds up, most near those edges. At x -4 or x 14 the factor
		// is 1.15, and it approaches 1.25 at x 0 and x 10.
		float speedMul = 1.0f;
		if (transform.position.x < 0) {
			speedMul = 1 + 0.25f * (1 + (transform.position.x / 10f));
		} else if (transform.position.x >= 10) {
			speedMul = 1 + 0.25f * (1 - (transform.position.x - 10f) / 10f);
		}

		dif = Vector3.right * speed * Time.deltaTime * speedMul;
		if (nextFloater != null) {
			// Keeps a one-unit gap to nextFloater and pushes away by the whole overlap in a single
			// frame. With lengths 3 and 3 the centres must be 4 apart, so centres 3.5 apart add
			// 0.5.
			float d = length / 2f + nextFloater.Length () / 2f + 1;
			float close = nextFloater.transform.position.x - transform.position.x;
			if (Mathf.Abs (close) < d) {
				float diff = d - Mathf.Abs (close);
				if (close < 0) {
					dif += Vector3.right * diff;
				} else {
					dif += Vector3.left * diff;
				}
			}
		}

        transform.position += dif;

		if (boundPlayer != null) {
			boundPlayer.Shift (dif);
		}
		foreach (Enemy e in boundEnemies) {
			if (e != null) {
				e.Shift (dif);
			}
		}
		if (boundCoin != null) {
			boundCoin.transform.position += dif;
		}
		if (transform.position.x > 15 || transform.position.x < -5) {
			Destroy (gameObject);
		}
	}

	public virtual Vector3 Velocity(){
		return speed * Vector3.right;
	}

}
