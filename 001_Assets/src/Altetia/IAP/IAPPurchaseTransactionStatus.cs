namespace Altetia.IAP
{
	/**
	 * The outcome of a store transaction. Saved as an int (IAPTransactionVO): keep the order.
	 **/
	public enum IAPPurchaseTransactionStatus
	{
		/// <summary>
		/// Stored values run from Purchased = 0 to Cancelled = 4. New values go after Cancelled.
		/// </summary>
		Purchased,
		Deferred,
		Refunded,
		Failed,
		Cancelled
	}
}
