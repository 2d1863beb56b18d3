using System.Collections.Generic;

namespace GoogleMobileAds.Common
{
    // Defines the behavior of a client wrapper object that sends requests to show native custom
    // templates ads.
    public interface ICustomNativeTemplateClient
    {
        // Gets the template ID of the custom native template ads that this CustomNativeAd is based
        // on.
        string GetTemplateId();

        // Gets the byte array of the image mapped to the given asset key.
        byte[] GetImageByteArray(string key);

        // Returns a list of available asset names in the CustomNativeAd.
        List<string> GetAvailableAssetNames();

        // Gets the name of the asset casted to string.
        string GetText(string key);

        // Simulates a click on the asset.
        void PerformClick(string assetName);

        // The method that is invoked by NativeAd to ensure that its impressions are correctly
        // logged and tracked.
        void RecordImpression();
    }
}
