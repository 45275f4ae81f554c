/*
 * Acts as the scene-wide store front. On Start it lists the product IDs of locked content packs,
 * creates the Android billing wrapper with them and relays each wrapper event to its own
 * listeners. A successful purchase, including one replayed during a restore, unlocks the matching
 * content pack through LevelManager before it is passed on. Public calls are forwarded to the
 * wrapper. Before Start has created the wrapper, CanPurchase returns false and the other calls
 * throw. OnDisable disposes the wrapper and detaches the relays.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameStore : MonoBehaviour, IDisposable, IStore {
    public event Action<Purchase> PurchaseSuccesfulEvent;
    public event Action<string> PurchaseFailedEvent;

    public event Action<List<Product>> ProductListReceivedEvent;
    public event Action<string> ProductListRequestFailedEvent;

    public event Action RestorePurchasesSuccesfulEvent;
    public event Action<string> RestorePurchasesFailedEvent;

    private const string ContentPackProductIDPrefix = "contentpack";
    private const string UnsupportedPlatform = "In-App Store not supported on this build or platform";
    /// <summary>
    /// Passed to the wrapper as the billing public key in Start.
    /// </summary>
    public string GOOGLE_IAB_PUBLIC_KEY = "YOUR_GOOGLE_IAB_PUBLIC_KEY";

    private IStore store;
    /// <summary>
    /// Set by Awake. If several GameStores exist, the last one to wake wins and an error is logged.
    /// </summary>
    private static GameStore instance;

    public static GameStore Instance {
        get { return instance; }
    }

    private void Awake() {
        if (instance != null)
            Debug.LogError("Multiple GameStores present in the scene!", this);

        instance = this;
    }

    private void Start() {
        string[] productIDs = GatherProductIDs();
        // The wrapper starts billing setup and its first inventory query in its constructor, so
        // product and restore events can follow without any further call.
        store = new AndroidIABWrapper(productIDs, GOOGLE_IAB_PUBLIC_KEY);

        if (store != null) {
            store.ProductListReceivedEvent += ProductListReceivedEventHandler;
            store.ProductListRequestFailedEvent += ProductListRequestFailedEventHandler;
            store.PurchaseSuccesfulEvent += PurchaseSuccesfulEventHandler;
            store.PurchaseFailedEvent += PurchaseFailedEventHandler;
            store.RestorePurchasesSuccesfulEvent += RestorePurchasesSuccesfulEventHandler;
            store.RestorePurchasesFailedEvent += RestorePurchasesFailedEventHandler;
        }
    }

    private void OnDisable() {
        Dispose();
    }

    private char GetSeparator() {
        char separator = '_';
        return separator;
    }

    /// <summary>
    /// Builds the same ID that GatherProductIDs requests, for example contentpack_Forest for a pack
    /// named Forest, so callers can pass it to PurchaseProduct.
    /// </summary>
    public string GetProductID(ContentPack pack) {
        return ContentPackProductIDPrefix + GetSeparator().ToString() + pack.name;
    }
    /// <summary>
    /// Unlocked packs are left out, so they are neither queried nor replayed on restore.
    /// </summary>
    private string[] GatherProductIDs() {
        List<string> productIDs = new List<string>();

        List<ContentPack> content = LevelManager.Instance.content;
        for (int i = 0; i < content.Count; i++) {
            ContentPack pack = content[i];
            if (pack.IsLocked) {
                string productID = ContentPackProductIDPrefix + GetSeparator().ToString() + pack.name;
                productIDs.Add(productID);

                Debug.Log("Product: " + productID);
            }
        }

        return productIDs.ToArray();
    }
    /// <summary>
    /// Expects the prefix_name form: splitting contentpack_Forest on the underscore gives
    /// contentpack and Forest, and Forest is unlocked. IDs with another prefix are ignored.
    /// </summary>
    private void HandlePurchase(string productID) {
        ReleaseManager manager = ReleaseManager.Instance;
        string[] splitID = productID.Split(GetSeparator());
        if (splitID[0].Equals(ContentPackProductIDPrefix)) {
            string contentPackName = splitID[1];

            LevelManager.Instance.SetContentPackLockedState(contentPackName, false);
        }
    }

    public bool CanPurchase() {
        if (store != null)
            return store.CanPurchase();
        else
            return false;
    }
    public Dictionary<string, Product> GetAvailableProducts() {
        if (store != null)
            return store.GetAvailableProducts();
        else
            throw new Exception(UnsupportedPlatform);
    }

    public void PurchaseProduct(string productID) {
        if (store != null) {
            store.PurchaseProduct(productID);
        } else {
            throw new Exception(UnsupportedPlatform);
        }
    }
    public void RestorePurchases() {
        if (store != null) {
            store.RestorePurchases();
        } else {
            throw new Exception(UnsupportedPlatform);
        }
    }

    public void Dispose() {
        if (store != null) {
            // The relays are removed before the wrapper is disposed, so no wrapper event reaches
            // this object once it is disabled.
            store.ProductListReceivedEvent -= ProductListReceivedEventHandler;
            store.ProductListRequestFailedEvent -= ProductListRequestFailedEventHandler;
            store.PurchaseSuccesfulEvent -= PurchaseSuccesfulEventHandler;
            store.PurchaseFailedEvent -= PurchaseFailedEventHandler;
            store.RestorePurchasesSuccesfulEvent -= RestorePurchasesSuccesfulEventHandler;
            store.RestorePurchasesFailedEvent -= RestorePurchasesFailedEventHandler;

            store.Dispose();
        }
    }

    private void RestorePurchasesFailedEventHandler(string error) { if (RestorePurchasesFailedEvent != null) RestorePurchasesFailedEvent(error); }
    private void RestorePurchasesSuccesfulEventHandler() { if (RestorePurchasesSuccesfulEvent != null) RestorePurchasesSuccesfulEvent(); }
    private void PurchaseFailedEventHandler(string error) { if (PurchaseFailedEvent != null) PurchaseFailedEvent(error); }
    /// <summary>
    /// The pack is unlocked before listeners hear of the purchase, so they already see its new
    /// locked state.
    /// </summary>
    private void PurchaseSuccesfulEventHandler(Purchase purchase) {
        HandlePurchase(purchase.productID);

        if (PurchaseSuccesfulEvent != null) PurchaseSuccesfulEvent(purchase);
    }
    private void ProductListRequestFailedEventHandler(string error) { if (ProductListRequestFailedEvent != null) ProductListRequestFailedEvent(error); }
    private void ProductListReceivedEventHandler(List<Product> products) { if (ProductListReceivedEvent != null) ProductListReceivedEvent(products); }

    /// <summary>
    /// Joins three key parts in order, after turning every asterisk in the middle part into a
    /// slash.
    /// </summary>
    public string ComputePublicKey() {
        string part_A = "YOUR_PUBLIC_KEY_PART_A";
        string part_B = "YOUR_PUBLIC_KEY_PART_B";
        part_B = part_B.Replace('*', '/');
        string part_C = "YOUR_PUBLIC_KEY_PART_C";

        string key = part_A + part_B + part_C;
        return key;
    }
}

/// <summary>
/// Store-neutral product entry; the price is the text the store reports, not a number.
/// </summary>
public class Product {
    public readonly string productID;
    public readonly string purchasePrice;

    public Product(string productID, string purchasePrice) {
        this.productID = productID;
        this.purchasePrice = purchasePrice;
    }
}
/// <summary>
/// Store-neutral purchase record that carries only the product ID, which is all HandlePurchase
/// needs.
/// </summary>
public class Purchase {
    public readonly string productID;

    public Purchase(string productID) {
        this.productID = productID;
    }
}
