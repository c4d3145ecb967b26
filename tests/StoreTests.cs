/*
 * Exercises the store menu and the analytics calls behind it on a fake Android billing backend.
 * OpenStore builds a DLCMenu with two items that have no price, activates it and runs three frames
 * so the product list can answer and fill in prices. Purchases go through BuyItem or
 * PurchaseManager and finish within two frames, either failing with a modal dialog or, for
 * products marked paid with GoogleIAB, setting a PlayerPrefs flag. The last test checks the
 * ResearchManager event log and session against FlurryAndroid on Android and FlurryBinding on
 * iPhone.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class StoreTests : SceneTest
{
	static readonly DLCItem Supporter = new DLCItem { dlcName = "hardcoreSupporter", productIdentifier = "hardcoresupporter", dlcPrice = "?" };
	static readonly DLCItem Truck = new DLCItem { dlcName = "truckTheme1", productIdentifier = "trucktheme1", dlcPrice = "?" };

	// The store menu opened on an Android phone, with its product list answered.
	static DLCMenu OpenStore()
	{
		Engine.SetPlatform(RuntimePlatform.Android);
		Engine.SetScreen(1280, 720);
		GameObject go = Inactive("DLCMenu");
		DLCMenu menu = go.AddComponent<DLCMenu>();
		// Fresh copies without a price, so the prices asserted later come from the product list.
		menu.items = new[] { new DLCItem { dlcName = Supporter.dlcName, productIdentifier = Supporter.productIdentifier },
			new DLCItem { dlcName = Truck.dlcName, productIdentifier = Truck.productIdentifier } };
		go.SetActiveRecursively(true);
		Frames(3);
		return menu;
	}

	[Fact]
	public void AnUnpaidPurchaseFailsAndASecondOneWhileItRunsIsRefused()
	{
		DLCMenu menu = OpenStore();
		Assert.Contains("Store: Open", FlurryAndroid.events);
		Assert.Equal("$0.99", menu.items[1].dlcPrice);

		menu.BuyItem(menu.items[1]);
		GUIDialogs dialogs = GUIDialogs.Singleton;
		Assert.True(dialogs.ShowProgressDialog);
		Assert.Equal("Working...", dialogs.progressText);
		Assert.Contains("Store: Purchase Truck", FlurryAndroid.events);

		// A second request while the first runs is refused with a modal message.
		PurchaseManager.Singleton.TryPurchaseProduct("trucktheme1", 1);
		Assert.Equal("A purchase is already being made.", dialogs.modalText);

		Frames(2);
		Assert.False(dialogs.ShowProgressDialog);
		Assert.Equal("Product could not be purchased.\nPlease try again soon.", dialogs.modalText);
		Assert.Contains("Store: Purchase Failed", FlurryAndroid.events);
		// The failed purchase leaves the item's flag at 0.
		Assert.Equal(0, PlayerPrefs.GetInt("truckTheme1"));
	}

	[Fact]
	public void APaidProductIsRecordedAndThanked()
	{
		// The badge exists before the store opens, so the test can see it turn on with the gold
		// material after the supporter purchase.
		GameObject badge = new GameObject("Badge");
		badge.AddComponent<Renderer>();
		SupporterBadge supporterBadge = badge.AddComponent<SupporterBadge>();
		supporterBadge.goldMat = new Material();
		DLCMenu menu = OpenStore();
		Assert.False(badge.renderer.enabled);

		// Marking the product paid makes the next purchase of it succeed.
		GoogleIAB.markPaid("hardcoresupporter");
		menu.BuyItem(menu.items[0]);
		Frames(2);
		Assert.Equal("Success!", GUIDialogs.Singleton.modalTitle);
		Assert.Equal(1, PlayerPrefs.GetInt("hardcoreSupporter"));
		Assert.True(badge.renderer.enabled);
		Assert.Same(supporterBadge.goldMat, badge.renderer.material);
	}

	[Fact]
	public void PowerupsFoundInTheInventoryAreConsumed()
	{
		// A paid powerup in the inventory before the store opens is consumed while it loads.
		GoogleIAB.markPaid("upyourpowerups");
		StringWriter log = CaptureOutput();
		OpenStore();
		Assert.Contains("successfully consumed upyourpowerups", log.ToString());
	}

	[Fact]
	public void NoPurchaseOffAndroid()
	{
		Engine.SetPlatform(RuntimePlatform.IPhonePlayer);
		PurchaseManager.Singleton.TryPurchaseProduct("trucktheme1", 1);
		Frames(2);
		Assert.False(GUIDialogs.Singleton.ShowProgressDialog);
	}

	[Fact]
	public void EachCallLogsItsEventInASessionThatPauseAndDestroyEnd()
	{
		Engine.SetPlatform(RuntimePlatform.Android);
		ResearchManager research = ResearchManager.Instance;
		research.PlayLevel("Canyon");
		Assert.True(FlurryAndroid.sessionActive);
		research.OpenLevelEditorTab();
		research.OpenCommunityLevelsTab();
		research.LevelCreated();
		research.LevelSubmitted();
		research.ReplayReviewed();
		// One store buy logs three events: the plain one, a detailed one with name and price, and
		// one naming the product.
		research.StoreItemBuy(Supporter);
		Assert.Equal(new List<string> { "Level: Play  {Level name: =Canyon}", "LevelEditor: Tab Open", "CommunityLevels: Tab Open",
			"Level Editor: Level Created", "Level Editor: Level Submitted", "Everyplay: replay reviewed", "Store: Item Buy",
			"Store: Item Buy Detailed {Item name=hardcoreSupporter, Item price=?}", "Store: Purchase Supporter" }, FlurryAndroid.events);

		research.gameObject.SendMessage("OnApplicationPause", true);
		Assert.False(FlurryAndroid.sessionActive);
		research.EveryplayEnabled();
		Assert.True(FlurryAndroid.sessionActive);
		// Pause kept the nine earlier events, so the Everyplay one is at index 9.
		Assert.StartsWith("Everyplay: recording enabled! {OS version=", FlurryAndroid.events[9]);

		// Destroy takes effect on the next step, which ends the session.
		Object.Destroy(research.gameObject);
		Engine.Step();
		Assert.False(FlurryAndroid.sessionActive);
		Engine.SetPlatform(RuntimePlatform.IPhonePlayer);
		ResearchManager.Instance.OpenStore();
		Assert.True(FlurryBinding.sessionActive);
		Assert.Equal(new List<string> { "Store: Open" }, FlurryBinding.events);
	}
}
