/*
 * Turns mouse or touch input over a cell grid into cell clicks for an ILevelGridDelegate. While a
 * placement cursor is active, it drags a footprint preview that turns green or red as the cells
 * under it are free or blocked. GenerateGrid sizes the int grid and its center, and the conversion
 * methods map world points to row and column indices through that center, so GenerateGrid and
 * SetDelegate must run before any click. OnMouseDown handles presses when no cursor is showing and
 * OnMouseUp handles the release while one is. Both funnel into GridClicked, which sends rejected
 * clicks to GridClickedOutside and briefly flashes the border built by AddLineRenderer.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class EditorGrid : MonoBehaviour, ILevelGridGeneratable {
    private ILevelGridDelegate    _delegate;
    private Transform             _cursorTransform;
    private Transform             _cursorTowerTransform;
    private Transform             _cursorTowerRangeCircleTransform;
    private SpriteRenderer        _cursorSpriteRenderer;
    private SpriteRenderer        _cursorTowerSpriteRenderer;
    /// <summary>
    /// Sprite the tower cursor had when it was assigned; SetCursorActive(false) puts it back after
    /// SetCursorSprite replaced it.
    /// </summary>
    private Sprite                _defaultTowerCursorSprite;
    /// <summary>
    /// Footprint of the building being placed, in cells (x columns, y rows); it drives the
    /// centering shift used by Update and GridClicked.
    /// </summary>
    private Vector2Int            _cellSize;
    /// <summary>
    /// Indexed [row, column] with size.y rows. GenerateGrid fills every cell with 1, ClearCell
    /// writes 0 and FillCell writes any type, and the value is cast to BlockType for the delegate.
    /// </summary>
    private int[,]                _grid;
    /// <summary>
    /// Column and row of the cell at world (0,0): a grid of size (5,3) gives (2,1).
    /// </summary>
    private Vector2Int            _gridCenter;
    private LineRenderer          _lineRenderer;
    /// <summary>
    /// A positive value is the seconds until Update hides the border, zero means no countdown, and
    /// a negative value keeps the border shown.
    /// </summary>
    private float                 _timeToHideLineRenderer;

    void Start() {
        // This runs at Start, so a footprint from SetCursorSizeAndRange only sticks if that call
        // comes later.
        _cellSize     = Vector2Int.one;
    }

    void Update() {
        if (_lineRenderer != null) {
            if (_timeToHideLineRenderer > 0f) {
                _timeToHideLineRenderer -= Time.deltaTime;
                if (_timeToHideLineRenderer <= 0f) {
                    _lineRenderer.enabled = false;
                    _timeToHideLineRenderer = 0f;
                }
            }
        }

        if (_cursorTransform != null) {
            // Tracks the cursor while the button is held and on the frame it is released, so the
            // preview follows a drag.
            if (Input.GetMouseButton(0) || Input.GetMouseButtonUp(0)) {
                if (_cursorTransform.gameObject.activeInHierarchy) {
                    // Shift from the pointer to the footprint's anchor cell. For a 2x2 footprint
                    // it is (0.5, -0.5), so the snapped index is the bottom-right cell, matching
                    // the up-and-left scan in IsCellsAvaliableForBuild.
                    Vector3 cellsShift = new Vector3((_cellSize.x - 1f) / 2f, (1f - _cellSize.y) / 2f, 0f);
                    Vector3 worldPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition) + Constants.FingerOffset;
                    Vector3 worldPositionForCenter = worldPosition + cellsShift; 

                    Vector2Int indexPosition = ConvertWorldPositionToGridPositionInCells(worldPositionForCenter);
                    Vector2 centerPosition = ConvertWorldPositionToCenterCellPosition(worldPositionForCenter);
                    bool isOverUI = IsPointerOverUIObject();

                    if (!isOverUI) {
                        _cursorTransform.GetComponent<SpriteRenderer>().color = Color.white;
                        _cursorTowerTransform.GetComponent<SpriteRenderer>().color = Color.white;
                        _cursorTowerRangeCircleTransform.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 100f / 255f);
                        // Subtracting the shift from the snapped cell center places the scaled
                        // cursor over its whole footprint. With a 2x2 footprint, pointer (0.2,
                        // 0.3) snaps to center (1, 0) and the cursor sits at (0.5, 0.5).
                        Vector3 translation = centerPosition - new Vector2(cellsShift.x, cellsShift.y);
                        _cursorTransform.position = translation;
                        // The tower sprite follows the offset pointer exactly instead of snapping,
                        // with z forced to 0.
                        _cursorTowerTransform.position = new Vector3(worldPosition.x, worldPosition.y, 0);

                        bool isPlaceFreeToBuild = IsCellsAvaliableForBuild(indexPosition, _cellSize);
                        bool isMouseButtonUp = Input.GetMouseButtonUp(0);
                        // On the release frame the tint is left as it was, since OnMouseUp decides
                        // the placement.
                        if (isMouseButtonUp) {
                        } else if (isPlaceFreeToBuild) {
                            _cursorSpriteRenderer.color = new Color(Color.green.r, Color.green.g, Color.green.b, 0.5f);
                        } else {
                            _cursorSpriteRenderer.color = new Color(Color.red.r, Color.red.g, Color.red.b, 0.5f);
                        }
                    } else {
                        // Over UI every cursor part is made fully transparent rather than
                        // deactivated, so the activeInHierarchy checks still see an active cursor.
                        _cursorTransform.GetComponent<SpriteRenderer>().color = Color.clear;
                        _cursorTowerTransform.GetComponent<SpriteRenderer>().color = Color.clear;
                        _cursorTowerRangeCircleTransform.GetComponent<SpriteRenderer>().color = Color.clear;
                        _cursorSpriteRenderer.color = Color.clear;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Unity only sends mouse events here if this object has a collider. A press becomes a grid
    /// click only when no placement cursor is showing.
    /// </summary>
    void OnMouseDown() {
        if (!IsPointerOverUIObject()) {
            if (_cursorTransform == null || !_cursorTransform.gameObject.activeInHierarchy) {
                GridClicked();
            }
        }
    }

    void OnMouseUp() {
        if (_cursorTransform == null || !_cursorTransform.gameObject.activeInHierarchy) {
            return; // single click case allowed build only in OnMouseDown
        }

        // Releasing a drag over UI is reported as an outside click.
        if (IsPointerOverUIObject()) {
            _delegate.GridClickedOutside();
            return;
        }

        GridClicked();
    }

    private void GridClicked() {
        Vector3 cellsShift = new Vector3((_cellSize.x - 1f) / 2f, (1f - _cellSize.y) / 2f, 0f);
        Vector3 worldPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        Vector3 worldPositionForCenter = worldPosition + Constants.FingerOffset + cellsShift;

        Vector2Int indexPosition = ConvertWorldPositionToGridPositionInCells(worldPositionForCenter);
        // Index under the raw pointer, without finger offset or footprint shift; it is used when
        // the cursor exists but is hidden.
        Vector2Int indexPositionForMouse = ConvertWorldPositionToGridPositionInCells(worldPosition);
        // Both inside tests bound the row by GetLength(0) and the column by GetLength(1), matching
        // the [row, column] order of the conversion.
        bool isClickedInside =
            indexPosition.x >= 0 &&
            indexPosition.y >= 0 &&
            indexPosition.x < _grid.GetLength(0) &&
            indexPosition.y < _grid.GetLength(1);
        bool isMouseClickedInside =
            indexPositionForMouse.x >= 0 &&
            indexPositionForMouse.y >= 0 &&
            indexPositionForMouse.x < _grid.GetLength(0) &&
            indexPositionForMouse.y < _grid.GetLength(1);

        // With no cursor assigned, a click outside the grid is reported as outside.
        if (_cursorTransform == null) {
            if (isClickedInside) {
                _delegate.GridClicked(ConvertWorldPositionToCenterCellPosition(worldPositionForCenter), worldPositionForCenter, indexPosition, (BlockType)_grid[indexPosition.x, indexPosition.y]);
            } else {
                _delegate.GridClickedOutside();
            }
        } else if (!_cursorTransform.gameObject.activeInHierarchy) {
            if (isMouseClickedInside) {
                _delegate.GridClicked(ConvertWorldPositionToCenterCellPosition(worldPosition), worldPosition, indexPositionForMouse, (BlockType)_grid[indexPositionForMouse.x, indexPositionForMouse.y]);
            } else {
                _delegate.GridClickedOutside();
                ShowLineRenderer();
            }
        } else if (isClickedInside) {
            bool isAvaliableForBuild = IsCellsAvaliableForBuild(indexPosition, _cellSize);
            if (isAvaliableForBuild) {
                _delegate.GridClicked(ConvertWorldPositionToCenterCellPosition(worldPositionForCenter), worldPositionForCenter, indexPosition, (BlockType)_grid[indexPosition.x, indexPosition.y]); 
            } else {
                _delegate.GridClickedOutside();
                ShowLineRenderer();
            }
        } else {
            _delegate.GridClickedOutside();
            ShowLineRenderer();
        }
    }

    /// <summary>
    /// position is the [row, column] of the footprint's bottom-right cell. The scan covers size.y
    /// rows upward and size.x columns leftward, so (2,3) with size (2,2) checks rows 1-2 and
    /// columns 2-3. A cell that is off the grid, is not a build place for its block value, or is
    /// reported occupied by the delegate rejects the whole footprint.
    /// </summary>
    private bool IsCellsAvaliableForBuild(Vector2Int position, Vector2Int size) {
        for (int indexY = position.x - size.y + 1; indexY <= position.x; indexY++) {
            for (int indexX = position.y - size.x + 1; indexX <= position.y; indexX++) {
                if (indexY < 0 || indexX < 0 || indexY >= _grid.GetLength(0) || indexX >= _grid.GetLength(1)) {
                    return false;
                }

                bool isPlaceForBuildTower = LevelAutoComplete.IsPlaceToBuild(_grid[indexY, indexX]);
                bool isEmpty = _delegate.IsCellEmpty(new Vector2Int(indexY, indexX));

                if (!isPlaceForBuildTower || !isEmpty) {
                    return false;
                }
            }
        }

        return true;
    }

    private Vector2 ConvertWorldPositionToCenterCellPosition(Vector3 worldPoint) {
        // Rounds half away from zero because the (int) cast truncates toward zero: 1.5 becomes 2,
        // -1.5 becomes -2 and -1.4 becomes -1.
        int x = worldPoint.x > 0f ? (int)(worldPoint.x + 0.5f) : (int)(worldPoint.x - 0.5f);
        int y = worldPoint.y > 0f ? (int)(worldPoint.y + 0.5f) : (int)(worldPoint.y - 0.5f);

        return new Vector2(x, y);
    }

    public Vector2Int ConvertWorldPositionToGridPositionInCells(Vector3 worldPoint) {
        int x = worldPoint.x > 0f ? (int)(worldPoint.x + 0.5f) : (int)(worldPoint.x - 0.5f);
        int y = worldPoint.y > 0f ? (int)(worldPoint.y + 0.5f) : (int)(worldPoint.y - 0.5f);

        // World y grows upward while rows grow downward, so row = center row - y and column =
        // center column + x. With size (5,3), world (1.4, -0.6) rounds to (1, -1) and gives row 2,
        // column 3.
        return new Vector2Int(_gridCenter.y - y, _gridCenter.x + x);
    }

    /// <summary>
    /// Any raycast hit from the current EventSystem at the pointer counts as UI, whatever object
    /// was hit; this needs an EventSystem in the scene.
    /// </summary>
    private bool IsPointerOverUIObject() {
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = Input.mousePosition;
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        return results.Count > 0;
    }

    //
    // Methods for editor level with fixed size
    //

    public void SetDelegate(ILevelGridDelegate newDelegate) {
        this._delegate = newDelegate;
    }

    public void GenerateGrid(Vector2Int size) {
        // Rows come from size.y and columns from size.x, the reverse of the Vector2Int order.
        _grid = new int[size.y, size.x];
        for (int row = 0; row < _grid.GetLength(0); row++) {
            for (int column = 0; column < _grid.GetLength(1); column++) {
                _grid[row, column] = 1;
            }
        }

        // Integer division means an even width of 4 puts column 2 at world x = 0.
        _gridCenter = new Vector2Int(size.x / 2, size.y / 2);
    }

    private void AddLineRenderer(Vector2Int size) {
        // Reuses a LineRenderer already on the object before adding a new one.
        if (_lineRenderer == null) {
            _lineRenderer = GetComponent<LineRenderer>();
            if (_lineRenderer == null) {
                _lineRenderer = gameObject.AddComponent<LineRenderer>();
            }
        }
        _lineRenderer.positionCount = 4;
        // Corners of a rectangle centered on the origin, clockwise from top-left: size (5,3) gives
        // (-2.5,1.5), (2.5,1.5), (2.5,-1.5), (-2.5,-1.5).
        _lineRenderer.SetPositions(new Vector3[] {
            new Vector3(-size.x / 2f, size.y / 2f, 0),
            new Vector3(size.x / 2f, size.y / 2f, 0),
            new Vector3(size.x / 2f, -size.y / 2f, 0),
            new Vector3(-size.x / 2f, -size.y / 2f, 0)
        });
    }

    public void AddLineRendererPermanent(Vector2Int size) {
        AddLineRenderer(size);
        ShowLineRenderer();
        // The negative timer stops Update from counting down and stops ShowLineRenderer from
        // restarting it, so this border never hides.
        _timeToHideLineRenderer = -1f;
    }

    private void ShowLineRenderer() {
        if (_lineRenderer != null) {
            _lineRenderer.enabled = true;
            // Update hides the border once this counts down to zero; a permanent border keeps
            // its negative timer.
            if (_timeToHideLineRenderer >= 0f) {
                _timeToHideLineRenderer = 0.5f;
            }
        }
    }

    public void ClearCell(Vector2Int position)  {
        // position is [row, column], the same order that ConvertWorldPositionToGridPositionInCells
        // returns.
        _grid[position.x, position.y] = 0;
    }

    public void FillCell(Vector2Int position, int type) {
        _grid[position.x, position.y] = type;
    }

    public void SetCursorTransform(Transform tr) {
        _cursorTransform = tr;
        // Caches the renderer that Update tints green or red.
        _cursorSpriteRenderer = _cursorTransform.GetComponent<SpriteRenderer>();
    }

    public void SetCursorRangeTransform(Transform tr) {
        _cursorTowerRangeCircleTransform = tr;
    }

    public void SetTowerCursorTransform(Transform tr) {
        _cursorTowerTransform = tr;
        _cursorTowerSpriteRenderer = _cursorTowerTransform.GetComponent<SpriteRenderer>();
        _defaultTowerCursorSprite = _cursorTowerSpriteRenderer.sprite;
    }

    public void SetCursorActive(bool isActive) {
        // SetCursorTransform and SetTowerCursorTransform must both have been called first.
        _cursorTransform.gameObject.SetActive(isActive);
        _cursorTowerTransform.gameObject.SetActive(isActive);
        if (!isActive) {
            _cursorTowerSpriteRenderer.sprite = _defaultTowerCursorSprite;
        }
    }

    public void SetCursorSprite(Sprite sprite) {
        _cursorTowerSpriteRenderer.sprite = sprite;
    }

    public void SetCursorSizeAndRange(Vector2Int size, float range) {
        _cellSize = size;
        _cursorTransform.localScale = new Vector3(_cellSize.x, _cellSize.y, 1); 

        float diameter = range * 2f;
        // The circle's scale is the diameter divided by the footprint on each axis: range 3 on a
        // 2x2 footprint gives local scale (3, 3).
        _cursorTowerRangeCircleTransform.localScale = new Vector3(diameter / _cellSize.x, diameter / _cellSize.y);
    }
}
