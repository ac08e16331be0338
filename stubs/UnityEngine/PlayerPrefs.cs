// Stand-in for the Unity engine: PlayerPrefs kept as "key=value" lines in FilePath (in memory only while it is null).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine {
    public static class PlayerPrefs {
        static Dictionary<string, string> data;
        static string path;

        public static string FilePath { get => path; set { path = value; data = null; } }
        public static void Reload() => data = null;

        static Dictionary<string, string> Data {
            get {
                if (data != null) return data;
                data = new Dictionary<string, string>();
                if (path != null && File.Exists(path))
                    foreach (var line in File.ReadAllLines(path)) {
                        int i = line.IndexOf('=');
                        if (i > 0) data[line.Substring(0, i)] = line.Substring(i + 1);
                    }
                return data;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) =>
            Data.TryGetValue(key, out var v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : defaultValue;

        public static void SetInt(string key, int value) {
            Data[key] = value.ToString(CultureInfo.InvariantCulture);
            Save();
        }

        public static void Save() {
            if (path == null) return;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllLines(path, Data.Select(kv => kv.Key + "=" + kv.Value));
        }
    }
}
