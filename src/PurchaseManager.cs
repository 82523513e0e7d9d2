/*
 * Sells gems through the GoogleIAB plugin, with the game server deciding and confirming each step
 * while store events move the flow along. SetPostProductIDs stores the server's products and
 * queries the store. OnQueryInventorySucceeded keeps the products the store knows and queues paid
 * but unconsumed purchases for startRestore. purchaseProduct asks the server, storePurchaseStart
 * opens the store, and a paid purchase goes to SendOrder, which keeps it in purchaseParam and
 * hands it to Manager or HomeManager. A consume result ends the purchase through resetData.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// ジェム課金（Google Play Billing）の管理.
/// The store lists the products, the server says whether a purchase may start, the store takes
/// the payment, and only the server's confirmation of the receipt credits the gems; the store's
/// purchase is consumed after that.
/// </summary>
public class PurchaseManager : MonoBehaviour
{
	/// <summary>ストアの公開鍵（ストアの設定値）</summary>
	const string PUBLIC_KEY = "<google-play-license-key>";

	/// <summary>購入処理が失敗した時のエラー番号</summary>
	const int ERROR_PURCHASE = 50000;

	/// <summary>ユーザーが購入をキャンセルした時のストアの応答</summary>
	const int RESPONSE_USER_CANCELED = 1;

	/// <summary>
	/// Set in Awake, so addComponent adds at most one manager; OnDestroy clears it only if it still
	/// points at this component.
	/// </summary>
	public static PurchaseManager instance;

	/// <summary>
	/// Static, so the filtered products outlive the component. It is emptied on each new product
	/// list or failed query and refilled only by a successful one.
	/// </summary>
	static Dictionary<string, ResProduct> productContainer = new Dictionary<string, ResProduct>();

	/// <summary>ストアに並んでいるサーバーの商品（プロダクトID毎）</summary>
	public static Dictionary<string, ResProduct> ProductContainer
	{
		get { return productContainer; }
	}

	Dictionary<int, ResMessageTable> messageContainer = new Dictionary<int, ResMessageTable>();

	/// <summary>エラーダイアログの文言（レスポンスコード毎）</summary>
	public Dictionary<int, ResMessageTable> MessageContainer
	{
		get { return messageContainer; }
	}

	/// <summary>サーバーへ送る（送った）購入情報. 確認が済むまで残る.</summary>
	public SendPurchaseProduct purchaseParam { get; set; }

	/// <summary>購入情報の再送処理. 確認待ちの購入がある間だけ設定される.</summary>
	public Action retryPurchase { get; set; }

	/// <summary>ストアで購入中</summary>
	public bool isPause { get; private set; }

	/// <summary>ストアが課金に対応している</summary>
	public bool isPurchase { get; private set; }

	/// <summary>購入ボタンを受け付ける</summary>
	public bool isBuy { get; set; }

	ResProduct[] postProducts = new ResProduct[0];
	List<GoogleSkuInfo> skuList = new List<GoogleSkuInfo>();
	List<GooglePurchase> restoreList = new List<GooglePurchase>();
	/// <summary>
	/// Chosen by purchaseProduct. SendOrder takes its currency code only when its product id
	/// matches the store purchase; otherwise the code is empty.
	/// </summary>
	GemInfo purchaseGem;
	/// <summary>
	/// Keeps the plugin handlers attached at most once, and detached only when they were attached.
	/// </summary>
	bool isSubscribed;

	public static void addComponent(GameObject go)
	{
		if (instance != null)
		{
			return;
		}
		instance = go.AddComponent<PurchaseManager>();
	}

	public static string Base64Encode(string text)
	{
		return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
	}

	void Awake()
	{
		instance = this;
		Initialize();
	}

	void OnDestroy()
	{
		// The plugin's static events hold delegates to this component, so they are detached before
		// it goes away.
		Unsubscribe();
		if (instance == this)
		{
			instance = null;
		}
	}

	/// <summary>
	/// ストアへ接続し直す. 購入中の状態は解除される.
	/// </summary>
	public void Initialize()
	{
		Unsubscribe();
		Subscribe();
		// Stays false until OnBillingSupported answers the init below. Until then purchases are
		// refused and product lists are not sent to the store.
		isPurchase = false;
		isPause = false;
		isBuy = true;
		GoogleIAB.init(PUBLIC_KEY);
	}

	public void ApplicationPause(bool pause)
	{
		// A resumed app reconnects when the store was not available before.
		if (!pause && !isPurchase && !isPause)
		{
			GoogleIAB.init(PUBLIC_KEY);
		}
	}

	/// <summary>
	/// サーバーの商品一覧を受け取り、ストアに問い合わせる. 答えが来るまで通信は終わらない.
	/// </summary>
	public void SetPostProductIDs(ResPurchaseProduct res)
	{
		// A null response or item list becomes an empty array, so the loops below need no null
		// check.
		postProducts = (res != null && res.items != null) ? res.items : new ResProduct[0];
		messageContainer.Clear();
		if (res != null && res.mtable != null)
		{
			foreach (ResMessageTable message in res.mtable)
			{
				messageContainer[message.res_code] = message;
			}
		}
		productContainer.Clear();
		skuList = new List<GoogleSkuInfo>();

		if (!isPurchase)
		{
			// Without billing support the store is not queried, and the server is told at once.
			GlobalObject.instance.net.SendPurchaseNotSupported();
			return;
		}
		string[] skus = new string[postProducts.Length];
		for (int i = 0; i < postProducts.Length; i++)
		{
			skus[i] = postProducts[i].product;
		}
		GoogleIAB.queryInventory(skus);
	}

	public List<GoogleSkuInfo> GetSkuList()
	{
		return skuList;
	}

	/// <summary>
	/// 購入開始. まずサーバーに購入の可否を問い合わせ、許可されたら storePurchaseStart.
	/// </summary>
	public void purchaseProduct(GemInfo gemInfo)
	{
		// Ends at once when no gem is given or billing is unsupported; isBuy is set back so the
		// buy button works again.
		if (gemInfo == null || !isPurchase)
		{
			isBuy = true;
			GlobalObject.instance.net.SendErrorWindow(ERROR_PURCHASE);
			return;
		}
		purchaseGem = gemInfo;
		GlobalObject.instance.net.SendPurchaseEvent(true);
		// Manager talks to the server in the "Main" scene and HomeManager does so elsewhere;
		// SendOrder makes the same choice.
		if (IsBattleScene())
		{
			Manager.startConnectTypePurchaseLANDALIN(gemInfo.productId);
		}
		else
		{
			HomeManager.startConnectTypePurchaseLANDALIN(gemInfo.productId);
		}
	}

	/// <summary>
	/// サーバーの許可後、ストアの購入画面を開く.
	/// </summary>
	public void storePurchaseStart()
	{
		if (purchaseGem == null)
		{
			return;
		}
		// Stays set until the store reports success or failure; ApplicationPause does not re-init
		// while it is set.
		isPause = true;
		GoogleIAB.purchaseProduct(purchaseGem.productId, GlobalObject.instance.playerInfo.userId.ToString());
	}

	/// <summary>
	/// ストアで購入済みのまま消費されていない（サーバーが確認していない）購入を送り直す.
	/// </summary>
	public void startRestore()
	{
		// One order at a time: nothing is sent while purchaseParam holds an unconfirmed order, and
		// each call sends one queued purchase.
		if (restoreList.Count < 1 || purchaseParam != null)
		{
			return;
		}
		// Taken off the queue before sending; it comes back only if a later inventory query lists
		// it again.
		GooglePurchase purchase = restoreList[0];
		restoreList.RemoveAt(0);
		SendOrder(purchase);
	}

	public void resetData()
	{
		purchaseParam = null;
		retryPurchase = null;
		purchaseGem = null;
		isPause = false;
		isBuy = true;
	}

	/// <summary>
	/// 購入完了をPartyTrackへ送る.
	/// </summary>
	public void SendPartyTrackProxy()
	{
		if (purchaseParam == null)
		{
			return;
		}
		string productId = purchaseParam.ProductId;
		ResProduct product;
		if (productContainer.TryGetValue(productId, out product))
		{
			PartyTrackProxy.SendPayment(product.name, product.price, purchaseParam.currencyCode, 1);
		}
		else
		{
			PartyTrackProxy.SendPayment(productId, 0, purchaseParam.currencyCode, 1);
		}
	}

	#region ストアの応答

	void Subscribe()
	{
		if (isSubscribed)
		{
			return;
		}
		isSubscribed = true;
		GoogleIABManager.billingSupportedEvent += OnBillingSupported;
		GoogleIABManager.billingNotSupportedEvent += OnBillingNotSupported;
		GoogleIABManager.queryInventorySucceededEvent += OnQueryInventorySucceeded;
		GoogleIABManager.queryInventoryFailedEvent += OnQueryInventoryFailed;
		GoogleIABManager.purchaseSucceededEvent += OnPurchaseSucceeded;
		GoogleIABManager.purchaseFailedEvent += OnPurchaseFailed;
		GoogleIABManager.consumePurchaseSucceededEvent += OnConsumePurchaseSucceeded;
		GoogleIABManager.consumePurchaseFailedEvent += OnConsumePurchaseFailed;
	}

	void Unsubscribe()
	{
		if (!isSubscribed)
		{
			return;
		}
		isSubscribed = false;
		GoogleIABManager.billingSupportedEvent -= OnBillingSupported;
		GoogleIABManager.billingNotSupportedEvent -= OnBillingNotSupported;
		GoogleIABManager.queryInventorySucceededEvent -= OnQueryInventorySucceeded;
		GoogleIABManager.queryInventoryFailedEvent -= OnQueryInventoryFailed;
		GoogleIABManager.purchaseSucceededEvent -= OnPurchaseSucceeded;
		GoogleIABManager.purchaseFailedEvent -= OnPurchaseFailed;
		GoogleIABManager.consumePurchaseSucceededEvent -= OnConsumePurchaseSucceeded;
		GoogleIABManager.consumePurchaseFailedEvent -= OnConsumePurchaseFailed;
	}

	void OnBillingSupported()
	{
		isPurchase = true;
	}

	void OnBillingNotSupported(string error)
	{
		isPurchase = false;
		Debug.Log("[PurchaseManager] billing not supported: " + error);
	}

	/// <summary>
	/// ストアに並ぶ商品だけをサーバーの商品から選び、表示価格と通貨はストアのものにする.
	/// </summary>
	void OnQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		// A null SKU list counts as empty, so no server product passes the filter below.
		skuList = skus ?? new List<GoogleSkuInfo>();
		productContainer.Clear();
		foreach (ResProduct item in postProducts)
		{
			// Only server products the store knows are copied. The display price and currency come
			// from the store when it gives them, and from the server otherwise.
			GoogleSkuInfo sku = skuList.Find(s => s.productId == item.product);
			if (sku == null)
			{
				continue;
			}
			ResProduct product = new ResProduct();
			product.product = item.product;
			product.name = item.name;
			product.price = item.price;
			product.quantity = item.quantity;
			product.buyable = item.buyable;
			product.strprice = string.IsNullOrEmpty(sku.price) ? item.strprice : sku.price;
			product.currencycode = string.IsNullOrEmpty(sku.priceCurrencyCode) ? item.currencycode : sku.priceCurrencyCode;
			productContainer[product.product] = product;
		}

		// The queue is replaced on each query, and only purchases in state Purchased are added.
		restoreList = new List<GooglePurchase>();
		if (purchases != null)
		{
			foreach (GooglePurchase purchase in purchases)
			{
				if (purchase.purchaseState == GooglePurchase.GooglePurchaseState.Purchased)
				{
					restoreList.Add(purchase);
				}
			}
		}
		GlobalObject.instance.net.SendPurchaseSucceededEvent();
	}

	void OnQueryInventoryFailed(string error)
	{
		Debug.Log("[PurchaseManager] query inventory failed: " + error);
		productContainer.Clear();
		GlobalObject.instance.net.SendPurchaseNotSupported();
	}

	/// <summary>
	/// ストアで支払いが済んだ. サーバーが確認するまでジェムは増えない.
	/// </summary>
	void OnPurchaseSucceeded(GooglePurchase purchase)
	{
		isPause = false;
		SendOrder(purchase);
	}

	void OnPurchaseFailed(string error, int response)
	{
		Debug.Log("[PurchaseManager] purchase failed: " + error);
		purchaseGem = null;
		isPause = false;
		isBuy = true;
		GlobalObject.instance.net.SendPurchaseEvent(false);
		// A user cancel ends quietly; any other failure also opens the ERROR_PURCHASE dialog.
		if (response != RESPONSE_USER_CANCELED)
		{
			GlobalObject.instance.net.SendErrorWindow(ERROR_PURCHASE);
		}
	}

	void OnConsumePurchaseSucceeded(GooglePurchase purchase)
	{
		// Success and failure both clear the state. A purchase whose consume failed stays with the
		// store, where the next inventory query can queue it again.
		resetData();
	}

	void OnConsumePurchaseFailed(string error)
	{
		Debug.Log("[PurchaseManager] consume failed: " + error);
		resetData();
	}

	#endregion

	/// <summary>購入情報をサーバーへ送る. 確認が済むまで再送できる.</summary>
	void SendOrder(GooglePurchase purchase)
	{
		string currencyCode = (purchaseGem != null && purchaseGem.productId == purchase.productId) ? purchaseGem.currencyCode : string.Empty;
		purchaseParam = new SendPurchaseProduct(
			purchase.orderId,
			string.Empty,
			purchase.originalJson,
			purchase.signature,
			purchase.productId,
			currencyCode
			);
		if (IsBattleScene())
		{
			// retryPurchase points at the same manager's resend, while purchaseParam keeps the
			// order until a consume result clears it.
			retryPurchase = Manager.retrySendOrder;
			Manager.EndPurchaseOrder(purchaseParam);
		}
		else
		{
			retryPurchase = HomeManager.retrySendOrder;
			HomeManager.EndPurchaseOrder(purchaseParam);
		}
	}

	static bool IsBattleScene()
	{
		return Application.loadedLevelName == "Main";
	}
}
