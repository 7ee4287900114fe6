// Stand-in for the Unity engine: PlayerPrefs, kept as "key=value" lines in a plain text file
// (PlayerPrefs.FilePath) between runs. Save writes the file; like Unity on quit, unsaved changes
// are written when the process exits.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> s_Values;
        private static string s_LoadedFrom;
        private static bool s_Dirty;
        private static bool s_SaveOnExit;

        /// <summary>The file the preferences are kept in.</summary>
        public static string FilePath { get; set; } = "playerprefs.txt";

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values().TryGetValue(key, out string text) && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int value)
                ? value
                : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values()[key] = value.ToString(CultureInfo.InvariantCulture);
            Changed();
        }

        public static void DeleteAll()
        {
            Values().Clear();
            Changed();
        }

        /// <summary>Writes the preferences to FilePath.</summary>
        public static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> pair in Values())
            {
                lines.Add(pair.Key + "=" + pair.Value);
            }
            File.WriteAllLines(FilePath, lines);
            s_Dirty = false;
        }

        // The preferences of FilePath, read from it the first time (or after FilePath changed).
        private static Dictionary<string, string> Values()
        {
            if (s_Values == null || s_LoadedFrom != FilePath)
            {
                s_Values = new Dictionary<string, string>();
                s_LoadedFrom = FilePath;
                s_Dirty = false;
                if (File.Exists(FilePath))
                {
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        int split = line.IndexOf('=');
                        if (split > 0)
                        {
                            s_Values[line.Substring(0, split)] = line.Substring(split + 1);
                        }
                    }
                }
            }
            return s_Values;
        }

        private static void Changed()
        {
            s_Dirty = true;
            if (!s_SaveOnExit)
            {
                s_SaveOnExit = true;
                AppDomain.CurrentDomain.ProcessExit += (sender, args) =>
                {
                    if (s_Dirty)
                    {
                        Save();
                    }
                };
            }
        }
    }
}
