namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Represents the resolution type for an completed UnityPurchase.
    /// </summary>
    public enum PurchaseResolutionType
    {
        /// <summary>
        /// Client failed to present IAP.
        /// </summary>
        Failure = 0,

        /// <summary>
        /// User completed purchase successfully.
        /// </summary>
        Success = 1,

        /// <summary>
        /// User cancelled IAP.
        /// </summary>
        Cancelled = 2,

        /// <summary>
        /// IAP product id invalid.
        /// </summary>
        InvalidProduct = 3,
    }
}
