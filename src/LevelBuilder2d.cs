/*
 * Turns a LevelData description into Unity scene objects: a grid of tile prefabs, enemy routes,
 * decorations and towers. BuildLevel is the entry point. It sets the field's world origin, builds
 * one PathFinder per route from the path lists, then walks every cell, including a margin of extra
 * cells around the field, and hands each cell's type to CreateObjectAtPosition. That method picks
 * and orients a prefab through an inspector-set lookup table or a large switch, and offsets the
 * result into the cell. Later calls to BuildCell and AddTower reuse the origin stored by
 * BuildLevel, and LevelGrid, Delegate and BuildTowersHelper are set by the caller beforehand.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelBuilder2d : MonoBehaviour
{
    // Temp data ===============================================================
    [SerializeField] private LevelObjectPrefabAndIDPair[] _gameObjectPrefabs;

    // Temp data end ===========================================================

    [Space(20)]
    [SerializeField] private GameObject _ground;
    [SerializeField] private GameObject _groundCorner;
    [SerializeField] private GameObject _groundDoubleCorner;
    [SerializeField] private GameObject _groundAllCorner;
    [SerializeField] private GameObject _green;

    [SerializeField] private GameObject _road;
    [SerializeField] private GameObject _roadCorner;

    [SerializeField] private GameObject _bridge;

    [SerializeField] private GameObject _borderTop1x2Left;
    [SerializeField] private GameObject _borderTop1x2Right;

    [SerializeField] private GameObject _borderTop2x1Left;
    [SerializeField] private GameObject _borderTop2x1Right;

    [SerializeField] private GameObject _borderCornerTop1x1Right;

    [SerializeField] private GameObject _borderCornerTop2x2Right;

    [SerializeField] private GameObject _borderCornerTop2x3Right;
    [SerializeField] private GameObject _borderCornerTop3x2Right;

    [SerializeField] private GameObject _borderCornerTop3x3Right;

    [SerializeField] private GameObject _borderCornerTop3x5Right;
    [SerializeField] private GameObject _borderCornerTop4x6Right;

    [SerializeField] private GameObject _borderCornerBottom1x1Right;

    [SerializeField] private GameObject _borderCornerBottom1x2Left;
    [SerializeField] private GameObject _borderCornerBottom1x2Right;

    [SerializeField] private GameObject _borderCornerBottom2x1Left;
    [SerializeField] private GameObject _borderCornerBottom2x1Right;

    [SerializeField] private GameObject _borderCornerBottom2x2Right;

    [SerializeField] private GameObject _borderCornerBottom3x2Right;
    [SerializeField] private GameObject _borderCornerBottom3x3Right;

    [SerializeField] private GameObject _borderCornerBottom4x2Right;
    [SerializeField] private GameObject _borderCornerBottom6x3Right;
    [SerializeField] private GameObject _borderCornerBottom6x4Right;

    [SerializeField] private GameObject _borderMiddle1x2;
    [SerializeField] private GameObject _borderMiddle1x3;

    [SerializeField] private GameObject _borderMiddle2x4;
    [SerializeField] private GameObject _borderMiddle2x5;
    [SerializeField] private GameObject _borderMiddle2x6;
    [SerializeField] private GameObject _borderMiddle2x7;

    [SerializeField] private GameObject _borderTop2x1;
    [SerializeField] private GameObject _borderTop3x1;
    [SerializeField] private GameObject _borderTop4x2;
    [SerializeField] private GameObject _borderTop5x2;
    [SerializeField] private GameObject _borderTop6x2;
    [SerializeField] private GameObject _borderTop7x2;
    [SerializeField] private GameObject _borderTop8x2;
    [SerializeField] private GameObject _borderTop9x2;
    [SerializeField] private GameObject _borderTop10x2;

    [SerializeField] private GameObject _borderBottom3x1;
    [SerializeField] private GameObject _borderBottom4x2;
    [SerializeField] private GameObject _borderBottom5x2;
    [SerializeField] private GameObject _borderBottom6x2;
    [SerializeField] private GameObject _borderBottom7x2;
    [SerializeField] private GameObject _borderBottom8x2;
    [SerializeField] private GameObject _borderBottom9x2;
    [SerializeField] private GameObject _borderBottom10x2;

    [SerializeField] private GameObject _borderInside2x2;
    [SerializeField] private GameObject _borderInside3x3;
    [SerializeField] private GameObject _borderInside4x4;

    [SerializeField] private GameObject _borderInsideTop2x1;
    [SerializeField] private GameObject _borderInsideTop2x2;
    [SerializeField] private GameObject _borderInsideTop2x3;
    [SerializeField] private GameObject _borderInsideTop2x4;

    [SerializeField] private GameObject _borderInsideBottom2x1;
    [SerializeField] private GameObject _borderInsideBottom2x2;
    [SerializeField] private GameObject _borderInsideBottom4x2;

    [SerializeField] private GameObject movePoint;
    [SerializeField] private GameObject startPoint;
    [SerializeField] private GameObject endPoint;
    [SerializeField] private GameObject dot;

    [SerializeField] private GameObject _tree1;
    [SerializeField] private GameObject _tree2;

    [SerializeField] private GameObject _smallTree1;
    [SerializeField] private GameObject _smallTree2;

    [SerializeField] private GameObject _stone;

    [SerializeField] private GameObject _smallIsland;
    [SerializeField] private GameObject _mediumIsland;

    [SerializeField] private GameObject _trainingTarget;

    /// <summary>
    /// World position of the field's top-left corner, set by BuildLevel. Until then it is (0, 0),
    /// so grid-to-world conversions done before any build are not centred.
    /// </summary>
    private Vector2 _levelPosition;
    /// <summary>
    /// Width of the margin of cells walked around each side of the field. The value 2 makes the
    /// loops cover two extra rows and columns on every side.
    /// </summary>
    private int _additionalCellsCount = 2;

    /// <summary>
    /// Built from _gameObjectPrefabs on the first BuildLevel call and read by
    /// CreateObjectAtPosition for every cell after that.
    /// </summary>
    private Dictionary<BlockType, LevelObjectPrefabWithSettings> _gameObjectPrefabsDictionary;

    /// <summary>
    /// LevelGrid is used without a null check, so it must be assigned before BuildLevel. Delegate
    /// is optional and is checked before each call. BuildTowersHelper must be set before any tower
    /// is created.
    /// </summary>
    [NonSerialized] public ILevelGridGeneratable LevelGrid;
    [NonSerialized] public ILevelBuilderDelegate Delegate;
    [NonSerialized] public TowersHelper BuildTowersHelper;

    /// <summary>
    /// Returns a [row, column] array holding the object made for each real field cell. Decorations
    /// and towers are appended to the optional lists when those lists are given.
    /// </summary>
    public GameObject[,] BuildLevel(LevelData levelData,
                                    List<GameObject> decorationObjectsList = null, List<GameObject> towerObjectsList = null)
    {
        // The pair array is cleared once the dictionary is built, so the dictionary is built on
        // the first BuildLevel call of this instance and kept for the later ones.
        if (_gameObjectPrefabs != null)
        {
            // Dictionary.Add throws on a repeated BlockType, so each type may appear only once in
            // the inspector array.
            _gameObjectPrefabsDictionary = new Dictionary<BlockType, LevelObjectPrefabWithSettings>();

            foreach (LevelObjectPrefabAndIDPair prefab in _gameObjectPrefabs)
            {
                LevelObjectPrefabWithSettings prefabWithSettings = new LevelObjectPrefabWithSettings{prefab = prefab.prefab, 
                                                                                                    isFlipped =prefab.isFlipped};
                _gameObjectPrefabsDictionary.Add(prefab.type, prefabWithSettings);
            }

            _gameObjectPrefabs = null;
        }

        LevelData.CellsRow[] field = levelData.field;

        // The width is taken from the first row, so the field needs at least one row, and every
        // row is read as if it were as long as the first.
        Vector2Int fieldSize = new Vector2Int(field[0].cells.Length, field.Length);

        LevelGrid.GenerateGrid(fieldSize);

        // The first index is the row (y) and the second is the column (x), matching the (row,
        // column) order used for grid positions everywhere in this class.
        GameObject[,] cells = new GameObject[fieldSize.y, fieldSize.x];

        // This puts the field's top-left corner half the field size away from the world origin,
        // which centres the field on (0, 0). Example: 5 columns and 3 rows give a corner at (-2.5,
        // 1.5).
        _levelPosition = new Vector2(-((float)fieldSize.x) / 2, ((float)fieldSize.y) / 2);
        Debug.Log(3);

        // Each path is a list of (row, column) grid cells that one route follows.
        Vector2Int[][] paths = new Vector2Int[4][];
        paths[0] = levelData.path1.ToArray();
        paths[1] = levelData.path2.ToArray();
        paths[2] = levelData.path3.ToArray();
        paths[3] = levelData.path4.ToArray();

        // Counts the non-empty path lists. The following loops then use this count as an upper
        // bound on the indices into paths.
        int numberOfRoutes = 0;
        if (paths[0].Length > 0) numberOfRoutes++;
        if (paths[1].Length > 0) numberOfRoutes++;
        if (paths[2].Length > 0) numberOfRoutes++;
        if (paths[3].Length > 0) numberOfRoutes++;

        Debug.Log($"Routes = {numberOfRoutes}");

        // Each PathFinder collects the world positions of one route's move points. A spawner cell
        // later receives its route's PathFinder.
        PathFinder[] pathFinders = new PathFinder[numberOfRoutes];
        for (int i = 0; i < numberOfRoutes; ++i)
        {
            pathFinders[i] = new PathFinder();
        }


        for (int i = 0; i < numberOfRoutes; ++i)
        {
            for(int j = 0; j < paths[i].Length; j++)
            {
                // Converts (row, column) to the world centre of the cell. With corner (-2.5, 1.5),
                // path cell (1, 2) gives x = -2.5 + 2 + 0.5 = 0 and y = 1.5 - 1 - 0.5 = 0.
                Vector3 currentPosition = new Vector3(_levelPosition.x + paths[i][j].y + 0.5f, _levelPosition.y - paths[i][j].x - 0.5f, 0);
                // Move points are numbered from 1, so a path of n cells is added under indices 1
                // to n.
                pathFinders[i].AddMovePoint(currentPosition, j+1);
            }
        }

        // Both limits are exclusive. With 5 columns, 3 rows and a margin of 2, x runs from -2 to 6
        // and y runs from -2 to 4.
        int y_limit = fieldSize.y + _additionalCellsCount;
        int x_limit = fieldSize.x + _additionalCellsCount;

        for (int y = -_additionalCellsCount; y < y_limit; y++)
        {
            for (int x = -_additionalCellsCount; x < x_limit; x++)
            {
                Vector3 currentPosition = new Vector3(_levelPosition.x + x + 0.5f, _levelPosition.y - y - 0.5f, 0);

                int objectType = 0;

                // Margin cells keep type 0, and CreateObjectAtPosition returns null for type 0.
                // Margin cells are also left out of the returned array and are not reported to
                // LevelGrid.
                bool isFakeCell = (y < 0 || x < 0 || y >= fieldSize.y || x >= fieldSize.x);

                if(!isFakeCell)
                    objectType = field[y].cells[x];

                GameObject createdCellObject;
                // Spawner and end-point types in this value range are given a route. The route is
                // chosen by the last decimal digit of the type value: a value ending in 2 uses
                // pathFinders[2].
                if (objectType >= (int)BlockType.Road10 &&
                    objectType <= (int)BlockType.Road20)
                {
                    createdCellObject = CreateObjectAtPosition(objectType, currentPosition,
                                                               pathFinders[objectType % 10]);
                }
                else
                {
                    createdCellObject = CreateObjectAtPosition(objectType, currentPosition);
                }

                // Only real cells are recorded. A cell of type 0 stores null here but is still
                // passed to LevelGrid.FillCell.
                if (!isFakeCell)
                {
                    cells[y, x] = createdCellObject;
                    // The grid is filled with (row, column), the same order as the cells array.
                    LevelGrid.FillCell(new Vector2Int(y, x), objectType);
                }
            }
        }


        // Decoration positions are used as world coordinates. They are not converted from grid
        // cells.
        LevelData.LevelObject[] objects = levelData.objects.ToArray();

        for (int b = 0; b < objects.Length; b++)
        {
            GameObject obj;
            obj = AddLevelObject((BlockType)objects[b].type, objects[b].position);

            if (decorationObjectsList != null)
                decorationObjectsList.Add(obj);
        }

        LevelData.TowerObject[] towers = levelData.towers.ToArray();

        for (int b = 0; b < towers.Length; b++)
        {
            Vector2Int position = towers[b].position;

            TowerController tower;
            // The Vector2Int argument selects the public grid overload, which centres multi-cell
            // towers. Level 1 means the tower is not upgraded.
            tower = AddTower(towers[b].type, 1, position, true);

            // The delegate hears about each tower as it is placed, before LevelBuildingFinished
            // below.
            if (Delegate != null) Delegate.TowerWasBuilt(tower, position);

            if (towerObjectsList != null)
            {
                towerObjectsList.Add(tower.gameObject);
            }
        }

        if (Delegate != null)
            Delegate.LevelBuildingFinished();

        return cells;
    }


    /// <summary>
    /// The grid position is (row, column). The offset is applied with x negated and y kept.
    /// Example: corner (-2.5, 1.5), cell (0, 0) and offset (0.5, 0.5) give (-2, 1.5) + (-0.5, 0.5)
    /// = (-2.5, 2).
    /// </summary>
    private Vector3 ConvertGridPositionToWorld(Vector2Int gridPosition, Vector2 offset)
    {
        Vector3 currentPosition = new Vector3(_levelPosition.x + gridPosition.y + 0.5f,
                                              _levelPosition.y - gridPosition.x - 0.5f, 0);

        return currentPosition + new Vector3(-offset.x, offset.y, 0);
    }

    public Vector2Int ConvertWorldPositionToGridPositionInCells(Vector3 worldPoint)
    {
        // Reads the origin set by the latest BuildLevel, so the result is only meaningful for the
        // current level.
        Debug.Log($"Level pos = {_levelPosition}");

        // Whole cells from the field's top-left corner, rounded down, so odd and even field sizes
        // both map. Example: an 8x6 field has its corner at (-4, 3).
        int x = Mathf.FloorToInt(worldPoint.x - _levelPosition.x);
        int y = Mathf.FloorToInt(_levelPosition.y - worldPoint.y);

        // Result is (row, column). Continuing the 8x6 example, world (-3.5, 2.5) gives (0, 0) and
        // world (0.5, -0.5) gives (3, 4).
        return new Vector2Int(y, x);
    }

    /// <summary>
    /// Returns null for type 0. Otherwise it returns a new object whose prefab position acts as an
    /// offset inside the cell at currentPosition. Spawner, end-point and tower types also create a
    /// road or ground tile under themselves through a recursive call.
    /// </summary>
    private GameObject CreateObjectAtPosition(int objectType, Vector3 currentPosition,
                                                PathFinder pathFinder = null, bool mergeToOneCell = false)
    {
        if (objectType == 0)
            return null;

        GameObject createdObject = null;

        // Types from the inspector table never reach the switch, so an entry there overrides any
        // hard-coded case for the same type.
        if(_gameObjectPrefabsDictionary.ContainsKey((BlockType)objectType))
        {
            createdObject = Instantiate(_gameObjectPrefabsDictionary[(BlockType)objectType].prefab);

            // Flipping mirrors both the sprite and the prefab's own x offset, so the mirrored art
            // still lines up inside the cell. Example: a prefab at x = 0.3 ends up at -0.3 before
            // the cell centre is added.
            if (_gameObjectPrefabsDictionary[(BlockType)objectType].isFlipped)
            {
                createdObject.GetComponent<SpriteRenderer>().flipX = !createdObject.GetComponent<SpriteRenderer>().flipX;
                createdObject.transform.position = new Vector3(-createdObject.transform.position.x, createdObject.transform.position.y, createdObject.transform.position.z);
            }
        }
        else
        {
            switch (objectType)
            {
                // Both road types share the straight road prefab. RoadY below is the same prefab
                // turned 90 degrees about z.
                case (int)BlockType.Road:
                case (int)BlockType.RoadUnlocked:
                    createdObject = Instantiate(_road);
                    break;
                case (int)BlockType.RoadY:
                    createdObject = Instantiate(_road);
                    createdObject.transform.Rotate(0, 0, 90);
                    break;
                // The four road corners and the ground corner groups each use one prefab. The
                // rotation about z, in steps of 90 degrees, picks the orientation.
                case (int)BlockType.RoadCornerPlus: // +
                    createdObject = Instantiate(_roadCorner);
                    createdObject.transform.Rotate(0, 0, 270);
                    break;
                case (int)BlockType.RoadCornerMinus: // -
                    createdObject = Instantiate(_roadCorner);
                    createdObject.transform.Rotate(0, 0, 180);
                    break;
                case (int)BlockType.RoadCornerC: // C
                    createdObject = Instantiate(_roadCorner);
                    break;
                case (int)BlockType.RoadCornerB: // B
                    createdObject = Instantiate(_roadCorner);
                    createdObject.transform.Rotate(0, 0, 90);
                    break;
                case (int)BlockType.Ground:
                    createdObject = Instantiate(_ground);
                    break;
                case (int)BlockType.GroundCornerA: // A
                    createdObject = Instantiate(_groundCorner);
                    createdObject.transform.Rotate(0, 0, 90);
                    break;
                case (int)BlockType.GroundCornerC: // C
                    createdObject = Instantiate(_groundCorner);
                    break;
                case (int)BlockType.GroundCornerD: // D
                    createdObject = Instantiate(_groundCorner);
                    createdObject.transform.Rotate(0, 0, 180);
                    break;
                case (int)BlockType.GroundCornerB: // B
                    createdObject = Instantiate(_groundCorner);
                    createdObject.transform.Rotate(0, 0, 270);
                    break;
                case (int)BlockType.GroundDCornerC: // 2C
                    createdObject = Instantiate(_groundDoubleCorner);
                    break;
                case (int)BlockType.GroundDCornerD: // 2D
                    createdObject = Instantiate(_groundDoubleCorner);
                    createdObject.transform.Rotate(0, 0, 180);
                    break;
                case (int)BlockType.GroundDCornerA: // 2A
                    createdObject = Instantiate(_groundDoubleCorner);
                    createdObject.transform.Rotate(0, 0, 90);
                    break;
                case (int)BlockType.GroundDCornerB: // 2B
                    createdObject = Instantiate(_groundDoubleCorner);
                    createdObject.transform.Rotate(0, 0, 270);
                    break;
                case (int)BlockType.GroundComplexCorner: // 4C
                    createdObject = Instantiate(_groundAllCorner);
                    break;
                case (int)BlockType.DecorationGreen:
                    createdObject = Instantiate(_green);
                    break;
                // Here flipX is set to true rather than toggled, and the prefab's x offset is not
                // mirrored, unlike the paired cases below.
                case (int)BlockType.TerrainBorderCornerTop1x1Left:
                    createdObject = Instantiate(_borderCornerTop1x1Right);
                    createdObject.GetComponent<SpriteRenderer>().flipX = true;
                    break;
                case (int)BlockType.TerrainBorderCornerTop1x1Right:
                    createdObject = Instantiate(_borderCornerTop1x1Right);
                    break;
                // Left and Right share the Right prefab. Only the Left variant toggles flipX and
                // negates the prefab's x offset.
                case (int)BlockType.TerrainBorderCornerTop2x2Left:
                case (int)BlockType.TerrainBorderCornerTop2x2Right:
                    createdObject = Instantiate(_borderCornerTop2x2Right);
                    if (objectType == (int)BlockType.TerrainBorderCornerTop2x2Left)
                    {
                        createdObject.GetComponent<SpriteRenderer>().flipX = !createdObject.GetComponent<SpriteRenderer>().flipX;
                        createdObject.transform.position = new Vector3(-createdObject.transform.position.x, createdObject.transform.position.y, createdObject.transform.position.z);
                    }

                    break;
                case (int)BlockType.TerrainBorderCornerTop2x3Left: // 403
                case (int)BlockType.TerrainBorderCornerTop2x3Right:
                    createdObject = Instantiate(_borderCornerTop2x3Right);
                    if (objectType == (int)BlockType.TerrainBorderCornerTop2x3Left)
                    {
                        createdObject.GetComponent<SpriteRenderer>().flipX = !createdObject.GetComponent<SpriteRenderer>().flipX;
                        createdObject.transform.position = new Vector3(-createdObject.transform.position.x, createdObject.transform.position.y, createdObject.transform.position.z);
                    }
                    break;
                case (int)BlockType.TerrainBorderCornerTop3x2Left: // 407
                case (int)BlockType.TerrainBorderCornerTop3x2Right:
                    createdObject = Instantiate(_borderCornerTop3x2Right);
                    if (objectType == (int)BlockType.TerrainBorderCornerTop3x2Left)
                    {
                        createdObject.GetComponent<SpriteRenderer>().flipX = !createdObject.GetComponent<SpriteRenderer>().flipX;
                        createdObject.transform.position = new Vector3(-createdObject.transform.position.x, createdObject.transform.position.y, createdObject.transform.position.z);
                    }
                    break;
                case (int)BlockType.TerrainBorderCornerTop3x3Left:
                    createdObject = Instantiate(_borderCornerTop3x3Right);
                    createdObject.GetComponent<SpriteRenderer>().flipX = !createdObject.GetComponent<SpriteRenderer>().flipX;
                    createdObject.transform.position = new Vector3(-createdObject.transform.position.x, createdObject.transform.position.y, createdObject.transform.position.z);
                    break;
                case (int)BlockType.TerrainBorderCornerTop3x3Right:
                    createdObject = Instantiate(_borderCornerTop3x3Right);
                    break;
                case (int)BlockType.TerrainBorderCornerTop3x5Left:
                    createdObject = Instantiate(_borderCornerTop3x5Right);
                    createdObject.GetComponent<SpriteRenderer>().flipX = !createdObject.GetComponent<SpriteRenderer>().flipX;
                    createdObject.transform.position = new Vector3(-createdObject.transform.position.x, createdObject.transform.position.y, createdObject.transform.position.z);
                    break;
                case (int)BlockType.TerrainBorderCornerTop3x5Right:
                    createdObject = Instantiate(_borderCornerTop3x5Right);
                    break;
                case (int)BlockType.TerrainBorderCornerTop4x6Left:
                case (int)BlockType.TerrainBorderCornerTop4x6Right:
                    createdObject = Instantiate(_borderCornerTop4x6Right);
                    if (objectType == (int)BlockType.TerrainBorderCornerTop4x6Left)
                    {
                        createdObject.GetComponent<SpriteRenderer>().flipX = !createdObject.GetComponent<SpriteRenderer>().flipX;
                        createdObject.transform.position = new Vector3(-createdObject.transform.position.x, createdObject.transform.position.y, createdObject.transform.position.z);
                    }
                    break;
                case (int)BlockType.TerrainBorderCornerBottom1x1Left:
                    createdObject = Instantiate(_borderCornerBottom1x1Right);
                    createdObject.GetComponent<SpriteRenderer>().flipX = true;
                    break;
                case (int)BlockType.TerrainBorderCornerBottom1x1Right:
                    createdObject = Instantiate(_borderCornerBottom1x1Right);
                    break;
                case (int)BlockType.TerrainBorderCornerBottom2x2Left:
                case (int)BlockType.TerrainBorderCornerBottom2x2Right:
                    createdObject = Instantiate(_borderCornerBottom2x2Right);
                    if (objectType == (int)BlockType.TerrainBorderCornerBottom2x2Left)
                    {
                        createdObject.GetComponent<SpriteRenderer>().flipX = !createdObject.GetComponent<SpriteRenderer>().flipX;
                        // This variant uses its own mirror formula. Example: a prefab x of 0.25
                        // becomes -2 * 0.25 - 0.5 = -1 rather than -0.25.
                        createdObject.transform.position = new Vector3(-2 * createdObject.transform.position.x - 0.5f, createdObject.transform.position.y, createdObject.transform.position.z);
                    }
                    break;
                case (int)BlockType.TerrainBorderCornerBottom4x2Left:
                case (int)BlockType.TerrainBorderCornerBottom4x2Right:
                    createdObject = Instantiate(_borderCornerBottom4x2Right);
                    if (objectType == (int)BlockType.TerrainBorderCornerBottom4x2Left)
                    {
                        createdObject.GetComponent<SpriteRenderer>().flipX = !createdObject.GetComponent<SpriteRenderer>().flipX;
                        createdObject.transform.position = new Vector3(-createdObject.transform.position.x, createdObject.transform.position.y, createdObject.transform.position.z);
                    }
                    break;
                case (int)BlockType.TerrainBorderCornerBottom6x3Left:
                case (int)BlockType.TerrainBorderCornerBottom6x3Right:
                    createdObject = Instantiate(_borderCornerBottom6x3Right);
                    if (objectType == (int)BlockType.TerrainBorderCornerBottom6x3Left)
                    {
                        createdObject.GetComponent<SpriteRenderer>().flipX = !createdObject.GetComponent<SpriteRenderer>().flipX;
                        createdObject.transform.position = new Vector3(-createdObject.transform.position.x, createdObject.transform.position.y, createdObject.transform.position.z);
                    }
                    break;
                case (int)BlockType.TerrainBorderCornerBottom6x4Left: // 346 347
                case (int)BlockType.TerrainBorderCornerBottom6x4Right:
                    createdObject = Instantiate(_borderCornerBottom6x4Right);
                    if (objectType == (int)BlockType.TerrainBorderCornerBottom6x4Left)
                    {
                        createdObject.GetComponent<SpriteRenderer>().flipX = !createdObject.GetComponent<SpriteRenderer>().flipX;
                        createdObject.transform.position = new Vector3(-createdObject.transform.position.x, createdObject.transform.position.y, createdObject.transform.position.z);
                    }
                    break;
                case (int)BlockType.TerrainBorderCornerBottom3x2Left:
                case (int)BlockType.TerrainBorderCornerBottom3x2Right:
                    createdObject = Instantiate(_borderCornerBottom3x2Right);
                    if (objectType == (int)BlockType.TerrainBorderCornerBottom3x2Left)
                    {
                        createdObject.GetComponent<SpriteRenderer>().flipX = !createdObject.GetComponent<SpriteRenderer>().flipX;
                        createdObject.transform.position = new Vector3(-createdObject.transform.position.x, createdObject.transform.position.y, createdObject.transform.position.z);
                    }
                    break;
                case (int)BlockType.TerrainBorderCornerBottom3x3Left: // 336
                case (int)BlockType.TerrainBorderCornerBottom3x3Right:
                    createdObject = Instantiate(_borderCornerBottom3x3Right);
                    if (objectType == (int)BlockType.TerrainBorderCornerBottom3x3Left)
                    {
                        createdObject.GetComponent<SpriteRenderer>().flipX = !createdObject.GetComponent<SpriteRenderer>().flipX;
                        // Same doubled mirror as the 2x2 bottom corner, with an extra shift of 1.
                        // Example: a prefab x of 0.5 becomes -2 * 0.5 - 1 = -2.
                        createdObject.transform.position = new Vector3(-2 * createdObject.transform.position.x - 1, createdObject.transform.position.y, createdObject.transform.position.z);
                    }
                    break;
                case (int)BlockType.TerrainBorderTop1x2Left:
                    createdObject = Instantiate(_borderTop1x2Left);
                    break;
                case (int)BlockType.TerrainBorderTop1x2Right:
                    createdObject = Instantiate(_borderTop1x2Right);
                    break;
                case (int)BlockType.TerrainBorderMiddle1x2Left:
                case (int)BlockType.TerrainBorderMiddle1x2Right:
                    createdObject = Instantiate(_borderMiddle1x2);
                    if (objectType == (int)BlockType.TerrainBorderMiddle1x2Left)
                    {
                        createdObject.GetComponent<SpriteRenderer>().flipX = !createdObject.GetComponent<SpriteRenderer>().flipX;
                        createdObject.transform.position = new Vector3(-createdObject.transform.position.x, createdObject.transform.position.y, createdObject.transform.position.z);
                    }
                    break;
                case (int)BlockType.TerrainBorderMiddle1x3Left:
                case (int)BlockType.TerrainBorderMiddle1x3Right:
                    createdObject = Instantiate(_borderMiddle1x3);
                    if (objectType == (int)BlockType.TerrainBorderMiddle1x3Left)
                    {
                        createdObject.GetComponent<SpriteRenderer>().flipX = !createdObject.GetComponent<SpriteRenderer>().flipX;
                        createdObject.transform.position = new Vector3(-createdObject.transform.position.x, createdObject.transform.position.y, createdObject.transform.position.z);
                    }
                    break;
                case (int)BlockType.TerrainBorderMiddle2x4Left:
                case (int)BlockType.TerrainBorderMiddle2x4Right:
                    createdObject = Instantiate(_borderMiddle2x4);
                    if (objectType == (int)BlockType.TerrainBorderMiddle2x4Left)
                    {
                        createdObject.GetComponent<SpriteRenderer>().flipX = !createdObject.GetComponent<SpriteRenderer>().flipX;
                        createdObject.transform.position = new Vector3(-createdObject.transform.position.x, createdObject.transform.position.y, createdObject.transform.position.z);
                    }
                    break;
                case (int)BlockType.TerrainBorderMiddle2x5Left:
                case (int)BlockType.TerrainBorderMiddle2x5Right:
                    createdObject = Instantiate(_borderMiddle2x5);
                    if (objectType == (int)BlockType.TerrainBorderMiddle2x5Left)
                    {
                        createdObject.GetComponent<SpriteRenderer>().flipX = !createdObject.GetComponent<SpriteRenderer>().flipX;
                        createdObject.transform.position = new Vector3(-createdObject.transform.position.x, createdObject.transform.position.y, createdObject.transform.position.z);
                    }
                    break;
                case (int)BlockType.TerrainBorderMiddle2x6Left:
                case (int)BlockType.TerrainBorderMiddle2x6Right:
                    createdObject = Instantiate(_borderMiddle2x6);
                    if (objectType == (int)BlockType.TerrainBorderMiddle2x6Left)
                    {
                        createdObject.GetComponent<SpriteRenderer>().flipX = !createdObject.GetComponent<SpriteRenderer>().flipX;
                        createdObject.transform.position = new Vector3(-createdObject.transform.position.x, createdObject.transform.position.y, createdObject.transform.position.z);
                    }
                    break;
                case (int)BlockType.TerrainBorderMiddle2x7Left:
                case (int)BlockType.TerrainBorderMiddle2x7Right:
                    createdObject = Instantiate(_borderMiddle2x7);
                    if (objectType == (int)BlockType.TerrainBorderMiddle2x7Left)
                    {
                        createdObject.GetComponent<SpriteRenderer>().flipX = !createdObject.GetComponent<SpriteRenderer>().flipX;
                        createdObject.transform.position = new Vector3(-createdObject.transform.position.x, createdObject.transform.position.y, createdObject.transform.position.z);
                    }
                    break;
                // These bordered pieces have separate Left and Right prefabs, so no flipping is
                // applied.
                case (int)BlockType.TerrainBorderCornerBottom1x2Left:
                    createdObject = Instantiate(_borderCornerBottom1x2Left);
                    break;
                case (int)BlockType.TerrainBorderCornerBottom1x2Right:
                    createdObject = Instantiate(_borderCornerBottom1x2Right);
                    break;
                case (int)BlockType.TerrainBorderTop2x1Left:
                    createdObject = Instantiate(_borderTop2x1Left);
                    break;
                case (int)BlockType.TerrainBorderTop2x1Right:
                    createdObject = Instantiate(_borderTop2x1Right);
                    break;
                case (int)BlockType.TerrainBorderCornerBottom2x1Left:
                    createdObject = Instantiate(_borderCornerBottom2x1Left);
                    break;
                case (int)BlockType.TerrainBorderCornerBottom2x1Right:
                    createdObject = Instantiate(_borderCornerBottom2x1Right);
                    break;
                // Only Left variants of the bottom borders are listed. A Right variant value would
                // fall through to the default branch.
                case (int)BlockType.TerrainBorderBottom3x1Left:
                    createdObject = Instantiate(_borderBottom3x1);
                    break;
                case (int)BlockType.TerrainBorderBottom4x2Left:
                    createdObject = Instantiate(_borderBottom4x2);
                    break;
                case (int)BlockType.TerrainBorderBottom5x2Left:
                    createdObject = Instantiate(_borderBottom5x2);
                    break;
                case (int)BlockType.TerrainBorderBottom6x2Left:
                    createdObject = Instantiate(_borderBottom6x2);
                    break;
                case (int)BlockType.TerrainBorderBottom7x2Left:
                    createdObject = Instantiate(_borderBottom7x2);
                    break;
                case (int)BlockType.TerrainBorderBottom8x2Left:
                    createdObject = Instantiate(_borderBottom8x2);
                    break;
                case (int)BlockType.TerrainBorderBottom9x2Left:
                    createdObject = Instantiate(_borderBottom9x2);
                    break;
                case (int)BlockType.TerrainBorderBottom10x2Left:
                    createdObject = Instantiate(_borderBottom10x2);
                    break;
                case (int)BlockType.TerrainBorderTop2x1Start:
                    createdObject = Instantiate(_borderTop2x1);
                    break;
                case (int)BlockType.TerrainBorderTop3x1Start: // 373
                    createdObject = Instantiate(_borderTop3x1);
                    break;
                case (int)BlockType.TerrainBorderTop4x2Start:
                    createdObject = Instantiate(_borderTop4x2);
                    break;
                case (int)BlockType.TerrainBorderTop5x2Start:
                    createdObject = Instantiate(_borderTop5x2);
                    break;
                case (int)BlockType.TerrainBorderTop6x2Start:
                    createdObject = Instantiate(_borderTop6x2);
                    break;
                case (int)BlockType.TerrainBorderTop7x2Start:
                    createdObject = Instantiate(_borderTop7x2);
                    break;
                case (int)BlockType.TerrainBorderTop8x2Start:
                    createdObject = Instantiate(_borderTop8x2);
                    break;
                case (int)BlockType.TerrainBorderTop9x2Start:
                    createdObject = Instantiate(_borderTop9x2);
                    break;
                case (int)BlockType.TerrainBorderTop10x2Start:
                    createdObject = Instantiate(_borderTop10x2);
                    break;
                case (int)BlockType.TerrainBorder2x2Inside:
                    createdObject = Instantiate(_borderInside2x2);
                    break;
                case (int)BlockType.TerrainBorder3x3Inside:
                    createdObject = Instantiate(_borderInside3x3);
                    break;
                case (int)BlockType.TerrainBorder4x4Inside:
                    createdObject = Instantiate(_borderInside4x4);
                    break;
                case (int)BlockType.TerrainBorderInnerTop2x1Start:
                    createdObject = Instantiate(_borderInsideTop2x1);
                    break;
                case (int)BlockType.TerrainBorderInnerTop2x2Start:
                    createdObject = Instantiate(_borderInsideTop2x2);
                    break;
                case (int)BlockType.TerrainBorderInnerTop2x3Start:
                    createdObject = Instantiate(_borderInsideTop2x3);
                    break;
                case (int)BlockType.TerrainBorderInnerTop2x4Start:
                    createdObject = Instantiate(_borderInsideTop2x4);
                    break;
                case (int)BlockType.TerrainBorderInnerBottom2x1Start:
                    createdObject = Instantiate(_borderInsideBottom2x1);
                    break;
                case (int)BlockType.TerrainBorderInnerBottom2x2Start:
                    createdObject = Instantiate(_borderInsideBottom2x2);
                    break;
                case (int)BlockType.TerrainBorderInnerBottom4x2Start:
                    createdObject = Instantiate(_borderInsideBottom4x2);
                    break;


                // The four spawner types differ only in which route BuildLevel passes in through
                // pathFinder.
                case (int) BlockType.Road10:
                case (int) BlockType.Road11:
                case (int) BlockType.Road12:
                case (int) BlockType.Road13:

                    // The direction is set from the route's move point 1 compared with this cell's
                    // centre. It is only computed when a route is supplied.
                    int directionSpawner = 0;
                    if (pathFinder != null)
                    {
                        Vector2 second_point = pathFinder.GetMovePoint(1);

                        if (second_point.x == currentPosition.x)
                        {
                            if (second_point.y < currentPosition.y)
                            {
                                // up
                                directionSpawner = 0;
                            }
                            else
                            {
                                // down
                                directionSpawner = 2;
                            }
                        } else if (second_point.x > currentPosition.x)
                        {
                            // right
                            directionSpawner = 1;
                        } else
                        {
                            // left
                            directionSpawner = 3;
                        }
                    }

                    // A road is made under the spawner. It is created with its own position offset,
                    // independent of this object.
                    GameObject roadForSpawner = CreateObjectAtPosition((int)BlockType.Road, currentPosition,
                                                                       pathFinder, mergeToOneCell: false);
                    // The start-point object is created after its road, so the road is made first
                    // and the spawner sits on top of it.
                    createdObject = Instantiate(startPoint);

                    // Through BuildCell the pathFinder is null, so the spawner is handed a null
                    // route in that case.
                    EnemySpawner spawner = createdObject.GetComponent<EnemySpawner>();
                    spawner.SetMovePointsKeeper(pathFinder);

                    // With mergeToOneCell the spawner becomes a child of its road, so the two move
                    // and are destroyed together as one cell object.
                    if (mergeToOneCell)
                        createdObject.transform.SetParent(roadForSpawner.transform);

                    break;
                // The end point is built the same way as a spawner, with a road beneath it, but no
                // route is handed to it.
                case (int) BlockType.Road20:

                    GameObject roadForEnd = CreateObjectAtPosition((int)BlockType.Road, currentPosition, pathFinder, mergeToOneCell: false);
                    createdObject = Instantiate(endPoint);

                    if (mergeToOneCell)
                        createdObject.transform.SetParent(roadForEnd.transform);

                    break;
                // Every value with no case above ends up here. It logs an error and then still
                // builds a ground tile plus a tower decoded from the value.
                default:
                    Debug.LogError("Towers not allowed");
                    Debug.Log($"Trying to build tower. Object Type = {(BlockType)objectType}");
                    GameObject backgroundForTower = CreateObjectAtPosition((int)BlockType.Ground, currentPosition, pathFinder, mergeToOneCell: false);

                    // The tower kind is the tens digit above 200 and the level is the last digit.
                    // Example: 213 gives (213 - 200) / 10 = 1 and 213 % 10 = 3.
                    TowerTypes towerType = (TowerTypes)((objectType - 200) / 10);
                    int towerLevel = objectType % 10;

                    // The tower is shifted by half of its extra size on both axes. Example: a 2x2
                    // tower at (0, 0) is placed at (0.5, 0.5).
                    Vector2 position = new Vector2(currentPosition.x, currentPosition.y) + 
                        ((Vector2)TowersHelper.GetSize(towerType) - Vector2.one) / 2;
                    TowerController tower = AddTower(towerType, towerLevel, position, true);
                    createdObject = tower.gameObject;

                    // The delegate receives the (row, column) cell derived from the cell centre,
                    // not from the shifted tower position.
                    if (Delegate != null) Delegate.TowerWasBuilt(tower, ConvertWorldPositionToGridPositionInCells(currentPosition));

                    if (mergeToOneCell)
                        createdObject.transform.SetParent(backgroundForTower.transform);
                        
                    break;
            }
        }

        // Types in the TowerSimple1 to TowerSniper3 value range are skipped below, because
        // AddTower has already placed them in world space.
        bool isEnvironment = (objectType >= (int)BlockType.TowerSimple1 && objectType <= (int)BlockType.TowerSniper3);

        // Adds the cell centre to the prefab's stored position. Example: a prefab at (0, 0.25)
        // built at (1.5, -0.5) ends up at (1.5, -0.25).
        if(!isEnvironment)
            createdObject.transform.localPosition = createdObject.transform.localPosition + currentPosition;

        return createdObject;
    }

    /// <summary>
    /// Runs the same creation path with no route and with mergeToOneCell set, so helper tiles are
    /// parented under the object they support.
    /// </summary>
    private GameObject CreateObjectInsideCellAtPosition(int objectType, Vector3 currentPosition)
    {
        return CreateObjectAtPosition(objectType, currentPosition, null, true);
    }

    /// <summary>
    /// Builds a single cell after the level exists. It uses the origin from the last BuildLevel and
    /// does not update LevelGrid.
    /// </summary>
    public GameObject BuildCell(int objectType, Vector2Int gridPosition)
    {
        Vector3 currentPosition = ConvertGridPositionToWorld(gridPosition, Vector2.zero);

        return CreateObjectInsideCellAtPosition(objectType, currentPosition);
    }

    /// <summary>
    /// The grid position is (row, column). The tower is centred over its footprint by an offset of
    /// (size - 1) / 2. Example: size (2, 2) gives an offset of (0.5, 0.5), while size (1, 1) gives
    /// none.
    /// </summary>
    public TowerController AddTower(TowerTypes towerType, int level, Vector2Int gridPosition, bool activate)
    {
        Vector2Int size = TowersHelper.GetSize(towerType);
        Vector3 currentPosition = ConvertGridPositionToWorld(gridPosition, ((Vector2)size - Vector2.one) / 2);

        return AddTower(towerType, level, (Vector2)currentPosition, activate);
    }

    /// <summary>
    /// Creates the tower from BuildTowersHelper's prefab and places it at a world position, with no
    /// cell offset added.
    /// </summary>
    private TowerController AddTower(TowerTypes towerType, int level, Vector2 position, bool activate)
    {
        GameObject createdTower = Instantiate(BuildTowersHelper.GetTowerPrefab(towerType));
        createdTower.transform.position = position;

        TowerController tower = createdTower.GetComponent<TowerController>();

        // Level 1 is the prefab's starting level, so Upgrade is only called for higher levels,
        // with the target level passed in.
        if(level > 1)
            tower.Upgrade(level);

        // Activation is left to the caller, so a tower can be created without being activated.
        if(activate)
            tower.Activate();

        return tower;
    }

    /// <summary>
    /// Creates one decoration at a world position. Six BlockType values are handled here.
    /// </summary>
    public GameObject AddLevelObject(BlockType type, Vector2 position)
    {
        GameObject createdObject = null;

        switch (type)
        {
            case BlockType.Tree:
                // Each tree picks one of two prefabs with equal chance, so repeated builds of one
                // level can differ in looks.
                createdObject = (UnityEngine.Random.value < 0.5f) ? Instantiate(_tree1) : Instantiate(_tree2);
                break;
            case BlockType.SmallTree:
                createdObject = (UnityEngine.Random.value < 0.5f) ? Instantiate(_smallTree1) : Instantiate(_smallTree2);
                break;
            case BlockType.Stone:
                createdObject = Instantiate(_stone);
                break;
            case BlockType.SmallIsland:
                createdObject = Instantiate(_smallIsland);
                break;
            case BlockType.MediumIsland:
                createdObject = Instantiate(_mediumIsland);
                break;
            case BlockType.TrainingTarget:
                createdObject = Instantiate(_trainingTarget);
                break;
            default:
                break;
        }

        // The Vector2 becomes a Vector3 with z = 0, which replaces any position stored on the
        // prefab.
        createdObject.transform.position = position;
        return createdObject;
    }

    public void SetLevelData(LevelData levelData)
    {
    }

    /// <summary>
    /// Takes effect on the next BuildLevel call. A count of 0 makes the loops cover only the real
    /// field cells.
    /// </summary>
    public void SetAdditionalFakeCellsCount(int count)
    {
        _additionalCellsCount = count;
    }
}
