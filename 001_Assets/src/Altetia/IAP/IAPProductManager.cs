/*
 * Wraps Google in-app billing behind a static API: callers initialize with a public key, register
 * product ids, refresh product details and prices, buy one product at a time and restore past
 * purchases, with each asynchronous call returning a ResultDispatcher that resolves later. The
 * manager owns a single AndroidIAPController built at type load, which calls GoogleIAB and turns
 * GoogleIABManager events back into dispatcher results. Every transaction the controller sees goes
 * to onTransactionReceived. That method stores purchased, deferred and refunded ones through a
 * logging command and raises OnPushedTransactionReceived for those that arrived without a pending
 * request.
 */
namespace Altetia.IAP {
    using Altetia;
    using Altetia.Util;
    using Altetia.EventDispatch;
    using Altetia.Core;
    using Altetia.Events;
    using UnityEngine;

    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Interface into the in-app purchases
    /// </summary>
    public static class IAPProductManager {
        private const string MISSING_PRICE_TXT = "";
        private static readonly TimeSpan PRODUCT_DETAILS_SHELF_LIFE = TimeSpan.FromHours(1d);
        /// <summary>
        /// Starts at MinValue and is reset to it by Initialize, so details count as expired until
        /// the first successful update; only the success handler in UpdateProductDetails moves it.
        /// </summary>
        private static DateTime m_LastProductDetailsUpdate = DateTime.MinValue;
        /// <summary>
        /// Built during static initialization, so the controller subscribes to the GoogleIABManager
        /// events as soon as this class is first touched, before Initialize runs.
        /// </summary>
        private static IIAPPlatformController m_IAPController = createController();

        public static event EventHandler OnPushedTransactionReceived;

        #region Properties

        public static bool IsInitialized { get;private set;}
        public static bool IsSupported {get {return m_IAPController.IsSupported;}}
        /// <summary>
        /// True when the last successful update is more than an hour old or any registered product
        /// still lacks details. Example: updated at 10:00 and checked at 11:05 gives 65 minutes, so
        /// true; with no products registered only the age counts.
        /// </summary>
        public static bool IsProductDetailsUpdateRequired {get {return AreProductDetailsExpired || !m_IAPController.DoAllProductsHaveDetails; }}

        private static bool AreProductDetailsExpired {get {return DateTime.Now.Subtract(m_LastProductDetailsUpdate) > PRODUCT_DETAILS_SHELF_LIFE;}}


        #endregion

        /// <summary>
        /// Returns null when already initialized, so only the first caller gets the dispatcher.
        /// IsInitialized is set before billing answers and stays true even if billing turns out
        /// unsupported, so check IsSupported. The key must be on the controller first because its
        /// Initialize passes it to GoogleIAB.init.
        /// </summary>
        public static ResultDispatcher Initialize(string publicIAPKey) {
            if (IsInitialized) { return null; }
            IsInitialized = true;
            m_LastProductDetailsUpdate = DateTime.MinValue;

            (m_IAPController as AndroidIAPController).PublicIAPKey = publicIAPKey;

            return m_IAPController.Initialize();
        }


        /// <summary>
        /// Drops all pushed-transaction subscribers, then has the controller dispose its
        /// dispatchers and empty its product table, so products must be added again after a later
        /// Initialize.
        /// </summary>
        public static void DeInitialize() {
            if (!IsInitialized) { return; }
            OnPushedTransactionReceived = null;

            m_IAPController.DeInitialize();
            IsInitialized = false;
        }


        #region Platform Specific Controller
        private static IIAPPlatformController createController() {
            return new AndroidIAPController(onTransactionReceived);
        }
        #endregion


        /// <summary>
        /// Registers an id with no details yet; a repeated id is ignored. Only registered ids are
        /// queried by UpdateProductDetails.
        /// </summary>
        public static void AddProduct(string id) {
            m_IAPController.AddProduct(id);
        }


