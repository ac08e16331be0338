/// <summary>
/// The game's answers to the HUD buttons.
/// </summary>
public interface IInterfaceControllerDelegate
{
    void BuyTower();
    bool PreviewTower(int type);
    void DeselectTower();
    void UpgradeTower();
    void SellTower();
    /// <summary>
    /// Returns the new speed as a 1-based index.
    /// </summary>
    int ChangeSpeed();
    void RestartGame();
    void MainMenuClicked();
    void PauseGame(bool pause);
    void NextLevelClicked();
    void TowerDragStarted(int number);
}
