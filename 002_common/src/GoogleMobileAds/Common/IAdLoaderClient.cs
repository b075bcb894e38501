using System;

using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Declared without an access modifier, so it is internal to this assembly.
    /// </summary>
    interface IAdLoaderClient
    {
        // Raised when an ad failed to load.
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        event System.EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        //Loads a native ad by passing the right "formats" as native configurations (when creating the loader).
        void LoadAd(AdRequest request);
    }
}
