namespace GoogleMobileAds.Common
{
    using System.Collections.Generic;
    using GoogleMobileAds.Api;

    /// <summary>
    /// A client for NativeTemplateAd.
    /// </summary>
    public interface ICustomNativeTemplateClient
    {
        /// <summary>
        /// Gets the template id of the native template ad format.
        /// </summary>
        /// <returns>The template id associated with this loaded ad.</returns>
        string GetTemplateId();

        /// <summary>
        /// Gets the image resource as byte array.
        /// </summary>
        /// <returns>The image resource if exists</returns>
        byte[] GetImageByteArray(string key);

        /// <summary>
        /// Gets the list of available image and string assets
        /// </summary>
        /// <returns>The list of asset names available for native template id</returns>
        List<string> GetAvailableAssetNames();

        /// <summary>
        /// Gets the text value for key of the images within the ad.
        /// </summary>
        /// <returns>The string resource if exists</returns>
        string GetText(string key);

        /// <summary>
        /// Perform an action associated with the clickable asset
        /// i.e.: Open a URL in a browser.
        /// </summary>
        /// <param name="assetName">The clickable asset name to perform the click.</param>
        void PerformClick(string assetName);

        /// <summary>
        /// Record an impression to the ad server.
        /// </summary>
        void RecordImpression();        
    }
}
