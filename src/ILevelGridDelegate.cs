/*
 * Grid callbacks: cell clicks with positions and type, outside clicks, cell emptiness.
 */
using UnityEngine;

public interface ILevelGridDelegate
{
    void GridClicked(Vector3 cellPosition, Vector3 clickPosition, Vector2Int gridPosition, BlockType type);
    void GridClickedOutside();
    bool IsCellEmpty(Vector2Int gridPosition);
}
