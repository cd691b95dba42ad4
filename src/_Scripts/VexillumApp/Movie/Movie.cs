/*
 * Keeps a set of timed subtitles and replays them against a running clock, firing show and hide
 * callbacks as each one's window opens and closes. Subtitles come from an SRT-style byte stream or
 * an XML node and are stored in a SortedDictionary keyed by id, so playback order follows ids
 * rather than start times. Load or Add fill the collection, Prepare primes the first subtitle, and
 * Update then advances through a single shared enumerator. Save writes the collection back in the
 * text layout that the byte loader parses.
 */
using System;
using UnityEngine;

public class MovieSubtitles
{
    public class Subtitle
    {
        /// <summary>
        /// The -1 and empty defaults mark fields not yet filled; the byte loader leaves id and
        /// times this way when a block has an id line but no time line.
        /// </summary>
        public int id = -1;
        public float startTime = -1;
        public float endTime = -1;
        public string text = string.Empty;
        public string audio = string.Empty;

        public Subtitle() { }

        public Subtitle(int _id, float _startTime, float _endTime, string _text)
        {
            id = _id;
            startTime = _startTime;
            endTime = _endTime;
            text = _text;
        }
    }

    public Action<Subtitle> onSubtitleShow
    {
        get { return m_onSubtitleShow; }
        set { m_onSubtitleShow = value; }
    }

    public Action<Subtitle> onSubtitleHide
    {
        get { return m_onSubtitleHide; }
        set { m_onSubtitleHide = value; }
    }

    /// <summary>
    /// Shared cursor over m_subtitles used by Update, MoveNext and Prepare; any call that advances
    /// it also moves the look-ahead that Update relies on.
    /// </summary>
    System.Collections.Generic.SortedDictionary<int, Subtitle>.Enumerator m_subtitlesEnumerator;
    System.Collections.Generic.SortedDictionary<int, Subtitle> m_subtitles = new System.Collections.Generic.SortedDictionary<int, Subtitle>();

    Subtitle m_currentSubtitle;
    Subtitle m_nextSubtitle;

    /// <summary>
    /// Accumulated playback time in seconds; only Update changes it, so Prepare and Load do not
    /// reset it.
    /// </summary>
    float m_currentTime;

    Action<Subtitle> m_onSubtitleShow;
    Action<Subtitle> m_onSubtitleHide;

    /// <summary>
    /// Hide is checked before show, so when one subtitle ends exactly where the next starts the
    /// hide callback fires first and the new one replaces it in the same call. At most one subtitle
    /// becomes current per call: with a large delta that jumps past several start times, the others
    /// show on later calls, one per call.
    /// </summary>
    public void Update(float timeDelta)
    {
        m_currentTime += timeDelta;

        if (m_currentSubtitle != null && m_currentTime >= m_currentSubtitle.endTime) {
            if (m_onSubtitleHide != null) {
                m_onSubtitleHide(m_currentSubtitle);
            }
            m_currentSubtitle = null;
        }

        if (m_nextSubtitle != null && m_currentTime >= m_nextSubtitle.startTime)
        {
            m_currentSubtitle = m_nextSubtitle;
            // Pulls the following entry into the look-ahead; it becomes null once the enumerator
            // is exhausted, which ends further shows.
            m_nextSubtitle = m_subtitlesEnumerator.MoveNext() ? m_subtitlesEnumerator.Current.Value : null;

            if (m_onSubtitleShow != null) {
                m_onSubtitleShow(m_currentSubtitle);
            }
        }
    }

    /// <summary>
    /// Returns the entry after the current look-ahead and consumes it from the shared enumerator,
    /// so Update will not show it later.
    /// </summary>
    public Subtitle MoveNext()
    {
        return (m_subtitlesEnumerator.MoveNext()) ? m_subtitlesEnumerator.Current.Value : null;
    }

    public void Clear()
    {
        m_subtitles.Clear();
        // Disposes the cursor but leaves m_currentSubtitle and m_nextSubtitle untouched; Prepare
        // is what clears them.
        m_subtitlesEnumerator.Dispose();
    }

    public void Add(Subtitle subtitle)
    {
        // SortedDictionary.Add throws ArgumentException on a duplicate id, so ids must be unique.
        m_subtitles.Add(subtitle.id, subtitle);
    }

    /// <summary>
    /// Must run after loading and before Update: it restarts the cursor and holds the first entry
    /// (lowest id) as the look-ahead, with nothing current. On an empty collection the look-ahead
    /// stays null and Update never fires a callback.
    /// </summary>
    public void Prepare()
    {
        m_subtitlesEnumerator = m_subtitles.GetEnumerator();
        m_currentSubtitle = null;
        m_nextSubtitle = null;
        if (m_subtitlesEnumerator.MoveNext())
        {
            m_nextSubtitle = m_subtitlesEnumerator.Current.Value;
        }
    }

    /// <summary>
    /// Reads fixed columns of a line shaped like 00:01:02,500 --&gt; 00:01:05,250: start from
    /// offsets 0, 3, 6, 9 and end from 17, 20, 23, 26, each converted to seconds. For that example
    /// start is 0*3600 + 1*60 + 2 + 0.5 = 62.5 and end is 65.25. A shorter line throws from
    /// Substring, and a non-digit field throws from int.Parse.
    /// </summary>
    void ParseTime(string time, out float start, out float end)
    {
        start = -1;
        end = -1;

        int startHours = int.Parse(time.Substring(0, 2));
        int startMinutes = int.Parse(time.Substring(3, 2));
        int startSeconds = int.Parse(time.Substring(6, 2));
        int startMilliseconds = int.Parse(time.Substring(9, 3));
        start = startHours * 3600 + startMinutes * 60 + startSeconds + startMilliseconds / 1000.0f;

        int endHours = int.Parse(time.Substring(17, 2));
        int endMinutes = int.Parse(time.Substring(20, 2));
        int endSeconds = int.Parse(time.Substring(23, 2));
        int endMilliseconds = int.Parse(time.Substring(26, 3));
        end = endHours * 3600 + endMinutes * 60 + endSeconds + endMilliseconds / 1000.0f;
    }

