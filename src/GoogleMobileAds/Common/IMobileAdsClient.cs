namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Platform side of SDK startup and app audio settings. Initialize receives the app id.
    /// </summary>
    public interface IMobileAdsClient
    {
        // Initialize the Google Mobile Ads SDK.
        void Initialize(string appId);

        // Sets the application's volume level relative to other audio streams.
        void SetApplicationVolume(float volume);

        // Sets whether or not application audio should be muted.
        void SetApplicationMuted(bool muted);
    }
}
