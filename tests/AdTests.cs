/*
 * Drives the ad components inside a test scene and checks only their outward effects. AdNetwork
 * takes its network type from an XML file that a LocalServer serves, and keeps its earlier type
 * when the fetch fails or the api is unknown. AdManager sends ShowAd, ShowMoreGames and the
 * announcement calls to whichever network AdNetwork.singleton names at that moment. Escape closes
 * a showing Chartboost interstitial before it asks to quit. The tests build objects with the
 * SceneTest helpers and read counters exposed on the PlayHaven, Chartboost and Unity Ads types.
 */
using System;
using System.IO;
using Chartboost;
using PlayHaven;
using UnityEngine;
using Xunit;

public class AdTests : SceneTest
{
	const string DataPath = "/files/serversidedata/serversidedata.xml";

	/// <summary>
	/// The type is set while the object is still inactive, so it is already in place when
	/// activation starts the component; the tests treat it as the earlier type that a fetch may
	/// replace.
	/// </summary>
	static AdNetwork StartAdNetwork(AdNetwork.AdNetworkType earlier)
	{
		GameObject go = Inactive("AdNetwork");
		AdNetwork network = go.AddComponent<AdNetwork>();
		network.adNetworkType = earlier;
		go.SetActiveRecursively(true);
		return network;
	}

	[Fact]
	public void TheLastAndroidInterstitialsElementChoosesTheNetwork()
	{
		// Of the two android entries the later one, chartboost, is expected to win, and the ios
		// entry has no effect.
		using (new LocalServer().With(DataPath, "<data><interstitials platform=\"android\" api=\"unityads\"/>" +
			"<interstitials platform=\"android\" api=\"chartboost\"/><interstitials platform=\"ios\" api=\"playhaven\"/></data>"))
		{
			AdNetwork network = StartAdNetwork(AdNetwork.AdNetworkType.PlayHaven);
			// Until returns at the first change away from PlayHaven; the five extra frames make
			// sure the type read afterwards has settled.
			Until(() => network.adNetworkType != AdNetwork.AdNetworkType.PlayHaven);
			Frames(5);
			Assert.Equal(AdNetwork.AdNetworkType.ChartBoost, network.adNetworkType);
		}
	}

	[Theory]
	[InlineData(null)]
	[InlineData("<data><interstitials platform=\"android\" api=\"someother\"/></data>")]
	public void AFailedFetchOrAnUnknownApiKeepsTheEarlierNetwork(string served)
	{
		// The server is built outside the using, so in the null case it serves nothing and the
		// fetch is expected to log a 404.
		LocalServer server = new LocalServer();
		using (server)
		{
			if (served != null) server.With(DataPath, served);
			AdNetwork network = StartAdNetwork(AdNetwork.AdNetworkType.UnityCloud);
			StringWriter log = CaptureOutput();
			Until(() => log.ToString().Contains(served == null ? "Network error: 404" : "Invalide API type: someother"));
			Assert.Equal(AdNetwork.AdNetworkType.UnityCloud, network.adNetworkType);
		}
	}

	static AdManager StartAdManager(AdNetwork.AdNetworkType type)
	{
		StartAdNetwork(type);
		return Add<AdManager>("AdManager");
	}

	[Fact]
	public void ShowAdShowsTheConfiguredNetworksInterstitialEveryTime()
	{
		// PlayHaven requests are recorded by placement name, so two ShowAd calls leave two "ad"
		// entries.
		AdManager ads = StartAdManager(AdNetwork.AdNetworkType.PlayHaven);
		ads.ShowAd();
		ads.ShowAd();
		Assert.Equal(new[] { "ad", "ad" }, PlayHavenContentRequester.requests);

		AdNetwork.singleton.adNetworkType = AdNetwork.AdNetworkType.ChartBoost;
		ads.ShowAd();
		ads.ShowAd();
		Assert.Equal(2, CBBinding.interstitialsShown);

		AdNetwork.singleton.adNetworkType = AdNetwork.AdNetworkType.UnityCloud;
		ads.ShowAd();
		Assert.Equal(1, Unity.Ads.Interstitial.timesShown);
		// The PlayHaven list still holds two entries, so every ShowAd went only to the network set
		// at the time of the call.
		Assert.Equal(2, PlayHavenContentRequester.requests.Count);
	}

	[Fact]
	public void MoreGamesAndAnnouncementsRequestTheirPlacements()
	{
		AdManager ads = StartAdManager(AdNetwork.AdNetworkType.PlayHaven);
		ads.ShowMoreGames();
		ads.ShowAnnoucement();
		ads.ShowAnnoucementEvenIfNoAds();
		ads.ShowMoreGames();
		Assert.Equal(new[] { "more_games", "announce", "announce_no_ads", "more_games" }, PlayHavenContentRequester.requests);
	}

	/// <summary>
	/// Key down and key up land in separate steps, so the press and the release are each seen in a
	/// frame of their own.
	/// </summary>
	static void PressEscape()
	{
		Engine.SetKey(KeyCode.Escape, true);
		Engine.Step();
		Engine.SetKey(KeyCode.Escape, false);
		Engine.Step();
	}

	[Fact]
	public void EscapeClosesAShowingChartboostAdElseQuits()
	{
		AdManager ads = StartAdManager(AdNetwork.AdNetworkType.ChartBoost);
		Assert.True(CBBinding.initialized);
		ads.ShowAd();
		// The first Escape closes the showing interstitial without quitting; the second, with
		// nothing showing, requests the quit.
		PressEscape();
		Assert.False(CBBinding.interstitialShowing);
		Assert.False(Engine.quitRequested);
		PressEscape();
		Assert.True(Engine.quitRequested);
	}

	[Fact]
	public void OnlyTheFirstAdManagerLives()
	{
		AdManager first = StartAdManager(AdNetwork.AdNetworkType.PlayHaven);
		AdManager second = Add<AdManager>("AdManager copy");
		Engine.Step();
		// The second AdManager is destroyed after a step, and a destroyed Unity object compares
		// equal to null.
		Assert.True(second == null);
		Assert.Same(first, AdManager.Instance);
	}

	[Fact]
	public void UnityAdsShowingFollowsTheInterstitial()
	{
		// UnityAdsShowing is expected to turn true on Show and false again both on a successful
		// hide and on a show error.
		LevelList list = Add<LevelList>("LevelList");
		Add<UnityAdsManager>("UnityAdsManager");
		Engine.Step();
		Unity.Ads.Interstitial.Show();
		Assert.True(list.UnityAdsShowing);
		Unity.Ads.Interstitial.onHideInterstitialSuccess("interstitial");
		Assert.False(list.UnityAdsShowing);
		Unity.Ads.Interstitial.Show();
		Unity.Ads.Interstitial.onShowInterstitialError(new Exception("no fill"));
		Assert.False(list.UnityAdsShowing);
	}
}
