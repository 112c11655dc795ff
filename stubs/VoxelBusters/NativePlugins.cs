// Stand-in for VoxelBusters Native Plugins: rate prompt and share sheet print a line, popover does nothing.
using System;
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
	public enum eShareResult { CLOSED }

	public class ShareSheet
	{
		public string Text;
	}

	public static class NPSettings
	{
		public static class Utility
		{
			public static class RateMyApp
			{
				public static bool IsEnabled = true;
			}
		}
	}

	public static class NPBinding
	{
		public static class Utility
		{
			public static class RateMyApp
			{
				public static void AskForReviewNow()
				{
					Debug.Log("RateMyApp: ask for review");
				}
			}
		}

		public static class Sharing
		{
			public static void ShowView(ShareSheet sheet, Action<eShareResult> onCompletion)
			{
				Debug.Log("Share: " + sheet.Text);
				onCompletion(eShareResult.CLOSED);
			}
		}

		public static class UI
		{
			public static void SetPopoverPointAtLastTouchPosition() { }
		}
	}
}
