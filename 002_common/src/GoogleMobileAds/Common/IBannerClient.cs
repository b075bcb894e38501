using System;

using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Internal, so it can be implemented and used only within this assembly.
    /// </summary>
    internal interface IBannerClient
    {
        // Raised when an ad is received.
        event EventHandler<EventArgs> OnAdLoaded;

        // Raised when an ad failed to load.
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        // Raised when an ad overlay is opened.
        event EventHandler<EventArgs> OnAdOpening;

        // Raised when an ad overlay is closed.
        event EventHandler<EventArgs> OnAdClosed;

        // Raised when the ad is about to return control to the app because the user clicked
        // on an ad that will launch another app (such as the Google Play app).
        event EventHandler<EventArgs> OnAdLeavingApplication;

        // Create a BannerView.
        void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position);

        // Loads the ad.
        void LoadAd(AdRequest request);

        // Shows the BannerView on the screen.
        void ShowBannerView();

        // Hides the BannerView from the screen.
        void HideBannerView();

        // Destroys the BannerView.
        void DestroyBannerView();
    }
}
