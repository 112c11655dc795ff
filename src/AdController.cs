/*
 * Runs the game's ads through the Tapdaq ad manager. It starts the SDK, listens to its callbacks
 * while enabled, and loads an interstitial video, a banner and a rewarded video once the config
 * arrives. Interstitials and banners are held back for noAds buyers and diamond members. A
 * rewarded video needs three steps in order: ShowRewardedVideoAd stores rewardID,
 * OnRewardVideoValidated sets validatedRV, and OnAdClosed grants the reward and clears the flag.
 * Sound is muted while an ad shows and restored from the soundOff preference afterwards.
 */
using UnityEngine;
using Tapdaq;


public class AdController : MonoBehaviour
{
    /// <summary>
    /// Set when a rewarded video is shown, and cleared when it is validated or when any ad closes.
    /// </summary>
    public static bool inAd = false;
	public static bool inInterstitialAd = false;
	/// <summary>
	/// 1 once the no-ads purchase is made, read from and saved to the "noAds" PlayerPrefs key; 0
	/// otherwise.
	/// </summary>
	public static int noAds = 0;
	/// <summary>
	/// No interstitial may show before this Time.time value: 60 seconds after Start, then 120
	/// seconds after each shown video or validated reward.
	/// </summary>
	float interstitialTime = 0f;
	public static bool vidOffered = false;

	[SerializeField] GameObject characterObjs;

	[SerializeField] GameObject noAdsButton;
	[SerializeField] GameObject crossPromo;
	[SerializeField] GameObject returnRewardWindow;
	[SerializeField] GameObject diamondWindow;

	/// <summary>
	/// Set in Awake, so the most recently awakened controller is the one returned by Instance().
	/// </summary>
	static AdController instance = null;

	public enum RewardID {
		CONTINUE,COIN_DOUBLE,UNLOCK_PRIZE, RETURN_COIN_MULT
	}

	/// <summary>
	/// Kept from ShowRewardedVideoAd until the ad closes, so OnAdClosed knows which reward to
	/// grant.
	/// </summary>
	RewardID rewardID;
	bool bannerLoaded = false;

    private void Awake () {
        instance = this;
        DontDestroyOnLoad(gameObject);
        // Read in Awake so that Start and the SDK callbacks already see the saved purchase.
        noAds = PlayerPrefs.GetInt("noAds", 0);
		noAdsButton.SetActive(noAds==0);

    }

	void Start () {
		// If Start runs at 2 seconds, the first interstitial may show at 62 seconds.
		interstitialTime = Time.time + 60f;
		Tapdaq.AdManager.Init();
		if (crossPromo != null && noAds == 1) {
			Destroy (crossPromo);
		}
	}

    public static AdController Instance()
    {
        return instance;
    }

    void OnEnable()
    {
        TDCallbacks.TapdaqConfigLoaded += OnTapdaqConfigLoaded;
        TDCallbacks.AdAvailable += OnAdAvailable;
        TDCallbacks.AdClosed += OnAdClosed;
		TDCallbacks.RewardVideoValidated += OnRewardVideoValidated;
    }

    void OnDisable()
    {
        TDCallbacks.TapdaqConfigLoaded -= OnTapdaqConfigLoaded;
        TDCallbacks.AdAvailable -= OnAdAvailable;
        TDCallbacks.AdClosed -= OnAdClosed;
		TDCallbacks.RewardVideoValidated -= OnRewardVideoValidated;
    }

    void OnTapdaqConfigLoaded()
    {
		// The interstitial video and banner are requested only for players who have not paid, but
		// the rewarded video is loaded for everyone.
		if (noAds == 0 && !Purchaser.Instance().IsDiamondMember()) {
        Tapdaq.AdManager.LoadVideo("video");
		Tapdaq.AdManager.RequestBanner(TDMBannerSize.STANDARD);
		}
        Tapdaq.AdManager.LoadRewardedVideo("rewarded");
    }

    void OnAdAvailable(TDAdEvent e)
    {
		// The "bootup" interstitial is shown as soon as it is reported available, unless the
		// player has no-ads or diamond status.
		if (e.adType == "INTERSTITIAL" && e.tag == "bootup" && noAds == 0 && !Purchaser.Instance().IsDiamondMember()) {
		 Tapdaq.AdManager.ShowInterstitial("bootup");	
		}

		if (noAds == 0 && !Purchaser.Instance().IsDiamondMember()) {
				if (Tapdaq.AdManager.IsBannerReady ()) {
			ShowBannerAd();
			}

		}
    }

	/// <summary>
	/// Set only by the validation callback and consumed in OnAdClosed, so a rewarded video closed
	/// without validation grants nothing.
	/// </summary>
	bool validatedRV = false;

    void OnAdClosed(TDAdEvent e)
    {
        // A new interstitial video is loaded as soon as one closes, so the next ShowInterstitialAd
        // can find it ready.
        if (e.IsVideoEvent())
        {
            Tapdaq.AdManager.LoadVideo("video");
        } else if (e.IsRewardedVideoEvent () && validatedRV) {
			if (rewardID == RewardID.CONTINUE) {
				GameController.GetGameController().DoContinue();
			} else if (rewardID == RewardID.COIN_DOUBLE) {
			} else if (rewardID == RewardID.UNLOCK_PRIZE) {
				// The counter defaults to 25 and drops by one per video. On the 25th video it goes
				// from 1 to 0, which unlocks the motorcycle.
				PlayerPrefs.SetInt("numUnlockVidsLeft",PlayerPrefs.GetInt("numUnlockVidsLeft",25)-1);
				if (PlayerPrefs.GetInt("numUnlockVidsLeft",25) <= 0) {
					GameData.UnlockCharacter(CharacterType.MOTORCYCLE);
					SoundsManager.PlaySound(SoundType.CHACHING);
				}
				// Lets the character objects refresh their display; DontRequireReceiver avoids
				// errors on children without an UpdateGUI method.
				characterObjs.BroadcastMessage("UpdateGUI",SendMessageOptions.DontRequireReceiver);
			} else if (rewardID == RewardID.RETURN_COIN_MULT) {
				CoinText.Instance().GetCoins(1500);
				returnRewardWindow.SetActive(false);
			}
			validatedRV = false;
		}

        inAd = false;

        // Volume goes back to 0 only when soundOff is 1, and to full when the key is any other
        // value or was never set.
        if (PlayerPrefs.HasKey("soundOff"))
        {
            if (PlayerPrefs.GetInt("soundOff") == 1)
            {
                AudioListener.volume = 0f;
            }
            else
            {
                AudioListener.volume = 1f;
            }
        }
        else
        {
            AudioListener.volume = 1f;
        }
    }

