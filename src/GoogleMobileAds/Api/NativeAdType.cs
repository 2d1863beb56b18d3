/*
 * Native ad formats; the only one listed is the custom template.
 */
namespace GoogleMobileAds.Api
{
    public enum NativeAdType
    {
        CustomTemplate,
    }
}
