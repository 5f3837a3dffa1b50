// Stand-in for the OpenIAB in-app billing plugin (namespace OnePF): OpenIAB, OpenIAB_iOS, OpenIABEventManager,
// Options, Purchase, Inventory and SkuDetails. No store is reached: billing is reported as supported, the
// inventory is empty, and a purchase request is logged and answered as failed (unpaid) — unless a test's own
// call set OpenIAB.StandInSucceedNextPurchase. Every event is raised synchronously, inside the call.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OnePF
{
	public class Options
	{
		public int discoveryTimeoutMs = 5000;
		public bool checkInventory = true;
		public int checkInventoryTimeoutMs = 10000;
		public OptionsVerifyMode verifyMode = OptionsVerifyMode.VERIFY_EVERYTHING;
		public SearchStrategy storeSearchStrategy = SearchStrategy.INSTALLER;
	}

	public class Purchase
	{
		public string Sku { get; private set; }
		public string DeveloperPayload { get; private set; }
		public string OrderId { get; private set; }
		public string AppstoreName { get; private set; }

		Purchase() { }

		public static Purchase CreateFromSku(string sku) { return CreateFromSku(sku, ""); }
		public static Purchase CreateFromSku(string sku, string developerPayload)
		{
			return new Purchase { Sku = sku, DeveloperPayload = developerPayload, OrderId = Guid.NewGuid().ToString("N"), AppstoreName = OpenIAB_StandIn.STORE };
		}

		public override string ToString()
		{
			return "SKU:" + Sku + ";OrderId:" + OrderId + ";DeveloperPayload:" + DeveloperPayload + ";AppstoreName:" + AppstoreName;
		}
	}

	public class SkuDetails
	{
		public string Sku { get; private set; }
		public string Price { get; private set; }
		public SkuDetails(string sku, string price) { Sku = sku; Price = price; }
		public override string ToString() { return "SKU:" + Sku + ";Price:" + Price; }
	}

	public class Inventory
	{
		readonly Dictionary<string, SkuDetails> skuMap = new Dictionary<string, SkuDetails>();
		readonly Dictionary<string, Purchase> purchaseMap = new Dictionary<string, Purchase>();

		public List<SkuDetails> GetAllAvailableSkus() { return new List<SkuDetails>(skuMap.Values); }
		public List<Purchase> GetAllPurchases() { return new List<Purchase>(purchaseMap.Values); }

		public override string ToString()
		{
			return "{purchaseMap:{" + string.Join(",", purchaseMap.Keys) + "},skuMap:{" + string.Join(",", skuMap.Keys) + "}}";
		}
	}

	public class OpenIAB_iOS
	{
		public const string STORE = "appstore";
	}

	public static class OpenIABEventManager
	{
		public static event Action billingSupportedEvent;
		public static event Action<string> billingNotSupportedEvent;
		public static event Action<Inventory> queryInventorySucceededEvent;
		public static event Action<string> queryInventoryFailedEvent;
		public static event Action<Purchase> purchaseSucceededEvent;
		public static event Action<int, string> purchaseFailedEvent;
		public static event Action<Purchase> consumePurchaseSucceededEvent;
		public static event Action<string> consumePurchaseFailedEvent;
		/// <summary>
		/// Nothing in this stub raises billingNotSupportedEvent, queryInventoryFailedEvent or
		/// transactionRestoredEvent. The plugin raises them when the store refuses billing, an
		/// inventory query fails or a purchase is restored.
		/// </summary>
		public static event Action<string> transactionRestoredEvent;

		internal static void BillingSupported() { billingSupportedEvent?.Invoke(); }
		internal static void QueryInventorySucceeded(Inventory i) { queryInventorySucceededEvent?.Invoke(i); }
		internal static void PurchaseSucceeded(Purchase p) { purchaseSucceededEvent?.Invoke(p); }
		internal static void PurchaseFailed(int code, string message) { purchaseFailedEvent?.Invoke(code, message); }
		internal static void ConsumeSucceeded(Purchase p) { consumePurchaseSucceededEvent?.Invoke(p); }
		internal static void ConsumeFailed(string message) { consumePurchaseFailedEvent?.Invoke(message); }

		internal static void StandInReset()
		{
			billingSupportedEvent = null; billingNotSupportedEvent = null; queryInventorySucceededEvent = null;
			queryInventoryFailedEvent = null; purchaseSucceededEvent = null; purchaseFailedEvent = null;
			consumePurchaseSucceededEvent = null; consumePurchaseFailedEvent = null; transactionRestoredEvent = null;
		}
	}

	/// <summary>The billing service behind OpenIAB on this (store-less) platform.</summary>
	public class OpenIAB_StandIn : IOpenIAB
	{
		public const string STORE = "standin";
		/// <summary>Result code of an unpaid purchase (the helper's "user cancelled").</summary>
		public const int UnpaidCode = -1005;

		readonly Dictionary<string, string> skuMap = new Dictionary<string, string>();
		readonly List<Purchase> unconsumed = new List<Purchase>();
		bool debugLog;

		/// <summary>
		/// Options are ignored. Support is reported at once, without looking for any store.
		/// </summary>
		public void init(Options options) { OpenIABEventManager.BillingSupported(); }
		public void mapSku(string sku, string storeName, string storeSku) { skuMap[storeName + ":" + storeSku] = sku; }
		public void unbindService() { }
		/// <summary>
		/// This is fixed at true; the plugin asks the connected store instead.
		/// </summary>
		public bool areSubscriptionsSupported() { return true; }
		public void queryInventory() { OpenIABEventManager.QueryInventorySucceeded(new Inventory()); }
		/// <summary>
		/// The requested SKUs are ignored, so the same empty inventory comes back whatever is asked
		/// for.
		/// </summary>
		public void queryInventory(string[] inAppSkus) { queryInventory(); }
		public void purchaseSubscription(string sku, string developerPayload = "") { purchaseProduct(sku, developerPayload); }

		public void purchaseProduct(string sku, string developerPayload = "")
		{
			Debug.Log("OpenIAB: purchase request sku=" + sku + " payload=" + developerPayload);
			if (OpenIAB.StandInSucceedNextPurchase)
			{
				OpenIAB.StandInSucceedNextPurchase = false;
				Purchase p = Purchase.CreateFromSku(sku, developerPayload);
				unconsumed.Add(p);
				OpenIABEventManager.PurchaseSucceeded(p);
			}
			else
			{
				OpenIABEventManager.PurchaseFailed(UnpaidCode, "Purchase of " + sku + " not paid");
			}
		}

		public void consumeProduct(Purchase purchase)
		{
			// Only a Purchase object that this instance handed out from a successful
			// purchaseProduct, matched by reference and not yet consumed, succeeds. A Purchase
			// made with CreateFromSku fails, and so does one bought before OpenIAB.StandInReset
			// replaced the instance.
			if (purchase != null && unconsumed.Remove(purchase)) OpenIABEventManager.ConsumeSucceeded(purchase);
			else OpenIABEventManager.ConsumeFailed("Item not owned: " + (purchase != null ? purchase.Sku : "null"));
		}

		/// <summary>Nothing was bought before, so nothing is restored.</summary>
		public void restoreTransactions() { }
		public bool isDebugLog() { return debugLog; }
		public void enableDebugLogging(bool enabled) { debugLog = enabled; }
		/// <summary>
		/// The tag is ignored here.
		/// </summary>
		public void enableDebugLogging(bool enabled, string tag) { debugLog = enabled; }
	}

	public static class OpenIAB
	{
		static IOpenIAB billing = new OpenIAB_StandIn();

		/// <summary>For tests: the next purchaseProduct succeeds (then consumeProduct of it succeeds too).</summary>
		public static bool StandInSucceedNextPurchase;

		internal static void StandInReset()
		{
			billing = new OpenIAB_StandIn();
			StandInSucceedNextPurchase = false;
			OpenIABEventManager.StandInReset();
		}

		public static void init(Options options) { billing.init(options); }
		public static void mapSku(string sku, string storeName, string storeSku) { billing.mapSku(sku, storeName, storeSku); }
		public static void unbindService() { billing.unbindService(); }
		public static bool areSubscriptionsSupported() { return billing.areSubscriptionsSupported(); }
		public static void queryInventory() { billing.queryInventory(); }
		public static void queryInventory(string[] inAppSkus) { billing.queryInventory(inAppSkus); }
		public static void purchaseProduct(string sku, string developerPayload = "") { billing.purchaseProduct(sku, developerPayload); }
		public static void purchaseSubscription(string sku, string developerPayload = "") { billing.purchaseSubscription(sku, developerPayload); }
		public static void consumeProduct(Purchase purchase) { billing.consumeProduct(purchase); }
		public static void restoreTransactions() { billing.restoreTransactions(); }
		public static bool isDebugLog() { return billing.isDebugLog(); }
		public static void enableDebugLogging(bool enabled) { billing.enableDebugLogging(enabled); }
		public static void enableDebugLogging(bool enabled, string tag) { billing.enableDebugLogging(enabled, tag); }
	}
}