	void OnRewardVideoValidated(TDVideoReward videoReward) {
		vidOffered = false;
		validatedRV = true;
		Tapdaq.AdManager.LoadRewardedVideo("rewarded");
		inAd = false;
		// Watching a rewarded video also pushes the next interstitial back by 120 seconds.
		ResetInterstitialTime();

		if (PlayerPrefs.HasKey("soundOff"))
		{
			if (PlayerPrefs.GetInt("soundOff") == 1)
			{
				AudioListener.volume = 0f;
			}
			else
			{
				AudioListener.volume = 1f;
			}
		}
		else
		{
			AudioListener.volume = 1f;
		}
	}

	int shownInterstitials = 0;
	public bool ShowInterstitialAd () {
		if (noAds == 1  || Time.time < interstitialTime || Purchaser.Instance().IsDiamondMember()) {
			return false;
		}
		// Every third eligible call opens the diamond window instead of an ad and still returns
		// true. For example, calls 1 and 2 try the video and call 3 shows the window.
		shownInterstitials++;
		if (shownInterstitials%3 == 0) {
			diamondWindow.SetActive(true);
			return true;
		}

		inInterstitialAd = true;
		// When the video isn't ready a load is requested and false is returned without resetting
		// the cooldown, but the call has already been counted.
		if (Tapdaq.AdManager.IsVideoReady("video"))
		{
			Tapdaq.AdManager.ShowVideo("video");
			AudioListener.volume = 0f;
		} else {
			Tapdaq.AdManager.LoadVideo("video");
			return false;
		}
		ResetInterstitialTime();
		return true;
	}
	void ResetInterstitialTime () {
		interstitialTime = Time.time + 120f;
	}

    public bool IsRewardedVideoAvailable()
    {
        if (!Tapdaq.AdManager.IsRewardedVideoReady("rewarded"))
        {
            Tapdaq.AdManager.LoadRewardedVideo("rewarded");
        }
        // Readiness is checked again after the load request, so the result reflects the state at
        // return.
        return Tapdaq.AdManager.IsRewardedVideoReady("rewarded");
    }

	public bool IsInterstitialVideoAvailable()
	{
		if (noAds == 1  || Time.time < interstitialTime || Purchaser.Instance().IsDiamondMember()) 
		{
			return false;
		}
		if (!Tapdaq.AdManager.IsVideoReady("video"))
		{
			Tapdaq.AdManager.LoadVideo("video");
			return false;
		}
		return true;
	}

    public void ShowRewardedVideoAd(RewardID reward)
    {
        if (Tapdaq.AdManager.IsRewardedVideoReady("rewarded"))
        {
            inAd = true;
            Tapdaq.AdManager.ShowRewardVideo("rewarded");
            AudioListener.volume = 0f;

            // The reward is remembered only when a video was actually shown; otherwise the
            // previous rewardID stays.
            rewardID = reward;

        }
        else
        {
			InfoAnimController.Instance().ShowInfo("No ad currently available.");
			Tapdaq.AdManager.LoadRewardedVideo("rewarded");
        }

    }

    public void ShowBannerAd()
    {
		// Banners are skipped on the first start, and numStarts also counts as 1 when the key is
		// missing.
		if (noAds == 1 || Purchaser.Instance().IsDiamondMember() || PlayerPrefs.GetInt("numStarts",1) == 1) {
			return;
		}
		if (Tapdaq.AdManager.IsBannerReady()) {
						Tapdaq.AdManager.ShowBanner(TDBannerPosition.BOTTOM);
				} else {
			Tapdaq.AdManager.RequestBanner(TDMBannerSize.STANDARD);
		}
    }

    public void HideBannerAd()
    {
        Tapdaq.AdManager.HideBanner();
    }

    public void DestroyBannerAd()
    {
		// A destroyed banner is only hidden here.
		HideBannerAd();
    }

    public void NoAdsPurchased()
    {
        noAds = 1;
        PlayerPrefs.SetInt("noAds",1);
		// Saved at once so the purchase persists even if the app exits before PlayerPrefs would
		// otherwise be written.
		PlayerPrefs.Save ();
		noAdsButton.SetActive(false);
		DestroyBannerAd();
		if (crossPromo != null) {
			Destroy (crossPromo);
		}

		}

	/// <summary>
	/// Leaves noAds unchanged; later ad suppression for diamond members comes from the
	/// IsDiamondMember checks.
	/// </summary>
	public void BecameDiamond () {
		noAdsButton.SetActive(false);
		DestroyBannerAd();
		if (crossPromo != null) {
			Destroy (crossPromo);
		}

	}

	public void PressedReturnRewardAd () {
		ShowRewardedVideoAd(RewardID.RETURN_COIN_MULT);
	}

}
