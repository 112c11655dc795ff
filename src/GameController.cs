/*
 * Runs the game's top-level flow as a single instance reached through a static field. It opens the
 * start menu shortly after launch, signs in to Google Play Games and keeps retrying while online,
 * and switches the shared GameData state between menus, playing and paused. On death it either
 * shows a timed continue popup or opens the death menu. A continue is paid for by a one-time free
 * use, coins or a rewarded ad, and resumes the player from a static checkpoint recorded by
 * MakeCheckpoint. The pair curMenuType and lastMenuType lets Escape reopen the previous menu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using GoogleMobileAds.Api;
using VoxelBusters.NativePlugins;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GameController : MonoBehaviour {
  public static GameController gc;  // singleton 

  public FadeUIImage titleBG;
  public StartMenuController startMenu;
  public DeathMenuController deathMenu;
  public GameObject gameplayUI;
  public GameObject pauseButton;
  public GameObject unpauseButton;
  public CountDown countDown;

  public GameObject button;

  public GameObject initialBackground;

  public GameObject continuePopup;
  public GameObject continueVidIcon;
  public GameObject continueCoinIcon;
  public Text continueButtonText;
  public Image continueFill;
  /// <summary>
  /// Time.time deadline of the continue countdown; any negative value means no countdown is
  /// running.
  /// </summary>
  private float continueTimer = -1f;
  public Text continueScore;

  public static MenuType curMenuType;
  public static MenuType lastMenuType;

  private bool wasDeath = false;

  /// <summary>
  /// Guards gc so that only the first instance's Awake sets it; later instances are ignored.
  /// </summary>
  private static bool isGCSet = false;
  public static bool wizCloudDebug = false;

  private const int CONTINUE_COST = 100;

  private static void SetGC(GameController gameCont) {
    if (!isGCSet) {
      gc = gameCont;
      isGCSet = true;
    }
  }
  
  // for script to call function in game controller, since everything's a singleton 
  public static GameController GetGameController() {
    if (isGCSet) {
      return gc;
    } else {
      Debug.Log("WIZZ: Game controller is not set. Cannot call GetGameController!");
      return null;
    }
  }

  void Awake() {
    SetGC(this);
    GameData.gameState = GameState.MENUS;  // Do before anything else is completed so time is paused
  }

  void Start() {
    // Select our app's default button so input mapping will work; doesn't matter which 
    ExecuteEvents.Execute<ISubmitHandler>(button, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);

    // Two reminders are queued only when numSessions is 0 or 1: one after 240 seconds and one
    // after two days (172800 seconds).
    if (GameData.numSessions <= 1) {
      ScheduleNotification("Free Loot Box ready now!", 240);
      ScheduleNotification("Free apocalypse-survival Loot Crate!", (60 * 60 * 24 * 2));
    }

    // The start menu appears one second in, and the placeholder background object is destroyed at
    // the same moment.
    StartCoroutine(WaitAndOpenPlayMenu());
    FixStationarySensitivity();

    GooglePlayGames.BasicApi.PlayGamesClientConfiguration config = new GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder()
      .EnableSavedGames()
      .Build();
    GooglePlayGames.PlayGamesPlatform.InitializeInstance(config);
    GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
    GooglePlayGames.PlayGamesPlatform.Activate();

    if (wizCloudDebug) {
      Debug.LogFormat("WIZ_CLOUD: authenticating from auth start...");
    }
    // A failed sign-in shows the auth panel. While the panel is up, the retry loop below does not
    // sign in on its own.
    Social.localUser.Authenticate((bool success) => {
      if (success) {
        HideAuthPanel();
        GameData.Instance.LoadDataFromGoogleCloud();
      } else {
        ShowAuthPanel();
      }
    });
    StartCoroutine(TryAuthenticateOnConnect());
  }

  [SerializeField]
  private GameObject authPanel;
  [SerializeField]
  private GameObject scrollView;

  public void ShowAuthPanel() {
    authPanel.SetActive(true);
    scrollView.SetActive(false);
  }

  public void HideAuthPanel() {
    authPanel.SetActive(false);
    scrollView.SetActive(true);
  }

  public void Authenticate() {
    if (wizCloudDebug) {
      Debug.LogFormat("WIZ_CLOUD: authenticating from authenticate...");
    }
    Social.localUser.Authenticate((bool success) => {
      if (success) {
        HideAuthPanel();
        GameData.Instance.LoadDataFromGoogleCloud();
      }
    });
  }

  /// <summary>
  /// Static and only ever set to true. Once it is set, the retry loop ends at its next check for
  /// the rest of the app's run.
  /// </summary>
  private static bool optedOut = false;

  public void OptOutAndroid() {
    StartCoroutine(OptOutIfOnline());
  }

  private IEnumerator OptOutIfOnline() {
    // A request that completes without error counts as being online, and only then does opting out
    // take effect.
    WWW www = new WWW("www.google.com");
    yield return www;
    if (String.IsNullOrEmpty(www.error)) {
      optedOut = true;
    }
  }

  /// <summary>
  /// Polls connectivity every 10 seconds. When online and neither signed in nor showing the auth
  /// panel, it tries a silent sign-in, and a failure opts out for good; otherwise it waits an extra
  /// 5 seconds. An online round therefore takes about 15 or 20 seconds plus the request time, and
  /// an offline one about 10.
  /// </summary>
  private IEnumerator TryAuthenticateOnConnect() {
    while (true) {
      yield return new WaitForSeconds(10f);

      if (optedOut) {
        yield break;
      }

      WWW www = new WWW("www.google.com");
      yield return www;

      // optedOut is checked again after each suspension, because OptOutAndroid or a sign-in
      // callback can set it while this coroutine waits.
      if (optedOut) {
        yield break;
      }
      
      if (String.IsNullOrEmpty(www.error)) {
        if (optedOut) {
          yield break;
        }
        if (!Social.localUser.authenticated && !authPanel.activeSelf) {
          if (wizCloudDebug) {
            Debug.LogFormat("WIZ_CLOUD: authenticating from auth loop...");
          }
          Social.localUser.Authenticate((bool success) => {
            if (success) {
              HideAuthPanel();
              GameData.Instance.LoadDataFromGoogleCloud();
            } else {
              optedOut = true;
            }
          });
        } else {
          yield return new WaitForSeconds(5f);
        }
        yield return new WaitForSeconds(5f);
      }
    }
  }

  public void ReloadGameData() {
    GameData.LoadGameData();
    startMenu.Run();
  }

  // From https://docs.unity3d.com/ScriptReference/Touch-deltaTime.html

  public static int stationarySensitivity = 15;

  // Fixes stationarySensitivity based on the device DPI.
  private static void FixStationarySensitivity() {
    float dpi = Screen.dpi;
    if (dpi <= 0) {
      return;
    }
    // The sensitivity is 0.05 inch expressed in pixels and truncated, so 320 dpi gives 16. An
    // unknown dpi of 0 keeps the default of 15.
    stationarySensitivity = (int)(0.05f * dpi);
    Debug.Log("WIZ: Setting stationary sensitivity to " + stationarySensitivity + " (0.05\" on a " + dpi + "dpi display)");
  }

  // pre-render tasks
  void Update() {
    if (GameData.gameState == GameState.MENUS && Input.GetKeyDown(KeyCode.Escape)) {
      OpenLastMenu();
    }

    if (continueTimer >= 0) {
      if (continueTimer - Time.time > 0) {
        // Fraction of the 5-second window left: with 2 seconds to go, the fill is 0.4.
        continueFill.fillAmount = (continueTimer - Time.time) / 5;
      } else {
        continueFill.fillAmount = 0;
        // Timing out is treated as a skip, which also clears the timer.
        PressedSkipContinue();
      }
    }
  }

  private IEnumerator WaitAndOpenPlayMenu() {
    yield return new WaitForSeconds(1f);
    OpenPlayMenu(true);
    Destroy(initialBackground);
  }

  private bool continued = false;
  private int numRuns = 0;

  public void PlayerHasDied() {
    GameData.gameState = GameState.MENUS;
    GameData.SubmitScore(GameData.GetScore());
    wasDeath = true;

    // Only one continue is allowed per run. Once DoContinue sets continued, a second death falls
    // through to the death menu.
    if (HasCheckpoint() && !continued) {
      // The popup is offered when the one free continue is unused, a rewarded video is ready, or
      // the player is a diamond member.
      if (!PlayerPrefs.HasKey("doneContinue") || AdController.Instance().IsRewardedVideoAvailable() || Purchaser.Instance().IsDiamondMember()) {
        continuePopup.SetActive(true);
        if (!PlayerPrefs.HasKey("doneContinue")) { 
          continueButtonText.text = "CONTINUE";
          continueCoinIcon.SetActive(false);
          continueVidIcon.SetActive(false);
        } else {
          // Diamond members see a coin price, and everyone else sees the video icon.
          if (Purchaser.Instance().IsDiamondMember()) {
            continueVidIcon.SetActive(false);
            continueCoinIcon.SetActive(true);
            continueButtonText.text = "REVIVE FOR " + CONTINUE_COST;
          } else {
            continueVidIcon.SetActive(true);
            continueCoinIcon.SetActive(false);
            continueButtonText.text = "CONTINUE";
          }
        }
        continueTimer = Time.time + 5f;
        continueScore.text = GameData.GetScore() + "";
      } else {
        continued = false;
        OpenDeathMenu();
      }
    } else {
      continued = false;
      OpenDeathMenu();
    }
  }

  public void PressedContinue() {
    if (!PlayerPrefs.HasKey("doneContinue")) {
      PlayerPrefs.SetInt("doneContinue", 1);
      PlayerPrefs.Save();
      DoContinue();
    } else {
      // A diamond member with fewer than 100 coins falls through to the rewarded ad, like any
      // other player.
      if (Purchaser.Instance().IsDiamondMember() && GameData.GetNumCoins() >= CONTINUE_COST) {
        GameData.AddCoins(-CONTINUE_COST);
        PlayerPrefs.Save();
        DoContinue();
      } else {
        // DoContinue is not called in this branch, so the popup stays open and play does not
        // resume here.
        AdController.Instance().ShowRewardedVideoAd(AdController.RewardID.CONTINUE);
      }
    }
    // Clearing the timer stops Update from auto-skipping while a continue or an ad is under way.
    continueTimer = -1f;
  }

  public void DoContinue() {
    continuePopup.SetActive(false);
    continued = true;
    UseCheckpoint();
  }

  public void PressedSkipContinue() {
    continued = false;
    AdController.Instance().ShowInterstitialAd();
    continuePopup.SetActive(false);
    // Skipping returns to the start menu with its intro rather than to the death menu.
    OpenPlayMenu(true);
    continueTimer = -1f;
  }

  public void StartPlaying(bool fromContinue = false) {
    if (!fromContinue) {
      startMenu.Dismiss();
    }
    deathMenu.gameObject.SetActive(false);
    unpauseButton.SetActive(false);
    gameplayUI.SetActive(true);

    // A continue skips the takeoff animation and resumes play at once. A fresh run keeps its
    // current state for 1.1 seconds while the animation plays.
    if (!fromContinue) {
      // Takeoff animation
      Catamaran.Instance.Animate();
      StartCoroutine(WaitThenStartPlaying());
    } else {
      GameData.gameState = GameState.PLAYING;
    }

    numRuns++;
  }
  
  IEnumerator WaitThenStartPlaying() {
    // Sync with removal of the start button
    yield return new WaitForSeconds(1.1f);
    GameData.gameState = GameState.PLAYING;
  }

  public void Pause(bool pausing) {
    if (pausing) {
      // Switch to paused state
      GameData.gameState = GameState.PAUSED;
      pauseButton.SetActive(false);
      unpauseButton.SetActive(true);
    } else {
      // Switch back to playing 
      GameData.gameState = GameState.PLAYING;
      unpauseButton.SetActive(false);
      pauseButton.SetActive(true);
    }
  }

  public void RunPauseCountdown() {
    countDown.gameObject.SetActive(true);
    countDown.Go();
  }

  public void OpenPlayMenu(bool withIntro) {
    lastMenuType = curMenuType;
    curMenuType = MenuType.START;
    startMenu.gameObject.SetActive(true);
    
    // PlayerHasDied sets wasDeath, so the first menu after a death always plays the intro with
    // audio muted; the flag is then cleared.
    if (withIntro || wasDeath) {
      AudioListener.volume = 0f;
      titleBG.EnableImage();
      startMenu.RunWithIntro();
      wasDeath = false;
    } else {
      startMenu.Run();
    }
    
    deathMenu.gameObject.SetActive(false);
    gameplayUI.SetActive(false);
  }

  public void OpenDeathMenu() {
    startMenu.gameObject.SetActive(false);
    gameplayUI.SetActive(false);
    lastMenuType = curMenuType;
    curMenuType = MenuType.DEATH;
    deathMenu.gameObject.SetActive(true);
    // The death menu receives the menu shown before it. lastMenuType is then set to DEATH, so
    // Escape reopens the death menu.
    deathMenu.Open(lastMenuType);
    lastMenuType = curMenuType;
  }

  public void OpenLastMenu() {
    // CHARACTERS and WEAPONS do nothing here.
    switch (lastMenuType) {
      case MenuType.CHARACTERS:
        break;
      case MenuType.WEAPONS:
        break;
      case MenuType.DEATH: OpenDeathMenu(); break;
      case MenuType.START: OpenPlayMenu(false); break;
    }
  }
  
  private void OnApplicationPause(bool paused) {
    // Returning to the foreground mid-run pauses the game. Only Amazon TV starts the resume
    // countdown automatically; elsewhere the unpause button is shown.
    if (!paused && GameData.gameState == GameState.PLAYING) {
      Pause(true);
      if (GameData.platform == Platform.AMAZON_TV) {
        // will wait for player to press start button, for countdown 
        RunPauseCountdown();  // for Amazon TV; wait for user REAL input
      }
    }
  }

  public void ShowSocialVideoUI() {
  }

  public void ShareLatestScreenshot() {
  }
  
  //NOTIFICATIONS

  private static int notificationID;
  
  public static void ScheduleNotification(String message, int seconds) {
  }

  // Checkpointing

  private static Slice checkpointSlice;
  private static int checkpointIndex;  // index in slice children, so x value for RoadSlice

  // Backup if there's no good option
  private static Slice checkpointSlice_backup;
  private static int checkpointIndex_backup;

  /// <summary>
  /// The indices are left as they are, since HasCheckpoint and UseCheckpoint look only at the
  /// slices.
  /// </summary>
  public static void ClearCheckpoints() {
    checkpointSlice_backup = null;
    checkpointSlice = null;
  }

  public static void MakeCheckpoint(Slice slice, int index) {
    if (slice == null) {
      return;
    }
    if (slice is TownRoad || slice is Water || slice is Herd || slice is Road || slice is SinkySand) {  // too dangerous
      return;
    }
    // A cell with no death becomes the primary checkpoint if it is walkable and free of danger,
    // and the backup otherwise. Each call overwrites the matching pair, so the latest qualifying
    // cell wins.
    if (!slice.DeathAt(index)) {
      if (slice.WalkableAt(index) && !slice.DangerAt(index)) {
        checkpointSlice = slice;
        checkpointIndex = index;
        Debug.LogFormat("Checkpointed slice {0} on {1}", slice.name, index);
      } else {
        checkpointSlice_backup = slice;
        checkpointIndex_backup = index;

        Debug.LogFormat("BACKUP Checkpointed slice {0} on {1}", slice.name, index);
      }
    }
  }

  public static bool HasCheckpoint() {
    return checkpointSlice != null || checkpointSlice_backup != null;
  }

  // Returns true on success
  public static bool UseCheckpoint() {
    if (!HasCheckpoint()) {
      return false;
    }
    // The primary checkpoint is preferred; the backup is used only when no primary has been set
    // since the last clear.
    if (checkpointSlice != null) {
      MainPlayer.Instance.Continue(checkpointSlice, checkpointIndex);
      return true;
    } else {
      MainPlayer.Instance.Continue(checkpointSlice_backup, checkpointIndex_backup);
      return true;
    }
  }
  
  //RATE
  public static void ShowAppRatePrompt() {
    // Asks for a review only when the rate prompt is enabled in the plugin settings.
    if (NPSettings.Utility.RateMyApp.IsEnabled) {
      NPBinding.Utility.RateMyApp.AskForReviewNow();
    }
  }

  public void OpenTermsOfUse() {
    Application.OpenURL("https://www.studio.example/about/termsofservice");
  }

  public void OpenPrivacyPolicy() {
    Application.OpenURL("https://www.studio.example/about/privacy");
  }
}
