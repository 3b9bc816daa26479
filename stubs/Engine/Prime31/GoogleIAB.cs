// Stand-in for Prime31's GoogleIAB (Google Play billing): supported, prices from catalogue.json, answers unpaid.
// Answers arrive on GoogleIABManager's events at the start of the next frame. Only a test's own call may change
// the answer (TestPurchaseAnswer, TestBillingSupported); EngineLoop.Reset puts them and the owned purchases back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

public static class GoogleIAB
{
	/** What the store answers to purchaseProduct. */
	public enum PurchaseAnswer
	{
		NotPaid,
		Purchased,
		UserCancelled
	}

	internal const int ResponseUserCancelled = -1005;
	internal const int ResponseItemUnavailable = 4;
	internal const int ResponseError = 6;

	private static readonly Dictionary<string, GooglePurchase> s_Owned = new Dictionary<string, GooglePurchase>();

	/** Test hook (stand-in only): the answer to the next purchases. Default NotPaid. */
	public static PurchaseAnswer TestPurchaseAnswer { get; set; }

	/** Test hook (stand-in only): whether init reports billing as supported. Default true. */
	public static bool TestBillingSupported { get; set; }

	static GoogleIAB()
	{
		ResetStore();
		EngineLoop.OnReset += ResetStore;
	}

	private static void ResetStore()
	{
		TestPurchaseAnswer = PurchaseAnswer.NotPaid;
		TestBillingSupported = true;
		s_Owned.Clear();
	}

	public static void init(string publicKey)
	{
		Console.Out.WriteLine("[GoogleIAB] init");
		bool supported = TestBillingSupported;
		EngineLoop.RunNextFrame(() =>
		{
			if (supported)
			{
				GoogleIABManager.RaiseBillingSupported();
			}
			else
			{
				GoogleIABManager.RaiseBillingNotSupported("Billing service unavailable on device.");
			}
		});
	}

	public static void queryInventory(string[] skus)
	{
		Console.Out.WriteLine("[GoogleIAB] queryInventory(" + string.Join(", ", skus) + ")");
		Dictionary<string, GoogleSkuInfo> catalogue;
		string error = ReadCatalogue(out catalogue);
		List<GoogleSkuInfo> found = new List<GoogleSkuInfo>();
		if (error == null)
		{
			foreach (string sku in skus)
			{
				GoogleSkuInfo info;
				if (catalogue.TryGetValue(sku, out info))
				{
					found.Add(info);
				}
			}
		}
		List<GooglePurchase> owned = new List<GooglePurchase>(s_Owned.Values);
		EngineLoop.RunNextFrame(() =>
		{
			if (error != null)
			{
				GoogleIABManager.RaiseQueryInventoryFailed(error);
			}
			else
			{
				GoogleIABManager.RaiseQueryInventorySucceeded(owned, found);
			}
		});
	}

	public static void purchaseProduct(string sku)
	{
		Console.Out.WriteLine("[GoogleIAB] purchaseProduct(" + sku + ")");
		Dictionary<string, GoogleSkuInfo> catalogue;
		string error = ReadCatalogue(out catalogue);
		PurchaseAnswer answer = TestPurchaseAnswer;
		EngineLoop.RunNextFrame(() =>
		{
			if (error != null || !catalogue.ContainsKey(sku))
			{
				GoogleIABManager.RaisePurchaseFailed("Item unavailable: " + sku, ResponseItemUnavailable);
			}
			else if (answer == PurchaseAnswer.Purchased)
			{
				GooglePurchase purchase = new GooglePurchase { productId = sku, purchaseState = GooglePurchase.GooglePurchaseState.Purchased };
				s_Owned[sku] = purchase;
				GoogleIABManager.RaisePurchaseSucceeded(purchase);
			}
			else if (answer == PurchaseAnswer.UserCancelled)
			{
				GoogleIABManager.RaisePurchaseFailed("User cancelled.", ResponseUserCancelled);
			}
			else
			{
				GoogleIABManager.RaisePurchaseFailed("Purchase not completed: not paid.", ResponseError);
			}
		});
	}

	/** Reads catalogue.json beside the stand-in: product id -> { title, description, price }. Returns an error or null. */
	private static string ReadCatalogue(out Dictionary<string, GoogleSkuInfo> catalogue)
	{
		catalogue = new Dictionary<string, GoogleSkuInfo>();
		string path = Path.Combine(AppContext.BaseDirectory, "Prime31", "catalogue.json");
		if (!File.Exists(path))
		{
			path = Path.Combine(Path.GetDirectoryName(typeof(GoogleIAB).Assembly.Location) ?? ".", "Prime31", "catalogue.json");
		}
		try
		{
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
			{
				foreach (JsonProperty product in doc.RootElement.EnumerateObject())
				{
					catalogue[product.Name] = new GoogleSkuInfo
					{
						productId = product.Name,
						title = Text(product.Value, "title"),
						description = Text(product.Value, "description"),
						price = Text(product.Value, "price")
					};
				}
			}
			return null;
		}
		catch (Exception e)
		{
			return "Product catalogue unreadable (" + path + "): " + e.Message;
		}
	}

	private static string Text(JsonElement product, string name)
	{
		JsonElement value;
		return product.TryGetProperty(name, out value) && value.ValueKind == JsonValueKind.String ? value.GetString() : string.Empty;
	}
}
