// Stand-in for the Android in-app billing plug-in's GoogleIAB: a store that lists no product and sells nothing unless a test sets its answer.
using System;
using System.Collections.Generic;

public static class GoogleIAB
{
	/// <summary>The response code the store gives for a product it does not sell.</summary>
	public const int ResponseItemUnavailable = 4;

	static readonly List<string> requests = new List<string>();
	static readonly List<GoogleSkuInfo> products = new List<GoogleSkuInfo>();
	static readonly List<GooglePurchase> owned = new List<GooglePurchase>();
	static bool purchasesSucceed;
	static int orderCount;

	/// <summary>What the store was asked, oldest first ("init", "queryInventory:a,b", "purchaseProduct:a", ...).</summary>
	public static IList<string> Requests
	{
		get { lock (requests) { return requests.ToArray(); } }
	}

	public static void init(string publicKey)
	{
		Record("init");
		GoogleIABManager.Post(GoogleIABManager.RaiseBillingSupported);
	}

	public static void unbindService()
	{
		Record("unbindService");
	}

	/// <summary>Answers with the owned, unconsumed purchases and the listed products among skus.</summary>
	public static void queryInventory(string[] skus)
	{
		Record("queryInventory:" + string.Join(",", skus ?? new string[0]));
		List<GoogleSkuInfo> found = new List<GoogleSkuInfo>();
		List<GooglePurchase> purchases = new List<GooglePurchase>();
		lock (requests)
		{
			foreach (GoogleSkuInfo sku in products)
			{
				if (skus != null && Array.IndexOf(skus, sku.productId) >= 0)
				{
					found.Add(sku);
				}
			}
			purchases.AddRange(owned);
		}
		GoogleIABManager.Post(() => GoogleIABManager.RaiseQueryInventorySucceeded(purchases, found));
	}

	public static void purchaseProduct(string sku)
	{
		purchaseProduct(sku, string.Empty);
	}

	/// <summary>Refused unless a test has made the store sell and the product is listed.</summary>
	public static void purchaseProduct(string sku, string developerPayload)
	{
		Record("purchaseProduct:" + sku);
		GooglePurchase purchase = null;
		lock (requests)
		{
			bool listed = products.Exists(p => p.productId == sku);
			if (purchasesSucceed && listed && !owned.Exists(p => p.productId == sku))
			{
				orderCount++;
				purchase = new GooglePurchase();
				purchase.orderId = "test-order-" + orderCount;
				purchase.productId = sku;
				purchase.developerPayload = developerPayload;
				purchase.type = "inapp";
				purchase.purchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
				purchase.purchaseState = GooglePurchase.GooglePurchaseState.Purchased;
				purchase.purchaseToken = "test-token-" + orderCount;
				purchase.signature = string.Empty;
				purchase.originalJson = "{\"orderId\":\"" + purchase.orderId + "\",\"productId\":\"" + sku + "\",\"purchaseToken\":\"" + purchase.purchaseToken + "\"}";
				owned.Add(purchase);
			}
		}
		if (purchase != null)
		{
			GoogleIABManager.Post(() => GoogleIABManager.RaisePurchaseSucceeded(purchase));
		}
		else
		{
			GoogleIABManager.Post(() => GoogleIABManager.RaisePurchaseFailed("Item unavailable: " + sku, ResponseItemUnavailable));
		}
	}

	public static void consumeProduct(string sku)
	{
		Record("consumeProduct:" + sku);
		GooglePurchase purchase;
		lock (requests)
		{
			purchase = owned.Find(p => p.productId == sku);
			if (purchase != null)
			{
				owned.Remove(purchase);
			}
		}
		if (purchase != null)
		{
			GoogleIABManager.Post(() => GoogleIABManager.RaiseConsumePurchaseSucceeded(purchase));
		}
		else
		{
			GoogleIABManager.Post(() => GoogleIABManager.RaiseConsumePurchaseFailed("Item not owned: " + sku));
		}
	}

	/// <summary>
	/// Sets the store's answer: the products it lists and whether it sells them. Only tests call
	/// this; without it the store lists nothing and refuses every purchase.
	/// </summary>
	public static void SetStoreAnswerForTests(IEnumerable<GoogleSkuInfo> listedProducts, bool sells)
	{
		lock (requests)
		{
			products.Clear();
			if (listedProducts != null)
			{
				products.AddRange(listedProducts);
			}
			purchasesSucceed = sells;
		}
	}

	/// <summary>Back to the default answer (nothing listed, nothing sold), forgetting requests and purchases.</summary>
	public static void ResetForTests()
	{
		lock (requests)
		{
			requests.Clear();
			products.Clear();
			owned.Clear();
			purchasesSucceed = false;
			orderCount = 0;
		}
		GoogleIABManager.ClearPending();
	}

	static void Record(string request)
	{
		lock (requests)
		{
			requests.Add(request);
		}
	}
}
