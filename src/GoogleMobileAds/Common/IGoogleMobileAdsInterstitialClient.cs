using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    // Defines interstitial ad client  API required for unity ad instance.
    interface IGoogleMobileAdsInterstitialClient
    {
        void CreateInterstitialAd(string adUnitId);

        void LoadAd(AdRequest request);

        bool IsLoaded();

        void ShowInterstitial();

        void DestroyInterstitial();
    }
}
