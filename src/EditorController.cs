/*
 * Runs an in-scene level editor. Start loads a numbered level, or builds an empty field of
 * _levelSize, and hands it to a LevelBuilder2d that draws it on an EditorGrid; it also registers
 * itself as the grid's delegate, so cell clicks come back to GridClicked. Keyboard input in Update
 * sets what a click does through _buildMode: 1 places cells, decorations or towers of
 * _currentBlockType, and 2 records cells into one of four enemy paths. Update also handles undo
 * and saving. Each edit goes into _levelData and into the scene-object lists kept beside it, and
 * Save writes _levelData out as JSON.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public class EditorController : MonoBehaviour, ILevelGridDelegate
{
    [SerializeField]
    private GameObject _editorGridPrefab;
    [SerializeField]
    private GameObject _levelBuilderPrefab;
    [SerializeField]
    private GameObject _temporaryObjectPrefab;

    [SerializeField]
    private TowersHelper _towersHelper;

    [SerializeField]
    private int _level;

    [SerializeField]
    private Vector2Int _levelSize;

    [SerializeField]
    private bool _autocompleteLevel;

    private LevelData _levelData;

    private LevelBuilder2d _builder;

    private BlockType _currentBlockType;

    /// <summary>
    /// Starts at 0, so clicks made before any mode key or button only log an error. Mode 1 builds
    /// and mode 2 records path cells.
    /// </summary>
    private int _buildMode;

    /// <summary>
    /// Selects which of path1 to path4 receives path clicks. While it is 0, clicks add a marker but
    /// no path point.
    /// </summary>
    private int _pathNumber;

    /// <summary>
    /// Holds the scene object for each field cell, indexed [x, y] as GridClicked uses it. The entry
    /// is null where a cell was cleared to None.
    /// </summary>
    private GameObject[,] _gameObjectsGrid;

    /// <summary>
    /// Path markers shown in mode 2; ChangeBuildMode destroys them whenever the mode actually
    /// changes.
    /// </summary>
    private List<GameObject> _temporaryObjects;

    /// <summary>
    /// Kept in the order objects are added, so undo removes the newest object.
    /// </summary>
    private List<GameObject> _decorationObjects;

    private List<GameObject> _towerObjects;

    // Use this for initialization
    void Start () {

        _temporaryObjects = new List<GameObject>();
        _decorationObjects = new List<GameObject>();
        _towerObjects = new List<GameObject>();

        Vector2Int levelSize;

        if (_level != 0)
        {
            _levelData = LevelReader.GetLevelData(_level);
            // Width comes from the first row's cell count and height from the number of rows.
            levelSize = new Vector2Int(_levelData.field[0].cells.Length, _levelData.field.Length);
        }
        else
        {
            levelSize = _levelSize;
            _levelData = new LevelData(levelSize.x, levelSize.y);
            for (int i = 0; i < levelSize.y; i++)
            {
                for (int j = 0; j < levelSize.x; j++)
                {
                    _levelData.field[i].cells[j] = 0;
                }
            }
        }

        
        GameObject editorGridObject = Instantiate(_editorGridPrefab);
        EditorGrid editorGrid = editorGridObject.GetComponent<EditorGrid>();
        // Registering this controller as the delegate is what routes grid clicks to GridClicked.
        editorGrid.SetDelegate(this);
        editorGrid.AddLineRendererPermanent(levelSize);

        // Zeroes the shared static before building. The change holds for every reader of
        // FingerOffset for the rest of the run.
        Constants.FingerOffset = Vector3.zero;
        GameObject levelBuilderObject = Instantiate(_levelBuilderPrefab);
        _builder = levelBuilderObject.GetComponent<LevelBuilder2d>();
        _builder.LevelGrid = editorGrid;

        if (_autocompleteLevel)
        {
            // Runs before BuildLevel so the scene shows the completed field. levelSize was already
            // taken from the data before completion.
            _levelData.field = LevelAutoComplete.AutoComplete(_levelData.field);
        }
        _builder.BuildTowersHelper = _towersHelper;
        _builder.SetAdditionalFakeCellsCount(0);
        // BuildLevel fills the two lists with the scene objects it creates and returns the cell
        // grid that GridClicked later overwrites.
        _gameObjectsGrid = _builder.BuildLevel(_levelData, _decorationObjects, _towerObjects);
    }

    // Update is called once per frame
    void Update () {
        // Shift combinations are checked before the plain keys, because Shift+Q also makes
        // GetKeyDown(Q) true. Each of these branches returns, so no other key is handled in that
        // frame.
        if (Input.GetKeyDown(KeyCode.S) && Input.GetKey(KeyCode.LeftShift))
        {
            Save();
            return;
        }
        else if (Input.GetKeyDown(KeyCode.Q) && Input.GetKey(KeyCode.LeftShift))
        {
            RemoveAllDecorationObjects();
            return;
        }
        else if (Input.GetKeyDown(KeyCode.Q))
        {
            RemoveLastDecorationObject();
            return;
        }
        else if (Input.GetKeyDown(KeyCode.W) && Input.GetKey(KeyCode.LeftShift))
        {
            RemoveAllTowers();
            return;
        }
        else if (Input.GetKeyDown(KeyCode.W))
        {
            RemoveLastTower();
            return;
        }
        else if (Input.GetKeyDown(KeyCode.Space))
        {
            // Selecting None makes later clicks in mode 1 clear cells.
            ChangeBuildMode(1);
            _currentBlockType = BlockType.None;
        }
        // Z, X, C and V switch to path mode and restart paths 1 to 4.
        if(Input.GetKeyDown(KeyCode.Z))
        {
            PathButtonClicked(1);
        }
        if (Input.GetKeyDown(KeyCode.X))
        {
            PathButtonClicked(2);
        }
        if (Input.GetKeyDown(KeyCode.C))
        {
            PathButtonClicked(3);
        }
        if (Input.GetKeyDown(KeyCode.V))
        {
            PathButtonClicked(4);
        }
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            ChangeBuildMode(1);
            // Pressing 1 again steps through this family. Inside the range, adding 1 leaves the
            // modulo unchanged and gives the next value. Stepping past TowerSimple3 gives 0, and
            // when 0 equals None the selection wraps back to TowerSimple1. Any other current type
            // jumps straight to TowerSimple1.
            if (_currentBlockType >= BlockType.TowerSimple1 && _currentBlockType <= BlockType.TowerSimple3)
            {
                _currentBlockType = (BlockType)(((int)(_currentBlockType + 1)) % ((int)BlockType.TowerSimple3 + 1));
                if (_currentBlockType == BlockType.None)
                    _currentBlockType = BlockType.TowerSimple1;
            }
            else
            {
                _currentBlockType = BlockType.TowerSimple1;
            }
            Debug.Log("Selected " + _currentBlockType);
        }
        // Keys 2 to 5 cycle the other tower families the same way as key 1.
        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            ChangeBuildMode(1);
            if (_currentBlockType >= BlockType.TowerBig1 && _currentBlockType <= BlockType.TowerBig3)
            {
                _currentBlockType = (BlockType)(((int)(_currentBlockType + 1)) % ((int)BlockType.TowerBig3 + 1));
                if (_currentBlockType == BlockType.None)
                    _currentBlockType = BlockType.TowerBig1;
            }
            else
            {
                _currentBlockType = BlockType.TowerBig1;
            }
            Debug.Log("Selected " + _currentBlockType);
        }
        if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            ChangeBuildMode(1);
            if (_currentBlockType >= BlockType.TowerFrost1 && _currentBlockType <= BlockType.TowerFrost3)
            {
                _currentBlockType = (BlockType)(((int)(_currentBlockType + 1)) % ((int)BlockType.TowerFrost3 + 1));
                if (_currentBlockType == BlockType.None)
                    _currentBlockType = BlockType.TowerFrost1;
            }
            else
            {
                _currentBlockType = BlockType.TowerFrost1;
            }
            Debug.Log("Selected " + _currentBlockType);
        }
        if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            ChangeBuildMode(1);
            if (_currentBlockType >= BlockType.TowerLightning1 && _currentBlockType <= BlockType.TowerLightning3)
            {
                _currentBlockType = (BlockType)(((int)(_currentBlockType + 1)) % ((int)BlockType.TowerLightning3 + 1));
                if (_currentBlockType == BlockType.None)
                    _currentBlockType = BlockType.TowerLightning1;
            }
            else
            {
                _currentBlockType = BlockType.TowerLightning1;
            }
            Debug.Log("Selected " + _currentBlockType);
        }
        if (Input.GetKeyDown(KeyCode.Alpha5))
        {
            ChangeBuildMode(1);
            if (_currentBlockType >= BlockType.TowerSniper1 && _currentBlockType <= BlockType.TowerSniper3)
            {
                _currentBlockType = (BlockType)(((int)(_currentBlockType + 1)) % ((int)BlockType.TowerSniper3 + 1));
                if (_currentBlockType == BlockType.None)
                    _currentBlockType = BlockType.TowerSniper1;
            }
            else
            {
                _currentBlockType = BlockType.TowerSniper1;
            }
            Debug.Log("Selected " + _currentBlockType);
        }
    }

    public void ChooseObjectType(BlockType type)
    {
        Debug.Log("Choose: " + type);
        ChangeBuildMode(1);
        _currentBlockType = type;
    }

    private void ChangeBuildMode(int mode)
    {
        // Markers are removed only on a real change, so choosing another path while already in
        // mode 2 keeps the earlier path's markers on screen.
        if(_buildMode != mode)
        {
            _buildMode = mode;
            RemoveTemporaryObjects();
        }     
    }

    public void PathButtonClicked(int number)
    {
        ChangeBuildMode(2);
        _pathNumber = number;
        Debug.Log("Path Number = " + number);
        // Clearing the chosen list means that selecting a path again restarts it from scratch.
        // Numbers outside 1 to 4 clear nothing.
        switch (number)
        {
            case 1: _levelData.path1.Clear(); break;
            case 2: _levelData.path2.Clear(); break;
            case 3: _levelData.path3.Clear(); break;
            case 4: _levelData.path4.Clear(); break;
        }
    }

    public void GridClicked(Vector3 cellPosition, Vector3 clickPosition, Vector2Int gridPosition, BlockType type)
    {
        if(_buildMode == 1)
        {
            // Values from 100 up to just below TowerSimple1 are decorations. They are placed
            // freely at the click point, not snapped to the grid.
            if((int)_currentBlockType >= 100 && (int)_currentBlockType < (int)BlockType.TowerSimple1)
            {
                GameObject gameObjectBlock = _builder.AddLevelObject(_currentBlockType, clickPosition);
                _decorationObjects.Add(gameObjectBlock);
                LevelData.LevelObject levelObject = new LevelData.LevelObject();
                levelObject.position = clickPosition;
                levelObject.type = (int)_currentBlockType;
                _levelData.objects.Add(levelObject);
            }
            else if ((int)_currentBlockType >= (int)BlockType.TowerSimple1 && (int)_currentBlockType <= (int)BlockType.TowerSniper3)
            {
                // Tower block values encode type and level in their digits: (value - 200) / 10
                // gives the type and value % 10 gives the level, so 213 would mean type 1, level
                // 3.
                TowerTypes towerType = (TowerTypes)(((int)_currentBlockType - 200) / 10);
                int towerLevel = ((int)_currentBlockType) % 10;

                GameObject gameObjectBlock = _builder.AddTower(towerType, towerLevel, gridPosition, true).gameObject;
                _towerObjects.Add(gameObjectBlock);
                LevelData.TowerObject towerObject = new LevelData.TowerObject();
                towerObject.position = gridPosition;
                towerObject.type = towerType;
                _levelData.towers.Add(towerObject);
            }
            else
            {
                // Any other type replaces the cell: the old object is destroyed, the value is
                // written to the field, and a new object is built unless the type is None.
                Destroy(_gameObjectsGrid[gridPosition.x, gridPosition.y]);
                _levelData.field[gridPosition.x].cells[gridPosition.y] = (int)_currentBlockType;
                if(_currentBlockType == BlockType.None)
                {
                    _gameObjectsGrid[gridPosition.x, gridPosition.y] = null;
                }
                else
                {
                    _gameObjectsGrid[gridPosition.x, gridPosition.y] = _builder.BuildCell((int)_currentBlockType, gridPosition);
                }               
            }      
        }
        else if(_buildMode == 2)
        {
            Debug.Log("Grid clicked " + _currentBlockType.ToString() + " " + gridPosition.ToString());
            // Each click in path mode drops a marker at the cell centre and appends the cell to
            // the current path. Path order is therefore click order, and repeated cells are kept.
            GameObject gameObjectBlock = Instantiate(_temporaryObjectPrefab);
            gameObjectBlock.transform.position = cellPosition;
            _temporaryObjects.Add(gameObjectBlock);

            switch (_pathNumber)
            {
                case 1: _levelData.path1.Add(gridPosition); break;
                case 2: _levelData.path2.Add(gridPosition); break;
                case 3: _levelData.path3.Add(gridPosition); break;
                case 4: _levelData.path4.Add(gridPosition); break;
            }
        }
        else
            Debug.LogError("Wrong");
    }

    public void GridClickedOutside()
    {

    }

    /// <summary>
    /// Reports every cell as empty, so the grid never refuses a click.
    /// </summary>
    public bool IsCellEmpty(Vector2Int gridPosition)
    {
        return true;
    }

    public void Save ()
    {
        // The whole _levelData, paths and placed objects included, is serialized and logged. The
        // file name is fixed, so each save overwrites the previous one.
        string saveString = JsonUtility.ToJson(_levelData);
        Debug.Log(saveString);
        File.WriteAllText(Application.dataPath + "/Resources/Levels/new.json", saveString);
    }

    private void RemoveTemporaryObjects()
    {
        // Destroys the objects from a copy, then empties the list.
        GameObject[] objectsToRemove = _temporaryObjects.ToArray();
        for (int i = 0; i < objectsToRemove.Length; i ++)
        {
            Destroy(objectsToRemove[i]);
        }
        _temporaryObjects.Clear();
    }

    private void RemoveAllDecorationObjects()
    {
        _levelData.objects.Clear();
        foreach (var ob in _decorationObjects)
        {
            Destroy(ob);
        }
        _decorationObjects.Clear();
    }

    private void RemoveLastDecorationObject()
    {
        // Removes the last entry from the data list and from the scene list together, keeping the
        // two in step. With nothing placed, RemoveAt(-1) throws ArgumentOutOfRangeException.
        _levelData.objects.RemoveAt(_levelData.objects.Count - 1);
        Destroy(_decorationObjects[_decorationObjects.Count - 1]);
        _decorationObjects.RemoveAt(_decorationObjects.Count - 1);
    }

    private void RemoveAllTowers()
    {
        _levelData.towers.Clear();
        foreach (var ob in _towerObjects)
        {
            Destroy(ob);
        }
        _towerObjects.Clear();
    }

    private void RemoveLastTower()
    {
        // Same paired undo as RemoveLastDecorationObject, applied to towers, and it throws the
        // same way when no towers exist.
        _levelData.towers.RemoveAt(_levelData.towers.Count - 1);
        Destroy(_towerObjects[_towerObjects.Count - 1]);
        _towerObjects.RemoveAt(_towerObjects.Count - 1);
    }
}
