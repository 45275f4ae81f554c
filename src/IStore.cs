using System;
using System.Collections.Generic;

/// <summary>
/// What every in-app store offers; GameStore forwards to the platform one (AndroidIABWrapper).
/// </summary>
public interface IStore : IDisposable {
	event Action<Purchase> PurchaseSuccesfulEvent;
	event Action<string> PurchaseFailedEvent;

	event Action<List<Product>> ProductListReceivedEvent;
	event Action<string> ProductListRequestFailedEvent;

	event Action RestorePurchasesSuccesfulEvent;
	event Action<string> RestorePurchasesFailedEvent;

	bool CanPurchase();
	Dictionary<string, Product> GetAvailableProducts();
	void PurchaseProduct(string productID);
	void RestorePurchases();
}
