using UnityEngine;

/// <summary>
/// Purchase data to send; every field is set by the constructor.
/// </summary>
public class SendPurchaseProduct {

	/// <summary>
	/// 送信する購入情報の作成
	/// </summary>
	/// <param name="_OrderId"></param>
	/// <param name="_TransactionId"></param>
	/// <param name="_Receipt"></param>
	/// <param name="_Signature"></param>
	/// <param name="_ProductId"></param>
	/// <param name="_currencyCode"></param>
	public SendPurchaseProduct(
		string _OrderId,
		string _TransactionId,
		string _Receipt,
		string _Signature,
		string _ProductId,
		string _currencyCode
		)
	{
		OrderId			= _OrderId;
		Receipt			= _Receipt;
		Signature		= _Signature;
		ProductId		= _ProductId;
		TransactionId	= _TransactionId;
		currencyCode	= _currencyCode;
		
		// A missing currency code is taken from PurchaseManager.ProductContainer; a product not
		// listed there leaves it empty.
		if(currencyCode.IsNullOrEmpty())
		{
			if(PurchaseManager.ProductContainer.ContainsKey(_ProductId))
			{
				this.currencyCode	=  PurchaseManager.ProductContainer[_ProductId].currencycode;
			}else{
				this.currencyCode	= string.Empty;
			}
		}
	}

	/// <summary>
	/// 支払処理済みの注文ID
	/// </summary>
	public string OrderId;

	/// <summary>
	/// 支払い認証情報
	/// </summary>
	public string Receipt;

	/// <summary>
	/// 支払い認証情報のサイン(Androidのみ使用)
	/// </summary>
	public string Signature;

	/// <summary>
	/// 商品ID
	/// </summary>
	public string ProductId;

	/// <summary>
	/// OneStoreトランザクションID
	/// </summary>
	public string TransactionId;

	/// <summary>
	/// 通貨コード
	/// </summary>
	public string currencyCode;
}

/// <summary>
/// 送信する完了注文情報
/// </summary>
public class RestoreOrder
{
	/// <summary>
	/// The constructor copies its arguments as given, without checks.
	/// </summary>
	public string productIdentifier;
	public string transactionIdentifier;
	public string base64EncodedTransactionReceipt;
	public int quantity;
	
	/// <summary>
	/// 送信する購入情報の作成
	/// </summary>
	public RestoreOrder(string _productIdentifier,
						string _transactionIdentifier,
						string _base64EncodedTransactionReceipt,
						int _quantity)
	{
		productIdentifier = _productIdentifier;
		transactionIdentifier = _transactionIdentifier;
		base64EncodedTransactionReceipt = _base64EncodedTransactionReceipt;
		quantity = _quantity;
	}
}
