// Shared by the tests: a clean engine with the start program's scenes and a fresh progress file, and the screen read back.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using BraraRel.Localization;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
    // What the stand-ins print for the player: addresses opened, ads, store answers.
    public static StringWriter Screen;

    // Progress as PlayerPrefs keeps it, "Key=value" each.
    public static void Fresh(params string[] progress)
    {
        Engine.Reset();
        if (PlayerPrefs.FilePath != null)
        {
            File.Delete(PlayerPrefs.FilePath);
        }
        PlayerPrefs.FilePath = Path.GetTempFileName();
        foreach (string[] p in progress.Select(p => p.Split('=')))
        {
            PlayerPrefs.SetInt(p[0], int.Parse(p[1]));
        }
        // What the game keeps in statics between scenes: reset as a new start of the app.
        Static(typeof(GameData), "TotalStarsSavedValue", -1);
        Static(typeof(Purchaser), "m_StoreController", null);
        StandardPurchasingModule.PayForTests = false;
        MainMenuController.s_ShouldOpenLevelSelect = false;
        TowerController.sShotsWithSoundWhileLastMoment = 0;
        Constants.FingerOffset = new Vector3(0, 2, 0);
        Locale.currentLanguageHasBeenSet = false;
        Locale.PlayerLanguage = SystemLanguage.English;
        AudioListener.volume = 1;
        Console.SetOut(Screen = new StringWriter());
        Scenes.Register();
    }

    public static void Menu(params string[] progress)
    {
        Fresh(progress);
        Engine.LoadScene(0);
        Engine.Step();
    }

    public static GameController Game(int level, params string[] progress)
    {
        Fresh(progress);
        return Start(level);
    }

    public static GameController Start(int level)
    {
        GameController.SelectedLevel = level;
        Engine.LoadScene(1);
        Engine.Step();
        return UnityEngine.Object.FindObjectOfType<GameController>();
    }

    // A level file of the test's own, 9 by 5 cells of ground; with a route, the middle row is a road from left to right.
    public static void Level(int number, bool route, Wave[] waves, params LevelData.TowerObject[] towers)
    {
        var level = new LevelData(9, 5);
        foreach (LevelData.CellsRow row in level.field)
        {
            Array.Fill(row.cells, 2);
        }
        if (route)
        {
            Array.Fill(level.field[2].cells, 1);
            level.field[2].cells[0] = 10;
            level.field[2].cells[8] = 20;
            level.path1.Add(new Vector2Int(2, 8));
        }
        level.waves.AddRange(waves);
        level.towers.AddRange(towers);
        Resources.Register("Levels/" + number, new TextAsset(JsonUtility.ToJson(level)));
    }

    // Where a player would build on a level: the free ground cells with most road around them first.
    public static Vector2[] Spots(int level)
    {
        var data = JsonUtility.FromJson<LevelData>(File.ReadAllText(Path.Combine(Application.dataPath, "Resources", "Levels", level + ".json")));
        int rows = data.field.Length, columns = data.field[0].cells.Length;
        int Code(int row, int column) => row < 0 || column < 0 || row >= rows || column >= columns ? 0 : data.field[row].cells[column];
        int Roads(int row, int column) => Enumerable.Range(0, 9).Count(i => Code(row + i / 3 - 1, column + i % 3 - 1) is > 0 and <= 20 and not 2);
        return Enumerable.Range(0, rows * columns).Select(i => (row: i / columns, column: i % columns))
            .Where(c => LevelAutoComplete.IsPlaceToBuild(Code(c.row, c.column)) && !data.towers.Any(t => t.position == new Vector2Int(c.row, c.column)))
            .OrderByDescending(c => Roads(c.row, c.column))
            .Select(c => new Vector2(c.column - (columns - 1) / 2f, (rows - 1) / 2f - c.row)).ToArray();
    }

    // Tap the cell, then pick the tower twice: the first pick shows it, the second builds it.
    public static void Build(Vector2 at, int type = 1)
    {
        Do(Tap(at), "click TowerButton" + type, "click TowerButton" + type);
    }

    public static string Tap(Vector2 at) => FormattableString.Invariant($"tap {at.x} {at.y}");

    public static Wave Wave(int enemies, int health = 4, WaveType type = WaveType.Normal)
    {
        return new Wave { type = type, enemiesCount = enemies, defaultEnemiesCount = enemies, enemyHealth = health, enemyPrice = 5 };
    }

    public static void Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            Commands.Run(command);
        }
    }

    // An object by its path from a scene object, e.g. "WinGameScreen/LevelText"; null when it isn't on the screen.
    public static GameObject Find(string path)
    {
        string[] parts = path.Split('/', 2);
        GameObject root = GameObject.Find(parts[0]);
        GameObject go = root == null || parts.Length == 1 ? root : root.transform.Find(parts[1])?.gameObject;
        return go != null && go.activeInHierarchy ? go : null;
    }

    public static bool Shown(string path) => Find(path) != null;

    public static string Text(string path) => Find(path).GetComponent<Text>().text;

    // The stars of a panel that have come up.
    public static int Stars(string path) => Find(path).GetComponentsInChildren<Animator>().Count(a => a.playedState == "ScaleIn");

    // As saved in the progress file.
    public static int Saved(string key)
    {
        PlayerPrefs.Reload();
        return PlayerPrefs.GetInt(key);
    }

    public static void Static(Type type, string field, object value)
    {
        type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, value);
    }
}
