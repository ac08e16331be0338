using System;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Unity IAP listener that lives as a single instance across scenes. The store controller and
/// extensions are static, so an initialization already done is reused.
/// </summary>
public class Purchaser : MonoBehaviour, IStoreListener
{
    private IPurchaserDelegate _delegate;
    
    static GameObject m_Purchaser;

    // Unity IAP objects 
    private static IStoreController m_StoreController;          
    private static IExtensionProvider m_StoreExtensionProvider;

    // Product identifiers for all products capable of being purchased: 
    // "convenience" general identifiers for use with Purchasing, and their store-specific identifier 
    // counterparts for use with and outside of Unity Purchasing. Define store-specific identifiers 
    // also on each platform's publisher dashboard (iTunes Connect, Google Play Developer Console, etc.)

    // General product identifiers for the consumable, non-consumable, and subscription products.
    // Use these handles in the code to reference which product to purchase. Also use these values 
    // when defining the Product Identifiers on the store. Except, for illustration purposes, the 
    // kProductIDSubscription - it has custom Apple and Google identifiers. We declare their store-
    // specific mapping to Unity Purchasing's AddProduct, below.
    public static string kProductIDConsumable = "consumable";
    public static string kProductIDNonConsumable = "net.calleria.skytd.noad";
    public static string kProductIDSubscription = "subscription";

    public static string kProductIDCrystalsSmall = "net.calleria.skytd.crystals.small";
    public static string kProductIDCrystalsMedium = "net.calleria.skytd.crystals.medium";
    public static string kProductIDCrystalsLarge = "net.calleria.skytd.crystals.large";
    
    
    // Apple App Store-specific product identifier for the subscription product.
    private static string kProductNameAppleSubscription =  "com.unity3d.subscription.new";
    
    // Google Play Store-specific product identifier subscription product.
    private static string kProductNameGooglePlaySubscription =  "com.unity3d.subscription.original";

    /// <summary>
    /// The first instance survives scene loads; later copies destroy themselves.
    /// </summary>
    void Awake()
    {
        if (m_Purchaser == null)
        {
            m_Purchaser = gameObject;
            DontDestroyOnLoad(m_Purchaser);
        }
        else if (m_Purchaser != gameObject)
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        // If we haven't set up the Unity Purchasing reference
        if (m_StoreController == null)
        {
            // Begin to configure our connection to Purchasing
            InitializePurchasing();
        }
    }

