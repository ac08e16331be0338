/*
 * Serializable record holding a prefab and its flip flag, without block type.
 */
using System;
using UnityEngine;

[Serializable]
public class LevelObjectPrefabWithSettings
{
    public GameObject prefab;
    public bool isFlipped;
}
