using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


namespace CompleteProject
{
    // Deriving the Purchaser class from IStoreListener enables it to receive messages from Unity Purchasing.
    public class Purchaser : MonoBehaviour, IStoreListener
    {
        /// <summary>
        /// Only PrizeTxts[0] is ever written, so the array needs at least one element. PrizeSTxts
        /// is not touched in this class.
        /// </summary>
        public UnityEngine.UI.Text[] PrizeTxts;
        public UnityEngine.UI.Text[] PrizeSTxts;

        /// <summary>
        /// These IDs are static and mutable. On iOS, Start rewrites them with a bundle prefix, and
        /// ProcessPurchase compares against whatever they hold at that moment.
        /// </summary>
        public static string PRODUCT_2500_COINS = "coins_pack1";
        public static string PRODUCT_7500_COINS = "coins_pack2";
        public static string PRODUCT_17500_COINS = "coins_pack3";
        public static string PRODUCT_50000_COINS = "coins_pack4";

        public static string PRODUCT_100_SUPPLY = "supply_pack1";
        public static string PRODUCT_250_SUPPLY = "supply_pack2";
        public static string PRODUCT_500_SUPPLY = "supply_pack3";
        public static string PRODUCT_1000_SUPPLY = "supply_pack4";

        public static string PRODUCT_NOADS = "no_ads";
        public static string PRODUCT_NOADSFOREVER = "no_ads_forever";

        

        public static string price1Txt = "0";
        public static string price2Txt = "0";
        public static string price3Txt = "0";
        public static string price4Txt = "0";
        public static string price5Txt = "0";
        public static string price6Txt = "0";
        public static string price1TxtS = "0";
        public static string price2TxtS = "0";
        public static string price3TxtS = "0";
        public static string price4TxtS = "0";

        public static string kProductIDConsumable = "consumable";
        public static string kProductIDNonConsumable = "nonconsumable";
        public static string kProductIDSubscription = "subscription";

        // Apple App Store-specific product identifier for the subscription product.
        private static string kProductNameAppleSubscription = "com.unity3d.subscription.new";

        // Google Play Store-specific product identifier subscription product.
        private static string kProductNameGooglePlaySubscription = "com.unity3d.subscription.original";

        /// <summary>
        /// Static, so one successful initialization serves every later Purchaser instance for the
        /// rest of the run.
        /// </summary>
        private static IStoreController m_StoreController;          // The Unity Purchasing system.
        private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

        private PurchaseCoins purchase;
        public string BundleIdIOS = string.Empty;

        public bool isIOS;

        

        void Awake()
        {
            // Shows the price cached by an earlier successful OnInitialized. It stays "0" until
            // one has happened.
            PrizeTxts[0].text = price1Txt;
        }

        /// <summary>
        /// The prefixing must finish before InitializePurchasing, because the builder registers the
        /// IDs as they are at that point.
        /// </summary>
        void Start()
        {
            purchase = gameObject.GetComponent<PurchaseCoins>();
            // Only PRODUCT_NOADS is checked, but the statics outlive this object, so this guard
            // stops a second Start from prefixing again. All ten IDs must therefore change
            // together. Example: BundleIdIOS "com.game" turns "no_ads" into "com.game.no_ads".
            if (isIOS && !PRODUCT_NOADS.StartsWith(BundleIdIOS + "."))
            {
                PRODUCT_2500_COINS = BundleIdIOS + "." + PRODUCT_2500_COINS;
                PRODUCT_7500_COINS = BundleIdIOS + "." + PRODUCT_7500_COINS;
                PRODUCT_17500_COINS = BundleIdIOS + "." + PRODUCT_17500_COINS;
                PRODUCT_50000_COINS = BundleIdIOS + "." + PRODUCT_50000_COINS;

                PRODUCT_100_SUPPLY = BundleIdIOS + "." + PRODUCT_100_SUPPLY;
                PRODUCT_250_SUPPLY = BundleIdIOS + "." + PRODUCT_250_SUPPLY;
                PRODUCT_500_SUPPLY = BundleIdIOS + "." + PRODUCT_500_SUPPLY;
                PRODUCT_1000_SUPPLY = BundleIdIOS + "." + PRODUCT_1000_SUPPLY;

                PRODUCT_NOADS = BundleIdIOS + "." + PRODUCT_NOADS;
                PRODUCT_NOADSFOREVER = BundleIdIOS + "." + PRODUCT_NOADSFOREVER;

            }

            

            // If we haven't set up the Unity Purchasing reference
            if (m_StoreController == null)
            {
                // Begin to configure our connection to Purchasing
                InitializePurchasing();
            }
        }