        /// <summary>
        /// Empty for a null or empty id, an unregistered id, or one whose details have not arrived;
        /// otherwise the store's price string.
        /// </summary>
        public static string GetProductPrice(string id) {
            if (string.IsNullOrEmpty(id)) { return string.Empty; }
            return m_IAPController.GetProductPrice(id);
        }


        /// <summary>
        /// While a refresh is pending the controller hands back the same dispatcher, so each call
        /// attaches its own handler. The timestamp moves only on success, so a failed refresh
        /// leaves details expired.
        /// </summary>
        public static ResultDispatcher UpdateProductDetails() {
            var dispatch = m_IAPController.UpdateProductDetails();
            dispatch.OnSuccess += (sender, e) => { m_LastProductDetailsUpdate = DateTime.Now; };
            return dispatch;
        }


        /// <summary>
        /// Returns null if another purchase is pending. The mapped status is set as the result
        /// before the dispatcher succeeds (Purchased, Deferred) or fails (Cancelled, Failed,
        /// Refunded).
        /// </summary>
        public static ResultDispatcher<IAPPurchaseTransactionStatus> PurchaseProduct(string id, int quantity = 1) {
            var dispatch = m_IAPController.PurchaseProduct(id, quantity);
            return dispatch;
        }


        /// <summary>
        /// Receives transactions from inventory queries and purchase callbacks alike. Caching comes
        /// first, so a pushed transaction is already handed to the log command before listeners
        /// hear of it. isPartOfRequest is false only for a purchase success that arrived with no
        /// purchase pending.
        /// </summary>
        private static void onTransactionReceived(string productID, IAPPurchaseTransactionStatus status, bool isPartOfRequest) {
            cacheTransactionIfNeeded(productID, status);

            if (!isPartOfRequest) {
                Debug.Log("[IAPPRoductManager] - Notifying of pushed transaction received");
                EventUtil.NotifyEvent(OnPushedTransactionReceived, null);
            }
        }


        /// <summary>
        /// Only these three statuses are recorded; Failed and Cancelled fall through unrecorded.
        /// </summary>
        private static void cacheTransactionIfNeeded(string productID, IAPPurchaseTransactionStatus status) {
            switch (status) {
                case IAPPurchaseTransactionStatus.Purchased:
                case IAPPurchaseTransactionStatus.Deferred:
                case IAPPurchaseTransactionStatus.Refunded:
                    //need to cache these transactions
                    cacheTransaction(new IAPTransactionVO { ID = productID, State = status });
                    break;
            }
        }


        /// <summary>
        /// Starts the log command without waiting for it or checking its outcome.
        /// </summary>
        private static void cacheTransaction(IAPTransactionVO transaction) {
            var cacheCommand = new Altetia.IAP.Command.LogIAPTransactionCommand(transaction);
            cacheCommand.Start();
        }


        /// <summary>
        /// On this controller this is a details refresh, whose inventory result reports owned
        /// purchases through onTransactionReceived.
        /// </summary>
        public static ResultDispatcher RestorePurchases() {
            return m_IAPController.RestorePurchases();
        }

        #region Alternate IAP platform logic

        /// <summary>
        /// All of the IAP platforms, because of legal reasons, need a large chunk of differences in how they work.
        /// To preluse as much code copying as possible, the underpinnings of the IAP system are maintained through mini-controllers specific to each
        /// platform. The interface provides the different methods that need to be implemented for each platform
        /// </summary>
        private interface IIAPPlatformController {
            bool IsSupported {get;}
            bool DoAllProductsHaveDetails { get; }

            ResultDispatcher Initialize();
            void DeInitialize();

            void AddProduct(string id);

            ResultDispatcher UpdateProductDetails();
            string GetProductPrice(string id);

            ResultDispatcher<IAPPurchaseTransactionStatus> PurchaseProduct(string id, int quantity = 1);	// Starts the purchasing of a product

            ResultDispatcher RestorePurchases();	// Restores the purchases that this user has purchased before.
        }


