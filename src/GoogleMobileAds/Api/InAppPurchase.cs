using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Implement and pass instance of implementation to AdLoader.
    /// One instance per app.
    /// </summary>
    /// Implementations should cache the returned result locally.
    public interface ICustomInAppPurchaseProcessor
    {
        /// <summary>
        /// The purchase passed in carries its product id and takes the outcome through
        /// RecordResolution, as one of the four PurchaseResolutionType values.
        /// </summary>
        void ProcessInAppPurchase(ICustomInAppPurchase purchase);
    }

    /// <summary>
    /// Instance passed to ICustomInAppPurchaseProcessor.ProcessInAppPurchase
    /// </summary>
    public interface ICustomInAppPurchase
    {
        /// <summary>
        /// App's productID of purchased good.
        /// </summary>
        /// Returns the value as a string.
        string ProductId { get; }

        /// <summary>
        /// Records the resolution type for an completed UnityPurchase.
        /// Note this is not intended to be used by assets obtained through
        /// our web interface in an Adapter.
        /// </summary>
        /// <param name="resolution">Resolution.</param>
        void RecordResolution(PurchaseResolutionType resolution);
    }

    /// <summary>
    /// Implement and pass instance of implementation to AdLoader.
    /// One instance per app.  Implementations should cache the returned result locally.
    /// ValidPurchases needed to support AdMob Standard App Reporting.
    /// </summary>
    public interface IDefaultInAppPurchaseProcessor
    {
        /// <summary>
        /// Receives each completed purchase result. Its FinishPurchase call is the step that
        /// consumes the purchase on Android or finishes the transaction on iOS, so the purchase
        /// stays open until it is called.
        /// </summary>
        void ProcessCompletedInAppPurchase(IInAppPurchaseResult result);

        // Sets filter and monitoring to only involve thees products.
        bool IsValidPurchase(string sku);  // Used for monitoring and filtering

        // Unity only. Needs to be public to be visable.
        // May be null.
        string AndroidPublicKey { get; }
    }

    /// <summary>
    /// Instance passed to IDefaultInAppPurchaseProcessor.ProcessCompletedInAppPurchase().
    /// </summary>
    public interface IInAppPurchaseResult
    {
        /// <summary>
        /// Product ID of purchased item. 
        /// </summary>
        /// Returns value a string.
        /// 
        string ProductId { get; }

        /// <summary>
        /// For Android: Sets a result of Consumed to AndroidJavaObject.
        /// For iOS: Calls FinishTransaction on the iOS SDK.
        /// </summary>
        void FinishPurchase();
    }
}