        /// <summary>
        /// The IDs registered here must be the same strings that ProcessPurchase compares against,
        /// or a completed purchase falls into the unrecognized branch.
        /// </summary>
        public void InitializePurchasing()
        {
            // If we have already connected to Purchasing ...
            if (IsInitialized())
            {
                // ... we are done here.
                return;
            }

            

            // Create a builder, first passing in a suite of Unity provided stores.
            var builder =UnityEngine.Purchasing.ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

            // Add a product to sell / restore by way of its identifier, associating the general identifier
            // with its store-specific identifiers.
            builder.AddProduct(PRODUCT_2500_COINS, ProductType.Consumable);
            builder.AddProduct(PRODUCT_7500_COINS, ProductType.Consumable);
            builder.AddProduct(PRODUCT_17500_COINS, ProductType.Consumable);
            builder.AddProduct(PRODUCT_50000_COINS, ProductType.Consumable);

            builder.AddProduct(PRODUCT_100_SUPPLY, ProductType.Consumable);
            builder.AddProduct(PRODUCT_250_SUPPLY, ProductType.Consumable);
            builder.AddProduct(PRODUCT_500_SUPPLY, ProductType.Consumable);
            builder.AddProduct(PRODUCT_1000_SUPPLY, ProductType.Consumable);

            // Non-consumables are remembered by the store and can come back through
            // ProcessPurchase on restore. Consumables are delivered once per purchase.
            builder.AddProduct(PRODUCT_NOADS, ProductType.NonConsumable);
            builder.AddProduct(PRODUCT_NOADSFOREVER, ProductType.NonConsumable);

            

            // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
            // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
            UnityPurchasing.Initialize(this, builder);
        }


        /// <summary>
        /// OnInitialized sets both references together, so checking both guards against a
        /// half-finished set-up.
        /// </summary>
        private bool IsInitialized()
        {
            // Only say we are initialized if both the Purchasing references are set.
            return m_StoreController != null && m_StoreExtensionProvider != null;
        }


        public void BuyConsumable()
        {

            BuyProductID(kProductIDConsumable);
        }

        public void BuyNonConsumable()
        {

            BuyProductID(kProductIDNonConsumable);
        }

        public void BuySubscription()
        {

            BuyProductID(kProductIDSubscription);
        }

        public void Buy2500Coins()
        {

            BuyProductID(PRODUCT_2500_COINS);
        }

        public void Buy7500Coins()
        {

            BuyProductID(PRODUCT_7500_COINS);
        }

        public void Buy17500Coins()
        {

            BuyProductID(PRODUCT_17500_COINS);
        }

        public void Buy50000Coins()
        {

            BuyProductID(PRODUCT_50000_COINS);
        }

        public void BuyNoAds()
        {

            BuyProductID(PRODUCT_NOADS);
        }

        public void BuyNoAdsForever()
        {

            BuyProductID(PRODUCT_NOADSFOREVER);
        }


        public void Buy100Supply()
        {

            BuyProductID(PRODUCT_100_SUPPLY);
        }

        public void Buy250Supply()
        {

            BuyProductID(PRODUCT_250_SUPPLY);
        }

        public void Buy500Supply()
        {

            BuyProductID(PRODUCT_500_SUPPLY);
        }

        public void Buy1000Supply()
        {

            BuyProductID(PRODUCT_1000_SUPPLY);
        }