        internal delegate void TransactionReceivedDelegate(string id, IAPPurchaseTransactionStatus status, bool isPartOfRequest);



        /// <summary>
        /// Each operation keeps its pending dispatcher in a field: the public method creates it and
        /// calls GoogleIAB, and the matching GoogleIABManager handler resolves it and sets the
        /// field back to null. A non-null field means a request is in flight.
        /// </summary>
        private class AndroidIAPController : IIAPPlatformController {
            const int PURCHASE_FAILED_RESPONSE_CODE_USER_CANCELLED = -1005;
            public bool IsSupported {get { return m_IsSupported; }}

            public string PublicIAPKey { get; set; }
            bool m_IsSupported = false;

            /// <summary>
            /// Values stay null until an inventory query fills them; an empty table gives true.
            /// </summary>
            public bool DoAllProductsHaveDetails { get { return products.All(pair => pair.Value != null); } }
            private Dictionary<string, GoogleSkuInfo> products = new Dictionary<string, GoogleSkuInfo>();

            //All of these commands need to be structured to only allow one command to be in flight at a time as opposed to one per id
            ResultDispatcher m_InitializeRequest;
            ResultDispatcher m_UpdateProductDetailsRequest;
            /// <summary>
            /// Non-null only between PurchaseProduct and its success or failure callback; the
            /// success handler uses it to tell requested purchases from pushed ones.
            /// </summary>
            ResultDispatcher<IAPPurchaseTransactionStatus> m_PurchaseProductRequest;
            ResultDispatcher m_RestorePurchasesRequest;

            TransactionReceivedDelegate m_NotifyTransactionReceived;


            public AndroidIAPController(TransactionReceivedDelegate notifyTransactionReceived) {
                m_NotifyTransactionReceived = notifyTransactionReceived;
                addEventListeners();
            }


            #region Event Management

            void addEventListeners() {
                GoogleIABManager.billingSupportedEvent += HandleGoogleIABillingSupported;
                GoogleIABManager.billingNotSupportedEvent += HandleGoogleIABillingNotSupported;
                GoogleIABManager.queryInventorySucceededEvent += HandleGoogleIABQueryInventorySuccess;
                GoogleIABManager.queryInventoryFailedEvent += HandleGoogleIABQueryInventoryFail;
                GoogleIABManager.purchaseSucceededEvent += HandleGoogleIABPurchaseSuccess;
                GoogleIABManager.purchaseFailedEvent += HandleGoogleIABPurchaseFail;
            }


            #endregion


            #region Initialize

            /// <summary>
            /// A second call before billing answers gets the pending dispatcher instead of a second
            /// init. The supported or not-supported handler resolves it.
            /// </summary>
            public ResultDispatcher Initialize() {
                if (m_InitializeRequest != null) { return m_InitializeRequest; }
                m_InitializeRequest = new ResultDispatcher();

                GoogleIAB.init(PublicIAPKey);

                return m_InitializeRequest;
            }


            private void endInitialize() { m_InitializeRequest = null; }


            /// <summary>
            /// Updates IsSupported even when no initialize is pending, then fails and clears any
            /// pending request.
            /// </summary>
            private void HandleGoogleIABillingNotSupported(string msg) {
                Debug.LogWarning("[IAPProductManager] - In app billing not supported! MSG: " + msg);
                m_IsSupported = false;

                if (m_InitializeRequest == null) {
                    Debug.LogError("[IAPProductManager] - Unexpected billing not supported response. No request was made for this...");
                    return;
                }

                m_InitializeRequest.Fail();
                endInitialize();
            }


            private void HandleGoogleIABillingSupported() {
                Debug.Log("[IAPProductManager] - In app billing init success");
                m_IsSupported = true;

                if (m_InitializeRequest == null) {
                    Debug.LogError("[IAPProductManager] - Unexpected billing supported response. No request was made for this...");
                    return;
                }

                m_InitializeRequest.Success();
                endInitialize();
            }


