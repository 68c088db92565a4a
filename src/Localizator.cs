/*
 * Loads a key-to-text table for the language MainController reports and answers lookups from it.
 * Initialize needs MainController.instance to exist, and it must run before GetText can return
 * translated text.
 */
using Game;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml;
using UnityEngine;

public class Localizator
{
    public static Dictionary<string, string> Texts { get => texts; set => texts = value; }

    private static Dictionary<string, string> texts = new Dictionary<string, string>();

    public static void Initialize()
    {
        Texts = new Dictionary<string, string>();

        XmlDocument xmlFile = new XmlDocument();
        XmlNodeList nodes;

        // First tries strings.xml on disk under the project's Resources folder. Any failure falls
        // back to loading the same file as a TextAsset through Resources.
        try
        {
            xmlFile.Load(Application.dataPath + "/Resources/Localization/" + MainController.instance.Language + "/strings.xml");
        }
        catch
        {
            TextAsset text = (TextAsset)Resources.Load("Localization/" + MainController.instance.Language + "/strings");

            xmlFile.LoadXml(text.text);
        }

        nodes = xmlFile.GetElementsByTagName("Row");

        for (int i = 0; i < nodes.Count; i++)
        {
            // Each Row takes its key from the text in its first child and its value from the text
            // in its last child. Empty keys are skipped, and a repeated key keeps its first value.
            string key = nodes[i].FirstChild.FirstChild.InnerText;

            if (!Texts.ContainsKey(key) && key.Length >= 1)
            {
                Texts.Add(key, nodes[i].LastChild.FirstChild.InnerText);
            }
        }
    }

    public static string GetText(string key)
    {
        if (Texts.ContainsKey(key))
        {
            return Texts[key];
        }
        else
        {
            // A missing key is returned unchanged, so untranslated text shows the key itself.
            return key;
        }
    }

    public static string GetRegexText(string key, string symbol, string replace)
    {
        // symbol enters the pattern unescaped, followed by an optional dot. With symbol "#" and
        // replace "5", "Level #." becomes "Level 5".
        return Regex.Replace(GetText(key), "(" + symbol + @"\.?)", replace);
    }
}
