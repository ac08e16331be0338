public enum AdMobAdId
{
    Interstitial,
    GoldIncrease
}
