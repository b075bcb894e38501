namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Enumerates the types of native ad formats.
    /// </summary>
    public enum NativeAdType
    {
        /// <summary>
        /// Indicates that a custom template format was loaded.
        /// </summary>
        CustomTemplate,
    }
}
