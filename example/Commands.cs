// The start: turns typed commands into the player's input and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Run splits a typed line into words, picks an action from the first word and the word count, and
/// drives the game through Engine. Each input sets the pointer or keys and then steps frames so the
/// game reads it, and buttons and dragged objects also get their pointer handlers called directly.
/// Mistakes in the typed line are thrown as BadCommand and printed by Run, while other exceptions
/// pass through. Show prints each active panel in Scenes.Panels as an indented tree, then Field
/// prints the level data, towers, enemies, crystals and speed it finds in the scene. Scenes.Panels
/// also serves Click, to find the panel in front, and List, to keep nested panels out of another
/// panel's tree.
/// </summary>
public static class Commands
{
    /// <summary>
    /// Printed after any line Run can't read.
    /// </summary>
    const string Help = "commands: click NAME, tap X Y, drag NAME X Y, key K[+K], wait SECONDS, show, quit";
    /// <summary>
    /// Drag moves the pointer in this many equal steps between press and release, one frame each.
    /// </summary>
    const int DragFrames = 5;

    /// <summary>
    /// Marks a mistake in the typed line; Run catches only this kind and prints its message, so the
    /// game keeps running.
    /// </summary>
    class BadCommand : Exception
    {
        public BadCommand(string message) : base(message) { }
    }

    public static void Run(string line)
    {
        // A null separator splits on any whitespace and empty entries are dropped, so "  tap  1 2
        // " gives three words and a blank line does nothing.
        string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        try
        {
            // The key joins the command with its word count, so a wrong number of arguments falls
            // to default: "tap 1" makes "tap 2", which no case matches.
            switch (words[0] + " " + words.Length)
            {
                case "click 2": Click(FindButton(words[1])); break;
                case "tap 3": Tap(Point(words[1], words[2])); break;
                // The object is found by its GameObject name anywhere in the scene; unlike click,
                // labels are not matched.
                case "drag 4": Drag(GameObject.Find(words[1]) ?? throw new BadCommand("no " + words[1] + " on the screen"), Point(words[2], words[3])); break;
                // Names are KeyCode names joined by '+', such as LeftShift+A; all are pressed
                // together, then two frames pass.
                case "key 2": Engine.PressKeys(words[1].Split('+').Select(Key).ToArray()); Engine.Step(); Engine.Step(); break;
                case "wait 2": Engine.Run(Number(words[1])); break;
                case "show 1": Show(); break;
                case "quit 1": Application.Quit(); break;
                default: throw new BadCommand("can't read \"" + line.Trim() + "\"; " + Help);
            }
        }
        catch (BadCommand e)
        {
            Console.WriteLine(e.Message);
        }
    }

    // The panels that cover the screen: while one is open, only the buttons of the newest one can be reached.
    static readonly string[] Covers = { "PausePanel", "InAppsPanel", "WinGameScreen", "LoseGameScreen", "RateUsScreen", "JoinCommunityScreen", "iOSPanel" };

    // As a finger on the button: the pointer goes down and up on its screen place where it has one (the field under it
    // gets the press and release), every pointer handler on it gets them too, then onClick runs if it is interactable.
    static void Click(Button button)
    {
        GameObject cover = Scenes.Panels.LastOrDefault(p => p && p.activeInHierarchy && Covers.Contains(p.name));
        // A button inside the front panel may be clicked; any other is refused and nothing is
        // sent.
        if (cover != null && !cover.GetComponentsInChildren<Button>().Contains(button))
        {
            Console.WriteLine(button.name + " is behind " + cover.name);
            return;
        }
        RectTransform rect = button.GetComponent<RectTransform>();
        // A zero-size screen rect means no place on the screen, so the press doesn't go through
        // Engine and only the handlers get it, at (0,0).
        bool placed = rect != null && rect.screenRect.size != Vector2.zero;
        Vector2 place = placed ? rect.screenRect.center : Vector2.zero;
        PointerEventData data = Data(place, place, Vector2.zero);
        if (placed)
        {
            Hover(place);
            Engine.SetPointer(place, true);
            Engine.Step();
        }
        Send<IPointerDownHandler>(button.gameObject, h => h.OnPointerDown(data));
        if (placed)
        {
            Engine.SetPointer(place, false);
            Engine.Step();
        }
        Send<IPointerUpHandler>(button.gameObject, h => h.OnPointerUp(data));
        // Only a note: the click handlers are still called, and Unity's Button itself skips
        // onClick when not interactable.
        if (!button.IsInteractable())
        {
            Console.WriteLine(button.name + " is disabled");
        }
        Send<IPointerClickHandler>(button.gameObject, h => h.OnPointerClick(data));
        // A second frame, so a scene the click opens has run its Start.
        Engine.Step();
        Engine.Step();
    }

