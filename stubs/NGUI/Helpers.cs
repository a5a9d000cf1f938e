// Stand-in for the NGUI toolkit's helpers: NGUIMath, NGUITools, ByteReader and Localization, which
// reads Resources/English.txt beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public static class NGUIMath
{
    /// <summary>The low 24 bits as six hex digits.</summary>
    public static string DecimalToHex(int num) => (num & 0xFFFFFF).ToString("X6");

    /// <summary>Packs the channels as bytes, red in the high byte and alpha in the low one.</summary>
    public static int ColorToInt(Color c)
    {
        int Byte(float channel) => Mathf.RoundToInt(Mathf.Clamp01(channel) * 255f);
        return (Byte(c.r) << 24) | (Byte(c.g) << 16) | (Byte(c.b) << 8) | Byte(c.a);
    }

    /// <summary>The rectangle around the active widgets under a transform, relative to it.</summary>
    public static Bounds CalculateRelativeWidgetBounds(Transform root)
    {
        bool any = false;
        Vector3 min = Vector3.zero, max = Vector3.zero;
        foreach (UIWidget widget in root.GetComponentsInChildren<UIWidget>())
        {
            if (!widget.enabled)
            {
                continue;
            }
            Vector3 center = widget.transform.position - root.position;
            Vector3 low = new Vector3(center.x - widget.width / 2f, center.y - widget.height / 2f);
            Vector3 high = new Vector3(center.x + widget.width / 2f, center.y + widget.height / 2f);
            min = any ? new Vector3(Mathf.Min(min.x, low.x), Mathf.Min(min.y, low.y)) : low;
            max = any ? new Vector3(Mathf.Max(max.x, high.x), Mathf.Max(max.y, high.y)) : high;
            any = true;
        }
        Vector3 size = max - min;
        return new Bounds(new Vector3(min.x + size.x / 2f, min.y + size.y / 2f), size);
    }
}

public static class NGUITools
{
    public static void SetActive(GameObject go, bool state) => go.SetActive(state);

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
        {
            T component = t.GetComponent<T>();
            if (component != null)
            {
                return component;
            }
        }
        return null;
    }
}

public class ByteReader
{
    readonly string mText;

    public ByteReader(byte[] bytes)
    {
        mText = bytes == null ? string.Empty : Encoding.UTF8.GetString(bytes);
    }

    /// <summary>
    /// Reads "key = value" lines; blank and "//" lines are skipped and a written "\n" in a value
    /// becomes a line break.
    /// </summary>
    public Dictionary<string, string> ReadDictionary()
    {
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        foreach (string raw in mText.Split('\n'))
        {
            string line = raw.Trim();
            int split = line.IndexOf('=');
            if (line.Length == 0 || line.StartsWith("//", StringComparison.Ordinal) || split < 0)
            {
                continue;
            }
            dictionary[line.Substring(0, split).Trim()] = line.Substring(split + 1).Trim().Replace("\\n", "\n");
        }
        return dictionary;
    }
}

public class Localization
{
    static Localization s_Instance;
    readonly Dictionary<string, string> mDictionary;

    Localization(Dictionary<string, string> dictionary)
    {
        mDictionary = dictionary;
    }

    public static Localization instance
    {
        get
        {
            if (s_Instance == null)
            {
                string path = Path.Combine(AppContext.BaseDirectory, "Resources", "English.txt");
                s_Instance = new Localization(new ByteReader(File.Exists(path) ? File.ReadAllBytes(path) : null).ReadDictionary());
            }
            return s_Instance;
        }
    }

    public bool ContainsKey(string key) => mDictionary.ContainsKey(key);

    /// <summary>A missing key gives the key itself.</summary>
    public static string Localize(string key) => instance.mDictionary.TryGetValue(key, out string value) ? value : key;

    /// <summary>One of key[0], key[1], ... at random.</summary>
    public static string LocalizeRandom(string key)
    {
        int count = 0;
        while (instance.ContainsKey(key + "[" + count + "]"))
        {
            count++;
        }
        return count == 0 ? Localize(key) : LocalizeNthInArray(key, UnityEngine.Random.Range(0, count));
    }

    public static string LocalizeNthInArray(string key, int index) => Localize(key + "[" + index + "]");
}
