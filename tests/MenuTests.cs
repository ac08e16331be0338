using BraraRel.Localization;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

// The menu scene: main menu, level select, the store, the player's language.
public class MenuTests
{
    /// <summary>
    /// LevelFinished=3 is the progress at which opening level select is expected to show an
    /// interstitial.
    /// </summary>
    [Fact]
    public void MainMenuOpensLevelSelectWithAnAdAndItsButtonsDoTheirThings()
    {
        Play.Menu("LevelFinished=3");
        // Rate Us and More Games print their store links, Share prints a share, Sound switches to
        // Off with volume 0, and tapping the characters plays an action_ animation.
        Play.Do("click RateUsButton", "click MoreGamesButton", "click ShareButton", "click SoundButton", "click Characters");
        Assert.Contains("Open URL: " + Constants.ANDROID_APP_LINK, Play.Screen.ToString());
        Assert.Contains("Open URL: " + Constants.ANDROID_MINI_TD_APP_LINK, Play.Screen.ToString());
        Assert.Contains("Share: ", Play.Screen.ToString());
        Assert.Equal("Off", Play.Text("SoundButton/Text"));
        Assert.Equal(0, AudioListener.volume);
        Assert.StartsWith("action_", Play.Find("Characters").GetComponent<SkeletonGraphic>().AnimationState.GetCurrent(0).animation.Name);

        Play.Do("click StartButton");
        Assert.True(Play.Shown("SelectLevelPanel"));
        Assert.False(Play.Shown("MainMenuPanel"));
        Assert.Contains("Ad: interstitial shown", Play.Screen.ToString());

        // The first Escape goes back to the main menu; only the second asks the engine to quit.
        Play.Do("key Escape");
        Assert.True(Play.Shown("MainMenuPanel"));
        Assert.False(Engine.QuitRequested);
        Play.Do("key Escape");
        Assert.True(Engine.QuitRequested);
    }

    /// <summary>
    /// Fresh progress: page 1 to 5, 0 stars, no ad; level 2 is locked and its click leaves the
    /// panel open.
    /// </summary>
    [Fact]
    public void LevelSelectStartsAnOpenLevelInTheGameScene()
    {
        Play.Menu();
        Play.Do("click StartButton");
        Assert.Equal("Levels 1 - 5", Play.Text("LevelsText"));
        Assert.Equal("0", Play.Text("StarsText"));
        Assert.DoesNotContain("Ad:", Play.Screen.ToString());

        Play.Do("click LevelButton2");
        Assert.True(Play.Shown("SelectLevelPanel"));
        Play.Do("click LevelButton1");
        Assert.NotNull(Object.FindObjectOfType<GameController>());
        Assert.Equal(1, GameController.SelectedLevel);
    }

    [Fact]
    public void LevelButtonsLockByProgressStarsAndDevelopmentAndFlagTheBestWave()
    {
        // LevelFinished=7 opens the page 6 to 10; only stars of levels 1 to 10 add up to 9, one 3
        // coming from level 6.
        Play.Menu("LevelFinished=7", "LevelStars1=3", "LevelStars2=3", "LevelStars6=3", "EndlessLevelWave10=12");
        Play.Do("click StartButton");
        Assert.Equal("Levels 6 - 10", Play.Text("LevelsText"));
        Assert.Equal("9", Play.Text("StarsText"));
        // Level 6 shows gold stars, level 7 grey ones, level 8 needs 11 stars, level 9 is locked
        // by progress, and level 10 flags its best endless wave 12.
        Assert.Equal(Scenes.Gold, Play.Find("LevelButton1/Unlocked/StarIcon3").GetComponent<Image>().color);
        Assert.Equal(Scenes.Grey, Play.Find("LevelButton2/Unlocked/StarIcon1").GetComponent<Image>().color);
        Assert.Equal("11", Play.Text("LevelButton3/LockedByStars/StarsNeededText"));
        Assert.True(Play.Shown("LevelButton4/LockedByProgress"));
        Assert.False(Play.Shown("LevelButton4/NumberText"));
        Assert.Equal("12", Play.Text("LevelButton5/Flag/Text"));
        Assert.False(Play.Shown("LevelButton4/Flag"));

        // Going back wraps from 6 to 10 through 1 to 5 to the last page, 46 to 50, locked as not
        // built yet; Next wraps to 1 to 5.
        Play.Do("click PreviousButton", "click PreviousButton");
        Assert.Equal("Levels 46 - 50", Play.Text("LevelsText"));
        Assert.True(Play.Shown("LevelButton1/LockedByDevelop"));
        Play.Do("click NextButton");
        Assert.Equal("Levels 1 - 5", Play.Text("LevelsText"));
        Play.Do("click LevelButton1");
        Assert.Equal(1, GameController.SelectedLevel);
    }

    [Fact]
    public void TheStoreRefusesToBeUnpaidAndNothingChanges()
    {
        // Without PayForTests the store refuses, so NoAd stays 0 and the button stays usable.
        Play.Menu();
        Play.Do("click NoAdsButton");
        Assert.Contains("Store: purchase of " + Purchaser.kProductIDNonConsumable + " refused", Play.Screen.ToString());
        Assert.Equal(0, Play.Saved("NoAd"));
        Assert.True(Play.Find("NoAdsButton").GetComponent<Button>().interactable);
    }

    // Bought on the iOS panel, which closes.
    [Fact]
    public void APaidNoAdsIsSavedAndDisablesTheButtonAndTheAds()
    {
        // Same progress as in the main menu test, where Start shows an ad; after paying no ad is
        // printed.
        Play.Menu("LevelFinished=3");
        Play.Do("click iOSNoAdsButton");
        Assert.True(Play.Shown("iOSPanel"));
        try
        {
            StandardPurchasingModule.PayForTests = true;
            Play.Do("click iOSBuyButton");
        }
        finally
        {
            StandardPurchasingModule.PayForTests = false;
        }
        Assert.Equal(1, Play.Saved("NoAd"));
        Assert.False(Play.Shown("iOSPanel"));
        Assert.False(Play.Find("NoAdsButton").GetComponent<Button>().interactable);
        Play.Do("click StartButton");
        Assert.DoesNotContain("Ad:", Play.Screen.ToString());
    }

    // A language without strings of its own shows English; one with strings shows them, English where it lacks one.
    [Fact]
    public void LabelsAreInThePlayersLanguage()
    {
        Play.Fresh();
        // Fresh resets the language to English, so it is set afterwards and before the scene
        // loads.
        Locale.PlayerLanguage = SystemLanguage.French;
        Engine.LoadScene(0);
        Engine.Step();
        Assert.Equal("Start", Play.Text("StartButton/Text"));

        Play.Fresh();
        // A German file with only two keys: Back has no entry and falls back to English.
        Resources.Register("Localization/German", new TextAsset("start=Los\nlevels=Stufen\n"));
        Locale.PlayerLanguage = SystemLanguage.German;
        Engine.LoadScene(0);
        Engine.Step();
        Assert.Equal("Los", Play.Text("StartButton/Text"));
        Play.Do("click StartButton");
        Assert.Equal("Stufen 1 - 5", Play.Text("LevelsText"));
        Assert.Equal("Back", Play.Text("BackButton/Text"));
    }
}
