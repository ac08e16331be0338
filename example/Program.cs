// The start: opens a scene, then runs the frames that the typed commands ask for.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Program
{
    const string Usage = "usage: Example [--progress FILE] [--language NAME] [--autocomplete] menu | game N | editor [N]";

    public static int Main(string[] arguments)
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        var args = new List<string>(arguments);
        string Option(string name)
        {
            int at = args.IndexOf(name);
            if (at < 0 || at + 1 >= args.Count)
            {
                return null;
            }
            string value = args[at + 1];
            args.RemoveRange(at, 2);
            return value;
        }
        // The progress file: the option, else PROGRESS_FILE, else the user's data folder.
        string progress = Option("--progress") ?? Environment.GetEnvironmentVariable("PROGRESS_FILE")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "tower-defence", "progress.txt");
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(progress)));
        PlayerPrefs.FilePath = progress;
        // The device's language, English unless told.
        string language = Option("--language");
        if (language != null && Enum.TryParse(language, true, out SystemLanguage systemLanguage))
        {
            Application.systemLanguage = systemLanguage;
        }
        bool autocomplete = args.Remove("--autocomplete");

        int level = 0;
        if (args.Count == 0 || args.Count > 2 || (args.Count == 2 && !int.TryParse(args[1], out level)))
        {
            Console.Error.WriteLine(Usage);
            return 2;
        }
        Scenes.Register();
        switch (args[0])
        {
            case "menu":
                Engine.LoadScene(0);
                break;
            case "game":
                GameController.SelectedLevel = args.Count == 2 ? level : 1;
                Engine.LoadScene(1);
                break;
            case "editor":
                Engine.RegisterScene(2, () => Scenes.Editor(level, autocomplete));
                Engine.LoadScene(2);
                break;
            default:
                Console.Error.WriteLine(Usage);
                return 2;
        }
        Engine.Step();

        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            Commands.Run(line);
        }
        return 0;
    }
}