            #endregion


            public void DeInitialize() {
                m_IsSupported = false;

                Janitor.SafeDispose(m_InitializeRequest);
                Janitor.SafeDispose(m_UpdateProductDetailsRequest);
                Janitor.SafeDispose(m_PurchaseProductRequest);
                Janitor.SafeDispose(m_RestorePurchasesRequest);


                products.Clear();
            }


            public void AddProduct(string id) {
                if (products.ContainsKey(id)) { return; }

                products.Add(id, null);
            }


            #region UpdateProductDetails

            /// <summary>
            /// Queries every registered id in one call. With none, success is posted a frame later
            /// through UpdateUtil, because raising it now would fire before the caller, including
            /// the manager's wrapper, attached its OnSuccess handler.
            /// </summary>
            public ResultDispatcher UpdateProductDetails() {
                if (m_UpdateProductDetailsRequest != null) { return m_UpdateProductDetailsRequest; }
                m_UpdateProductDetailsRequest = new ResultDispatcher();

                var productIDs = products.Keys.ToArray();
                Debug.Log("[IAPProductManager] - Fetching Product Data: " + productIDs.Length);
                foreach (string str in productIDs)
                {
                    Console.WriteLine(str);
                }
                if (productIDs.Length > 0) {
                    GoogleIAB.queryInventory(productIDs);
                }
                else {
                    Debug.Log("[IAPProductManager] - No products to update, skipping process and notifying in one frame");
                    UpdateUtil.CallLaterFrames(1, () => {
                        m_UpdateProductDetailsRequest.Success();
                        endUpdateProductDetails();
                    });
                }


                return m_UpdateProductDetailsRequest;
            }


            private void endUpdateProductDetails() { m_UpdateProductDetailsRequest = null; }


            private void HandleGoogleIABQueryInventoryFail(string msg) {
                Debug.Log("[IAPProductManager] - (UpdateProductDetails) Failed: " + msg);
                m_UpdateProductDetailsRequest.Fail();
                endUpdateProductDetails();
            }


            /// <summary>
            /// Stores details only for registered ids and warns about others without adding them.
            /// Every owned purchase is passed on with isPartOfRequest true, so it is cached if it
            /// qualifies but never raises the pushed event; this is how past purchases return on
            /// each refresh.
            /// </summary>
            private void HandleGoogleIABQueryInventorySuccess(List<GooglePurchase> purchases, List<GoogleSkuInfo> receivedProds) {
                Debug.Log(string.Format("[IAPProductManager] - Inventory Success. Purchases: {0}, Products: {1}", purchases.Count, receivedProds.Count));
                foreach (GoogleSkuInfo prod in receivedProds) {
                    Debug.Log("[IAPProductManager] - ReceivedProductData:" + prod.ToString());

                    if (products.ContainsKey(prod.productId)) {
                        products[prod.productId] = prod;
                    } else {
                        Debug.LogWarning("[IAPProductManager] - (UpdateProductDetails) Product ID returned is not registered! " + prod.productId);
                    }
                }

                foreach (GooglePurchase purchase in purchases) {
                    m_NotifyTransactionReceived(purchase.productId, mapTransactionState(purchase.purchaseState), true);
                }

                m_UpdateProductDetailsRequest.Success();
                endUpdateProductDetails();
            }


            /// <summary>
            /// An id registered but not yet queried maps to null here and so yields an empty
            /// string.
            /// </summary>
            public string GetProductPrice(string id) {
                if (products.ContainsKey(id) && products[id] != null) {
                    return products[id].price;
                }

                return string.Empty;
            }

            #endregion


