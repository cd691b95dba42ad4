/*
 * Loads localized strings from an XML document into named tables and looks them up by key. Each
 * root child named table_X becomes table X, mapping each string child's id attribute to its inner
 * text. Reading a document replaces all earlier tables.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public static class Localization
{
    public enum Language
    {
        EN,
        RU,
        KO
    }

    const string MAIN_TABLE = "main";

    static readonly Dictionary<string, Dictionary<string, string>> s_tables = new Dictionary<string, Dictionary<string, string>>();

    public static Language currentLanguage;

    public static XmlDocument extLocKit;

    public static string rootDirectory
    {
        // Example: RU gives text/ru.
        get { return "text/" + currentLanguage.ToString().ToLower(); }
    }

    public static void Init(XmlDocument kit)
    {
        extLocKit = kit;
        Read(kit);
    }

    public static void Init(string resource)
    {
        XmlDocument doc = new XmlDocument();
        // With no resolver set, external resources that the XML refers to are not fetched.
        doc.XmlResolver = null;
        doc.LoadXml(((TextAsset)Resources.Load(resource)).text);
        Read(doc);
    }

    static void Read(XmlDocument doc)
    {
        s_tables.Clear();
        foreach (XmlNode table in doc.DocumentElement.ChildNodes)
        {
            if (table.Name.StartsWith("table_"))
            {
                var strings = new Dictionary<string, string>();
                foreach (XmlNode s in table.SelectNodes("string"))
                {
                    // A repeated id keeps its last text.
                    strings[s.Attributes["id"].Value] = s.InnerText;
                }
                s_tables[table.Name.Substring("table_".Length)] = strings;
            }
        }
    }

    public static string GetString(string key, string table = MAIN_TABLE)
    {
        Dictionary<string, string> strings;
        string text;
        // A missing table or key returns the key itself, so untranslated text shows its id.
        return s_tables.TryGetValue(table, out strings) && strings.TryGetValue(key, out text) ? text : key;
    }

    public static Dictionary<string, string>.KeyCollection TableKeys(string table)
    {
        // Unlike GetString, an unknown table throws KeyNotFoundException here.
        return s_tables[table].Keys;
    }
}
