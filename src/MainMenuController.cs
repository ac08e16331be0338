/*
 * Runs the main menu: opens the level-select panel, shows an interstitial ad on the first Start
 * press once enough levels are finished unless no-ads was bought, and handles purchase, share,
 * rate and social-link buttons. Start registers it as the Purchaser's delegate, and the static
 * s_ShouldOpenLevelSelect lets other code make the next menu start jump straight to level select.
 */
using UnityEngine;
using CydeVik.Social;
using UnityEngine.UI;

public class MainMenuController : MonoBehaviour, IPurchaserDelegate
{
    [SerializeField] private GameObject _mainMenuPanel;
    [SerializeField] private GameObject _selectLevelPanel;
    [SerializeField] private Button _noAdButton;
    [SerializeField] private GameObject _vkButton;
    [SerializeField] private GameObject _iOSPanel;

    private Purchaser _purchaser;
    private bool _isAdShowed = false;
        
    /// <summary>
    /// Needs a Purchaser in the scene; if it is already initialized the completion callback runs
    /// immediately instead of waiting.
    /// </summary>
    private void FindPurchaser()
    {
        _purchaser = GameObject.FindObjectOfType<Purchaser>();
        _purchaser.SetDelegate(this);

        if (_purchaser.IsInitialized())
        {
            PurchaserInitializingComplete();
        }
    }

    void Start()
    {
        // Time scale is global and survives scene loads, so the menu resets it to normal speed.
        Time.timeScale = 1;

        FindPurchaser();

        // A stored NoAd value of 1 means the purchase was made earlier, so the same UI update as a
        // fresh purchase is applied.
        bool noAds = GameData.GetData(DataKey.NoAd) == 1;
        if (noAds)
        {
            PurchasingComplete();
        }

        if (s_ShouldOpenLevelSelect)
        {
            s_ShouldOpenLevelSelect = false;
            OpenSelectLevelMenu();
        }
    }


    void Update()
    {
        // Escape quits the app only while the level-select panel is not active.
        if (!_selectLevelPanel.activeInHierarchy && Input.GetKeyDown(KeyCode.Escape)) // back
        {
            // exit
            Application.Quit();
        }
    }

    public void StartButton()
    {
        OpenSelectLevelMenu();

        bool noAds = GameData.GetData(DataKey.NoAd) == 1;

        if (!noAds && !_isAdShowed && GameData.GetData(DataKey.LevelFinished) >= Constants.LEVEL_FINISHED_TO_START_SHOW_AD)
        {
            GameObject adObject = GameObject.Find("AdMobHelper");
            AdMobHelper adController = adObject != null ? adObject.GetComponent<AdMobHelper>() : null;
            if (adController != null)
            {
                adController.ShowInterstitial();
            }
            // Set even when no AdMobHelper exists, so each menu load makes at most one attempt.
            _isAdShowed = true;
        }
    }

    private void OpenSelectLevelMenu()
    {
        _mainMenuPanel.SetActive(false);
        _selectLevelPanel.SetActive(true);
    }

    public void ShareButton()
    {
        AnalyticsHelper.ShareClicked(GameData.GetData(DataKey.LevelFinished));
        NativeShare.Share("Sky TD", "Sky TD. Android: https://play.google.com/store/apps/details?id=YOUR_ANDROID_PACKAGE_ID and iOS: https://itunes.apple.com/app/idYOUR_IOS_APP_ID");
    }

    public void RateUsButton()
    {
        AnalyticsHelper.RateUsClicked(GameData.GetData(DataKey.LevelFinished));
        Application.OpenURL(Constants.GetCurrentPlatformAppLink());
    }

    public void MiniTDLinkClicked()
    {
        Application.OpenURL(Constants.GetCurrentPlatformMiniTDLink());
    }

    public void NoAdsClicked()
    {
        _purchaser.BuyNonConsumable();
    }

    public void iOSBuyNoAdsClicked()
    {
        _purchaser.BuyNonConsumable();
    }

    public void iOSRestoreNoAdsClicked()
    {
        _purchaser.RestorePurchases();
    }

    public void iOSBackClicked()
    {
        _iOSPanel.SetActive(false);
    }

    /// <summary>
    /// Called by the purchaser after a purchase and by Start for an earlier one; closes the iOS
    /// panel and disables the no-ads button.
    /// </summary>
    public void PurchasingComplete()
    {
        iOSBackClicked();
        _noAdButton.interactable = false;
    }

    public void PurchaserInitializingComplete()
    {
        
    }

    public void VKButtonClicked()
    {
        AnalyticsHelper.VKButtonClicked();
        Application.OpenURL("https://vk.com/calleria");
    }

    public void InstagramButtonClicked()
    {
        AnalyticsHelper.InstagramButtonClicked();
        Application.OpenURL("http://instagram.com/calleriastudio");
    }

    /// <summary>
    /// Static, so it keeps its value across scene loads until Start clears and acts on it.
    /// </summary>
    public static bool s_ShouldOpenLevelSelect = false;
}