            #region Purchase Product
            /// <summary>
            /// Only one purchase may be pending; a second call returns null without contacting the
            /// store.
            /// </summary>
            public ResultDispatcher<IAPPurchaseTransactionStatus> PurchaseProduct(string id, int quantity) {
                if (m_PurchaseProductRequest != null) {
                    Debug.LogError("[IAPProductManager] - A Pruchase is already being processed. Manager does not support queuing purchases...yet");
                    return null;
                }

                m_PurchaseProductRequest = new ResultDispatcher<IAPPurchaseTransactionStatus>();
                GoogleIAB.purchaseProduct(id);
                return m_PurchaseProductRequest;
            }


            private void endPurchaseProduct() { m_PurchaseProductRequest = null; }


            /// <summary>
            /// The plugin's Cancelled becomes Deferred, Purchased and Refunded map to themselves,
            /// and any other state becomes Failed.
            /// </summary>
            private IAPPurchaseTransactionStatus mapTransactionState(GooglePurchase.GooglePurchaseState state) {
                switch (state) {
                    case GooglePurchase.GooglePurchaseState.Purchased: return IAPPurchaseTransactionStatus.Purchased;
                    case GooglePurchase.GooglePurchaseState.Cancelled: return IAPPurchaseTransactionStatus.Deferred;
                    case GooglePurchase.GooglePurchaseState.Refunded: return IAPPurchaseTransactionStatus.Refunded;
                    default: return IAPPurchaseTransactionStatus.Failed;
                }
            }


            /// <summary>
            /// The manager is notified before the dispatcher resolves, so caching has started when
            /// the caller's handlers run. Any pending purchase counts as the match; the product id
            /// is not compared. Purchased and Deferred succeed, anything else fails.
            /// </summary>
            private void HandleGoogleIABPurchaseSuccess(GooglePurchase transaction) {
                Debug.Log("[IAPProductManager] - Purchase Success Event Received: " + transaction.ToString());

                var transactionStatus = mapTransactionState(transaction.purchaseState);
                bool isMatchingRequest = (m_PurchaseProductRequest != null);
                m_NotifyTransactionReceived(transaction.productId, transactionStatus, isMatchingRequest);

                if (!isMatchingRequest) { return; }
                m_PurchaseProductRequest.SetResult(transactionStatus);
                switch (transactionStatus) {
                    case IAPPurchaseTransactionStatus.Purchased:
                    case IAPPurchaseTransactionStatus.Deferred:
                        m_PurchaseProductRequest.Success();
                        break;

                    default:
                        Debug.LogError("[IAPProductManager] - Unexpected Transaction State! " + System.Enum.GetName(typeof(IAPPurchaseTransactionStatus), transactionStatus));
                        m_PurchaseProductRequest.Fail();
                        break;
                }

                endPurchaseProduct();
            }


            /// <summary>
            /// Every purchase failure resolves the pending dispatcher as failed, with Cancelled for
            /// the user-cancel code and Failed for any other code, then clears it.
            /// </summary>
            private void HandleGoogleIABPurchaseFail(string msg, int responseCode) {
                Debug.Log(string.Format("[IAPProductManager] - (PurchaseProduct) Failed.\nResponse: {0}\nMsg: {1}", responseCode, msg));

                switch (responseCode) {
                    case PURCHASE_FAILED_RESPONSE_CODE_USER_CANCELLED:
                        m_PurchaseProductRequest.SetResult(IAPPurchaseTransactionStatus.Cancelled);
                        break;

                    default:
                        m_PurchaseProductRequest.SetResult(IAPPurchaseTransactionStatus.Failed);
                        break;
                }

                m_PurchaseProductRequest.Fail();
                endPurchaseProduct();

            }

            #endregion


            /// <summary>
            /// Routes through IAPProductManager.UpdateProductDetails so the last-update timestamp
            /// is set on success.
            /// </summary>
            public ResultDispatcher RestorePurchases() {
                Debug.LogWarning("[IAPProductManager] - There is no concept of Restore Purchases on Android. This call will work but really the past purchases are retrieved each time the product data is");
                return IAPProductManager.UpdateProductDetails();
            }
        }

        #endregion Alternate IAP platform logic
    }
}
