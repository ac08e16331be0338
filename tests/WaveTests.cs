/*
 * Tests waves and end-of-level stars, mostly on test-built levels, reporting kills and losses
 * straight to GameController with EnemyDead and EnemyGone instead of playing them out.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Waves: what a spawner sends, and the stars a level gives when it ends.
public class WaveTests
{
    /// <summary>
    /// A 100-unit two-point route and 8 s of play; the enemy names, sorted, show the wave's mix.
    /// </summary>
    [Theory]
    [InlineData(WaveType.Boss, 4, "enemyBoss enemyStrong enemyStrong enemyStrong")]
    [InlineData(WaveType.NormalAndFast, 5, "enemyFast enemyFast enemyNormal enemyNormal enemyNormal")]
    public void SpawnerSendsTheEnemiesOfTheWaveType(WaveType type, int count, string enemies)
    {
        Play.Fresh();
        var spawner = new GameObject("StartPoint").AddComponent<EnemySpawner>();
        var path = new PathFinder();
        path.AddMovePoint(Vector3.zero, 1);
        path.AddMovePoint(new Vector3(100, 0), 2);
        spawner.SetMovePointsKeeper(path);
        Engine.Step();
        spawner.SetWave(Play.Wave(count, 100, type), 1);
        Engine.Run(8);
        Assert.Equal(enemies, string.Join(" ", Object.FindObjectsOfType<EnemyController>().Select(e => e.name.Replace("(Clone)", "")).OrderBy(n => n)));
    }

    // Without a health bar an enemy shrinks as it is hurt; the pool gives it out again whole.
    [Fact]
    public void AnEnemyWithoutAHealthBarComesBackFromThePoolFullSize()
    {
        // Two hits of 5 deactivate the enemy; reactivating it is expected to restore its full
        // scale.
        Play.Fresh();
        var enemy = new GameObject("Enemy").AddComponent<EnemyController>();
        Engine.Step();
        Vector3 whole = enemy.transform.localScale;
        enemy.SetInitial(10, 0, false, 1, 5);
        enemy.SetDamage(5, 0);
        Assert.True(enemy.transform.localScale.x < whole.x);
        enemy.SetDamage(5, 0);
        Assert.False(enemy.gameObject.activeSelf);
        enemy.gameObject.SetActive(true);
        Assert.Equal(whole, enemy.transform.localScale);
    }

    // The level's own field without routes: the test reports each enemy as the enemies would.
    [Theory]
    [InlineData(0, 3)]
    [InlineData(10, 2)]
    [InlineData(11, 1)]
    public void ANormalLevelGivesStarsByLivesLeft(int livesLost, int stars)
    {
        // One enemy reported gone with the given lives lost and one killed ends the two-enemy
        // wave: 0 lost gives 3 stars, 10 gives 2, 11 gives 1, out of 20.
        Play.Fresh();
        Play.Level(4, false, new[] { Play.Wave(2) });
        GameController game = Play.Start(4);
        Play.Do("tap 0 0", "click TowerButton1", "click TowerButton1");
        game.EnemyGone(livesLost);
        game.EnemyDead(Vector3.zero, 5);
        Assert.Equal(stars, Play.Stars("WinGameScreen/Stars"));
        Assert.Equal(stars, Play.Saved("LevelStars4"));
        Assert.Equal(4, Play.Saved("LevelFinished"));
    }

    [Theory]
    [InlineData(9, 0, "LoseGameScreen")]
    [InlineData(15, 2, "WinGameScreen")]
    public void AnEndlessLevelGoesOnAndGivesStarsByWavesSurvived(int waves, int stars, string screen)
    {
        // Each kill plus 3.1 s moves the one-enemy wave on, so the counter shows waves + 1; losing
        // all 5 lives then ends the level, a loss with 0 stars after 9 waves and a win with 2
        // after 15.
        Play.Fresh();
        Play.Level(10, false, new[] { Play.Wave(1) });
        GameController game = Play.Start(10);
        Play.Do("tap 0 0", "click TowerButton1", "click TowerButton1");
        for (int wave = 1; wave <= waves; wave++)
        {
            game.EnemyDead(Vector3.zero, 5);
            Engine.Run(3.1f);
        }
        Assert.Equal((waves + 1).ToString(), Play.Text("WavesText"));
        Assert.Equal(stars, Play.Stars("EndlessStarsPanel"));
        game.EnemyGone(5);
        Assert.Equal(waves + " waves", Play.Text(screen + "/WaveText"));
        Assert.Equal(waves, Play.Saved("EndlessLevelWave10"));
        Assert.Equal(stars, Play.Saved("LevelStars10"));
        // LevelFinished is saved only when the endless run earned stars.
        Assert.Equal(stars > 0 ? 10 : 0, Play.Saved("LevelFinished"));
    }
}