    static void Tap(Vector3 world)
    {
        // The point has z 0 and is mapped to pixels with the main camera; as in Click, the pointer
        // hovers a frame before going down and up.
        Vector2 screen = Camera.main.WorldToScreenPoint(world);
        Hover(screen);
        Engine.SetPointer(screen, true);
        Engine.Step();
        Engine.SetPointer(screen, false);
        Engine.Step();
    }

    // Press on the button's place, drag the pointer over a few frames to the world point, release over the field.
    static void Drag(GameObject go, Vector3 world)
    {
        RectTransform rect = go.GetComponent<RectTransform>();
        // An object with no RectTransform starts at screen (0,0).
        Vector2 start = rect != null ? rect.screenRect.center : Vector2.zero, position = start;
        Hover(start);
        Engine.SetPointer(start, true);
        Engine.Step();
        Send<IPointerDownHandler>(go, h => h.OnPointerDown(Data(start, start, Vector2.zero)));
        for (int i = 1; i <= DragFrames; i++)
        {
            // The camera may scroll on the way, so the point is found on the screen again each frame.
            Vector2 next = Vector2.Lerp(start, Camera.main.WorldToScreenPoint(world), i / (float)DragFrames);
            Engine.SetPointer(next, true);
            Send<IDragHandler>(go, h => h.OnDrag(Data(next, start, next - position)));
            position = next;
            Engine.Step();
        }
        // The release point is found on the screen again after the last frame's step, for the same
        // reason as inside the loop.
        position = Camera.main.WorldToScreenPoint(world);
        Engine.SetPointer(position, false);
        Engine.Step();
        Send<IPointerUpHandler>(go, h => h.OnPointerUp(Data(position, start, Vector2.zero)));
        Engine.Step();
    }

    // The pointer comes to the point a frame before the press, so the press itself doesn't move it (no camera drag).
    static void Hover(Vector2 screen)
    {
        Engine.SetPointer(screen, false);
        Engine.Step();
    }

    /// <summary>
    /// Each component implementing T is called in turn; catching per component lets the others
    /// still run after one throws.
    /// </summary>
    static void Send<T>(GameObject go, Action<T> call)
    {
        foreach (Component component in go.GetComponents<Component>())
        {
            try
            {
                if (component is T handler)
                {
                    call(handler);
                }
            }
            catch (Exception e)
            {
                // As the event system does: the error is logged and the game goes on.
                Debug.LogException(e);
            }
        }
    }

    static PointerEventData Data(Vector2 position, Vector2 pressPosition, Vector2 delta)
    {
        return new PointerEventData(EventSystem.current) { position = position, pressPosition = pressPosition, delta = delta };
    }

    // The active button of that name, or else the one whose label reads so.
    static Button FindButton(string name)
    {
        // Name matches win over label matches across all active buttons; among several of one
        // name, the first in FindObjectsOfType's order is taken.
        Button[] buttons = UnityEngine.Object.FindObjectsOfType<Button>().Where(b => b.gameObject.activeInHierarchy).ToArray();
        return buttons.FirstOrDefault(b => b.name == name) ?? buttons.FirstOrDefault(b => LabelOf(b.transform) == name)
            ?? throw new BadCommand("no button " + name + " on the screen");
    }

