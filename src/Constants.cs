/*
 * Holds the game's fixed tuning numbers and lookup helpers: enemy speed, health and damage
 * multipliers by type, per-level start gold, star thresholds, tower unlock levels, and store and
 * social links. Wave speed goes through GetWaveSpeedMultipler, which maps a wave type to an enemy
 * type and reuses the enemy speed table. The table lookups take 1-based level or tower numbers and
 * index their arrays with number - 1. FingerOffset is the only mutable static here, and other code
 * can overwrite it, as the level editor does.
 */
using UnityEngine;

public class Constants
{
    public const string IOS_APP_LINK = "https://itunes.apple.com/app/id0000000000";
    public const string ANDROID_APP_LINK = "https://play.google.com/store/apps/details?id=com.example.skytd";
    public const string VK_GROUP_LINK = "https://vk.com/examplestudio";
    public const string INSTAGRAM_LINK = "http://instagram.com/examplestudio";

    public const string IOS_MINI_TD_APP_LINK = "https://itunes.apple.com/app/id0000000001";
    public const string ANDROID_MINI_TD_APP_LINK = "https://play.google.com/store/apps/details?id=com.example.minitd";


    public const float DEFAULT_ENEMY_SPEED = 1.3f;
    public const float FAST_ENEMY_SPEED_MULTIPLER = 1.6f;
    public const float SLOW_ENEMY_SPEED_MULTIPLER = 0.6f;
    public const float BOSS_ENEMY_SPEED_MULTIPLER = 0.5f;

    public const int MAX_LEVEL_MOVE_POINTS_COUNT = 40;

    public const float BOSS_ENEMY_HEALTH_MULTIPLER = 2f;

    public const int LEVELS_COUNT = 50;
    public const int DEVELOPED_LEVELS_COUNT = 35;

    public const int LIVES_COUNT = 20;
    public const int LIVES_COUNT_ENDLESS = 5;


    public const int LEVEL_FINISHED_TO_START_SHOW_AD = 3;
    public const int LEVEL_FINISHED_TO_SHOW_DEVELOPER_RATE_US = 10;
    public const int LEVEL_FINISHED_TO_SHOW_DEVELOPER_COMMUNITY_JOIN = 99;

    public const float SLOW_DURATION = 0.1f;
    public const float SLOW_RATIO = 0.6f;

    public const int LIGHTNING_ABILITY_PRICE = 25;

    /// <summary>
    /// Shared and writable, unlike the constants above, so any write changes it for every reader
    /// for the rest of the run.
    /// </summary>
    public static Vector3 FingerOffset = new Vector3(0, 2, 0);

    public static float GetWaveSpeedMultipler(WaveType type)
    {
        // Normal and any wave type not listed in the switch fall through to EnemyType.Normal,
        // which yields 1.
        EnemyType enemyType = EnemyType.Normal;
        switch (type)
        {
            case WaveType.Fast: enemyType = EnemyType.Fast; break;
            case WaveType.Slow: enemyType = EnemyType.Slow; break;
            case WaveType.Boss: enemyType = EnemyType.Boss; break;
        }
        return GetEnemySpeedMultipler(enemyType);
    }

    public static float GetEnemySpeedMultipler(EnemyType type)
    {
        switch (type)
        {
            case EnemyType.Normal: return 1;
            case EnemyType.Slow: return SLOW_ENEMY_SPEED_MULTIPLER;
            case EnemyType.Fast: return FAST_ENEMY_SPEED_MULTIPLER;
            // Strong enemies move at the boss speed, 0.5.
            case EnemyType.Strong: return BOSS_ENEMY_SPEED_MULTIPLER;
            case EnemyType.Boss: return BOSS_ENEMY_SPEED_MULTIPLER;
        }
        return 1;
    }

    /// <summary>
    /// waveEnemiesCount only affects Boss, whose multiplier grows linearly with it: a wave of 10
    /// enemies gives 0.59 * 10 = 5.9. Types not listed return 1.
    /// </summary>
    public static float GetEnemyHealthMultipler(EnemyType type, int waveEnemiesCount = 1)
    {
        switch (type)
        {
            case EnemyType.Normal: return 1;
            case EnemyType.Strong: return 1.2f;
            case EnemyType.Slow: return 2.62f;
            case EnemyType.SlowResist: return 0.86f;
            case EnemyType.Fast: return 0.6f;
            case EnemyType.Boss: return 0.59f * waveEnemiesCount;
        }
        return 1;
    }


