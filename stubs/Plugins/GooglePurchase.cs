// Stand-in for the Android in-app billing plug-in's GooglePurchase: one purchase as the store reports it.
public class GooglePurchase
{
	public enum GooglePurchaseState
	{
		Purchased,
		Canceled,
		Refunded
	}

	public string packageName { get; set; }
	public string orderId { get; set; }
	public string productId { get; set; }
	public string developerPayload { get; set; }
	public string type { get; set; }
	public long purchaseTime { get; set; }
	public GooglePurchaseState purchaseState { get; set; }
	public string purchaseToken { get; set; }
	public string signature { get; set; }
	public string originalJson { get; set; }

	public override string ToString()
	{
		return string.Format("<GooglePurchase> productId: {0}, orderId: {1}, state: {2}", productId, orderId, purchaseState);
	}
}
