/*
 * Checks how GameData saves and derives progress; each test calls Play.Fresh first, which clears
 * the progress file and the cached star total.
 */
using UnityEngine;
using Xunit;

// GameData: the progress saved between sessions.
public class ProgressTests
{
    /// <summary>
    /// LevelFinished, LevelStars, EndlessLevelWave and NoAd keep their highest value; CrystalsCount
    /// takes the last write.
    /// </summary>
    [Fact]
    public void ProgressOnlyRisesButCrystalsAreOverwritten()
    {
        Play.Fresh();
        GameData.SetData(DataKey.LevelFinished, 5);
        GameData.SetData(DataKey.LevelFinished, 3);
        GameData.SetData(DataKey.LevelStars, 4, 2);
        GameData.SetData(DataKey.LevelStars, 4, 1);
        GameData.SetData(DataKey.EndlessLevelWave, 10, 12);
        GameData.SetData(DataKey.EndlessLevelWave, 10, 7);
        GameData.SetData(DataKey.NoAd, 1);
        GameData.SetData(DataKey.NoAd, 0);
        GameData.SetData(DataKey.CrystalsCount, 40);
        GameData.SetData(DataKey.CrystalsCount, 15);

        Assert.Equal(5, Play.Saved("LevelFinished"));
        Assert.Equal(2, Play.Saved("LevelStars4"));
        Assert.Equal(12, Play.Saved("EndlessLevelWave10"));
        Assert.Equal(1, Play.Saved("NoAd"));
        Assert.Equal(15, Play.Saved("CrystalsCount"));
    }

    /// <summary>
    /// 3 + 2 = 5, level 51 not counted; a direct write and a lower score leave the cache; a new
    /// best for level 4 recounts: 3 + 2 + 3 + 1 = 9.
    /// </summary>
    [Fact]
    public void TotalStarsAreSummedAgainOnlyAfterANewBest()
    {
        Play.Fresh("LevelStars1=3", "LevelStars2=2", "LevelStars51=3");
        Assert.Equal(5, GameData.GetData(DataKey.TotalStars));

        PlayerPrefs.SetInt("LevelStars3", 3);
        GameData.SetData(DataKey.LevelStars, 1, 2);
        Assert.Equal(5, GameData.GetData(DataKey.TotalStars));

        GameData.SetData(DataKey.LevelStars, 4, 1);
        Assert.Equal(9, GameData.GetData(DataKey.TotalStars));
    }

    /// <summary>
    /// LevelFinished=4 means level 5 is next: 3 towers and 2 upgrades open.
    /// </summary>
    [Fact]
    public void TowersAndUpgradesOpenWithTheLevelAboutToBePlayed()
    {
        Play.Fresh("LevelFinished=4");
        Assert.Equal(3, GameData.GetData(DataKey.TowerOpened));
        Assert.Equal(2, GameData.GetData(DataKey.UpgradeOpened));
    }
}
