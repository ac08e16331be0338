/*
 * Loads one interstitial ad at start and shows it when asked, unless the saved no-ad flag is 1, in
 * which case the object removes itself instead. ShowInterstitial relies on Start having created
 * the ad first.
 */
using GoogleMobileAds.Api;
using UnityEngine;

public class AdMobHelper : MonoBehaviour
{
    [SerializeField] private AdMobAdId _adId;
    
    private InterstitialAd _interstitial;

    public void Start()
    {
        if (GameData.GetData(DataKey.NoAd) == 1)
        {
            Destroy(gameObject);
            // Destroy takes effect only at the end of the frame, so the return is what stops the
            // ad setup from running.
            return;
        }

        string appId = "YOUR_ADMOB_APP_ID";
        MobileAds.Initialize(appId);
        RequestInterstitial();
    }

    private void RequestInterstitial()
    {
        string adId;
        // Any serialized value other than GoldIncrease uses the default ad unit id.
        if (_adId == AdMobAdId.GoldIncrease)
        {
            adId = "YOUR_GOLD_INCREASE_INTERSTITIAL_AD_UNIT_ID";
        }
        else
        {
            adId = "YOUR_INTERSTITIAL_AD_UNIT_ID";
        }
        _interstitial = new InterstitialAd(adId);
        AdRequest request = new AdRequest.Builder().Build();
        _interstitial.LoadAd(request);
    }

    public void ShowInterstitial()
    {
        if (_interstitial.IsLoaded())
        {
            _interstitial.Show();
        }
    }
}
