/*
 * Lists the player gender values, with zero as the unknown default.
 */
namespace GoogleMobileAds.Api
{
    public enum Gender
    {
        Unknown = 0, Male = 1, Female = 2
    }
}
