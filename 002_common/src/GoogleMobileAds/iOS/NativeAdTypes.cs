namespace GoogleMobileAds.iOS
{
    /// <summary>
    /// Enumerates the types of native ad formats.
    /// </summary>
    public struct NativeAdTypes
    {
        //Indicates that a default custom template format was found. This value shoud only be use if the list of
        //NativeAdFormats doesn't contain any custom formats.
        public bool CustomTemplateAd;

        //Indicates that an app install format was found. When using this flag, make sure you read: https://goo.gl/4tbZQ7.
        public bool AppInstallAd;

        //Indicates that a content format was found. When using this flag, make sure you read: https://goo.gl/JvlcrU.
        public bool ContentAd;
    }
}
