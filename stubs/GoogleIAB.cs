// STAND-IN for the Google Play in-app billing plug-in (GoogleIAB, GoogleIABManager; a billing
// service, not rebuilt). It answers unpaid: init reports billing supported, queryInventory answers
// one GoogleSkuInfo per asked id and no purchases, purchaseProduct answers purchaseFailedEvent.
// Only a test's own call to GoogleIAB.markPaid makes a product paid. Answers come on the next
// frame, through a GoogleIABManager object, as the plug-in's native answers do.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GooglePurchase
{
	public string productId;
}

public class GoogleSkuInfo
{
	public string productId;
	public string price;
}

public static class GoogleIAB
{
	internal static readonly HashSet<string> paid = new HashSet<string>();

	// For tests only: the store has taken payment for this product.
	public static void markPaid(string productId) { paid.Add(productId); }

	public static void init(string publicKey) { GoogleIABManager.Later(GoogleIABManager.AnswerInit); }

	public static void queryInventory(string[] skus) { GoogleIABManager.Later(() => GoogleIABManager.AnswerInventory(skus)); }

	public static void purchaseProduct(string sku) { GoogleIABManager.Later(() => GoogleIABManager.AnswerPurchase(sku)); }

	public static void consumeProduct(string sku) { GoogleIABManager.Later(() => GoogleIABManager.AnswerConsume(sku)); }

	internal static void ResetState()
	{
		paid.Clear();
		GoogleIABManager.answers.Clear();
	}
}

public class GoogleIABManager : MonoBehaviour
{
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	internal static readonly Queue<Action> answers = new Queue<Action>();
	static GoogleIABManager instance;

	internal static void Later(Action answer)
	{
		if (instance == null) instance = new GameObject("GoogleIABManager").AddComponent<GoogleIABManager>();
		answers.Enqueue(answer);
	}

	void Update()
	{
		while (answers.Count > 0) answers.Dequeue()();
	}

	internal static void AnswerInit()
	{
		if (billingSupportedEvent != null) billingSupportedEvent();
	}

	internal static void AnswerInventory(string[] skus)
	{
		List<GooglePurchase> purchases = new List<GooglePurchase>();
		List<GoogleSkuInfo> products = new List<GoogleSkuInfo>();
		foreach (string sku in skus)
		{
			products.Add(new GoogleSkuInfo { productId = sku, price = "$0.99" });
			if (GoogleIAB.paid.Contains(sku)) purchases.Add(new GooglePurchase { productId = sku });
		}
		if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases, products);
	}

	internal static void AnswerPurchase(string sku)
	{
		if (!GoogleIAB.paid.Contains(sku))
		{
			if (purchaseFailedEvent != null) purchaseFailedEvent("Purchase of " + sku + " was not paid");
		}
		else if (purchaseSucceededEvent != null) purchaseSucceededEvent(new GooglePurchase { productId = sku });
	}

	internal static void AnswerConsume(string sku)
	{
		if (!GoogleIAB.paid.Remove(sku))
		{
			if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(sku + " is not owned");
		}
		else if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(new GooglePurchase { productId = sku });
	}
}
