/*
 * Runs the start menu screen. Start caches the GameController, shows an offline notice or counts
 * online launches in PlayerPrefs, and may open the VIP, return reward or diamond coins window. Run
 * fills the best score and asks for a banner ad, and RunWithIntro also plays the TitleIn animation
 * and loads the Play scene. Disable plays TitleOut and deactivates the menu a frame later. The
 * character buttons either start play through the cached GameController or unlock the selected
 * character by spending coins, buying a store product through Purchaser, or opening a window, so
 * they depend on Start having run first.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using System;

public class StartMenuController : MonoBehaviour {
	/// <summary>
	/// Must contain clips named TitleIn and TitleOut, which are played by name in RunWithIntro and
	/// Disable.
	/// </summary>
	public Animation anim;
	/// <summary>
	/// These windows are only ever switched on by this class, from Start or the unlock buttons;
	/// closing them is left to the windows themselves.
	/// </summary>
	[SerializeField] GameObject instagramWindow;
	[SerializeField] GameObject sharesWindow;
	[SerializeField] GameObject shopWindow;
	[SerializeField] GameObject vipWindow;
	[SerializeField] GameObject returnRewardWindow;
	[SerializeField] GameObject diamondCoinsWindow;
	/// <summary>
	/// Written by Run as "BEST SCORE: " followed by the top score from GameData.
	/// </summary>
	[SerializeField] Text bestScore;


	/// <summary>
	/// Static, so every instance shares it; DismissOverlay sends its submit event to this object.
	/// </summary>
	static GameObject db;

	bool doneInitialTitle;

	/// <summary>
	/// Set in Start and used by PlayPressed, so it stays null if a button fires before Start.
	/// </summary>
	GameController gc;
	// Use this for initialization
	void Awake () {
	}
	
	void Start () {
		gc = GameController.GetGameController();
		// When offline only the notice appears, and neither the start count nor any window
		// changes.
		if (Application.internetReachability == NetworkReachability.NotReachable){
			InfoAnimController.Instance().ShowInfo("Not connected to internet. Check your settings.");
		} else {
			// The start count only goes up when online, so the first-start VIP window waits for
			// the first connected launch.
			PlayerPrefs.SetInt ("numStarts", PlayerPrefs.GetInt ("numStarts", 0) + 1);
			if (PlayerPrefs.GetInt ("numStarts", 0) == 1) {
				vipWindow.SetActive (true);
			} else  if (PlayerPrefs.GetInt ("returnPrizeTime") != System.DateTime.Today.DayOfYear) {
				PlayerPrefs.SetInt ("returnPrizeTime", System.DateTime.Today.DayOfYear);
				// Exactly one of these two windows opens: the return reward for non-diamond
				// members, the diamond coins window for members.
				returnRewardWindow.SetActive (!Purchaser.Instance ().IsDiamondMember());
				diamondCoinsWindow.SetActive (Purchaser.Instance ().IsDiamondMember());

			}
		}
	}

	public void Run(){
		// Each call reads the score again and asks for the banner again, so calling it more than
		// once is harmless here.
		bestScore.text = string.Format("BEST SCORE: {0}",GameData.GetTopScore());
		AdController.Instance().ShowBannerAd();
	}

	public void RunWithIntro () {
		// The animation is started before the Play scene is loaded by name.
		anim.Play("TitleIn");
		doneInitialTitle = true;
		Run();
		Application.LoadLevel("Play");
	}
	

	public void Dismiss(){
		Disable();
	}

	public void Disable(){
	  // Dismiss goes through here too, so both paths play the same exit animation.
	  anim.Play("TitleOut");
	  StartCoroutine(SetInactiveTimed());
	}

	/// <summary>
	/// Waiting one frame lets the TitleOut animation begin before the object is deactivated.
	/// </summary>
	IEnumerator SetInactiveTimed () {
		yield return null;
		gameObject.SetActive(false);
	}

	public static void DismissOverlay () {
		// db is never assigned here, so this returns early unless it is set elsewhere.
		if (db==null) {
			return;
		}
		Debug.Log ("dismiss");
		// Builds a pointer event on the current EventSystem and sends it to db as a submit, as if
		// the player had confirmed that object.
		PointerEventData ev = new PointerEventData(EventSystem.current);
		ExecuteEvents.Execute(db,ev,ExecuteEvents.submitHandler);
	}

	public void PlayPressed() {
		// The hero is reloaded only when the menu selection differs from the current character.
		// This skips a reload when nothing changed.
		if (GameData.curCharacter != (int)MenuCharacter.selectedInMenu) {
			GameData.curCharacter = (int)MenuCharacter.selectedInMenu;
			MainPlayer.Instance.LoadSelectedhero ();
		}
		// Runs for both locked-then-unlocked and already unlocked characters, after the current
		// character has been synced.
		gc.StartPlaying(false);
	}

	public void Button1Pressed() {
		// Unlocked characters just start play. Locked ones take the first unlock route for that
		// character: coins, a store product or a window.
		if (GameData.IsCharacterUnlocked(MenuCharacter.selectedInMenu)) {
			PlayPressed();
		} else {
		switch ( MenuCharacter.selectedInMenu) {
			// Store routes only start a purchase; the unlock itself is not done here, and offline
			// every store route shows the same notice.
			case CharacterType.OWEN:
				if (Application.internetReachability != NetworkReachability.NotReachable){
				Purchaser.Instance().BuyProduct("jh2_character_owen");
				} else {
					InfoAnimController.Instance().ShowInfo("Not connected to internet. Check your settings.");
				}
				break;
			case CharacterType.CLAIRE:
				// Coins are spent before the unlock. If the player has too few, the shop opens
				// only when online, and offline nothing happens.
				if (GameData.GetNumCoins() >= 1000) {
					GameData.AddCoins(-1000);
					GameData.UnlockCharacter(CharacterType.CLAIRE);
					// Sends UpdateGUI to this object and its children so any listener can refresh
					// prices and locks; DontRequireReceiver avoids an error when none listens.
					BroadcastMessage("UpdateGUI",SendMessageOptions.DontRequireReceiver);
					SoundsManager.PlaySound(SoundType.CHACHING);
				} else if (Application.internetReachability != NetworkReachability.NotReachable){
					shopWindow.SetActive(true);
				}
				break;
			case CharacterType.SCIENTIST:
				if (Application.internetReachability != NetworkReachability.NotReachable){
					vipWindow.SetActive(true);
				} else {
					InfoAnimController.Instance().ShowInfo("Not connected to internet. Check your settings.");
				}
				break;
			case CharacterType.MECH:
				if (Application.internetReachability != NetworkReachability.NotReachable){
					Purchaser.Instance().BuyProduct("jh2_legend_mech");
				} else {
					InfoAnimController.Instance().ShowInfo("Not connected to internet. Check your settings.");
				}
				break;
			case CharacterType.HUNTER:
				// Example: with 6500 coins the balance drops to 500 and the hunter unlocks; with
				// 5999 coins the shop opens only when online.
				if (GameData.GetNumCoins() >= 6000) {
					GameData.AddCoins(-6000);
					GameData.UnlockCharacter(CharacterType.HUNTER);
					BroadcastMessage("UpdateGUI",SendMessageOptions.DontRequireReceiver);
					SoundsManager.PlaySound(SoundType.CHACHING);
				} else if (Application.internetReachability != NetworkReachability.NotReachable){
					shopWindow.SetActive(true);
				}
				break;
			case CharacterType.RAPTOR:
					// This route opens the shares window with no connectivity check.
					sharesWindow.SetActive(true);
				break;
			case CharacterType.KID:
				if (Application.internetReachability != NetworkReachability.NotReachable){
					Purchaser.Instance().BuyProduct("jh2_character_kid");
				} else {
					InfoAnimController.Instance().ShowInfo("Not connected to internet. Check your settings.");
				}
				break;
			case CharacterType.BUSINESS:
				if (GameData.GetNumCoins() >= 4000) {
					GameData.AddCoins(-4000);
					GameData.UnlockCharacter(CharacterType.BUSINESS);
					BroadcastMessage("UpdateGUI",SendMessageOptions.DontRequireReceiver);
					SoundsManager.PlaySound(SoundType.CHACHING);
				} else if (Application.internetReachability != NetworkReachability.NotReachable){
					shopWindow.SetActive(true);
				}
				break;
			case CharacterType.MOTORCYCLE:
				if (Application.internetReachability != NetworkReachability.NotReachable){
					Purchaser.Instance().BuyProduct("jh2_character_motorcycle");
				} else {
					InfoAnimController.Instance().ShowInfo("Not connected to internet. Check your settings.");
				}
				break;
			// Rock, and the Dilophasaurus below, always open the shop, whatever the coin count or
			// connection.
			case CharacterType.ROCK:
					shopWindow.SetActive(true);
				break;
			case CharacterType.FLAMER:
				if (GameData.GetNumCoins() >= 13000) {
					GameData.AddCoins(-13000);
					GameData.UnlockCharacter(CharacterType.FLAMER);
					BroadcastMessage("UpdateGUI",SendMessageOptions.DontRequireReceiver);
					SoundsManager.PlaySound(SoundType.CHACHING);
				} else if (Application.internetReachability != NetworkReachability.NotReachable){
					shopWindow.SetActive(true);
				}
				break;
			case CharacterType.GROUNDSKEEPER:
				if (Application.internetReachability != NetworkReachability.NotReachable){
					Purchaser.Instance().BuyProduct("jh2_character_groundskeeper");
				} else {
					InfoAnimController.Instance().ShowInfo("Not connected to internet. Check your settings.");
				}
				break;
			case CharacterType.JACK:
				if (GameData.GetNumCoins() >= 20000) {
					GameData.AddCoins(-20000);
					GameData.UnlockCharacter(CharacterType.JACK);
					BroadcastMessage("UpdateGUI",SendMessageOptions.DontRequireReceiver);
					SoundsManager.PlaySound(SoundType.CHACHING);
				} else if (Application.internetReachability != NetworkReachability.NotReachable){
					shopWindow.SetActive(true);
				}
				break;
			case CharacterType.LARA:
				if (Application.internetReachability != NetworkReachability.NotReachable){
					Purchaser.Instance().BuyProduct("jh2_character_lara");
				} else {
					InfoAnimController.Instance().ShowInfo("Not connected to internet. Check your settings.");
				}
				break;
			case CharacterType.INDIANA:
				if (Application.internetReachability != NetworkReachability.NotReachable){
					Purchaser.Instance().BuyProduct("jh2_character_indiana");
				} else {
					InfoAnimController.Instance().ShowInfo("Not connected to internet. Check your settings.");
				}
				break;
			case CharacterType.TUROK:
				if (Application.internetReachability != NetworkReachability.NotReachable){
					Purchaser.Instance().BuyProduct("jh2_character_turok");
				} else {
					InfoAnimController.Instance().ShowInfo("Not connected to internet. Check your settings.");
				}
				break;
			case CharacterType.DILOPHASAURUS:
				shopWindow.SetActive(true);
				break;
			}
		}
	}

	/// <summary>
	/// Second unlock route for characters that offer one. It runs whether or not the character is
	/// already unlocked, and unlisted characters do nothing.
	/// </summary>
	public void Button2Pressed () {
		Debug.Log("Button2Pressed");
			switch ( MenuCharacter.selectedInMenu) {
			case CharacterType.OWEN:
			// Owen's second route opens the Instagram window with no connection check.
			instagramWindow.SetActive(true);
			break;
			case CharacterType.KID:
			// The kid can also be bought as a store product with the first button, and here costs
			// 5500 coins instead.
			if (GameData.GetNumCoins() >= 5500) {
				GameData.AddCoins(-5500);
				GameData.UnlockCharacter(CharacterType.KID);
				BroadcastMessage("UpdateGUI",SendMessageOptions.DontRequireReceiver);
				SoundsManager.PlaySound(SoundType.CHACHING);
				} else if (Application.internetReachability != NetworkReachability.NotReachable){
					shopWindow.SetActive(true);
				}
				break;
			case CharacterType.MOTORCYCLE:
					// The motorcycle is unlocked by watching a series of rewarded videos, which
					// are counted in AdController.
					AdController.Instance().ShowRewardedVideoAd(AdController.RewardID.UNLOCK_PRIZE);
				break;
			case CharacterType.GROUNDSKEEPER:
				// Coin prices on this button are 5500 for the kid and Indiana, 8500 for Lara,
				// 15000 for Turok and 16000 for the groundskeeper. In each case a failed purchase
				// opens the shop only when online.
				if (GameData.GetNumCoins() >= 16000) {
					GameData.AddCoins(-16000);
					GameData.UnlockCharacter(CharacterType.GROUNDSKEEPER);
					BroadcastMessage("UpdateGUI",SendMessageOptions.DontRequireReceiver);
					SoundsManager.PlaySound(SoundType.CHACHING);
				} else if (Application.internetReachability != NetworkReachability.NotReachable){
					shopWindow.SetActive(true);
				}
				break;
			case CharacterType.LARA:
				if (GameData.GetNumCoins() >= 8500) {
					GameData.AddCoins(-8500);
					GameData.UnlockCharacter(CharacterType.LARA);
					BroadcastMessage("UpdateGUI",SendMessageOptions.DontRequireReceiver);
					SoundsManager.PlaySound(SoundType.CHACHING);
				} else if (Application.internetReachability != NetworkReachability.NotReachable){
					shopWindow.SetActive(true);
				}
				break;
			case CharacterType.INDIANA:
				if (GameData.GetNumCoins() >= 5500) {
					GameData.AddCoins(-5500);
					GameData.UnlockCharacter(CharacterType.INDIANA);
					BroadcastMessage("UpdateGUI",SendMessageOptions.DontRequireReceiver);
					SoundsManager.PlaySound(SoundType.CHACHING);
				} else if (Application.internetReachability != NetworkReachability.NotReachable){
					shopWindow.SetActive(true);
				}
				break;
			case CharacterType.TUROK:
				if (GameData.GetNumCoins() >= 15000) {
					GameData.AddCoins(-15000);
					GameData.UnlockCharacter(CharacterType.TUROK);
					BroadcastMessage("UpdateGUI",SendMessageOptions.DontRequireReceiver);
					SoundsManager.PlaySound(SoundType.CHACHING);
				} else if (Application.internetReachability != NetworkReachability.NotReachable){
					shopWindow.SetActive(true);
				}
				break;
			}
	}
}