    /// <summary>
    /// May be null. The delegate hears when initialization completes and when a crystals pack or
    /// the no-ad product is granted.
    /// </summary>
    public void SetDelegate(IPurchaserDelegate newDelegate)
    {
        _delegate = newDelegate;
    }

    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }

        // Only ids added here are known to the store controller. For any other id, the WithID
        // lookups return null.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(kProductIDCrystalsSmall, ProductType.Consumable);
        builder.AddProduct(kProductIDCrystalsMedium, ProductType.Consumable);
        builder.AddProduct(kProductIDCrystalsLarge, ProductType.Consumable);
        builder.AddProduct(kProductIDNonConsumable, ProductType.NonConsumable);
        
        builder.AddProduct(kProductIDSubscription, ProductType.Subscription, new IDs
        {
            { kProductNameAppleSubscription, AppleAppStore.Name },
            { kProductNameGooglePlaySubscription, GooglePlay.Name },
        });
        // Asynchronous; the outcome arrives in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }


    public bool IsInitialized()
    {
        // Both references are set together, and only in OnInitialized.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// Pack numbers 1, 2 and 3 map to small, medium and large. Any other number, or an
    /// uninitialized store, yields "-". The price string comes already localized from the store.
    /// </summary>
    public string GetCrystalsPrice(int packNumber)
    {
        if (IsInitialized())
        {
            Product product = null;
            switch (packNumber)
            {
                case 1:
                    product = m_StoreController.products.WithID(kProductIDCrystalsSmall);
                    break;
                case 2:
                    product = m_StoreController.products.WithID(kProductIDCrystalsMedium);
                    break;
                case 3:
                    product = m_StoreController.products.WithID(kProductIDCrystalsLarge);
                    break;
                default:
                    return "-";
            }
            return product.metadata.localizedPriceString;
        
        }
        
        return "-";
    }
    
    public void BuyConsumable()
    {
        BuyProductID(kProductIDConsumable);
    }

    
    /// <summary>
    /// Uses the same 1..3 mapping as GetCrystalsPrice; other numbers do nothing.
    /// </summary>
    public void BuyCrystalsPack(int packNumber)
    {
        switch (packNumber)
        {
            case 1:
                BuyProductID(kProductIDCrystalsSmall);
                break;
            case 2:
                BuyProductID(kProductIDCrystalsMedium);
                break;
            case 3:
                BuyProductID(kProductIDCrystalsLarge);
                break;
            default:
                return;
        }
    }


    public void BuyNonConsumable()
    {
        // Buy the non-consumable product using its general identifier. Expect a response either 
        // through ProcessPurchase or OnPurchaseFailed asynchronously.
        BuyProductID(kProductIDNonConsumable);
    }


    public void BuySubscription()
    {
        // Buy the subscription product using its the general identifier. Expect a response either 
        // through ProcessPurchase or OnPurchaseFailed asynchronously.
        // Notice how we use the general product identifier in spite of this ID being mapped to
        // custom store-specific identifiers above.
        BuyProductID(kProductIDSubscription);
    }


    private void BuyProductID(string productId)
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
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                // asynchronously.
                m_StoreController.InitiatePurchase(product);
            }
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
            // retrying initialization.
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
        
        // A delegate set after initialization has finished is never notified here, so callers can
        // check IsInitialized instead.
        if (_delegate != null)
        {
            _delegate.PurchaserInitializingComplete();
        }
    }


    /// <summary>
    /// Nothing is stored on failure. IsInitialized stays false, and every later buy or restore only
    /// logs.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }


    /// <summary>
    /// Grants 100, 400 or 2000 crystals for the small, medium or large pack, and sets NoAd for the
    /// non-consumable. Every purchase, recognized or not, is confirmed as Complete, so the store
    /// does not deliver it again.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // A consumable product has been purchased by this user.
        if (String.Equals(args.purchasedProduct.definition.id, kProductIDCrystalsSmall, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            // The consumable item has been successfully purchased, add 100 crystals to the player's stock.
            var abilityController = GameObject.FindObjectOfType<SpecialAbilitiesController>();
            if(abilityController != null)
            {
                abilityController.AddCrystals(100);
            }
            else
            {
                GameData.SetData(DataKey.CrystalsCount, GameData.GetData(DataKey.CrystalsCount) + 100);
            }
            
            if (_delegate != null)
            {
                _delegate.PurchasingComplete();
            }
        }
        // A consumable product has been purchased by this user.
        else if (String.Equals(args.purchasedProduct.definition.id, kProductIDCrystalsMedium, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            // The consumable item has been successfully purchased, add 400 crystals to the player's stock.
            var abilityController = GameObject.FindObjectOfType<SpecialAbilitiesController>();
            if(abilityController != null)
            {
                abilityController.AddCrystals(400);
            }
            else
            {
                GameData.SetData(DataKey.CrystalsCount, GameData.GetData(DataKey.CrystalsCount) + 400);
            }

            if (_delegate != null)
            {
                _delegate.PurchasingComplete();
            }
        }
        // A consumable product has been purchased by this user.
        else if (String.Equals(args.purchasedProduct.definition.id, kProductIDCrystalsLarge, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            // The consumable item has been successfully purchased, add 2000 crystals to the player's stock.
            var abilityController = GameObject.FindObjectOfType<SpecialAbilitiesController>();
            if(abilityController != null)
            {
                abilityController.AddCrystals(2000);
            }
            else
            {
                GameData.SetData(DataKey.CrystalsCount, GameData.GetData(DataKey.CrystalsCount) + 2000);
            }

            if (_delegate != null)
            {
                _delegate.PurchasingComplete();
            }
        }
        // A non-consumable product has been purchased by this user.
        else if (String.Equals(args.purchasedProduct.definition.id, kProductIDNonConsumable, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            // Unlock non-consumable contents.
            
            GameData.SetData(DataKey.NoAd, 1);
            
            if (_delegate != null)
            {
                _delegate.PurchasingComplete();
            }
        }
        // A subscription product has been purchased by this user.
        else if (String.Equals(args.purchasedProduct.definition.id, kProductIDSubscription, StringComparison.Ordinal))
        {
            // A subscription is only logged; nothing is granted and the delegate is not called.
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
        }
        // Or ... an unknown product has been purchased by this user.
        else
        {
            // An unknown id is only logged, yet it is still confirmed as Complete below.
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }


    /// <summary>
    /// Only logs; the delegate is not notified of failures.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
}
