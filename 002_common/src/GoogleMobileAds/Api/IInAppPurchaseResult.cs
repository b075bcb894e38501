namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Object representing the result of an in-app purchase.
    /// This interface needs to be extended by the in-app purchase provider.
    /// </summary>
    public interface IInAppPurchaseResult
    {
        /// <summary>
        /// Gets the product id.
        /// </summary>
        string ProductId { get; }

        /// <summary>
        /// Finishs the processing of in-app purchase.
        /// Call this method once the set up of the purchase product is successful.
        /// </summary>
        void FinishPurchase();
    }
}
