/*
 * Serializable record pairing a block type with its prefab and flip flag.
 */
using System;
using UnityEngine;

[Serializable]
public class LevelObjectPrefabAndIDPair
{
    public BlockType type;
    public GameObject prefab;
    public bool isFlipped;
}
