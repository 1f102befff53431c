/*
 * Keeps one process-wide table of localized strings, filled from text lines or from single keys,
 * and looks strings up by key with optional positional substitution. The table lives in a private
 * Controller-managed instance, so every call shares it.
 */
using System;
using System.IO;

using UnityEngine;
using System.Collections.Generic;

using mygame.framework;


/// <summary>
/// 本地化辅助类
/// </summary>
public class Lan
{
    private class LanSave : Controller<LanSave>
    {
        public Dictionary<string, string> lanDictionary;

        public LanSave()
        {
            lanDictionary = new Dictionary<string, string>();
        }
    }

    /// <summary>
    /// Each line is "key value", split at the first space. Lines starting with "#", empty lines and
    /// lines without a space are skipped, and a repeated key keeps its last value.
    /// </summary>
    public static void setText(string text)
    {
        if (text == null)
        {
            Debug.LogError("text is null");
            return;
        }
        string line = string.Empty;

        StringReader reader = new StringReader(text);
        while ((line = reader.ReadLine()) != null)
        {
            if (line.StartsWith("#"))
            {
                continue;
            }

            if (string.IsNullOrEmpty(line))
            {
                continue;
            }

            string[] keyValue = line.Split(new char[] { ' ' }, 2);

            if (keyValue.Length != 2)
            {
                continue;
            }

            Controller<LanSave>.Instance.lanDictionary[keyValue[0]] = keyValue[1];
        }
    }

    public static void setKey(string key, string value)
    {
        Controller<LanSave>.Instance.lanDictionary[key] = value;
    }

    public static string T(string key)
    {
        if (!Controller<LanSave>.Instance.lanDictionary.ContainsKey(key))
        {
            // A missing key returns a visible marker string instead of throwing.
            return "ckey:" + key + " not found!";
        }

        string text = Controller<LanSave>.Instance.lanDictionary[key];

        // Turns the two-character sequences \n and \r written in the source text into real line
        // breaks.
        text = text.Replace("\\n", "\n").Replace("\\r", "\r");

        return text;
    }

    public static string T(string key, params string[] values)
    {
        if (!Controller<LanSave>.Instance.lanDictionary.ContainsKey(key))
        {
            return "ckey:" + key + " not found!";
        }

        string text = Controller<LanSave>.Instance.lanDictionary[key];

        text = text.Replace("\\n", "\n").Replace("\\r", "\r");

        if (values == null || values.Length == 0)
        {
            return text;
        }

        // Replaces $0, $1 and so on with the values in order: "Level $0" with "5" becomes "Level
        // 5".
        for (int i = 0; i < values.Length; i++)
        {
            text = text.Replace("$" + i, values[i]);
        }

        return text;
    }
}
