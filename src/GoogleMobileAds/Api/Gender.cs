/*
 * Gender values used by the GoogleMobileAds API, with Unknown first.
 */
namespace GoogleMobileAds.Api
{
    public enum Gender
    {
        Unknown,
        Male,
        Female,
    }
}
