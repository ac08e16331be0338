/*
 * Drives the game scene through the Play fixture: each test resets the engine and progress, loads
 * a shipped level or one it builds with Play.Level, sends player commands (taps, clicks, drags,
 * waits, keys) and reads the outcome back from labels, active objects and the saved progress file.
 * Play.Level is always called after Play.Fresh and before Play.Start, since Fresh resets the
 * engine and Start loads the scene that reads the level. The fixture runs tests one at a time
 * because they share statics and the engine.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

// The game scene, one test for each thing the player does there.
public class GameTests
{
    /// <summary>
    /// Parses the label, so it throws if GoldText is not on the screen.
    /// </summary>
    static int Gold => int.Parse(Play.Text("GoldText"));

    /// <summary>
    /// Only towers whose IsActivated is true; where any tower object at all must be ruled out, the
    /// unfiltered search is used instead.
    /// </summary>
    static TowerController[] Towers => UnityEngine.Object.FindObjectsOfType<TowerController>().Where(t => t.IsActivated()).ToArray();

    /// <summary>
    /// Loops use this to stop as soon as either end screen comes up.
    /// </summary>
    static bool Over => Play.Shown("WinGameScreen") || Play.Shown("LoseGameScreen");

    // A player building simple towers where they cover most road, while the gold lasts.
    [Fact]
    public void LevelOneIsWonWithStarsSavedAndTheNextLevelOpens()
    {
        // Spots reads the level file itself and sorts by road cells around each spot, so spots[0]
        // touches the most road.
        Vector2[] spots = Play.Spots(1);
        Play.Game(1);
        // Expected start: 100 gold, 20 lives, wave 0 of 5.
        Assert.Equal(new[] { "100", "20", "0 / 5" }, new[] { Play.Text("GoldText"), Play.Text("LivesText"), Play.Text("WavesText") });
        // The first tower costs 50 (100 to 50) and is expected to start wave 1.
        Play.Build(spots[0]);
        Assert.Equal("50", Play.Text("GoldText"));
        Assert.Equal("1 / 5", Play.Text("WavesText"));
        // At most 900 game seconds in 5 s steps (180 rounds); each round another tower goes up
        // while 50 gold and free spots remain.
        for (int next = 1, second = 0; second < 900 && !Over; second += 5)
        {
            if (next < spots.Length && Gold >= 50)
            {
                Play.Build(spots[next++]);
            }
            Play.Do("wait 5");
        }
        Assert.True(Play.Shown("WinGameScreen"));
        Assert.Equal("1", Play.Text("WinGameScreen/LevelText"));
        // Winning saves level 1 as finished and 1 to 3 stars, and the panel shows as many stars as
        // were saved.
        Assert.Equal(1, Play.Saved("LevelFinished"));
        Assert.InRange(Play.Saved("LevelStars1"), 1, 3);
        Assert.Equal(Play.Saved("LevelStars1"), Play.Stars("WinGameScreen/Stars"));
        // The next level loads level 2 with its own wave counter back at 0.
        Play.Do("click NextLevelButton");
        Assert.Equal(2, GameController.SelectedLevel);
        Assert.Equal("0 / 5", Play.Text("WavesText"));
    }

    // The only tower sold, the enemies reach the exit until no lives are left.
    [Fact]
    public void EnemiesReachingTheExitTakeLivesUntilTheLevelIsLost()
    {
        Vector2 spot = Play.Spots(1)[0];
        Play.Game(1);
        Play.Build(spot);
        // The tap selects the tower; one SellButton press only leaves the panel open, the second
        // sells.
        Play.Do(Play.Tap(spot), "click SellButton", "click SellButton");
        Assert.Empty(Towers);
        // Up to 600 game seconds for the undefended enemies to use up all 20 lives.
        for (int second = 0; second < 600 && !Over; second += 5)
        {
            Play.Do("wait 5");
        }
        Assert.True(Play.Shown("LoseGameScreen"));
        Assert.Equal("0", Play.Text("LivesText"));
        // A lost level leaves LevelFinished at 0.
        Assert.Equal(0, Play.Saved("LevelFinished"));
    }

    // On a cell with ground above it, where a two-cell tower would fit.
    [Fact]
    public void TowersAreBuiltOnFreeGroundByTwoPicksOrADragWhenOpenedAndPaid()
    {
        Vector2[] spots = Play.Spots(1);
        // The spot's y grows upward (row 0 is the top), so s + Vector2.up is the cell above; it
        // must be free ground too.
        Vector2 tall = spots.First(s => spots.Contains(s + Vector2.up));
        // The tall spot is removed so that the later drags aim at other cells.
        spots = spots.Where(s => s != tall).ToArray();
        string tap = Play.Tap(tall);
        Play.Game(1);
        // With fresh progress tower type 2 is still locked on level 1.
        Assert.False(Play.Find("TowerButton2").GetComponent<GameButton>().IsInteractable());
        // Picking a locked type shows the buy panel, and picking it again builds nothing, which
        // the unfiltered search confirms.
        Play.Do(tap, "click TowerButton2");
        Assert.True(Play.Shown("BuyTowerPanel"));
        Play.Do("click TowerButton2");
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<TowerController>());
        Play.Do("click TowerButton1", "click TowerButton1");
        Assert.Single(Towers);
        Assert.Equal("50", Play.Text("GoldText"));
        Assert.False(Play.Shown("BuyTowerPanel"));

        // The spawner stands on the road, so tapping it must not offer a build; tapping the
        // tower's cell then selects that tower.
        Vector3 road = UnityEngine.Object.FindObjectOfType<EnemySpawner>().transform.position;
        Play.Do(Play.Tap(road), tap);
        Assert.False(Play.Shown("BuyTowerPanel"));
        Assert.True(Play.Shown("SelectedTowerPanel"));
        Play.Do("click DeselectButton");

        // A tower is dragged so that it stands a finger's height above the pointer.
        Play.Do(FormattableString.Invariant($"drag TowerButton1 {spots[0].x} {spots[0].y - 2}"));
        // 100 - 50 - 50 leaves 0 gold, so the tower button goes non-interactable and a further
        // drag adds no tower.
        Assert.Equal(2, Towers.Length);
        Assert.Contains(Towers, t => (Vector2)t.transform.position == spots[0]);
        Assert.Equal("0", Play.Text("GoldText"));
        Assert.False(Play.Find("TowerButton1").GetComponent<GameButton>().IsInteractable());
        Play.Do(FormattableString.Invariant($"drag TowerButton1 {spots[1].x} {spots[1].y - 2}"));
        Assert.Equal(2, Towers.Length);
    }

    /// <summary>
    /// Level 1 keeps upgrades locked; level 2 with LevelFinished=9 has them open, each Play.Game
    /// starting from a fresh engine.
    /// </summary>
    [Fact]
    public void TheTowerPanelShowsItsNumbersUpgradesWhenOpenedAndSellsOnTheSecondPress()
    {
        Vector2 spot = Play.Spots(1)[0];
        string tap = Play.Tap(spot);
        Play.Game(1);
        Play.Build(spot);
        Play.Do(tap);
        Assert.True(Play.Shown("UpgradeButton/UpgradeLock"));
        Assert.False(Play.Shown("UpgradeButton/UpgradePriceText"));

        // Spots are read again because level 2 has its own field.
        spot = Play.Spots(2)[0];
        tap = Play.Tap(spot);
        GameController game = Play.Game(2, "LevelFinished=9");
        Play.Build(spot);
        int gold = Gold;
        Play.Do(tap);
        // A new simple tower on level 2: damage 6, reload 0.8, sells for 20, upgrade costs 110.
        Assert.Equal(new[] { "6", "0.8", "20", "110" }, new[] { "DamageText", "ReloadText", "SellPriceText", "UpgradePriceText" }.Select(Play.Text));
        Play.Do("click UpgradeButton");
        // The upgrade takes exactly the shown price, and the panel then reads damage 18, sell 80,
        // next upgrade 180.
        Assert.Equal(gold - 110, Gold);
        Assert.Equal(new[] { "18", "80", "180" }, new[] { "DamageText", "SellPriceText", "UpgradePriceText" }.Select(Play.Text));
        // Kills pay gold; up to 120 s in 5 s steps until the 180 for the second upgrade is there.
        for (int second = 0; second < 120 && Gold < 180; second += 5)
        {
            Play.Do("wait 5");
        }
        Play.Do("click UpgradeButton");
        // The second upgrade is the last: damage 36, sell 170, price shown as MAX and the button
        // disabled.
        Assert.Equal(new[] { "36", "170", "MAX" }, new[] { "DamageText", "SellPriceText", "UpgradePriceText" }.Select(Play.Text));
        Assert.False(Play.Find("UpgradeButton").GetComponent<Button>().interactable);

        // Sold in the pause between two waves, when no enemy is on the field to be killed and pay.
        for (int frame = 0; frame < 3600 && !game.IsInvoking("StartNextWave"); frame++)
        {
            // One frame at a time, up to 3600, until GameController has StartNextWave pending
            // through Invoke, the wait between waves.
            Engine.Step();
        }
        Assert.True(game.IsInvoking("StartNextWave"));
        gold = Gold;
        // The first press keeps the panel; the second pays the 170 shown as the sell price.
        Play.Do("click SellButton");
        Assert.True(Play.Shown("SelectedTowerPanel"));
        Play.Do("click SellButton");
        Assert.Equal(gold + 170, Gold);
        Assert.DoesNotContain(Towers, t => (Vector2)t.transform.position == spot);
    }

    // Each tower alone by a road, against a wave of two weak enemies; explosions shake the camera.
    [Theory]
    [InlineData(TowerTypes.Simple)]
    [InlineData(TowerTypes.Big)]
    [InlineData(TowerTypes.Electro)]
    [InlineData(TowerTypes.Sniper)]
    public void EachTowerKillsTheEnemiesPassingIt(TowerTypes type)
    {
        Play.Fresh();
        // Road along row 2; the tower under test stands at row 1, column 4, right above the middle
        // of the road.
        Play.Level(1, true, new[] { Play.Wave(2) }, new LevelData.TowerObject { type = type, position = new Vector2Int(1, 4) });
        Play.Start(1);
        // (-4, -2) is column 0, row 4, two rows off the road: this tower starts the wave but
        // cannot reach the route.
        Play.Build(new Vector2(-4, -2));
        Transform camera = Camera.main.transform;
        bool shaken = false;
        for (int frame = 0; frame < 300; frame++)
        {
            Engine.Step();
            // The camera sits at the origin, so any move in x or y during the 300 frames counts as
            // a shake.
            shaken |= (Vector2)camera.position != Vector2.zero;
        }
        Assert.Equal("20", Play.Text("LivesText"));
        // No lives lost, and 100 - 50 for the built tower plus 2 kills at enemyPrice 5 gives 60.
        Assert.Equal(50 + 2 * 5, Gold);
        Assert.Equal(type == TowerTypes.Big, shaken);
    }

    // An enemy slowed by a frost tower, the bullets that hit it kept for the next shots.
    [Fact]
    public void FrostSlowsTheEnemiesAndItsBulletsAreReused()
    {
        Play.Fresh();
        // One enemy with 1000 health, so it lives long enough to be measured while slowed.
        Play.Level(1, true, new[] { Play.Wave(1, 1000) }, new LevelData.TowerObject { type = TowerTypes.Frost, position = new Vector2Int(1, 4) });
        Play.Start(1);
        Play.Build(new Vector2(-4, -2));
        // Five seconds bring the enemy into the frost tower's reach before its progress is
        // measured over one more second.
        Play.Do("wait 5");
        EnemyController enemy = UnityEngine.Object.FindObjectOfType<EnemyController>();
        float passed = enemy.GetPassedDistance();
        Play.Do("wait 1");
        Assert.InRange(enemy.GetPassedDistance() - passed, 0.5f, 0.8f);
        // After hitting, frost bullets sit in the pool ready to be handed out.
        Assert.NotNull(BulletsPool.Instance().GetBullet(TowerTypes.Frost));
    }

    // A rocket given out again by the pool leaves the launcher as fast as a new one.
    [Fact]
    public void AReusedRocketStartsItsFlightAnew()
    {
        Play.Fresh();
        // Scenes.Set fills the rocket's non-public fields: rocket movement and a 0.1 hit distance.
        BulletController rocket = Scenes.Set(new GameObject("Rocket", typeof(BulletController)).GetComponent<BulletController>(),
            "_moveType", BulletMoveType.Rocket, "_hitDistance", 0.1f);
        Transform target = new GameObject("Target").transform;
        target.position = new Vector3(0, 10);
        // The second flight reuses the object the first flight deactivated, so the first step must
        // again move exactly 1 unit.
        for (int flight = 0; flight < 2; flight++)
        {
            rocket.transform.position = Vector3.zero;
            rocket.gameObject.SetActive(true);
            rocket.SetTarget(target);
            Engine.Step();
            // 20 units a second, and half as fast again for the first 0.3 s.
            Assert.Equal(1f, rocket.transform.position.y, 3);
            // One second is enough to cover the 10 units, hit and be switched off.
            Engine.Run(1);
            Assert.False(rocket.gameObject.activeSelf);
        }
    }

    [Fact]
    public void SpeedPauseInAppsRestartAndMainMenu()
    {
        Vector2 spot = Play.Spots(1)[0];
        Play.Game(1);
        // Speed doubles the time scale; pausing sets it to 0, and Speed pressed while paused does
        // not change it.
        Play.Do("click SpeedButton");
        Assert.Equal(2, Time.timeScale);
        Play.Do("click PauseButton", "click SpeedButton");
        Assert.Equal(0, Time.timeScale);
        Assert.False(Play.Shown("BottomPanel"));
        // Escape closes the pause and gives back the 2x chosen before it.
        Play.Do("key Escape");
        Assert.False(Play.Shown("PausePanel"));
        Assert.Equal(2, Time.timeScale);
        // Speed toggles back to 1x; the in-app panel pauses too, and Escape restores 1x.
        Play.Do("click SpeedButton", "click InAppsButton");
        Assert.Equal(0, Time.timeScale);
        Play.Do("key Escape");
        Assert.False(Play.Shown("InAppsPanel"));
        Assert.Equal(1, Time.timeScale);

        Play.Build(spot);
        // Restart brings back 100 gold, no towers and normal speed.
        Play.Do("click PauseButton", "click RestartButton");
        Assert.Equal("100", Play.Text("GoldText"));
        Assert.Empty(Towers);
        Assert.Equal(1, Time.timeScale);
        // Leaving through the main menu lands on level select, not on the main menu, at normal
        // speed.
        Play.Do("click PauseButton", "click MainMenuButton");
        Assert.True(Play.Shown("SelectLevelPanel"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void AnEndlessLevelHasFiveLivesAndCountsWavesWithoutEnd()
    {
        // Endless level 10: 5 lives, a wave number with no total, and the star panel shown; the
        // first tower starts wave 1.
        Vector2 spot = Play.Spots(10)[0];
        Play.Game(10);
        Assert.Equal("5", Play.Text("LivesText"));
        Assert.Equal("0", Play.Text("WavesText"));
        Assert.True(Play.Shown("EndlessStarsPanel"));
        Play.Build(spot);
        Assert.Equal("1", Play.Text("WavesText"));
    }

    // Every tenth enemy killed drops a crystal; the lightning falls where it is dropped.
    [Fact]
    public void CrystalsAreCollectedSpentOnLightningAndBought()
    {
        Play.Fresh("CrystalsCount=55");
        // 30 enemies with 140 health against one tower built at row 0, two rows from the road, so
        // enemies stay alive for the lightning.
        Play.Level(1, true, new[] { Play.Wave(30, 140) });
        GameController game = Play.Start(1);
        Assert.Equal("55", Play.Text("CrystalsText"));
        Play.Build(new Vector2(0, 2));
        // Ten kills are reported straight to GameController, all at (2, -1), where the tenth is
        // expected to drop its crystal.
        for (int i = 0; i < 10; i++)
        {
            game.EnemyDead(new Vector3(2, -1), 5);
        }
        // Tapping the drop and waiting 3 s collects it: 55 + 1 = 56.
        Play.Do("tap 2 -1", "wait 3");
        Assert.Equal("56", Play.Text("CrystalsText"));
        int gold = Gold;
        // Lightning on the empty corner (column 8, row 4) costs 25 crystals (56 to 31) and earns
        // no gold.
        Play.Do("drag SkillButton 4 -2", "wait 1");
        Assert.Equal("31", Play.Text("CrystalsText"));
        Assert.Equal(gold, Gold);
        Vector3 enemy = GameObject.FindGameObjectsWithTag("Enemy").First().transform.position;
        // Dropped on an enemy it costs another 25 (31 to 6) and pays gold for what it kills.
        Play.Do(FormattableString.Invariant($"drag SkillButton {enemy.x} {enemy.y}"), "wait 1");
        Assert.Equal("6", Play.Text("CrystalsText"));
        Assert.True(Gold > gold);
        // With 6 crystals, fewer than 25, the drag does nothing.
        Play.Do("drag SkillButton 0 0");
        Assert.Equal("6", Play.Text("CrystalsText"));
        Play.Do("click InAppsButton");
        try
        {
            // PayForTests lets the fake store pay; finally turns it back off even if the click
            // throws.
            StandardPurchasingModule.PayForTests = true;
            Play.Do("click Pack1Button");
        }
        finally
        {
            StandardPurchasingModule.PayForTests = false;
        }
        // Pack 1 adds 100 crystals (6 to 106) and saves them.
        Assert.Equal("106", Play.Text("CrystalsText"));
        Assert.Equal(106, Play.Saved("CrystalsCount"));
    }

    // A level of one enemy won.
    [Theory]
    [InlineData(2, "", false, false, false)]
    [InlineData(3, "", true, false, false)]
    [InlineData(11, "LevelFinished=10", true, true, false)]
    [InlineData(11, "LevelFinished=99 DeveloperRateUsShowed=1 NoAd=1", false, false, true)]
    public void AfterALevelComeTheAdRateUsAndCommunityScreens(int level, string progress, bool ad, bool rateUs, bool community)
    {
        // Progress comes as one space-separated string; the empty case gives no entries.
        Play.Fresh(progress.Split(' ', StringSplitOptions.RemoveEmptyEntries));
        // No road; with one enemy, a single EnemyDead report after the first tower wins the level.
        Play.Level(level, false, new[] { Play.Wave(1) });
        GameController game = Play.Start(level);
        Play.Build(Vector2.zero);
        game.EnemyDead(Vector3.zero, 5);
        Assert.True(Play.Shown("WinGameScreen"));
        Assert.Equal(ad, Play.Screen.ToString().Contains("Ad: interstitial shown"));
        Assert.Equal(rateUs, Play.Shown("RateUsScreen"));
        Assert.Equal(community, Play.Shown("JoinCommunityScreen"));
        // DeveloperRateUsShowed is 1 whenever either screen showed, in the last case because the
        // progress already held it.
        Assert.Equal(rateUs || community, Play.Saved("DeveloperRateUsShowed") == 1);
        Assert.Equal(community ? 1 : 0, Play.Saved("DeveloperCommunityJoinShowed"));
    }

    [Fact]
    public void HintsLeadTheFirstTowerOnLevelOneAndTheSkillOnLevelFive()
    {
        Vector2 spot = Play.Spots(1)[0];
        Play.Game(1);
        // Level 1 opens with the general hint and the right hand; both go once a tower is built.
        Assert.True(Play.Shown("StartGameHint/HintText"));
        Assert.True(Play.Shown("TutorialNode/TutorialHandRight"));
        Play.Build(spot);
        Assert.False(Play.Shown("StartGameHint"));
        Assert.False(Play.Shown("TutorialNode"));

        spot = Play.Spots(5)[0];
        // Level 5 with 25 crystals shows the skill hint and left hand after the first tower, until
        // the skill is used.
        Play.Game(5, "CrystalsCount=25");
        Play.Build(spot);
        Assert.True(Play.Shown("StartGameHint/HintText5"));
        Assert.False(Play.Shown("StartGameHint/HintText"));
        Assert.True(Play.Shown("TutorialNode/TutorialHandLeft"));
        Play.Do("drag SkillButton 0 0");
        Assert.False(Play.Shown("StartGameHint"));

        // The skill used before the first tower: no skill hint after it.
        Play.Game(5, "CrystalsCount=25");
        Play.Do("drag SkillButton 0 0");
        Play.Build(spot);
        Assert.False(Play.Shown("StartGameHint"));
    }

    [Fact]
    public void KeySSavesAScreenshot()
    {
        Play.Game(1);
        // Files already in Screens are excluded so exactly one new file must appear.
        string[] before = Directory.Exists("Screens") ? Directory.GetFiles("Screens") : new string[0];
        Play.Do("key S");
        string shot = Directory.GetFiles("Screens").Except(before).Single();
        // Deleted before the asserts so a failing name check leaves no file behind.
        File.Delete(shot);
        Assert.StartsWith(Path.Combine("Screens", "level_1_"), shot);
        Assert.EndsWith(".png", shot);
    }
}
