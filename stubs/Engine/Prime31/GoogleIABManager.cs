// Stand-in for Prime31's GoogleIABManager: the billing events the app subscribes to, raised by the GoogleIAB stand-in.
using System;
using System.Collections.Generic;

/// <summary>
/// A static class here; Prime31's GoogleIABManager is a MonoBehaviour that turns the native
/// plug-in's messages into these same static events.
/// </summary>
public static class GoogleIABManager
{
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string, int> purchaseFailedEvent;

	internal static void RaiseBillingSupported()
	{
		Action handler = billingSupportedEvent;
		if (handler != null) { handler(); }
	}

	internal static void RaiseBillingNotSupported(string message)
	{
		Action<string> handler = billingNotSupportedEvent;
		if (handler != null) { handler(message); }
	}

	internal static void RaiseQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		Action<List<GooglePurchase>, List<GoogleSkuInfo>> handler = queryInventorySucceededEvent;
		if (handler != null) { handler(purchases, skus); }
	}

	internal static void RaiseQueryInventoryFailed(string message)
	{
		Action<string> handler = queryInventoryFailedEvent;
		if (handler != null) { handler(message); }
	}

	internal static void RaisePurchaseSucceeded(GooglePurchase purchase)
	{
		Action<GooglePurchase> handler = purchaseSucceededEvent;
		if (handler != null) { handler(purchase); }
	}

	internal static void RaisePurchaseFailed(string message, int responseCode)
	{
		Action<string, int> handler = purchaseFailedEvent;
		if (handler != null) { handler(message, responseCode); }
	}
}
