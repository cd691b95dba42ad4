/*
 * An in-memory map of string keys to values, read from and written to plain key=value text files.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

public class StringTable
{
    readonly Dictionary<string, string> m_strings = new Dictionary<string, string>();

    public IEnumerable<string> keys
    {
        get { return m_strings.Keys; }
    }

    public string this[string key]
    {
        get { return GetString(key); }
    }

    public void Load(string path)
    {
        foreach (string line in File.ReadAllLines(path))
        {
            // Each line splits at its first =, so a = b=c gives key a and value b=c. Lines with no
            // =, or starting with =, ; or #, are skipped. Later duplicates overwrite earlier ones,
            // and Load merges into whatever the table already holds.
            int separator = line.IndexOf('=');
            if (separator > 0 && !line.StartsWith(";") && !line.StartsWith("#"))
            {
                // Keys and values are trimmed, so spaces around a value are lost.
                m_strings[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
            }
        }
    }

    public void Save(string path, bool append, Encoding encoding)
    {
        using (StreamWriter writer = new StreamWriter(path, append, encoding))
        {
            foreach (var pair in m_strings)
            {
                writer.WriteLine(pair.Key + "=" + pair.Value);
            }
        }
    }

    public string GetString(string key)
    {
        string value;
        return m_strings.TryGetValue(key, out value) ? value : string.Empty;
    }

    public void SetString(string key, string value)
    {
        m_strings[key] = value;
    }

    public bool HasString(string key)
    {
        return m_strings.ContainsKey(key);
    }
}
