/*
 * Wraps Unity PlayerPrefs so that every key the game stores is prefixed with "com.antwar.", and
 * adds typed accessors PlayerPrefs lacks. Bools are kept as ints. Longs, doubles and DateTimes are
 * kept as decimal text. ResourceMetrics are spread over six sub-keys, and string-to-int
 * dictionaries are packed into one string. Scalar getters return their default when the key is
 * absent or, for text-backed types, when the stored text does not parse.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace AntWar
{
    public static class AntWarPrefs
    {
        const string KeyNamespace = "com.antwar";
        /// <summary>
        /// Prepended to every key, so "food" is stored as "com.antwar.food".
        /// </summary>
        const string KeyBase = "com.antwar.";

        public static bool HasKey(string key)
        {
            return PlayerPrefs.HasKey(KeyBase + key);
        }

        public static void DeleteKey(string key)
        {
            PlayerPrefs.DeleteKey(KeyBase + key);
        }

        public static void SetString(string key, string value)
        {
            PlayerPrefs.SetString(KeyBase + key, value);
        }

        public static string GetString(string key, string defaultValue)
        {
            return PlayerPrefs.GetString(KeyBase + key, defaultValue);
        }

        public static void SetBool(string key, bool value)
        {
            // Stored as 1 or 0; GetBool treats only an exact 1 as true, so any other stored int
            // reads back as false.
            PlayerPrefs.SetInt(KeyBase + key, value ? 1 : 0);
        }

        public static bool GetBool(string key, bool defaultValue)
        {
            // The default is turned into 1 or 0 so it goes through the same "== 1" test when the
            // key is missing.
            return PlayerPrefs.GetInt(KeyBase + key, defaultValue ? 1 : 0) == 1;
        }

        public static void SetInt(string key, int value)
        {
            PlayerPrefs.SetInt(KeyBase + key, value);
        }

        public static int GetInt(string key, int defaultValue)
        {
            return PlayerPrefs.GetInt(KeyBase + key, defaultValue);
        }

        public static void SetLong(string key, long value)
        {
            // Goes through SetString, which adds the prefix, so the key passed here must not carry
            // it already.
            SetString(key, value.ToString());
        }

        public static long GetLong(string key, long defaultValue)
        {
            long value;
            // The default is passed as text too, so a missing key parses back to defaultValue; a
            // key holding non-numeric text also falls back to it.
            if ( ! long.TryParse(GetString(key, defaultValue.ToString()), out value))
            {
                value = defaultValue;
            }
            return value;
        }

        public static void SetFloat(string key, float value)
        {
            PlayerPrefs.SetFloat(KeyBase + key, value);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            return PlayerPrefs.GetFloat(KeyBase + key, defaultValue);
        }

        public static void SetDouble(string key, double value)
        {
            SetString(key, value.ToString());
        }

        public static double GetDouble(string key, double defaultValue)
        {
            double value;
            if ( ! double.TryParse(GetString(key, defaultValue.ToString()), out value))
            {
                value = defaultValue;
            }
            return value;
        }

        public static void SetDateTime(string key, DateTime value)
        {
            // ToBinary packs ticks and Kind into one long, which GetDateTime turns back with
            // FromBinary through the same string storage.
            SetLong(key, value.ToBinary());
        }

        public static DateTime GetDateTime(string key, DateTime defaultValue)
        {
            return DateTime.FromBinary(GetLong(key, defaultValue.ToBinary()));
        }

        public static void SetResourceMetrics(string rootKey, ResourceMetrics resources)
        {
            // Each field gets its own sub-key under rootKey; for example, rootKey "player" stores
            // population at "com.antwar.player.population".
            SetInt(rootKey + ".population", resources.Population);
            SetInt(rootKey + ".food", resources.Food);
            SetInt(rootKey + ".nest", resources.NestSize);
            SetInt(rootKey + ".gems", resources.Gems);
            SetFloat(rootKey + ".offence", resources.Offence);
            SetFloat(rootKey + ".defence", resources.Defence);
        }

        public static void GetResourceMetrics(string rootKey, ResourceMetrics resources)
        {
            // The object's current field values serve as defaults, so sub-keys that were never
            // saved leave those fields unchanged; the object is filled in place.
            resources.Population = GetInt(rootKey + ".population", resources.Population);
            resources.Food = GetInt(rootKey + ".food", resources.Food);
            resources.NestSize = GetInt(rootKey + ".nest", resources.NestSize);
            resources.Gems = GetInt(rootKey + ".gems", resources.Gems);
            resources.Offence = GetFloat(rootKey + ".offence", resources.Offence);
            resources.Defence = GetFloat(rootKey + ".defence", resources.Defence);
        }

        /// <summary>
        /// Shared by every call to SetDictionaryStringInt, and emptied both before and after use so
        /// no text carries over between calls.
        /// </summary>
        static readonly StringBuilder s_StringBuilder = new StringBuilder();

        public static void SetDictionaryStringInt(string key, Dictionary<string, int> dictionary)
        {
            s_StringBuilder.Length = 0;
            foreach (string dictKey in dictionary.Keys)
            {
                // Writes one "key=value" line per entry; for example, {a:1, b:2} becomes
                // "a=1\nb=2" once the trailing newline is trimmed.
                s_StringBuilder.Append(dictKey);
                s_StringBuilder.Append('=');
                s_StringBuilder.Append(dictionary[dictKey]);
                s_StringBuilder.Append('\n');
            }
            // Trim drops the final newline; an empty dictionary is stored as an empty string.
            SetString(key, s_StringBuilder.ToString().Trim());
            s_StringBuilder.Length = 0;
        }

        public static void GetDictionaryStringInt(string key, Dictionary<string, int> dictionary)
        {
            // Cleared first, so the dictionary holds only what was saved, or nothing when the key
            // is missing and the empty default is read.
            dictionary.Clear();
            ByteReader reader = new ByteReader(Encoding.UTF8.GetBytes(GetString(key, string.Empty)));
            Dictionary<string, string> map = reader.ReadDictionary();
            foreach (string mapKey in map.Keys)
            {
                int mapValue;
                // Entries whose value text is not a valid int are skipped, and the other entries
                // are still loaded.
                if (int.TryParse(map[mapKey], out mapValue))
                {
                    dictionary[mapKey] = mapValue;
                }
            }
        }

    }

    
}
