/*
 * Keeps one scene-persistent manager that records achievement unlocks in PlayerPrefs and tracks
 * which planet zones the player has visited. Awake reloads each stored achievement state into an
 * int field. UnlockAchievement maps the enum to a PlayerPrefs key and writes the state to both the
 * field and the prefs. VisitedPlanet calls it once all four zone types are in the visited list,
 * while the score and achievement UI calls only log or do nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using static MapGenerator;

public class GameServiceManager : MonoBehaviour {

	static private GameServiceManager _instance;
	
	/// <summary>
	/// Finds the first GameServiceManager in the loaded scenes on first access and caches it;
	/// returns null if none exists.
	/// </summary>
	static public GameServiceManager Instance {
		get {
			if( _instance == null ) {
				_instance = GameObject.FindObjectOfType<GameServiceManager>();
			}
			
			return _instance;
		}
	}
	
	/// <summary>
	/// DontDestroyOnLoad keeps the instance alive across scene loads, and loading state here means
	/// the fields hold stored values from the first frame.
	/// </summary>
	void Awake() {
		DontDestroyOnLoad(gameObject);
		LoadAchievementsState();
	}

	/// <summary>
	/// Upload state for each achievement: 0 means not unlocked, 1 means unlocked while not
	/// connected, 2 means unlocked while connected. Each is mirrored in PlayerPrefs under the key
	/// UnlockAchievement writes.
	/// </summary>
	int get300Achievement;
	int get600Achievement;
	int parsecsAchievement;
	int galaxyHopperAchievement;
	int smelledBadAchievement;
	int ninjaReflexesAchievement;
	
	/// <summary>
	/// Zones seen since the last ClearChallengeStates; it is created on the first visit, and
	/// VisitedPlanet keeps it free of duplicates.
	/// </summary>
	List<ZoneType> visitedZones;

	public bool IsConnected () {
		return false;
	}
	
	public void ShowTopScores () {
	}
	
	public void ShowAchievements () {
		Debug.Log ("GSM: ShowAchievements");
	}
	
	public void PostTopScore(long score, bool forceSubmit = false) {
		Debug.Log ("GSM: PostTopScore: " + score.ToString ());
	}
	
	/// <summary>
	/// Unknown enum values return before any state is touched; the string is the PlayerPrefs key
	/// and must match the key LoadAchievementsState reads.
	/// </summary>
	public void UnlockAchievement (AchievementType achievement) {
		string achievementString = string.Empty;
		switch (achievement) {
		case AchievementType.GET300:
			achievementString = "get300";
			break;

		case AchievementType.GET600:
			achievementString = "get600";
			break;

		case AchievementType.PARSECS:
			achievementString = "12parsecs";
			break;
				
		case AchievementType.GALAXYHOPPER:
			achievementString = "galaxyHopper";
			break;
				
		case AchievementType.SMELLBAD:
			achievementString = "smelledBad";
			break;

		case AchievementType.REFLEXES:
			achievementString = "reflex";
			break;

		default:
			return;
		}

		// Because IsConnected returns false here, every unlock stores 1.
		int uploadState = 0;
		if (!IsConnected ()) {
			uploadState = 1;
		} else {
			uploadState = 2;
		}
		
		switch(achievement) {
		case AchievementType.GET300:
			get300Achievement = uploadState;
			break;

		case AchievementType.GET600:
			get600Achievement = uploadState;
			break;
				
		case AchievementType.GALAXYHOPPER:
			galaxyHopperAchievement = uploadState;
			break;

		case AchievementType.SMELLBAD:
			smelledBadAchievement = uploadState;
			break;

		case AchievementType.PARSECS:
			parsecsAchievement = uploadState;
			break;

		case AchievementType.REFLEXES:
			ninjaReflexesAchievement = uploadState;
			break;

		default:
			return;
		}

		PlayerPrefs.SetInt(achievementString, uploadState);
		Debug.Log ("********** Unlocked " + achievementString + "(" + uploadState + ") **********");

	}
	
	/// <summary>
	/// Calls UnlockAchievement again for each achievement whose state is non-zero, which rewrites
	/// it with the current connection state.
	/// </summary>
	private void UploadPendingAchievements() {
		if (get300Achievement != 0) {
			UnlockAchievement(AchievementType.GET300);
		}
		if (get600Achievement != 0) {
			UnlockAchievement(AchievementType.GET600);
		}
		if (parsecsAchievement != 0) {
			UnlockAchievement(AchievementType.PARSECS);
		}
		if (galaxyHopperAchievement != 0) {
			UnlockAchievement(AchievementType.GALAXYHOPPER);
		}
		if (smelledBadAchievement != 0) {
			UnlockAchievement(AchievementType.SMELLBAD);
		}
		if (ninjaReflexesAchievement != 0) {
			UnlockAchievement(AchievementType.REFLEXES);
		}
	}
	
	public void ClearChallengeStates () {
		if (visitedZones != null) {
			visitedZones.Clear ();
		}
	}

	/// <summary>
	/// Null and unlisted slice types are ignored. Once Desert, Forest, Snow and Lava are all
	/// present, every later qualifying visit unlocks GALAXYHOPPER again until ClearChallengeStates
	/// empties the list.
	/// </summary>
	public void VisitedPlanet (Slice planetSlice) {
		if (planetSlice == null) {
			return;
		}
		
		if (visitedZones == null) {
			visitedZones = new List<ZoneType>();
		}
	
		ZoneType zone;
		if (planetSlice is Forest) {
			zone = ZoneType.Forest;
		}
		else if (planetSlice is Desert) {
			zone = ZoneType.Desert;
		}
		else if (planetSlice is Snow) {
			zone = ZoneType.Snow;
		}
		else if (planetSlice is Lava) {
			zone = ZoneType.Lava;
		}
		else {
			return;
		}
		
		if (!visitedZones.Contains(zone)) {
			visitedZones.Add(zone);
		}
		
		if (visitedZones.Contains(ZoneType.Desert) &&
		    visitedZones.Contains(ZoneType.Forest) &&
		    visitedZones.Contains(ZoneType.Snow) &&
		    visitedZones.Contains(ZoneType.Lava)) {
			UnlockAchievement(AchievementType.GALAXYHOPPER);
		}
	}
	
	public void RecordKill () {
		GameData.IncrementKills ();
	}

	/// <summary>
	/// Keys that were never written are skipped, so those fields keep their default of 0.
	/// </summary>
	private void LoadAchievementsState() {
		if (PlayerPrefs.HasKey ("get300")) {
			get300Achievement = PlayerPrefs.GetInt("get300");
		}
		if (PlayerPrefs.HasKey ("get600")) {
			get600Achievement = PlayerPrefs.GetInt("get600");
		}		
		if (PlayerPrefs.HasKey ("12parsecs")) {
			parsecsAchievement = PlayerPrefs.GetInt ("12parsecs");
		}
		if (PlayerPrefs.HasKey ("galaxyHopper")) {
			galaxyHopperAchievement = PlayerPrefs.GetInt ("galaxyHopper");
		}
		if (PlayerPrefs.HasKey ("smelledBad")) {
			smelledBadAchievement = PlayerPrefs.GetInt ("smelledBad");
		}
		if (PlayerPrefs.HasKey ("reflex")) {
			ninjaReflexesAchievement = PlayerPrefs.GetInt ("reflex");
		}
	}
}
