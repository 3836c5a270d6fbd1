/*
 * Wraps the store in one IStoreListener. InitializePurchasing registers Content's subscription
 * items as subscriptions and its trading items as non-consumables; the store answers with
 * OnInitialized or OnInitializeFailed. BuyProductID records the product so ProcessPurchase can
 * tell a purchase the user started from a restored one, and only the former is tracked in
 * statistics. Subscriptions set the shared active flag, and any other product is handled as a
 * picture set. Failures reach the UI through PurchaseCancelled, and restorations through the
 * restore button's callback.
 */
using System.Linq;
using Assets.Scripts.Shared.Statistics;
using DLC;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// In-app purchases through the store: Content's subscription and trading items are its products.
/// </summary>
public class UnityPluginsPurchase : IStoreListener
{
    public static readonly UnityPluginsPurchase Instance = new UnityPluginsPurchase();

    private IStoreController controller;
    /// <summary>
    /// Blocks a second Initialize while one is pending; both store callbacks clear it.
    /// </summary>
    private bool initializing;
    // The product the user is buying; restores and owned products also come through ProcessPurchase.
    private string productBeingBought;

    public bool IsInitialized
    {
        get { return controller != null; }
    }

    public void InitializePurchasing()
    {
        // Without Content the flag stays unset, so a later call can try again.
        if (IsInitialized || initializing || Content.Instance == null)
        {
            return;
        }
        ConfigurationBuilder builder = ConfigurationBuilder.Instance();
        foreach (SubscriptionItem item in Content.Instance.subscriptionItems.Values)
        {
            builder.AddProduct(item.ProductID, ProductType.Subscription);
        }
        foreach (TradingItem item in Content.Instance.TradingItems.Values)
        {
            builder.AddProduct(item.ProductID, ProductType.NonConsumable);
        }
        initializing = true;
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// The store's localized price, or empty when the store does not know it.
    /// </summary>
    public string getCost(string productId)
    {
        Product product = IsInitialized ? controller.WithID(productId) : null;
        return product != null ? product.localizedPriceString : string.Empty;
    }

    public void BuyProductID(string productId)
    {
        if (!IsInitialized)
        {
            Debug.Log("Purchase of " + productId + " failed: the store is not initialized");
            PurchaseFailed();
            return;
        }
        // Set before the purchase starts so ProcessPurchase can match the product that comes back.
        productBeingBought = productId;
        controller.InitiatePurchase(productId);
    }

    /// <summary>
    /// Restores earlier purchases; each comes back through ProcessPurchase.
    /// </summary>
    public void RefreshItems()
    {
        if (!IsInitialized)
        {
            RestorationComplete(false);
            return;
        }
        // The store's success flag is passed on to the restore button's callback.
        controller.RestoreTransactions(RestorationComplete);
    }

    public void OnInitialized(IStoreController storeController)
    {
        initializing = false;
        controller = storeController;
        // A subscription the store no longer holds has ended.
        if (SubscriptionItem.IsPurchasedActive && !Content.Instance.subscriptionItems.Values.Any(item => HasReceipt(item.ProductID)))
        {
            SubscriptionItem.IsPurchasedActive = false;
            SubscriptionItem.OnSubscriptionItemEnded();
        }
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        initializing = false;
        Debug.Log("Store initialization failed: " + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        string productId = e.purchasedProduct.id;
        // Restored or already owned products do not match here, so they are granted but not
        // counted as purchases.
        bool isNewPurchase = productId == productBeingBought;
        if (isNewPurchase)
        {
            // Cleared so a later restore of the same product is not tracked a second time.
            productBeingBought = null;
            StatisticsLogger.TrackPurchase(productId);
        }
        // Any id that is not a subscription goes to the trading path, even when no picture set
        // matches it.
        if (Content.Instance.subscriptionItems.Values.Any(item => item.ProductID == productId))
        {
            SubscriptionItem.IsPurchasedActive = true;
            SubscriptionItem.OnSubscriptionItemPurchased(productId);
            if (isNewPurchase)
            {
                Statistics.TrackSubscriptionPurchased();
            }
        }
        else
        {
            TradingItemPurchased(productId);
        }
        // Complete tells the store the purchase has been handled, so it is not delivered again.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        Debug.Log("Purchase of " + product.id + " failed: " + reason);
        // Cleared so a later restore of this product is not taken for a new purchase.
        productBeingBought = null;
        PurchaseFailed();
    }

    private bool HasReceipt(string productId)
    {
        // Only valid after OnInitialized has set controller; an unknown id gives null, which
        // counts as no receipt.
        Product product = controller.WithID(productId);
        return product != null && product.hasReceipt;
    }

    /// <summary>
    /// A bought set is refreshed, downloaded when its files are missing, and its tiles updated.
    /// </summary>
    private static void TradingItemPurchased(string productId)
    {
        PictureSet set = Content.GetPictureSetByProductID(productId);
        if (set != null)
        {
            set.UpdateStatus();
            // A download is asked for only when the set can be downloaded, its files are missing
            // and a UI exists.
            if (set.CouldBeDownloaded && !set.FilesFound && UIManager.Instance != null)
            {
                UIManager.Instance.DownloadRequired(set.Alias);
            }
            PackageBehavior._UpdatePackageStatus(set);
            ContentLoader.Save();
        }
        // The dialog is hidden even when no set matches the product.
        UIManager.HidePurchaseDialog(productId);
    }

    private static void PurchaseFailed()
    {
        if (UIManager.Instance != null)
        {
            UIManager.Instance.PurchaseCancelled();
        }
    }

    private static void RestorationComplete(bool success)
    {
        // With no callback set, the result of the restoration is dropped.
        if (RestorePurchasesButtonBehaviour._StoreTransactionsRestorationComplete != null)
        {
            RestorePurchasesButtonBehaviour._StoreTransactionsRestorationComplete(success);
        }
    }
}
