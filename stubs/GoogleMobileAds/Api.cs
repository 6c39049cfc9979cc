// Stand-in for the Google Mobile Ads plug-in (GoogleMobileAds.Api): the two types that the game's
// ad client interfaces name. Nothing calls them.
namespace GoogleMobileAds.Api
{
    public class AdSize
    {
    }

    public class AdRequest
    {
    }
}
