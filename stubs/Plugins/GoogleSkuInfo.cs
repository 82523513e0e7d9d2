// Stand-in for the Android in-app billing plug-in's GoogleSkuInfo: one product as the store lists it.
public class GoogleSkuInfo
{
	/// <summary>
	/// One listed product; the four-argument constructor fixes type as inapp, leaving description
	/// and priceAmountMicros unset.
	/// </summary>
	public string title { get; set; }
	public string price { get; set; }
	public string type { get; set; }
	public string description { get; set; }
	public string productId { get; set; }
	public string priceCurrencyCode { get; set; }
	public long priceAmountMicros { get; set; }

	public GoogleSkuInfo()
	{
	}

	public GoogleSkuInfo(string productId, string title, string price, string priceCurrencyCode)
	{
		this.productId = productId;
		this.title = title;
		this.price = price;
		this.priceCurrencyCode = priceCurrencyCode;
		type = "inapp";
	}

	public override string ToString()
	{
		return string.Format("<GoogleSkuInfo> productId: {0}, title: {1}, price: {2} {3}", productId, title, price, priceCurrencyCode);
	}
}
