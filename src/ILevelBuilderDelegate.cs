/*
 * Level building callbacks: each built tower with its grid cell, then completion.
 */
using UnityEngine;

public interface ILevelBuilderDelegate
{
    void TowerWasBuilt(TowerController tower, Vector2Int gridPosition);
    void LevelBuildingFinished();
}
