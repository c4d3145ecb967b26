/*
 * Wraps Google Play in-app billing behind a singleton that is created on first use, survives scene
 * loads and listens to GoogleIABManager events while enabled. A purchase request first makes sure
 * the product list is loaded. UpdateProductList starts billing with GoogleIAB.init; the
 * billingSupported event then triggers an inventory query for a fixed set of product ids. The
 * inventory callback stores the product details, reports owned items to the DLC menu and resumes
 * any parked purchase through actionToContinue. Flags for a running list update and a running
 * purchase gate new requests, and GUIDialogs shows progress and results.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PurchaseManager : MonoBehaviour
{
    const string PKEY = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
    private static PurchaseManager singleton = null;

    /// <summary>
    /// Product and quantity of the latest request, kept so that a purchase parked behind a list
    /// update can be retried with the same arguments.
    /// </summary>
    private string purchaseProductIdentifier = string.Empty;
    private int purchaseQuantity;
    private bool purchaseIsBeingMade;

    private string productIdentifiersList = string.Empty;
    private bool productListIsBeingUpdated;
    private List<GoogleSkuInfo> productList;


    private bool billingSupported;
    private string currentPurchaseID;
    private bool transactionsAreBeingRestored;

    /// <summary>
    /// A single parked continuation, run once after the product list arrives; a newer request
    /// replaces an older one.
    /// </summary>
    private System.Action actionToContinue;


    /// <summary>
    /// Must be non-empty before UpdateProductList will start billing, though the query itself uses
    /// the fixed ids in RequestProductDataAndroidForPrice.
    /// </summary>
    public string ProductIdentifiersList
    {
        get { return productIdentifiersList; }
        set 
        {
            productIdentifiersList = value;
            Debug.Log("Storekit product identifiers list set to: " + productIdentifiersList);
        }
    }

    public static PurchaseManager Singleton
    {
        get
        {
            // Creates the host GameObject on first access and keeps it across scene loads, so
            // every caller shares one instance and one set of event subscriptions.
            if (PurchaseManager.singleton == null)
            {
                GameObject go = new GameObject("PurchaseManager");
                PurchaseManager.singleton = go.AddComponent<PurchaseManager>();
                DontDestroyOnLoad(go);
            }
            return PurchaseManager.singleton;
        }
    }

    // Listen to all pay events
    void OnEnable()
    {    
        // Listen to all pay events
        GoogleIABManager.billingSupportedEvent += BillingSupported;
        GoogleIABManager.billingNotSupportedEvent += BillingNotSupported;
        GoogleIABManager.queryInventorySucceededEvent += ProductListRequestSucceeded;    
        GoogleIABManager.queryInventoryFailedEvent += ProductListRequestFailed;    
        GoogleIABManager.purchaseSucceededEvent += PurchaseSucceeded;
        GoogleIABManager.purchaseFailedEvent += PurchaseFailed;
        GoogleIABManager.consumePurchaseSucceededEvent += ConsumePurchaseSucceeded;
        GoogleIABManager.consumePurchaseFailedEvent += ConsumePurchaseFailed;
    }
    
    /// <summary>
    /// Removes the same eight handlers that OnEnable adds; the events are static, so a destroyed
    /// instance would otherwise still be called.
    /// </summary>
    void OnDestroy()
    {
        GoogleIABManager.billingSupportedEvent -= BillingSupported;
        GoogleIABManager.billingNotSupportedEvent -= BillingNotSupported;
        GoogleIABManager.queryInventorySucceededEvent -= ProductListRequestSucceeded;    
        GoogleIABManager.queryInventoryFailedEvent -= ProductListRequestFailed;    
        GoogleIABManager.purchaseSucceededEvent -= PurchaseSucceeded;
        GoogleIABManager.purchaseFailedEvent -= PurchaseFailed;
        GoogleIABManager.consumePurchaseSucceededEvent -= ConsumePurchaseSucceeded;
        GoogleIABManager.consumePurchaseFailedEvent -= ConsumePurchaseFailed;
    }

    private void TryContinuePurchase()
    {
        // Calls TryPurchaseProduct again with the stored arguments; by then the list is loaded, so
        // it reaches the purchase branch unless the other guards stop it.
        this.TryPurchaseProduct(this.purchaseProductIdentifier, this.purchaseQuantity);
    }


    public void UpdateProductListIfNecessary()
    {
        if (productListIsBeingUpdated)
        {
            Debug.Log("Product list is already being updated.");
        }
        else if (this.productList == null || this.productList.Count == 0) 
        {
            Debug.Log("Product list must be updated.");
            UpdateProductList();
        }
        else
        {
            Debug.Log("Product list is already up to date.");
        }
    }


    public void TryPurchaseProduct(string productIdentifier, int quantity)
    {
        Debug.Log("try purchase product");
        if (!Platforms.IsAndroid)
        {
            Debug.Log("Can't purchase product via GoogleIAB on non-android platform.");
            return;
        }
        this.purchaseProductIdentifier = productIdentifier;
        this.purchaseQuantity = quantity;

        // While a list update runs, only the continuation is parked; the running update calls it
        // when its results arrive.
        if (this.productListIsBeingUpdated)
        {
            Debug.Log("Product list is already being updated.");

            GUIDialogs.Singleton.EnableProgressDialog("Working...");


            // The progress dialog stays up until a purchase callback, a list failure or an empty
            // list result hides it.
            this.actionToContinue = TryContinuePurchase;
        }
        else if (this.productList == null || this.productList.Count == 0)
        {
            Debug.Log("Product list must be updated.");

            GUIDialogs.Singleton.EnableProgressDialog("Working...");


            this.actionToContinue = TryContinuePurchase;
            UpdateProductList();
        }
        else
        {
            // A second purchase is refused while the first is pending; purchaseIsBeingMade is
            // cleared only by the purchase success or failure callbacks or by a failed list
            // request.
            if (purchaseIsBeingMade)
            {
                Debug.LogError("A purchase is already being made: " + this.purchaseProductIdentifier + " quantity: " + this.purchaseQuantity);

                GUIDialogs.Singleton.EnableModalDialog("Error", "A purchase is already being made.");

                return;
            }

            if (transactionsAreBeingRestored)
            {
                Debug.LogError("Transactions are being restored! Can't make a purchase.");

                GUIDialogs.Singleton.EnableModalDialog("Error", "Previous purchases are being restored.\nPlease try again soon.");

                return;
            }
           

            GUIDialogs.Singleton.EnableProgressDialog("Working...");



           // Set before handing off to GoogleIAB; only the product id is passed on, so the
           // quantity never reaches the store.
           this.purchaseIsBeingMade = true;

           if (quantity != 1)
           {
            Debug.LogError("CHANGE YOUR CODE; QUANTITY *CAN* BE SOMETHING OTHER THAN ONE AFTER ALL!");
           }

            Debug.Log("purchasing: " + productIdentifier);
            GoogleIAB.purchaseProduct(productIdentifier);
        }
    }

    private void UpdateProductList()
    {
        // Keeps a second initialisation from starting while one is running.
        if (this.productListIsBeingUpdated)
        {
            Debug.LogError("Product list is already being updated. Someone shouldn't have called UpdateProductList.");
        }
        else if (this.productIdentifiersList == null || this.productIdentifiersList == string.Empty)
        {
            if (Application.isEditor)
            {
                Debug.Log("Product data not requested in editor.");
            }
            else
            {
                 Debug.LogError("Product identifiers list has not been filled out, can't request product data");
            }
        }
        else
        {
            // Init is the first step of the chain, and the flag stays set until the inventory
            // query succeeds or fails.
            this.productListIsBeingUpdated = true;
            GoogleIAB.init(PKEY);
        } 
    }

    private void PurchaseFailed(string error)
    {
        // Clears the pending flag so a new purchase can start, then lets ResearchManager react
        // before the error is shown.
        this.purchaseIsBeingMade = false;

        ResearchManager.Instance.PurchaseFailed();

        GUIDialogs.Singleton.ShowProgressDialog = false;

        GUIDialogs.Singleton.EnableModalDialog("Error", "Product could not be purchased.\nPlease try again soon.");
    }
    
    private void ProductListRequestFailed(string error)
    {
       
       Debug.Log("error on product list failure was: " + error);
       // Clears both in-progress flags; a parked actionToContinue is left in place and runs after
       // the next successful list update.
       this.productListIsBeingUpdated = false;

       GUIDialogs.Singleton.ShowProgressDialog = false;

       GUIDialogs.Singleton.EnableModalDialog("Error", "Couldn't obtain product list.\nPlease try again soon.");

       if (this.purchaseIsBeingMade)
       {
        this.purchaseIsBeingMade = false;
       }
    }

    public void TryRestoreTransactions()
    {
        Debug.LogWarning("NO PRODUCT RESTORATION ON ANDROID YET!");
    }


    private void PurchaseSucceeded(GooglePurchase purchase)
    {
        this.purchaseIsBeingMade = false;

        // A mismatch is only logged; the success dialog and the DLC menu still use the id from the
        // receipt.
        if (this.purchaseProductIdentifier != purchase.productId)
        {
            Debug.LogError("Product identifier from receipt isn't the same as purchaseToBeMade's product identifier:" + 
                            "\npurchaseProductIdentifier: " + this.purchaseProductIdentifier +
                            " productIdentifier: " + purchase.productId);
        }

        GUIDialogs.Singleton.ShowProgressDialog = false;

        GUIDialogs.Singleton.EnableModalDialog("Success!", "Purchase successful! Thanks for your support!");

        if(DLCMenu.singleton != null)// !=  null means the dlc menu is open
        {
            DLCMenu.singleton.ItemPurchased(purchase.productId);
        } 
    }

    private void ProductListRequestSucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> products)
    {

        Debug.Log("***purchase.Count = " + purchases.Count); 

        if (purchases != null && purchases.Count > 0)
        {
            foreach (GooglePurchase purchase in purchases)
            {
                // Each owned item other than the consumable "upyourpowerups" is reported to the
                // DLC menu when it is open; the consumable is consumed so that it can be bought
                // again.
                if (purchase.productId != "upyourpowerups")
                {
                    if(DLCMenu.singleton != null)// !=  null means the dlc menu is open
                    {
                        DLCMenu.singleton.ItemPurchased(purchase.productId);
                    }
                }
                else
                {
                    ConsumePurchase(purchase.productId);
                }
            }
        }


       // Appends to the existing list, which RequestProductDataAndroidForPrice empties before each
       // query, or adopts the callback's list on the first result.
       if (this.productList != null)
       {
        foreach (GoogleSkuInfo p in products)
        {
            this.productList.Add(p);
        }
       }
       else
       {
        this.productList = products;
       }
       
       // Cleared before the continuation runs, so TryPurchaseProduct no longer sees an update in
       // progress.
       productListIsBeingUpdated = false;

       foreach(GoogleSkuInfo p in this.productList)
       {
           if (DLCMenu.singleton != null)
           {
               DLCMenu.singleton.UpdateProductPrice(p);
           }
       }
       
       // An empty result drops the parked purchase with an error; running it would only start
       // another list update.
       if (this.productList.Count == 0)
       {
           if (this.actionToContinue != null)
           {
                GUIDialogs.Singleton.ShowProgressDialog = false;

                GUIDialogs.Singleton.EnableModalDialog("Error", "Couldn't obtain product list.\nPlease try again soon.");

                this.actionToContinue = null;
           }
       }
       
       if (this.actionToContinue != null)
       {
           // Copied and cleared before the call, so a continuation that parks itself again is not
           // wiped afterwards.
           System.Action temp = this.actionToContinue;
           this.actionToContinue = null;
           temp();
       }


    }
    
    public void BillingSupported()
    {
        
        this.billingSupported = true;

        // Each time billing reports support, the product list is cleared and queried again.
        this.RequestProductDataAndroidForPrice();
    }
    
    public void BillingNotSupported(string error)
    {
        this.billingSupported = false;
    }
    
    public void RequestProductDataAndroidForPrice()  
    {
        if (this.productList != null)
        {
            this.productList.Clear();
        }

        string[] productIdentifiers;

        // Twenty fixed ids; the array size has to match the number of assignments, or the query
        // receives null entries.
        productIdentifiers = new string[20];

        productIdentifiers[0] = "charactertheme3";
        productIdentifiers[1] = "prolevelpack1";
        productIdentifiers[2] = "trucktheme1";
        productIdentifiers[3] = "trucktheme22";
        productIdentifiers[4] = "trucktheme3";
        productIdentifiers[5] = "trucktheme4";
        productIdentifiers[6] = "trucktheme5";
        productIdentifiers[7] = "trucktheme6";
        productIdentifiers[8] = "trucktheme7";
        productIdentifiers[9] = "trucktheme8";
        productIdentifiers[10] = "trucktheme9";
        productIdentifiers[11] = "trucktheme11";
        productIdentifiers[12] = "trucktheme12";
        productIdentifiers[13] = "charactertheme1";
        productIdentifiers[14] = "unlockalllevels";
        productIdentifiers[15] = "charactertheme4";
        productIdentifiers[16] = "upyourpowerups";
        productIdentifiers[17] = "indiesupporter";
        productIdentifiers[18] = "solidsupporter";
        productIdentifiers[19] = "hardcoresupporter";

        GoogleIAB.queryInventory(productIdentifiers);
    }

    public void ConsumePurchaseSucceeded(GooglePurchase purchase){
        Debug.Log("successfully consumed " + purchase.productId);
    }

    public void ConsumePurchaseFailed(string error){
        Debug.LogWarning("consume purchase failed with error string: " + error);

    }

    public void ConsumePurchase(string Id){
        // Consuming removes ownership so the product can be bought again; the result arrives
        // through the two consume callbacks above.
        GoogleIAB.consumeProduct(Id);
    }
    
}
