/*
 * Loads the Resources text asset Levels/<level> and parses its JSON into LevelData.
 */
using UnityEngine;

class LevelReader
{
    public static LevelData GetLevelData(int level)
    {
        var reader = Resources.Load("Levels/" + level.ToString()) as TextAsset;
        return JsonUtility.FromJson<LevelData>(reader.text);
    }
}
