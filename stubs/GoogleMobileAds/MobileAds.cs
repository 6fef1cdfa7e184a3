// Stand-in for the Google Mobile Ads SDK: it shows no ad, it prints one line for each banner or
// interstitial shown or destroyed.
using System;

namespace GoogleMobileAds.Api
{
    public class InitializationStatus { }

    public static class MobileAds
    {
        public static void Initialize(Action<InitializationStatus> initCompleteAction) => initCompleteAction(new InitializationStatus());
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition { Bottom }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class BannerView
    {
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }

        public void LoadAd(AdRequest request) => Console.WriteLine("ad: banner shown");

        public void Destroy() => Console.WriteLine("ad: banner destroyed");
    }

    public class InterstitialAd
    {
        bool loaded;

        public InterstitialAd(string adUnitId) { }

        /// <summary>
        /// Marks loaded at once; the real SDK loads over the network, so IsLoaded stays false until
        /// an ad arrives.
        /// </summary>
        public void LoadAd(AdRequest request) => loaded = true;

        public bool IsLoaded() => loaded;

        public void Show() => Console.WriteLine("ad: interstitial shown");
    }
}
