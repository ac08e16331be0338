using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The level editor, saving under a data folder of the test's own.
public class EditorTests
{
    /// <summary>
    /// Runs the editor on a level, applies the commands, saves with Shift+S and reads back new.json
    /// from a temporary data folder. The data path is restored and the folder deleted even when a
    /// step throws.
    /// </summary>
    static LevelData Edit(int level, bool autocomplete, params string[] commands)
    {
        string data = Application.dataPath, folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(Path.Combine(folder, "Resources", "Levels"));
        try
        {
            // The save goes under Application.dataPath, so pointing it here keeps new.json out of
            // the project's own Resources.
            Application.dataPath = folder;
            Engine.RegisterScene(2, () => Scenes.Editor(level, autocomplete));
            Engine.LoadScene(2);
            Engine.Step();
            Play.Do(commands);
            Play.Do("key LeftShift+S");
            return JsonUtility.FromJson<LevelData>(File.ReadAllText(Path.Combine(folder, "Resources", "Levels", "new.json")));
        }
        finally
        {
            Application.dataPath = data;
            Directory.Delete(folder, true);
        }
    }

    // A blank field is 15 by 9 cells, cell (row, column) at (column - 7, 4 - row).
    [Fact]
    public void CellsPathsDecorationsAndTowersArePlacedRemovedAndSaved()
    {
        Play.Fresh();
        LevelData level = Edit(0, false, "click Road", "tap -7 4", "tap -6 4", "click Ground", "tap -7 3",
            "key Z", "tap -7 4", "tap -6 4", "key X", "tap -6 4",
            "key Space", "key 1", "key 1", "tap 0 0", "key 5", "tap 1 0", "key W",
            "click Tree", "tap 2 2", "key LeftShift+Q", "click Stone", "tap 1 1", "tap 2 1", "key Q");
        Assert.Equal(new[] { 1, 1, 0 }, level.field[0].cells.Take(3));
        Assert.Equal(new[] { 2, 0 }, level.field[1].cells.Take(2));
        Assert.Equal(new[] { new Vector2Int(0, 0), new Vector2Int(0, 1) }, level.path1);
        Assert.Equal(new[] { new Vector2Int(0, 1) }, level.path2);
        // Tap (0, 0) is row 4, column 7 by the mapping above.
        Assert.Equal(new Vector2Int(4, 7), level.towers.Single().position);
        Assert.Equal(2, Object.FindObjectsOfType<TowerController>().Single().GetLevel());
        Assert.Equal((int)BlockType.Stone, level.objects.Single().type);
        Assert.Equal(new Vector2(1, 1), level.objects.Single().position);
    }

    [Fact]
    public void ALevelIsLoadedAndAutocompleted()
    {
        Play.Fresh();
        LevelData file = JsonUtility.FromJson<LevelData>(((TextAsset)Resources.Load("Levels/1")).text);
        // The editor then loads the very text the expected field is built from.
        Resources.Register("Levels/1", new TextAsset(JsonUtility.ToJson(file)));
        LevelData level = Edit(1, true);
        // With autocomplete on, the saved field is the raw field passed through LevelAutoComplete.
        Assert.Equal(LevelAutoComplete.AutoComplete(file.field).SelectMany(r => r.cells), level.field.SelectMany(r => r.cells));
        Assert.Equal(file.path1, level.path1);
    }
}