        /// <summary>
        /// When not initialized or the product is missing, this only logs. No store callback
        /// follows, so purchase.PurchaseFailed is not called on these paths.
        /// </summary>
        void BuyProductID(string productId)
        {
            // If Purchasing has been initialized ...
            if (IsInitialized())
            {
                // ... look up the Product reference with the general product identifier and the Purchasing 
                // system's products collection.
                Product product = m_StoreController.products.WithID(productId);

                

                // If the look up found a product for this device's store and that product is ready to be sold ... 
                if (product != null && product.availableToPurchase)
                {
                    Debug.Log("Product Available.");
                }

                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                    // asynchronously.
                    m_StoreController.InitiatePurchase(product);
                   
                }
                // Otherwise ...
                else
                {
                    // ... report the product look-up failure situation  
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            // Otherwise ...
            else
            {
                // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
                // retrying initiailization.
                Debug.Log("BuyProductID FAIL. Not initialized.");
            }
        }



        // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
        // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
        public void RestorePurchases()
        {
            // If Purchasing has not yet been set up ...
            if (!IsInitialized())
            {
                // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
                Debug.Log("RestorePurchases FAIL. Not initialized.");
                // Returns before the platform check, so on any platform this is the only message
                // when set-up has not completed.
                return;
            }

            // If we are running on an Apple device ... 
            if (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXPlayer)
            {
                // ... begin restoring purchases
                Debug.Log("RestorePurchases started ...");

                // Fetch the Apple store-specific subsystem.
                var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
                // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
                // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
                apple.RestoreTransactions((result) => {
                    // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                    // no purchases are available to be restored.
                    Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                    
                });
            }
            // Otherwise ...
            else
            {
                // We are not running on an Apple device. No work is necessary to restore purchases.
                Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            }
        }


        //  
        // --- IStoreListener
        //

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            // Purchasing has succeeded initializing. Collect our Purchasing references.
            Debug.Log("OnInitialized: PASS");

            // Overall Purchasing system, configured with products for this application.
            m_StoreController = controller;
            // Store specific subsystem, for accessing device-specific store features.
            m_StoreExtensionProvider = extensions;

            // The store has filled product metadata by the time this callback runs. The price
            // shown is taken from PRODUCT_NOADS.
            var isocode = controller.products.WithID(PRODUCT_NOADS).metadata.isoCurrencyCode;
           string priceLocal = controller.products.WithID(PRODUCT_NOADS).metadata.localizedPrice.ToString();

            // Example: "USD" and 0.99 give "USD 0.99". The decimal is formatted with the current
            // culture, so some locales show "0,99".
            PrizeTxts[0].text = isocode + " " + priceLocal;
            // Cached in a static so the next Awake can show the price without waiting for
            // initialization.
            price1Txt = PrizeTxts[0].text;
        }


        public void OnInitializeFailed(InitializationFailureReason error)
        {
            // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
            Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
        }


        /// <summary>
        /// The coin and supply indices 0 to 3 follow pack size in ascending order, and
        /// PurchaseCoins must use the same order. On Apple, a restore delivers non-consumables here
        /// again, so their handlers can run more than once.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            // Ordinal comparison against the current, possibly prefixed, IDs. On iOS it matches
            // only after Start has prefixed them.
            if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_2500_COINS, StringComparison.Ordinal))
            {
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

                purchase.PurchaseCompleted(0);
            }
            else if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_7500_COINS, StringComparison.Ordinal))
            {
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

                purchase.PurchaseCompleted(1);
            }
            else if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_17500_COINS, StringComparison.Ordinal))
            {
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
                purchase.PurchaseCompleted(2);
            }
            else if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_50000_COINS, StringComparison.Ordinal))
            {
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
                purchase.PurchaseCompleted(3);
            }



            else if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_100_SUPPLY, StringComparison.Ordinal))
            {
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

                purchase.PurchaseCompletedSupply(0);
            }
            else if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_250_SUPPLY, StringComparison.Ordinal))
            {
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

                purchase.PurchaseCompletedSupply(1);
            }
            else if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_500_SUPPLY, StringComparison.Ordinal))
            {
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
                purchase.PurchaseCompletedSupply(2);
            }
            else if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_1000_SUPPLY, StringComparison.Ordinal))
            {
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
                purchase.PurchaseCompletedSupply(3);
            }


          

            else if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_NOADS, StringComparison.Ordinal))
            {
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

                // Index 0 is no_ads and index 1 is no_ads_forever.
                purchase.PurchaseNonConsumableCompleted(0);

                
            }
            else if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_NOADSFOREVER, StringComparison.Ordinal))
            {
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
                purchase.PurchaseNonConsumableCompleted(1);
            }

            else if (String.Equals(args.purchasedProduct.definition.id, kProductIDSubscription, StringComparison.Ordinal))
            {
                // A subscription is acknowledged here but grants nothing.
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

                

            }

            // Or ... an unknown product has been purchased by this user.
            else
            {
                Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
                // Unknown IDs report failure but still fall through to Complete, so the store will
                // not deliver them again.
                purchase.PurchaseFailed();
               
            }

            // Return a flag indicating whether this product has completely been received, or if the application needs 
            // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
            // saving purchased products to the cloud, and when that save is delayed. 
            return PurchaseProcessingResult.Complete;
        }


        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
            // this reason with the user to guide their troubleshooting actions.
            Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
            // This is the same callback used for unrecognized products in ProcessPurchase.
            purchase.PurchaseFailed();
        }


    }
}
