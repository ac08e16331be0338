// Stand-in for the Google mobile ads plugin (GoogleMobileAds.Api): no network, ads load at once and showing one prints it.
using System;

namespace GoogleMobileAds.Api {
    public static class MobileAds {
        public static void Initialize(string appId) { }
    }

    public class AdRequest {
        public class Builder {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class InterstitialAd {
        readonly string adUnitId;
        bool loaded;
        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }
        public void LoadAd(AdRequest request) { loaded = true; }
        public bool IsLoaded() => loaded;
        // An interstitial shows once; another needs a new load.
        public void Show() {
            if (!loaded) return;
            loaded = false;
            Console.WriteLine("Ad: interstitial shown");
        }
    }

    public class CustomNativeTemplateAd { }
}
