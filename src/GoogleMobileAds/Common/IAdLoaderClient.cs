using GoogleMobileAds.Api;
using System;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Results arrive only through these events, so attach the handlers before calling LoadAd.
    /// </summary>
    public interface IAdLoaderClient
    {
        // Called when an ad loader fails to load an ad.
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        // Called when a custom native template ad is received.
        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        // Send an ad request to Google AdMob.
        void LoadAd(AdRequest request);
    }
}