    static string LabelOf(Transform button)
    {
        Transform label = button.Find("Text");
        return label != null && label.gameObject.activeSelf ? label.GetComponent<Text>().text : null;
    }

    static KeyCode Key(string name)
    {
        // A single digit means the top-row key: "5" becomes Alpha5.
        if (name.Length == 1 && char.IsDigit(name[0]))
        {
            name = "Alpha" + name;
        }
        // The digit test refuses numbers such as "65", which Enum.TryParse would take as a raw
        // KeyCode value.
        return Enum.TryParse(name, true, out KeyCode key) && !char.IsDigit(name[0]) ? key : throw new BadCommand("no key " + name);
    }

    static float Number(string text)
    {
        // Invariant culture keeps "." as the decimal point whatever the system locale, so "1.5"
        // reads as 1.5 and "1,5" fails.
        return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float number) ? number : throw new BadCommand("not a number: " + text);
    }

    static Vector3 Point(string x, string y)
    {
        return new Vector3(Number(x), Number(y), 0);
    }

    // Every open panel with what it shows, then what stands on the field.
    static void Show()
    {
        // Panels print in list order as separate blocks; a panel nested in another is skipped by
        // List and printed here on its own.
        foreach (GameObject panel in Scenes.Panels)
        {
            if (panel && panel.activeInHierarchy)
            {
                var lines = new List<string> { "[" + panel.name + "]" };
                List(panel.transform, "  ", lines);
                Console.WriteLine(string.Join("\n", lines));
            }
        }
        Field();
    }

    /// <summary>
    /// Keys are compared as exact Color values, so a color off by any amount prints as "tinted";
    /// white prints no tint at all.
    /// </summary>
    static readonly Dictionary<Color, string> Tints = new Dictionary<Color, string>
    {
        [Scenes.Gold] = "gold", [Scenes.Grey] = "grey", [new Color(1, 1, 1, 0.4f)] = "dimmed",
        [ColorBlock.defaultColorBlock.disabledColor] = "dimmed", [new Color(168 / 255f, 234 / 255f, 237 / 255f)] = "highlighted",
        [new Color(1, 148 / 255f, 148 / 255f)] = "red",
    };

    // A line for each active object under the panel: a button with its label, a text with its words, a tint, an animation.
    // Buttons of one name side by side share a line.
    static void List(Transform parent, string indent, List<string> lines)
    {
        // The previous sibling's name and the index of its line, so a following button of the same
        // name can join that line.
        string last = null;
        int lastLine = 0;
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            GameObject go = child.gameObject;
            // Skipped: inactive objects, panels (Show prints them as their own blocks), and a
            // button's Text child, already shown as its label.
            if (!go.activeInHierarchy || Scenes.Panels.Contains(go) || (child.name == "Text" && parent.GetComponent<Button>() != null))
            {
                continue;
            }
            string line = child.name;
            Button button = go.GetComponent<Button>();
            Text text = go.GetComponent<Text>();
            if (button != null)
            {
                GameButton gameButton = go.GetComponent<GameButton>();
                string label = LabelOf(child);
                // Example: siblings Level, Level, Level labelled 1, 2, 3 give "Level: 1 | 2 | 3";
                // a merged button's disabled state, tint and children aren't listed.
                if (label != null && child.name == last)
                {
                    // Past 100 characters the label goes on a new line right after it, and
                    // lastLine moves there so later labels join that one.
                    if (lines[lastLine].Length > 100)
                    {
                        lines.Insert(++lastLine, indent + "  " + label);
                    }
                    else
                    {
                        lines[lastLine] += " | " + label;
                    }
                    continue;
                }
                // Disabled when either Unity's Button or the GameButton on it is not interactable.
                line += (label != null ? ": " + label : "") + (button.IsInteractable() && (gameButton == null || gameButton.IsInteractable()) ? "" : " (disabled)");
            }
            else if (text != null)
            {
                line += ": " + text.text.Replace("\n", " / ");
            }
            Graphic graphic = go.GetComponent<Graphic>();
            if (graphic != null && graphic.color != Color.white)
            {
                line += " (" + (Tints.TryGetValue(graphic.color, out string tint) ? tint : "tinted") + ")";
            }
            SkeletonGraphic skeleton = go.GetComponent<SkeletonGraphic>();
            // For a Spine skeleton the animations on tracks 0 to 2 are joined; otherwise the
            // Animator's playedState is used.
            string playing = skeleton == null ? go.GetComponent<Animator>()?.playedState : string.Join(", ", Enumerable.Range(0, 3)
                .Select(t => skeleton.AnimationState.GetCurrent(t)?.animation.Name).Where(n => n != null));
            if (!string.IsNullOrEmpty(playing))
            {
                line += " (playing " + playing + ")";
            }
            last = child.name;
            lastLine = lines.Count;
            lines.Add(indent + line);
            List(child, indent + "  ", lines);
        }
    }

    static void Field()
    {
        var lines = new List<string>();
        EditorController editor = UnityEngine.Object.FindObjectOfType<EditorController>();
        // The level is read only when an EditorController is in the scene, from its _levelData
        // field through Scenes.Field.
        LevelData level = editor ? (LevelData)Scenes.Field(typeof(EditorController), "_levelData").GetValue(editor) : null;
        if (level != null)
        {
            // Each cell is padded to three characters so columns line up: 0 prints as "  0" and
            // 241 as "241".
            lines.AddRange(level.field.Select(row => string.Join(" ", row.cells.Select(c => c.ToString().PadLeft(3)))));
            List<Vector2Int>[] paths = { level.path1, level.path2, level.path3, level.path4 };
            // All four paths print, an empty one as just "path N:".
            for (int i = 0; i < 4; i++)
            {
                lines.Add("path " + (i + 1) + ":" + string.Concat(paths[i].Select(p => " (" + p.x + "," + p.y + ")")));
            }
            lines.Add("decorations: " + level.objects.Count + ", towers: " + level.towers.Count);
        }
        foreach (TowerController tower in UnityEngine.Object.FindObjectsOfType<TowerController>())
        {
            lines.Add("Tower " + tower.GetTowerType() + " level " + tower.GetLevel() + " at " + At(tower.transform.position) + (tower.IsActivated() ? "" : " (preview)"));
        }
        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
        if (enemies.Length > 0)
        {
            lines.Add("Enemies " + enemies.Length + ":" + string.Concat(enemies.Select(e => " " + At(e.transform.position))));
        }
        foreach (DropItem crystal in UnityEngine.Object.FindObjectsOfType<DropItem>())
        {
            lines.Add("Crystal at " + At(crystal.transform.position));
        }
        // Speed and camera show only when a GameController is in the scene; a time scale of 0
        // reads Paused.
        if (UnityEngine.Object.FindObjectOfType<GameController>())
        {
            lines.Add((Time.timeScale == 0 ? "Paused" : "Speed x" + Time.timeScale) + ", camera at " + At(Camera.main.transform.position));
        }
        // Nothing is printed when none of the above was found.
        if (lines.Count > 0)
        {
            Console.WriteLine("[Field]\n  " + string.Join("\n  ", lines));
        }
    }

    static string At(Vector3 p)
    {
        // One decimal at most with a trailing zero dropped: 3.0 prints as "3" and 1.24 as "1.2".
        return "(" + p.x.ToString("0.#", CultureInfo.InvariantCulture) + ", " + p.y.ToString("0.#", CultureInfo.InvariantCulture) + ")";
    }
}
