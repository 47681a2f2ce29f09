using GoogleMobileAds.Api;
using System.Collections.Generic;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// GetText and GetImageByteArray take keys from GetAvailableAssetNames. PerformClick takes an
    /// asset name and RecordImpression takes nothing.
    /// </summary>
    public interface ICustomNativeTemplateClient
    {
        // Gets template ID of native template ad.
        string GetTemplateId();

        // Gets byte array of image asset based on key.
        byte[] GetImageByteArray(string key);

        // Gets list of available string and image asset keys.
        List<string> GetAvailableAssetNames();

        // Gets text asset based on key.
        string GetText(string key);

        // Notify Native Custom Template Ad of click event on assetName.
        void PerformClick(string assetName);

        // Notify Native Custom Template Ad that an impression has happened.
        void RecordImpression();
    }
}
