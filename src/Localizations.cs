using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The game's strings table, read from Resources/strings.txt next to the game's assembly: one
/// "key = text" a line. Keys are looked up with or without their braces ("{back}" or "back").
/// listeners are the objects that show translated texts.
/// </summary>
public class Localizations
{
    public static Localizations Instance = new Localizations();

    public List<GameObject> listeners = new List<GameObject>();

    protected Dictionary<string, string> strings = new Dictionary<string, string>();

    public void initialize()
    {
        strings.Clear();
        foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "strings.txt")))
        {
            int separator = line.IndexOf('=');
            if (separator > 0)
            {
                strings[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
            }
        }
    }

    /// <summary>
    /// The text for a key, or the key itself when the table has none.
    /// </summary>
    public string GetText(string key)
    {
        string text;
        if (strings.TryGetValue(key.Trim('{', '}'), out text))
        {
            return text;
        }

        return key;
    }
}
