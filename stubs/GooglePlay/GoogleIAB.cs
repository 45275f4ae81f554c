// Stand-in for the Android in-app billing plug-in (GoogleIAB / GoogleIABManager): there is no
// store; calls queue their answers, which the GoogleIABManager component raises in its next
// Update, as the real plug-in answers asynchronously. It answers UNPAID: nothing is owned and
// every purchase fails. MarkBoughtForTest, failInventoryQueriesForTest and ResetForTest are for
// tests only; no setting, environment variable or start option marks anything bought.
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

public class GoogleIABManager : MonoBehaviour
{
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;

	static GoogleIABManager instance;
	static readonly List<Action> pending = new List<Action>();

	static void Post(Action answer)
	{
		pending.Add(answer);
		if (instance == null)
		{
			GameObject go = new GameObject("GoogleIABManager");
			instance = go.AddComponent<GoogleIABManager>();
			DontDestroyOnLoad(go);
		}
	}

	internal static void ClearPending()
	{
		pending.Clear();
	}

	internal static void AnswerBillingSupported() { Post(() => { if (billingSupportedEvent != null) billingSupportedEvent(); }); }
	internal static void AnswerBillingNotSupported(string error) { Post(() => { if (billingNotSupportedEvent != null) billingNotSupportedEvent(error); }); }
	internal static void AnswerInventory(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) { Post(() => { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases, skus); }); }
	internal static void AnswerInventoryFailed(string error) { Post(() => { if (queryInventoryFailedEvent != null) queryInventoryFailedEvent(error); }); }
	internal static void AnswerPurchase(GooglePurchase purchase) { Post(() => { if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase); }); }
	internal static void AnswerPurchaseFailed(string error) { Post(() => { if (purchaseFailedEvent != null) purchaseFailedEvent(error); }); }

	void Awake()
	{
		if (instance == null) instance = this;
	}

	void OnDestroy()
	{
		if (instance == this) instance = null;
	}

	void Update()
	{
		if (instance != this || pending.Count == 0) return;
		Action[] answers = pending.ToArray();
		pending.Clear();
		foreach (Action answer in answers) answer();
	}
}

public static class GoogleIAB
{
	// Test-only: makes inventory queries answer queryInventoryFailedEvent.
	public static bool failInventoryQueriesForTest;

	static readonly HashSet<string> owned = new HashSet<string>();
	static bool bound;
	static bool autoVerify;

	// Test-only: the store now reports this product as bought.
	public static void MarkBoughtForTest(string sku)
	{
		owned.Add(sku);
	}

	// Test-only: nothing owned, queries succeed, service unbound, no answers pending.
	public static void ResetForTest()
	{
		owned.Clear();
		failInventoryQueriesForTest = false;
		bound = false;
		GoogleIABManager.ClearPending();
	}

	public static void init(string publicKey)
	{
		bound = true;
		GoogleIABManager.AnswerBillingSupported();
	}

	public static void setAutoVerifySignatures(bool shouldVerify)
	{
		autoVerify = shouldVerify;
	}

	public static void queryInventory(string[] skus)
	{
		if (!bound)
		{
			GoogleIABManager.AnswerInventoryFailed("billing service not bound");
			return;
		}
		if (failInventoryQueriesForTest)
		{
			GoogleIABManager.AnswerInventoryFailed("inventory query failed");
			return;
		}
		List<GooglePurchase> purchases = new List<GooglePurchase>();
		List<GoogleSkuInfo> infos = new List<GoogleSkuInfo>();
		if (skus != null)
		{
			foreach (string sku in skus)
			{
				infos.Add(new GoogleSkuInfo { productId = sku, price = "€1.99" });
				if (owned.Contains(sku)) purchases.Add(new GooglePurchase { productId = sku });
			}
		}
		GoogleIABManager.AnswerInventory(purchases, infos);
	}

	public static void purchaseProduct(string sku)
	{
		if (!bound)
			GoogleIABManager.AnswerPurchaseFailed("billing service not bound");
		else if (sku != null && owned.Contains(sku))
			GoogleIABManager.AnswerPurchase(new GooglePurchase { productId = sku });
		else
			GoogleIABManager.AnswerPurchaseFailed("unpaid: " + sku + " was not paid for");
	}

	public static void unbindService()
	{
		bound = false;
	}
}
