using GoogleMobileAds.Api;
using UnityEngine;

/// <summary>
/// Requests the AdMob banner at the bottom of the screen and the interstitial that the score panel
/// shows.
/// </summary>
public class AddMob : MonoBehaviour
{
    // Google's sample ad units, which serve test ads only.
    private const string bannerAdUnitId = "ca-app-pub-3940256099942544/6300978111";
    private const string interstitialAdUnitId = "ca-app-pub-3940256099942544/1033173712";

    private BannerView bannerView;
    private InterstitialAd interstitial;

    void Awake()
    {
        MobileAds.Initialize(initStatus => { });
    }

    public void RequestBanner()
    {
        bannerView = new BannerView(bannerAdUnitId, AdSize.Banner, AdPosition.Bottom);
        bannerView.LoadAd(new AdRequest.Builder().Build());
    }

    public void DestroyBanner()
    {
        if (bannerView != null)
        {
            bannerView.Destroy();
        }
    }

    public void RequestInterstitial()
    {
        interstitial = new InterstitialAd(interstitialAdUnitId);
        interstitial.LoadAd(new AdRequest.Builder().Build());
    }

    public void ShowInterstitial()
    {
        if (interstitial.IsLoaded())
        {
            interstitial.Show();
        }
    }
}
