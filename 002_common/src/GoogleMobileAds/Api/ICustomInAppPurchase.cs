namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Object represeting a custom in-app purchase.
    /// This interface needs to be extended by the in-app purchase provider.
    /// </summary>
    public interface ICustomInAppPurchase
    {
        /// <summary>
        /// Gets the product id of this custom in-app purchase object.
        /// </summary>
        string ProductId { get; }

        /// <summary>
        /// Records the way in which the purchase was resolved.
        /// </summary>
        /// <param name="resolution">Resolution.</param>
        void RecordResolution(PurchaseResolutionType resolution);
    }

    /// <summary>
    /// The purchase resolution type.
    /// </summary>
    public enum PurchaseResolutionType
    {
        /// <summary>
        /// Failure is value zero, the default of an unset resolution. Members are numbered by
        /// order, so inserting one renumbers those after.
        /// </summary>
        Failure,
        Success,
        Cancelled,
        InvalidProduct
    }
}
