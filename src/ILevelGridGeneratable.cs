using UnityEngine;

/// <summary>
/// The grid LevelBuilder2d fills while building: size is (columns, rows), positions are (row, column).
/// </summary>
public interface ILevelGridGeneratable
{
    void GenerateGrid(Vector2Int size);
    void FillCell(Vector2Int position, int type);
}
