using GoogleMobileAds.Api;

/*
 * API for listening to events fired by ad objects
 */
namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Events an ad object raises to its listeners.
    /// </summary>
    interface IAdListener
    {
        void FireAdLoaded();

        void FireAdFailedToLoad(string message);

        void FireAdOpened();

        void FireAdClosing();

        void FireAdClosed();

        void FireAdLeftApplication();
    }
}
