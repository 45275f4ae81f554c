/*
 * Adapts the Google in-app billing plugin to the IStore interface. The constructor hooks static
 * GoogleIABManager callbacks and starts the plugin. A billing-supported callback then triggers an
 * inventory query, and the inventory result fills the product cache, replays owned purchases and
 * reports restore success. Purchases and restores reach the plugin only after billing has been
 * reported as supported. Each plugin callback becomes the matching IStore event, and Dispose
 * detaches the handlers and unbinds the service.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AndroidIABWrapper : IDisposable, IStore {

    public event Action<Purchase> PurchaseSuccesfulEvent;
    public event Action<string> PurchaseFailedEvent;

    public event Action<List<Product>> ProductListReceivedEvent;
    public event Action<string> ProductListRequestFailedEvent;

    public event Action RestorePurchasesSuccesfulEvent;
    public event Action<string> RestorePurchasesFailedEvent;

    /// <summary>
    /// Set by Dispose, so the handlers are removed and the service unbound at most once.
    /// </summary>
    private bool disposed;
    /// <summary>
    /// False until the plugin reports billing support; it gates CanPurchase, PurchaseProduct and
    /// RestorePurchases.
    /// </summary>
    private bool billingSupported;

    /// <summary>
    /// The IDs sent with every inventory query, both the automatic one and those from
    /// RestorePurchases.
    /// </summary>
    private string[] productIDs;
    /// <summary>
    /// Keyed by product ID, empty until the first inventory arrives, and replaced with a new
    /// dictionary on each successful inventory.
    /// </summary>
    private Dictionary<string, Product> products = new Dictionary<string, Product>();

    public AndroidIABWrapper(string[] productIDs, string publicKey) {
        Debug.Log("AndroidIABWrapper Initialise, engage android store!");

        this.productIDs = productIDs;
        // Handlers are attached before init so they are in place when init reports whether billing
        // is supported. The events are static, so the handlers stay attached until Dispose.
        GoogleIABManager.billingSupportedEvent += GoogleIABManager_billingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent += GoogleIABManager_billingNotSupportedEvent;
        GoogleIABManager.queryInventorySucceededEvent += GoogleIABManager_queryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent += GoogleIABManager_queryInventoryFailedEvent;
        GoogleIABManager.purchaseSucceededEvent += GoogleIABManager_purchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent += GoogleIABManager_purchaseFailedEvent;

        GoogleIAB.setAutoVerifySignatures(true);
        GoogleIAB.init(publicKey);
    }

    private void GoogleIABManager_purchaseFailedEvent(string error) {
        if (PurchaseFailedEvent != null) PurchaseFailedEvent(error);
    }
    /// <summary>
    /// Only the product ID carries over into the store-neutral Purchase.
    /// </summary>
    private void GoogleIABManager_purchaseSucceededEvent(GooglePurchase purchase) {
        Purchase androidPurchase = new Purchase(purchase.productId);
        if (PurchaseSuccesfulEvent != null) PurchaseSuccesfulEvent(androidPurchase);
    }
    /// <summary>
    /// One inventory query serves both the product list and restores, so a failure is reported on
    /// both events whichever caller asked.
    /// </summary>
    private void GoogleIABManager_queryInventoryFailedEvent(string error) {
        if (ProductListRequestFailedEvent != null) ProductListRequestFailedEvent(error);
        if (RestorePurchasesFailedEvent != null) RestorePurchasesFailedEvent(error);
    }
    /// <summary>
    /// Rebuilds the product cache and replays every owned purchase as a success, which is how
    /// restore unlocks content; like a failure, it is reported on the restore event too.
    /// </summary>
    private void GoogleIABManager_queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> products) {
        Debug.Log("AndroidIABWrapper Received inventory");

        this.products = new Dictionary<string, Product>();
        for (int i = 0; i < products.Count; i++) {
            GoogleSkuInfo product = products[i];
            Product p = new Product(product.productId, product.price);
            // Add throws if the inventory lists the same product ID twice.
            this.products.Add(p.productID, p);
        }

        if (ProductListReceivedEvent != null) {
            // Listeners get a copy of the values, not the cached dictionary.
            ProductListReceivedEvent(new List<Product>(this.products.Values));
        }

        for (int i = 0; i < purchases.Count; i++) {
            GooglePurchase purchase = purchases[i];
            // Each owned purchase takes the same path as a new purchase, so listeners unlock it
            // again.
            GoogleIABManager_purchaseSucceededEvent(purchase);
        }
        if (RestorePurchasesSuccesfulEvent != null) RestorePurchasesSuccesfulEvent();
    }
    private void GoogleIABManager_billingNotSupportedEvent(string error) {
        billingSupported = false;
        Debug.Log("AndroidIABWrapper Billing not supported: " + error);
    }
    private void GoogleIABManager_billingSupportedEvent() {
        billingSupported = true;
        GoogleIAB.setAutoVerifySignatures(true);
        // This automatic query is what first fills the product cache and replays owned purchases.
        GoogleIAB.queryInventory(productIDs);
        Debug.Log("AndroidIABWrapper Billing supported.");
    }

    public bool CanPurchase() {
        return billingSupported;
    }
    public Dictionary<string, Product> GetAvailableProducts() {
        // Returns the live cache. A later inventory swaps in a new dictionary rather than changing
        // this one.
        return products;
    }

    public void PurchaseProduct(string productID) {
        if (CanPurchase()) {
            GoogleIAB.purchaseProduct(productID);
        } else {
            Debug.LogError("AndroidIABWrapper Tried to make purchase but In-App-Billing not supported.");
        }
    }
    public void RestorePurchases() {
        if (CanPurchase()) {
            GoogleIAB.queryInventory(productIDs);
        } else {
            Debug.LogError("AndroidIABWrapper Tried to restore purchases but In-App-Billing not supported.");
        }
    }

    public void Dispose() {
        if (!disposed) {
            disposed = true;
            GoogleIABManager.billingSupportedEvent -= GoogleIABManager_billingSupportedEvent;
            GoogleIABManager.billingNotSupportedEvent -= GoogleIABManager_billingNotSupportedEvent;
            GoogleIABManager.queryInventorySucceededEvent -= GoogleIABManager_queryInventorySucceededEvent;
            GoogleIABManager.queryInventoryFailedEvent -= GoogleIABManager_queryInventoryFailedEvent;
            GoogleIABManager.purchaseSucceededEvent -= GoogleIABManager_purchaseSucceededEvent;
            GoogleIABManager.purchaseFailedEvent -= GoogleIABManager_purchaseFailedEvent;

            GoogleIAB.unbindService();
        }
    }
}
