/*
 * Stores move-point positions by 1-based number in a fixed-size array and tracks the highest
 * number added, so later lookups can clamp to it.
 */
using UnityEngine;

public class PathFinder : IMovePointsKeeper
{
    private const int MAX_MOVE_POINTS = Constants.MAX_LEVEL_MOVE_POINTS_COUNT;
    private Vector3[] _movePointPositions;
    private int _maxNumber;

    public void AddMovePoint(Vector3 vec, int number)
    {
        if (_movePointPositions == null)
        {
            _movePointPositions = new Vector3[MAX_MOVE_POINTS];
        }
        _movePointPositions[number - 1] = vec;
        if (_maxNumber < number)
        {
            _maxNumber = number;
        }
    }

    public Vector3 GetMovePoint(int number)
    {
        // Requests past the last point return the last one. For example, with points 1–4 stored,
        // GetMovePoint(7) returns point 4.
        if (number > _maxNumber)
        {
            number = _maxNumber;
        }
        return _movePointPositions[number - 1];
    }

    public Vector3 GetLastMovePoint()
    {
        return GetMovePoint(_maxNumber);
    }
}
