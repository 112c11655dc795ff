/*
 * Represents a collectible built from PrefabFactory prefabs. When MainPlayer touches it,
 * GiveToPlayer either adds a coin and destroys the object, or hands a timed pickup to the player;
 * the player's object then holds it hidden while Advance counts its timer down. Update bobs a
 * child transform and pulls coins toward an enabled Magnet.
 */
using UnityEngine;

public class Pickup : MonoBehaviour {

	public PickupType pickupType;
	public float timer;
	public float increasePerUpgrade;
	
	public float multiplier = 1f;
	
	public CharacterType premiumBonusCharacter;
	public float premiumBonusAmount;
	
	[SerializeField]
	private Transform bobTransform;
	private Vector3 neutralBob;
	
	private Magnet magnet;
	
	/// <summary>
	/// Only coins accept a magnet, and a later magnet replaces an earlier one.
	/// </summary>
	public void AddMagnet(Magnet m) {
		if (pickupType != PickupType.Coin) {
			return;
		}
		magnet = m;
	}
	
	/// <summary>
	/// Clears only the matching magnet, so leaving one magnet does not detach another that took
	/// over.
	/// </summary>
	public void RemoveMagnet(Magnet m) {
		if (pickupType != PickupType.Coin) {
			return;
		}
		if (magnet == m) {
			magnet = null;
		}
	}
	
	/// <summary>
	/// Reports expiry. Example: timer 1.0 gives false after Advance(0.6), then true at -0.2 after a
	/// second Advance(0.6). Empty makes the next Advance report true.
	/// </summary>
	public bool Advance(float t) {
		timer = timer - t;		
		if (timer <= 0) {
			return true;
		}
		else {
			return false;
		}
	}
	
	public void Empty() {
		timer = 0;
	}
	
	public static Pickup CreatePistol() {
		GameObject g = PrefabFactory.Instance.CreateWeaponPickup(WeaponType.Pistol);
		Pickup p = g.GetComponent<Pickup>();
		return p;
	}
	
	public static Pickup CreatePistolOrShotgun() {
		GameObject g;
		
		if (Random.Range(0,2) == 0) {
			g = PrefabFactory.Instance.CreateWeaponPickup(WeaponType.Pistol);
		}
		else {
			g = PrefabFactory.Instance.CreateWeaponPickup(WeaponType.Shotgun);
		}
		Pickup p = g.GetComponent<Pickup>();
		return p;
	}
	
	public static Pickup CreateRPG() {
		GameObject g = PrefabFactory.Instance.CreateWeaponPickup(WeaponType.RPG);
		Pickup pickupComponent = g.GetComponent<Pickup>();
		Weapon w = pickupComponent.GetComponent<Weapon>();
		// An RPG pickup carries a single round.
		w.ammo = 1;
		return pickupComponent;
		
	}
	
	public static Pickup CreateWeapon() {
		GameObject g = PrefabFactory.Instance.CreateWeaponPickup_Random();
		Pickup p = g.GetComponent<Pickup>();
		return p;
	}
	
	public static Pickup CreateCoin() {
		GameObject g = PrefabFactory.Instance.CreatePickup(0);
		Pickup p = g.GetComponent<Pickup>();
		return p;
	}
	
	public static Pickup CreateRandom() {
		// Rolls 0–4: 0 gives a weapon, 1 gives a random non-coin pickup, and 2–4 fall through to a
		// coin, so coins come up 3 times in 5.
		int n = Random.Range(0,5);
		switch (n) {
		case 0:
			return CreateWeapon();
		case 1:
			GameObject g = PrefabFactory.Instance.CreatePickup_Random_NoCoin();
			Pickup p = g.GetComponent<Pickup>();
			return p;
		}
		
		return CreateCoin();
	}
	
	private void OnTriggerEnter(Collider other) {
		MainPlayer mainplayer = other.gameObject.GetComponent<MainPlayer>();
		
		if (mainplayer == null) {
			return;
		}
		
		if (GetComponent<AudioSource>() != null) {
			GetComponent<AudioSource>().Play();
		}
		
		GiveToPlayer(mainplayer);
	}
	
	public void GiveToPlayer(MainPlayer player) {
		
		if (pickupType == PickupType.Weapon) {
		}
		else if (pickupType == PickupType.Coin) {
			GameData.AddCoins(1);

			SoundsManager.PlaySound(SoundType.COIN, 0.25f);
			Destroy(gameObject);
		}
		else {
			// The object stays alive but is invisible and has its collider off, so it cannot be
			// collected twice. Parenting makes it follow the player.
			player.AddActivePickup(this);
			
			Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
			foreach (Renderer r in renderers) {
				r.enabled = false;	
			}
		
			GetComponent<Collider>().enabled = false;
		
			transform.parent = player.transform;
		}
		
		if (GetComponent<AudioSource>()) {
			GetComponent<AudioSource>().Play();
		}
		
	}
	
	private float rotateSpeed = 160f;

	void Start() {
		transform.Rotate(0f, 180f, 0f);
		if (bobTransform != null) {
			neutralBob = bobTransform.localPosition;
		}
	}
	
	void Update() {
		// Bobbing and magnet pull freeze while paused.
		if (GameData.gameState == GameState.PAUSED) {
			return;
		}
		
		
		if (bobTransform != null) {
			// Adding x and z to the phase puts neighbouring pickups out of step. The bob is 0.1
			// units high at 6 radians per second.
			bobTransform.localPosition = neutralBob + Vector3.up*Mathf.Sin((Time.time+transform.position.z+transform.position.x)*6f)*0.1f;
		}
		if (pickupType == PickupType.Coin && magnet != null && magnet.IsEnabled()) {
			
			// MoveTowards never overshoots the magnet's position.
			transform.position = Vector3.MoveTowards(transform.position, magnet.transform.position, magnet.AttractSpeed(transform.position)*Time.deltaTime); 
		}
	}
	
}
