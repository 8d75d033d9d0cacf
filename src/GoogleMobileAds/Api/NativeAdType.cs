namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Type for Native ads.
    /// </summary>
    public enum NativeAdType
    {
        /// <summary>
        /// Custom template audience network native ads.
        /// </summary>
        CustomTemplate
    }
}