    public static int GetEnemyDamage(EnemyType type)
    {
        // Every type other than Boss (5) and Slow (2) deals 1.
        switch (type)
        {
            case EnemyType.Normal: return 1;
            case EnemyType.Boss: return 5;
            case EnemyType.Slow: return 2;
        }
        return 1;
    }

    /// <summary>
    /// Gives the same values as GetWaveSpeedMultipler for Normal, Fast, Slow and Boss waves, but
    /// reads the constants directly instead of going through EnemyType.
    /// </summary>
    public static float GetWaveTypeSpeedMultipler(WaveType type)
    {
        switch (type)
        {
            case WaveType.Normal: return 1;
            case WaveType.Fast: return FAST_ENEMY_SPEED_MULTIPLER;
            case WaveType.Slow: return SLOW_ENEMY_SPEED_MULTIPLER;
            case WaveType.Boss: return BOSS_ENEMY_SPEED_MULTIPLER;
        }
        return 1;
    }

    public static int GetStartGold(int level)
    {
        // The table has 35 entries, so only levels 1 to 35 are valid, and 0 or anything above 35
        // throws IndexOutOfRangeException. For example, level 2 reads the second entry, 200.
        int[] levelGoldTable = new int[] { 100, 200, 100, 150, 100, 100, 150, 150, 100, 150, 100, 150, 100, 150, 150,
            100, 150, 100, 100, 150, 100, 100, 150, 100, 150, 100, 100, 100, 150, 150, 100, 100, 50, 100, 150 };

        return levelGoldTable[level - 1];
    }

    public static int GetTotalStartGold(int level)
    {
        int fromBonus = 0;
        // Only levels 2, 3 and 5 get a bonus on top of the table. Level 2 gives 200 + 100 = 300.
        switch (level)
        {
            case 2: fromBonus = 100; break;
            case 3: fromBonus = 50; break;
            case 5: fromBonus = 50; break;
        }

        return GetStartGold(level) + fromBonus;
    }

    public static int GetStarsCountForEndlessLevel(int number, int wavesNumber)
    {
        // Only endless levels 10, 20 and 30 award stars. The thresholds are 20 waves for 3 stars, 15
        // for 2 and 10 for 1, and anything else gives 0.
        if (number == 10 || number == 20 || number == 30)
        {
            if (wavesNumber >= 20)
                return 3;
            if (wavesNumber >= 15)
                return 2;
            if (wavesNumber >= 10)
                return 1;
        }
        return 0;
    }

    public static int GetStarsNeededForLevel(int number)
    {
        // The table has 50 entries, one per level up to LEVELS_COUNT. Level 1 reads index 0 and
        // needs 0 stars, and level 4 needs 4.
        int[] starsTable = new int[] { 0, 1, 2, 4, 6, 8, 9, 11, 13, 14, 16, 17, 19, 21, 22, 24, 26, 27, 29, 31, 32,
            34, 36, 37, 39, 41, 42, 44, 46, 48, 49, 51, 53, 55, 56, 58, 60, 62, 64, 66, 68, 71, 73, 76, 79, 82, 87,
            94, 105, 137 };

        return starsTable[number - 1];
    }

    public static int GetStarsNeededForTower(int number)
    {
        // Tower numbers run from 1 to 4, so number 2 needs 5 stars. GetLevelNeededForTower indexes
        // its table the same way.
        int[] starsTable = new int[] { 0, 5, 10, 15 };

        return starsTable[number - 1];
    }

    public static int GetLevelNeededForTower(int number)
    {
        int[] levelsTable = new int[] { 0, 3, 5, 7 };

        return levelsTable[number - 1];
    }

    public static int GetTowerOpened(int level)
    {
        // This check must come before level < 3, or level 2 would return 2 like level 1. The
        // results are: 1 gives 2, 2 gives 0, 3 gives 3, 4 to 6 give 4, 7 to 9 give 5, 10 to 14
        // give 6, and 15 and above give 7.
        if (level == 2)
            return 0;
        if (level < 3)
            return 2;
        if (level < 4)
            return 3;
        if (level <= 6)
            return 4;
        if (level <= 9)
            return 5;
        if (level <= 14)
            return 6;

        return 7;
    }

    public static int GetLevelNeededForTowerUpgrade(int number)
    {
        // Upgrade numbers run from 1 to 3, so number 3 needs level 10.
        int[] levelsTable = new int[] { 0, 5, 10 };

        return levelsTable[number - 1];
    }

    public static string GetCurrentPlatformAppLink()
    {
        // Returns the Android constant without checking the running platform.
        return ANDROID_APP_LINK;
    }

    public static string GetCurrentPlatformMiniTDLink()
    {
        return ANDROID_MINI_TD_APP_LINK;
    }
}
