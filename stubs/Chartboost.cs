// STAND-IN for the Chartboost ad SDK (a service, not rebuilt): an interstitial is only marked as
// showing; the back key closes a showing one, as the SDK does.
using UnityEngine;

namespace Chartboost
{
	public static class CBBinding
	{
		public static bool initialized { get; private set; }
		public static int interstitialsShown { get; private set; }
		public static bool interstitialShowing { get; private set; }

		public static void init() { initialized = true; }

		public static void showInterstitial(string location)
		{
			interstitialsShown++;
			interstitialShowing = true;
			Debug.Log("Chartboost: interstitial shown at " + location);
		}

		// True, and the ad closed, only when an interstitial was showing.
		public static bool onBackPressed()
		{
			bool handled = interstitialShowing;
			interstitialShowing = false;
			return handled;
		}

		internal static void ResetState()
		{
			initialized = interstitialShowing = false;
			interstitialsShown = 0;
		}
	}
}
