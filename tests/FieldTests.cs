using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The field: routes, cells and world places, the editor's autocomplete, where a tower fits, and what it sells for.
public class FieldTests
{
    [Fact]
    public void PathFinderKeepsPointsByNumberAndStopsAtTheLast()
    {
        var path = new PathFinder();
        // Added out of order: points are kept by their number, not by the order they came in.
        path.AddMovePoint(new Vector3(3, 0), 2);
        path.AddMovePoint(new Vector3(0, 1), 1);
        Assert.Equal(new Vector3(0, 1), path.GetMovePoint(1));
        // A number past the last point gives the last point.
        Assert.Equal(new Vector3(3, 0), path.GetMovePoint(7));
        Assert.Equal(new Vector3(3, 0), path.GetLastMovePoint());
    }

    [Fact]
    public void LevelBuilderPlacesCellsAndTowersAndFindsTheCellOfAPoint()
    {
        Play.Fresh();
        Play.Level(1, true, new[] { Play.Wave(1) });
        Play.Start(1);
        var builder = Object.FindObjectOfType<LevelBuilder2d>();

        Assert.Equal(new Vector3(-4, 0), Object.FindObjectOfType<EnemySpawner>().transform.position);
        Assert.Equal(new Vector3(4, 0), Object.FindObjectOfType<EndPoint>().transform.position);
        TowerController simple = builder.AddTower(TowerTypes.Simple, 1, new Vector2Int(1, 4), true);
        // Selected before its Start has run.
        simple.SetSelected(true);
        Assert.Equal(new Vector3(0, 1), simple.transform.position);
        // Taller towers reach up from their cell, wider ones left.
        Assert.Equal(new Vector3(0, 1.5f), builder.AddTower(TowerTypes.Big, 1, new Vector2Int(1, 4), true).transform.position);
        Assert.Equal(new Vector3(-0.5f, 1), builder.AddTower(TowerTypes.Electro, 1, new Vector2Int(1, 4), true).transform.position);
        Assert.Equal(new Vector2Int(1, 4), builder.ConvertWorldPositionToGridPositionInCells(new Vector3(0, 1)));
        // Here cell (row, column) sits at (column - 4, 2 - row), so (-4, -2) is row 4, column 0.
        Assert.Equal(new Vector2Int(4, 0), builder.ConvertWorldPositionToGridPositionInCells(new Vector3(-4, -2)));
        // Built again, on a field of even size.
        builder.BuildLevel(new LevelData(8, 6));
        // With 8 columns and 6 rows the centre falls between cells: column 4 is at x = 4 - 3.5 =
        // 0.5, row 3 at y = 2.5 - 3 = -0.5.
        Assert.Equal(new Vector2Int(3, 4), builder.ConvertWorldPositionToGridPositionInCells(new Vector3(0.5f, -0.5f)));
    }

    [Fact]
    public void AutoCompleteShapesRoadsAndGroundEdgesByTheirNeighbours()
    {
        LevelData.CellsRow Row(params int[] cells) => new LevelData.CellsRow { cells = cells };
        // 0 is empty, 1 road and 2 ground; each is shaped by its neighbours.
        LevelData.CellsRow[] field = LevelAutoComplete.AutoComplete(new[] { Row(1, 1, 0, 2), Row(0, 1, 0, 2), Row(2, 2, 2, 2) });

        BlockType[] Cells(int row) => field[row].cells.Select(c => (BlockType)c).ToArray();
        Assert.Equal(new[] { BlockType.Road, BlockType.RoadCornerPlus, BlockType.None, BlockType.GroundDCornerC }, Cells(0));
        Assert.Equal(new[] { BlockType.None, BlockType.RoadY, BlockType.None, BlockType.Ground }, Cells(1));
        Assert.Equal(new[] { BlockType.GroundDCornerA, BlockType.Ground, BlockType.Ground, BlockType.GroundCornerD }, Cells(2));

        // Ground edges and decorations take a tower; roads and empty cells do not.
        Assert.True(LevelAutoComplete.IsPlaceToBuild((int)BlockType.GroundDCornerC));
        Assert.True(LevelAutoComplete.IsPlaceToBuild((int)BlockType.DecorationGreen));
        Assert.False(LevelAutoComplete.IsPlaceToBuild((int)BlockType.Road10));
        Assert.False(LevelAutoComplete.IsPlaceToBuild((int)BlockType.None));
    }

