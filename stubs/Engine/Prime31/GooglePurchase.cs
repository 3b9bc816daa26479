// Stand-in for Prime31's GooglePurchase and GoogleSkuInfo: a purchase and a product's store details.
public class GooglePurchase
{
	/** The state names the app's code uses (Prime31 itself spells the second one Canceled). */
	public enum GooglePurchaseState
	{
		Purchased,
		Cancelled,
		Refunded
	}

	public string productId { get; internal set; }
	public GooglePurchaseState purchaseState { get; internal set; }

	public override string ToString()
	{
		return string.Format("<GooglePurchase> productId: {0}, purchaseState: {1}", productId, purchaseState);
	}
}

public class GoogleSkuInfo
{
	public string productId { get; internal set; }
	public string title { get; internal set; }
	public string description { get; internal set; }
	public string price { get; internal set; }

	public override string ToString()
	{
		return string.Format("<GoogleSkuInfo> productId: {0}, title: {1}, price: {2}", productId, title, price);
	}
}