    /// <summary>
    /// Parses blocks of an id line, a time line and one or more text lines, separated by blank
    /// lines; isNumberExpected switches between waiting for the next id and collecting text, and
    /// blank lines while waiting are skipped. Returns false only for null or empty input. The
    /// enumerator is rebuilt on both paths but the look-ahead is not, so Prepare must follow.
    /// </summary>
    public bool Load(byte[] subtitlesData)
    {
        Clear();

        if (subtitlesData == null || subtitlesData.Length < 1)
        {
            m_subtitlesEnumerator = m_subtitles.GetEnumerator();
            return false;
        }

        System.IO.Stream stream = new System.IO.MemoryStream(subtitlesData);
        using (System.IO.StreamReader reader = new System.IO.StreamReader(stream))
        {
            string line = string.Empty;
            bool isNumberExpected = true;
            Subtitle sub = null;
    
            while ((line = reader.ReadLine()) != null)
            {
                if (isNumberExpected && line.Length > 0)
                {
                    // parse id:
                    int num = int.Parse(line);

                    isNumberExpected = false;
                    sub = new Subtitle();

                    // The time line is read here directly, so it never reaches the text branch
                    // below.
                    line = reader.ReadLine();
                    if (line != null)
                    {
                        // parse start and end time
                        ParseTime(line, out sub.startTime, out sub.endTime);
                        sub.id = num;
                    }

                    // Stored under the parsed id even when the time line was missing, in which
                    // case the entry's own id and times stay -1.
                    m_subtitles.Add(num, sub);
                }
                else if (line == string.Empty || line.Length == 0)
                {
                    isNumberExpected = true;
                }
                else
                {
                    // Multi-line text is joined with a newline between lines.
                    if (sub.text.Length > 0) sub.text += "\n";
                    sub.text += line;
                }
            }
        }

        m_subtitlesEnumerator = m_subtitles.GetEnumerator();
        return true;
    }

    /// <summary>
    /// Reads each Subtitle child element's id, timeStart, timeEnd and text attributes. Times are
    /// seconds parsed with the invariant culture, so a dot is the decimal separator whatever the
    /// locale. A missing attribute makes GetNamedItem return null, and reading its Value then
    /// throws.
    /// </summary>
    public bool Load(System.Xml.XmlNode subtitlesNode)
    {
        Clear();

        if (subtitlesNode == null)
        {
            return false;
        }

        System.Xml.XmlNodeList subtitleNodes = subtitlesNode.SelectNodes("Subtitle");
        for (int i = 0; i < subtitleNodes.Count; ++i)
        {
            System.Xml.XmlNode itemNode = subtitleNodes[i];
            Subtitle sub = new Subtitle();
            sub.id = int.Parse(itemNode.Attributes.GetNamedItem("id").Value);
            sub.startTime = float.Parse(itemNode.Attributes.GetNamedItem("timeStart").Value, System.Globalization.CultureInfo.InvariantCulture);
            sub.endTime = float.Parse(itemNode.Attributes.GetNamedItem("timeEnd").Value, System.Globalization.CultureInfo.InvariantCulture);
            sub.text = itemNode.Attributes.GetNamedItem("text").Value;
            m_subtitles.Add(sub.id, sub);
        }

        m_subtitlesEnumerator = m_subtitles.GetEnumerator();
        return true;
    }

    /// <summary>
    /// Formats seconds as HH:MM:SS,mmm. Example: 3725.5 gives minutes 62, hours 1, seconds
    /// floor(3725.5 - 3720) = 5 and 500 ms, written as 01:02:05,500.
    /// </summary>
    public static void WriteTime(System.IO.StreamWriter writer, float time)
    {
        int minutes = (int)Math.Floor(time / 60.0f);
        int hours = minutes / 60;
        int seconds = (int)Math.Floor(time - (minutes*60));
        int millisecs = (int)Math.Round((time - (minutes*60) - seconds) * 1000.0f);
        writer.Write("{0:d2}:{1:d2}:{2:d2},{3:d3}", hours, minutes % 60, seconds, millisecs);
    }

    /// <summary>
    /// Overwrites fileName with UTF-8 blocks in id order: the id, a start --&gt; end line built by
    /// WriteTime, the text, then a blank line, which is the layout Load(byte[]) reads back.
    /// </summary>
    public void Save(string fileName)
    {
        System.IO.StreamWriter writer = new System.IO.StreamWriter(fileName, false, System.Text.Encoding.UTF8);
        System.Collections.Generic.SortedDictionary<int, Subtitle>.Enumerator iter = m_subtitles.GetEnumerator();

        while (iter.MoveNext())
        {
            writer.WriteLine(iter.Current.Value.id);
            WriteTime(writer, iter.Current.Value.startTime);
            writer.Write(" --> ");
            WriteTime(writer, iter.Current.Value.endTime);
            writer.WriteLine(string.Empty);
            writer.WriteLine(iter.Current.Value.text);
            writer.WriteLine(string.Empty);
        }

        writer.Flush();
        writer.Close();
    }

    /// <summary>
    /// True while a look-ahead subtitle remains, that is until Update has shown the last one.
    /// </summary>
    public bool IsNextSubtitleExist()
    {
        return m_nextSubtitle != null;
    }
}