    /// <summary>
    /// Records where a tower was placed, counts refused clicks, and reports one cell as taken.
    /// </summary>
    class Clicks : ILevelGridDelegate
    {
        public readonly List<Vector2Int> Built = new List<Vector2Int>();
        public int Refused;
        /// <summary>
        /// (-1, -1) lies on no grid, so no cell is taken until this is set.
        /// </summary>
        public Vector2Int Busy = new Vector2Int(-1, -1);
        public void GridClicked(Vector3 cellPosition, Vector3 clickPosition, Vector2Int gridPosition, BlockType type) => Built.Add(gridPosition);
        public void GridClickedOutside() => Refused++;
        public bool IsCellEmpty(Vector2Int gridPosition) => gridPosition != Busy;
    }

    // A tower dragged over a 5 by 3 grid, released a finger's height below its cell.
    [Fact]
    public void EditorGridRefusesAFootprintOverRoadTakenCellsOrOffTheGrid()
    {
        Play.Fresh();
        // Tagged MainCamera so that Camera.main finds it for turning taps into world points.
        new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" }.transform.position = new Vector3(0, 0, -10);
        var grid = new GameObject("EditorGrid", typeof(EditorGrid), typeof(BoxCollider2D)).GetComponent<EditorGrid>();
        // Large enough that a tap well off the grid still reaches it and is refused, rather than
        // missing it.
        grid.GetComponent<BoxCollider2D>().size = new Vector2(100, 100);
        Transform cursor = new GameObject("Cursor", typeof(SpriteRenderer)).transform;
        Engine.Step();
        var clicks = new Clicks();
        grid.SetDelegate(clicks);
        grid.GenerateGrid(new Vector2Int(5, 3));
        for (int row = 0; row < 3; row++)
        {
            for (int column = 0; column < 5; column++)
            {
                // FillCell takes (row, column).
                grid.FillCell(new Vector2Int(row, column), (int)BlockType.Ground);
            }
        }
        grid.FillCell(new Vector2Int(1, 1), (int)BlockType.Road);
        grid.FillCell(new Vector2Int(0, 3), (int)BlockType.Road);
        // With no cursor, as in the editor, a click off the grid is refused.
        Play.Do("tap 9 9");
        Assert.Equal(1, clicks.Refused);
        grid.SetCursorTransform(cursor);
        grid.SetTowerCursorTransform(new GameObject("TowerCursor", typeof(SpriteRenderer)).transform);
        grid.SetCursorRangeTransform(new GameObject("Range", typeof(SpriteRenderer)).transform);
        grid.SetCursorActive(true);

        grid.SetCursorSizeAndRange(new Vector2Int(2, 1), 1);
        Play.Do("tap 0.1 -2");
        Assert.Equal(new[] { new Vector2Int(1, 3) }, clicks.Built);
        clicks.Busy = new Vector2Int(1, 2);
        // Each is refused: the cell (1, 2) is now taken, then the footprint lies over the road at
        // (1, 1), then it reaches past column 0.
        Play.Do("tap 0.1 -2", "tap -1.9 -2", "tap -2.9 -2");
        grid.SetCursorSizeAndRange(new Vector2Int(1, 2), 1);
        // Two cells tall, over the road at (0, 3).
        Play.Do("tap 1.1 -1.4");
        Assert.Single(clicks.Built);
        // One click off the grid and four footprints refused.
        Assert.Equal(5, clicks.Refused);
    }

    [Fact]
    public void SellPriceIsHalfOfAllPaidRoundedDownToTens()
    {
        // A simple tower costs 50: half is 25, rounded down to 20.
        Assert.Equal(20, TowersHelper.GetSellPrice(TowerTypes.Simple, 1));
        Assert.Equal(550, TowersHelper.GetSellPrice(TowerTypes.Sniper, 3));
    }
}
