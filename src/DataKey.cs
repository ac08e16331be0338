/// <summary>
/// Progress values kept by GameData. LevelStars and EndlessLevelWave are stored per level.
/// </summary>
public enum DataKey
{
    LevelFinished,
    TotalStars,
    TowerOpened,
    UpgradeOpened,
    DeveloperRateUsShowed,
    DeveloperCommunityJoinShowed,
    NoAd,
    CrystalsCount,
    LevelStars,
    EndlessLevelWave
}
