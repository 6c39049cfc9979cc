using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    // Defines Banner Ad client API required for unity ads instance.
    interface IGoogleMobileAdsBannerClient
    {
        void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position);

        void LoadAd(AdRequest request);

        void ShowBannerView();

        void HideBannerView();

        void DestroyBannerView();
    }
}
