// Stand-in for NGUI's Localization (CSV table, one column per language), UILocalize, ByteReader (CSV rows) and BetterList<T>.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
    public delegate byte[] LoadFunction(string path);

    public static LoadFunction loadFunction;
    static string[] mLanguages = new string[0];
    static Dictionary<string, string[]> mDictionary;
    static string mLanguage;
    static int mIndex = -1;

    static Localization()
    {
        EngineHost.Reseted += () =>
        {
            loadFunction = null;
            mDictionary = null;
            mLanguage = null;
            mIndex = -1;
            mLanguages = new string[0];
        };
    }

    public static string language
    {
        get
        {
            Load();
            if (mLanguage == null && mLanguages.Length > 0)
                Select(mLanguages[0]);
            return mLanguage;
        }
        set
        {
            if (mLanguage == value)
                return;
            Load();
            // The choice is not stored here; NGUI saves the selected language in PlayerPrefs and
            // restores it on the next start.
            Select(value);
            foreach (UILocalize loc in UnityEngine.Object.FindObjectsOfType<UILocalize>())
            {
                if (loc.enabled)
                    loc.OnLocalize();
            }
        }
    }

    static void Select(string lang)
    {
        mLanguage = lang;
        mIndex = Array.IndexOf(mLanguages, lang);
    }

    static void Load()
    {
        // With no loadFunction nothing is ever loaded here, so Get returns keys unchanged; NGUI's
        // Localization falls back to a Localization text asset from Resources.
        if (mDictionary != null || loadFunction == null)
            return;
        byte[] bytes = loadFunction("Localization");
        if (bytes == null)
            return;
        var reader = new ByteReader(bytes);
        BetterList<string> header = reader.ReadCSV();
        var langs = new List<string>();
        for (int i = 1; header != null && i < header.size; ++i)
            langs.Add(header[i]);
        var dict = new Dictionary<string, string[]>();
        for (BetterList<string> row; (row = reader.ReadCSV()) != null;)
        {
            if (row.size == 0 || string.IsNullOrEmpty(row[0]))
                continue;
            var vals = new string[row.size - 1];
            Array.Copy(row.buffer, 1, vals, 0, vals.Length);
            dict[row[0]] = vals;
        }
        mLanguages = langs.ToArray();
        mDictionary = dict;
        if (mLanguage != null)
            Select(mLanguage);
    }

    public static string Get(string key)
    {
        if (language == null || key == null)
            return key;
        string[] vals;
        if (mIndex >= 0 && mDictionary != null && mDictionary.TryGetValue(key, out vals) && mIndex < vals.Length)
            return vals[mIndex];
        return key;
    }
}

public class UILocalize : MonoBehaviour
{
    public string key;
    bool mStarted;

    void OnEnable()
    {
        if (mStarted)
            OnLocalize();
    }

    void Start()
    {
        mStarted = true;
        OnLocalize();
    }

    internal void OnLocalize()
    {
        UILabel lbl = GetComponent<UILabel>();
        if (lbl == null)
            return;
        if (string.IsNullOrEmpty(key))
            key = lbl.text;
        if (!string.IsNullOrEmpty(key))
            lbl.text = Localization.Get(key);
    }
}

public class ByteReader
{
    string mText;
    int mOffset;

    public ByteReader(byte[] bytes)
    {
        mText = bytes == null ? "" : Encoding.UTF8.GetString(bytes);
        if (mText.Length > 0 && mText[0] == '\uFEFF')
            mOffset = 1;
    }

    public bool canRead
    {
        get { return mOffset < mText.Length; }
    }

    public string ReadLine()
    {
        if (!canRead)
            return null;
        int end = mText.IndexOf('\n', mOffset);
        if (end < 0)
            end = mText.Length;
        string line = mText.Substring(mOffset, end - mOffset);
        mOffset = end + 1;
        return line.EndsWith("\r") ? line.Substring(0, line.Length - 1) : line;
    }

    public BetterList<string> ReadCSV()
    {
        string line = ReadLine();
        if (line == null)
            return null;
        var row = new BetterList<string>();
        var sb = new StringBuilder();
        bool quoted = false;
        for (int i = 0; ; ++i)
        {
            if (i >= line.Length)
            {
                string next = quoted ? ReadLine() : null;
                if (next == null)
                    break;
                sb.Append('\n');
                line = next;
                i = -1;
                continue;
            }
            char c = line[i];
            if (quoted)
            {
                if (c != '"')
                    sb.Append(c);
                else if (i + 1 < line.Length && line[i + 1] == '"')
                    sb.Append(line[++i]);
                else
                    quoted = false;
            }
            else if (c == '"')
                quoted = true;
            else if (c == ',')
            {
                row.Add(sb.ToString().Replace("\\n", "\n"));
                sb.Clear();
            }
            else
                sb.Append(c);
        }
        if (line.Length > 0 || row.size > 0)
            row.Add(sb.ToString().Replace("\\n", "\n"));
        return row;
    }
}

public class BetterList<T>
{
    public T[] buffer = new T[0];
    public int size;

    public T this[int i]
    {
        get
        {
            // Bounds are checked against size here and there is no setter; NGUI's BetterList
            // indexes the buffer directly and can be assigned.
            if ((uint)i >= (uint)size)
                throw new IndexOutOfRangeException();
            return buffer[i];
        }
    }

    public void Add(T item)
    {
        if (size == buffer.Length)
            Array.Resize(ref buffer, Math.Max(8, size * 2));
        buffer[size++] = item;
    }
}
