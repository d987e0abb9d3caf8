using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Owns the Unity IAP connection for the one non-consumable remove-ads product. Ads are switched on
/// or off only from a receipt that passed validation.
/// </summary>
public class Purchaser : Singleton<Purchaser>, IStoreListener
{
    /// <summary>
    /// Static, so every instance shares the store references and Start skips initialization once
    /// they are set.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;

    protected Purchaser()
    {
    }

    /// <summary>
    /// General product ID, used for lookups in the store controller.
    /// </summary>
    private static string kProductIDRemoveAds = "removeads";
    /// <summary>
    /// Google Play product ID. Validated receipts report this ID, so the check in validateProduct
    /// must compare against it, not the general ID.
    /// </summary>
    private static string kProductNameGooglePlayRemoveAds = "com.randomblockstack.removeads";


    public void Start()
    {
        // If we haven't set up the Unity Purchasing reference
        if (m_StoreController == null)
        {
            // Begin to configure our connection to Purchasing
            InitializePurchasing();
        }
    }


    public void InitializePurchasing()
    {
        // If we have already connected to Purchasing ...
        if (IsInitialized())
        {
            // ... we are done here.
            return;
        }

        // Create a builder, first passing in a suite of Unity provided stores.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // NonConsumable makes the store keep the receipt, so OnInitialized can re-apply the
        // purchase on later launches.
        builder.AddProduct(kProductIDRemoveAds, ProductType.NonConsumable, new IDs
        {
            {kProductNameGooglePlayRemoveAds, GooglePlay.Name}
        });

        // Asynchronous. The result arrives in OnInitialized or OnInitializeFailed, and until then
        // BuyRemoveAds does nothing.
        UnityPurchasing.Initialize(this, builder);
    }


    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }


    public void BuyRemoveAds()
    {
        // Buy the product using its general identifier. Expect a response either 
        // through ProcessPurchase or OnPurchaseFailed asynchronously.
        BuyProductID(kProductIDRemoveAds);
    }


    void BuyProductID(string productId)
    {
        // If Purchasing has been initialized ...
        try
        {
            // Before initialization completes, or when the product is not available, the request
            // is dropped and neither purchase callback runs.
            if (IsInitialized())
            {
                // ... look up the Product reference with the general product identifier and the Purchasing 
                // system's products collection.
                Product product = m_StoreController.products.WithID(productId);

                // If the look up found a product for this device's store and that product is ready to be sold ... 
                if (product != null && product.availableToPurchase)
                {
                    // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                    // asynchronously.
                    m_StoreController.InitiatePurchase(product);
                }
            }
        }
        catch (System.Exception)
        {
        }
    }


    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;

        // Re-applies ad state from a receipt the store already holds. Without a receipt, the saved
        // "Remove Ads" flag is left as it is.
        Product productRemoveAds = m_StoreController.products.WithID(kProductIDRemoveAds);
        if (productRemoveAds != null && productRemoveAds.hasReceipt)
        {
            validateProduct(productRemoveAds.receipt);
        }
    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
    }


    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // Validation failure changes nothing, yet Complete is still returned below, so the store
        // treats the purchase as finished.
        validateProduct(args.purchasedProduct.receipt);

        return PurchaseProcessingResult.Complete;
    }


    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
    }

    private void validateProduct(string inProductReceipt)
    {
        // Checks the receipt signature against the bundled store key data and this app's bundle
        // identifier.
        var validator = new UnityEngine.Purchasing.Security.CrossPlatformValidator(UnityEngine.Purchasing.Security.GooglePlayTangle.Data(),
            UnityEngine.Purchasing.Security.AppleTangle.Data(), Application.bundleIdentifier);

        try
        {
            // Throws IAPSecurityException for a receipt that fails the check. That case is caught
            // below and leaves ads and the flag unchanged.
            var result = validator.Validate(inProductReceipt);

            foreach (var productReceipt in result)
            {
                // Ordinal, exact match on the store-specific ID.
                if (string.Equals(productReceipt.productID, kProductNameGooglePlayRemoveAds,
                    System.StringComparison.Ordinal))
                {
                    UnityEngine.Purchasing.Security.GooglePlayReceipt google =
                        productReceipt as UnityEngine.Purchasing.Security.GooglePlayReceipt;
                    if (null != google)
                    {
                        // Any purchase state other than the three listed leaves ads and the flag
                        // unchanged.
                        switch (google.purchaseState)
                        {
                            case UnityEngine.Purchasing.Security.GooglePurchaseState.Purchased:
                                Singleton<GoogleAds>.Instance.hideBannerAd();
                                Singleton<UIManager>.Instance.hideRemoveAdsButton();
                                // 1 means ads are removed. GameManager reads this key to decide
                                // banner visibility and how block swaps are handed out.
                                PlayerPrefs.SetInt("Remove Ads", 1);
                                PlayerPrefs.Save();
                                break;
                            // A cancelled or refunded purchase brings ads back and clears the
                            // flag.
                            case UnityEngine.Purchasing.Security.GooglePurchaseState.Cancelled:
                            case UnityEngine.Purchasing.Security.GooglePurchaseState.Refunded:
                                Singleton<GoogleAds>.Instance.showBannerAd();
                                Singleton<UIManager>.Instance.showRemoveAdsButton();
                                PlayerPrefs.SetInt("Remove Ads", 0);
                                PlayerPrefs.Save();
                                break;
                        }
                    }
                }
            }
        }
        catch (UnityEngine.Purchasing.Security.IAPSecurityException)
        {
        }
    }
}
