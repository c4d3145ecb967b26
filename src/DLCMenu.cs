/*
 * Store menu. When enabled, it registers as the open store, reports the store opening, and passes
 * every item's product id to the purchase manager in one comma-joined list. BuyItem starts a
 * purchase. ItemPurchased records a matched item as bought by setting its dlcName key in
 * PlayerPrefs to 1, and UpdateProductPrice copies the store's price onto matching items.
 */
using UnityEngine;

public class DLCMenu : MonoBehaviour
{
	/// <summary>
	/// Set only while the store menu is open.
	/// </summary>
	public static DLCMenu singleton;
	
	public DLCItem[] items = new DLCItem[0];
	
	void OnEnable()
	{
		singleton = this;
		ResearchManager.Instance.OpenStore();
		
		string[] ids = new string[items.Length];
		for(int i = 0; i < items.Length; i++)
		{
			ids[i] = items[i].productIdentifier;
		}
		PurchaseManager.Singleton.ProductIdentifiersList = string.Join(",", ids);
		PurchaseManager.Singleton.UpdateProductListIfNecessary();
	}
	
	void OnDisable()
	{
		// Clears the shared reference only if no other menu has taken it since.
		if(singleton == this)
		{
			singleton = null;
		}
	}
	
	public void BuyItem(DLCItem item)
	{
		ResearchManager.Instance.StoreItemBuy(item);
		PurchaseManager.Singleton.TryPurchaseProduct(item.productIdentifier, 1);
	}
	
	public void ItemPurchased(string productId)
	{
		foreach(DLCItem item in items)
		{
			if(item.productIdentifier == productId)
			{
				PlayerPrefs.SetInt(item.dlcName, 1);
			}
		}
		if(SupporterBadge.singleton != null)
		{
			SupporterBadge.singleton.RefreshBadge();
		}
	}
	
	public void UpdateProductPrice(GoogleSkuInfo product)
	{
		foreach(DLCItem item in items)
		{
			if(item.productIdentifier == product.productId)
			{
				item.dlcPrice = product.price;
			}
		}
	}
}
