namespace GoogleMobileAds.Api
{
    // Specify different ad postions when showing ad with Banner.
    public enum AdPosition
    {
        Top,
        Bottom,
    }
}
