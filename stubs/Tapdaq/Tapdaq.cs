// Stand-in for the Tapdaq ads SDK: config loads, no ad is ever ready unless a test makes one ready.
using System;
using System.Collections.Generic;

namespace Tapdaq
{
	public enum TDMBannerSize { STANDARD }
	public enum TDBannerPosition { BOTTOM }

	public class TDVideoReward
	{
	}

	public class TDAdEvent
	{
		public string adType, tag;

		public bool IsVideoEvent()
		{
			return adType == "VIDEO";
		}

		public bool IsRewardedVideoEvent()
		{
			return adType == "REWARD_AD";
		}
	}

	public static class TDCallbacks
	{
		public static Action TapdaqConfigLoaded;
		public static Action<TDAdEvent> AdAvailable, AdClosed;
		public static Action<TDVideoReward> RewardVideoValidated;
	}

	public static class AdManager
	{
		static Dictionary<string, bool> ready = new Dictionary<string, bool>();

		// Test-only: nothing in the game or the host calls this; the next Show* of this tag ("banner": ShowBanner) plays it.
		public static void TestMakeReady(string tag, bool watchedToEnd)
		{
			ready[tag] = watchedToEnd;
		}

		public static void Init()
		{
			if (TDCallbacks.TapdaqConfigLoaded != null) TDCallbacks.TapdaqConfigLoaded();
		}

		public static void LoadVideo(string tag) { }
		public static void LoadRewardedVideo(string tag) { }
		public static void RequestBanner(TDMBannerSize size) { }
		public static bool IsBannerReady() { return ready.ContainsKey("banner"); }
		public static void ShowBanner(TDBannerPosition position) { ready.Remove("banner"); }
		public static void HideBanner() { }
		public static bool IsVideoReady(string tag) { return ready.ContainsKey(tag); }
		public static bool IsRewardedVideoReady(string tag) { return ready.ContainsKey(tag); }
		public static void ShowVideo(string tag) { Show(tag, "VIDEO"); }
		public static void ShowRewardVideo(string tag) { Show(tag, "REWARD_AD"); }
		public static void ShowInterstitial(string tag) { Show(tag, "INTERSTITIAL"); }

		static TDAdEvent playing;
		static bool playingWatched;

		// The ad plays until the next frame starts; then its callbacks come, as a real ad's come after it was shown.
		static void Show(string tag, string adType)
		{
			if (!ready.TryGetValue(tag, out playingWatched)) return;
			ready.Remove(tag);
			playing = new TDAdEvent { adType = adType, tag = tag };
			UnityEngine.Host.OnFrameStart += Close;
		}

		static void Close()
		{
			UnityEngine.Host.OnFrameStart -= Close;
			TDAdEvent e = playing;
			playing = null;
			if (e == null) return;
			if (playingWatched && e.adType == "REWARD_AD" && TDCallbacks.RewardVideoValidated != null) TDCallbacks.RewardVideoValidated(new TDVideoReward());
			if (TDCallbacks.AdClosed != null) TDCallbacks.AdClosed(e);
		}
	}
}
