// STAND-IN for the Unity Ads (Unity Cloud) SDK (a service, not rebuilt): the two attributes the
// game carries, and an Interstitial whose Show() counts the ad and reports it shown through the
// callback the SDK would call. The other callbacks are called by the host, as the SDK would.
using System;

namespace Unity
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AppIdentificationAttribute : Attribute
	{
		public AppIdentificationAttribute(string appId, string appSecret) { }
	}
}

namespace Unity.Ads
{
	public enum EmulatedDisplayClass { Auto }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ConfigurationAttribute : Attribute
	{
		public ConfigurationAttribute(bool enableLogging, EmulatedDisplayClass emulatedDisplayClass, bool supportsMobileCloudGaming,
			bool supportsMobileCloudStreaming, string interstitialFileId, int interstitialFileSizeThresholdInBytes) { }
	}

	public static class Interstitial
	{
		public static Action onStartSessionSuccess;
		public static Action<Exception> onStartSessionError;
		public static Action<string> onCacheInterstitialSuccess;
		public static Action<Exception> onCacheInterstitialError;
		public static Action<string> onShowInterstitialSuccess;
		public static Action<Exception> onShowInterstitialError;
		public static Action<string> onHideInterstitialSuccess;
		public static Action<Exception> onHideInterstitialError;
		public static int timesShown { get; private set; }

		public static void Show()
		{
			timesShown++;
			if (onShowInterstitialSuccess != null) onShowInterstitialSuccess("interstitial");
		}

		internal static void ResetState()
		{
			timesShown = 0;
			onStartSessionSuccess = null;
			onCacheInterstitialSuccess = onShowInterstitialSuccess = onHideInterstitialSuccess = null;
			onStartSessionError = onCacheInterstitialError = onShowInterstitialError = onHideInterstitialError = null;
		}
	}
}
