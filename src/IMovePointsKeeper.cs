using UnityEngine;

/// <summary>
/// A route's move points, numbered from 1.
/// </summary>
public interface IMovePointsKeeper
{
    Vector3 GetMovePoint(int number);
}
