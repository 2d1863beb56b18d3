using System;

namespace GoogleMobileAds.Common
{
    using GoogleMobileAds.Api;

    // The native template client interface. This interface defines the behavior of encapsulated
    // native network load and show operations, independent from the underlying ad network
    // implementations.
    public interface IAdLoaderClient
    {
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        /// <summary>
        /// Returns void. Callers learn the result only through the two events above.
        /// </summary>
        void LoadAd(AdRequest request);
    }
}
