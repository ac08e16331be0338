/*
 * Stores player progress in PlayerPrefs, read and written through integer getters and setters
 * chosen by DataKey. Keys that need no extra argument use the one-argument GetData and SetData.
 * The per-level keys LevelStars and EndlessLevelWave take a level number, which is appended to the
 * PlayerPrefs key name. Most setters can only raise a stored value, while CrystalsCount is
 * overwritten. TotalStars, TowerOpened and UpgradeOpened are computed on read, and the star total
 * is cached in a static field that the per-level setter clears.
 */
using System;
using UnityEngine;

public class GameData
{
    /// <summary>
    /// Cached sum of level stars, where -1 means the cache is stale and the next TotalStars read
    /// recomputes it.
    /// </summary>
    private static int TotalStarsSavedValue = -1;

    private static int CalculateTotalStars() 
    {
        int totalStars = 0;
        // Sums levels 1 to LEVELS_COUNT only. Stars saved for a level number outside that range
        // never count toward the total.
        for (int i = 1; i <= Constants.LEVELS_COUNT; i++) 
        {
            totalStars += GameData.GetData(DataKey.LevelStars, i);
        }
        // Keeps the sum so later TotalStars reads skip this PlayerPrefs loop until a star record
        // rises.
        GameData.TotalStarsSavedValue = totalStars;
        return totalStars;
    }

    public static int GetData(DataKey key) 
    {
        switch (key) {
            case DataKey.LevelFinished:
                return PlayerPrefs.GetInt("LevelFinished", 0);
            case DataKey.TotalStars:
                if (GameData.TotalStarsSavedValue != -1) {
                    return GameData.TotalStarsSavedValue;
                } else {
                    return GameData.CalculateTotalStars();
                }
            case DataKey.TowerOpened:
                // Compares the next level to play (finished + 1) against each tower threshold,
                // counting down from 4 until one is met. For example, with LevelFinished 2 the
                // loop tests level 3.
                int levelFinished = GameData.GetData(DataKey.LevelFinished) + 1;
                int answerTowerOpen = 4;
                while (levelFinished < Constants.GetLevelNeededForTower(answerTowerOpen)) {
                    answerTowerOpen--;
                }
                return answerTowerOpen;
            case DataKey.UpgradeOpened:
                // Same scheme for upgrades, counting down from 3 against the upgrade thresholds.
                int levelFinished2 = GameData.GetData(DataKey.LevelFinished) + 1;
                int answerUpgradeOpen = 3;
                while (levelFinished2 < Constants.GetLevelNeededForTowerUpgrade(answerUpgradeOpen)) {
                    answerUpgradeOpen--;
                }
                return answerUpgradeOpen;
            case DataKey.DeveloperRateUsShowed:
                return PlayerPrefs.GetInt("DeveloperRateUsShowed", 0);
            case DataKey.DeveloperCommunityJoinShowed:
                return PlayerPrefs.GetInt("DeveloperCommunityJoinShowed", 0);
            case DataKey.NoAd:
                return PlayerPrefs.GetInt("NoAd", 0);
            case DataKey.CrystalsCount:
                return PlayerPrefs.GetInt("CrystalsCount", 0);
            default:
                // Per-level keys land here and throw, because they need a level number.
                throw new Exception("Need additionalData. Try GetData(DataKey key, int additionalData) method");
        }
    }

    public static int GetData(DataKey key, int additionalData) 
    {
        switch (key) {
            case DataKey.LevelStars:
                // Key name is the prefix plus the number, so level 7 reads "LevelStars7", and an
                // unsaved level reads 0.
                return PlayerPrefs.GetInt("LevelStars" + additionalData.ToString(), 0);
            case DataKey.EndlessLevelWave:
                return PlayerPrefs.GetInt("EndlessLevelWave" + additionalData.ToString(), 0);
            default:
                throw new Exception("Try GetData(DataKey key) method");
        }
    }

    public static void SetData(DataKey key, int value) 
    {
        switch (key) {
            case DataKey.LevelFinished:
                // Writes only when the new value exceeds the stored one, so progress and flags
                // never go back. Setting 0 over a stored 1 does nothing.
                if (GameData.GetData(key) < value) {
                    PlayerPrefs.SetInt("LevelFinished", value);
                }
                break;

            case DataKey.DeveloperRateUsShowed:
                if (GameData.GetData(key) < value) {
                    PlayerPrefs.SetInt("DeveloperRateUsShowed", value);
                }
                break;

            case DataKey.DeveloperCommunityJoinShowed:
                if (GameData.GetData(key) < value) {
                    PlayerPrefs.SetInt("DeveloperCommunityJoinShowed", value);
                }
                break;

            case DataKey.NoAd:
                if (GameData.GetData(key) < value) {
                    PlayerPrefs.SetInt("NoAd", value);
                }
                break;

            case DataKey.CrystalsCount:
                // Unlike the other keys, written unconditionally, so the count can fall.
                PlayerPrefs.SetInt("CrystalsCount", value);
                break;

            case DataKey.TotalStars:
            case DataKey.TowerOpened:
            case DataKey.UpgradeOpened:
                // These values are computed in GetData and have no PlayerPrefs entry to write.
                throw new Exception("This property is read only");
            default:
                throw new Exception("Need additionalData. Try GetData(DataKey key, int additionalData) method");
        }
    }

    public static void SetData(DataKey key, int additionalData, int value) 
    {
        switch (key) {
            case DataKey.LevelStars:
                // A lower or equal star count leaves both the record and the cache untouched.
                if (GameData.GetData(key, additionalData) < value) {
                    PlayerPrefs.SetInt("LevelStars" + additionalData.ToString(), value);
                    // Marks the cached total stale so the next TotalStars read picks up the higher
                    // count.
                    GameData.TotalStarsSavedValue = -1;
                }
                break;

            case DataKey.EndlessLevelWave:
                if (GameData.GetData(key, additionalData) < value) {
                    PlayerPrefs.SetInt("EndlessLevelWave" + additionalData.ToString(), value);
                }
                break;
            default:
                throw new Exception("Try GetData(DataKey key) method");
        }
    }
}
