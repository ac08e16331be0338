using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A level file as JsonUtility reads and writes it. field is indexed [row].cells[column]; path and
/// tower positions are (row, column); decorations keep their world position.
/// </summary>
[Serializable]
public class LevelData
{
    [Serializable]
    public class CellsRow
    {
        public int[] cells;
    }

    [Serializable]
    public class LevelObject
    {
        public int type;
        public Vector2 position;
    }

    [Serializable]
    public class TowerObject
    {
        public TowerTypes type;
        public Vector2Int position;
    }

    public CellsRow[] field;
    public List<Vector2Int> path1;
    public List<Vector2Int> path2;
    public List<Vector2Int> path3;
    public List<Vector2Int> path4;
    public List<LevelObject> objects;
    public List<TowerObject> towers;
    public List<Wave> waves;

    /// <summary>
    /// A blank field of height rows by width cells, all 0, with empty lists.
    /// </summary>
    public LevelData(int width, int height)
    {
        field = new CellsRow[height];
        for (int i = 0; i < height; i++)
        {
            field[i] = new CellsRow { cells = new int[width] };
        }
        path1 = new List<Vector2Int>();
        path2 = new List<Vector2Int>();
        path3 = new List<Vector2Int>();
        path4 = new List<Vector2Int>();
        objects = new List<LevelObject>();
        towers = new List<TowerObject>();
        waves = new List<Wave>();
    }
}
