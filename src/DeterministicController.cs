/*
 * Hands out PRNG instances keyed by string, each cached and seeded from a hash of its key, a
 * date-based string, or a random unknown seed. Callers get a generator from RandomForKey or one of
 * the Initialize methods. The Initialize methods reset that same cached instance, so anyone
 * already holding it sees the new sequence. The default generator backs the value and range
 * shortcuts.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class DeterministicController : MonoBehaviour
{
    static DeterministicController sharedInstance = null;

    /// <summary>
    /// Looks up the scene instance once and caches it. When none exists it logs an error and
    /// returns null, retrying on the next access.
    /// </summary>
    public static DeterministicController instance
    {
        get
        {
            if (sharedInstance == null)
            {
                sharedInstance = FindObjectOfType<DeterministicController>();
                if (sharedInstance == null)
                {
                    MDebug.LogError("Could not locate a DeterministicController object. You have to have exactly one DeterministicController in the scene.");
                    return null;
                }
            }
            return sharedInstance;
        }
    }

    PRNG _defaultRandom;
    public PRNG defaultRandom
    {
        get
        {
            if (_defaultRandom == null)
            {
                _defaultRandom = new PRNG(true, randomUnknownSeed, defaultPRNGKey);
            }
            return _defaultRandom;
        }
    }

    internal string defaultPRNGKey = "default";

    public List<string> keysToDefaultToUnknownSeed = new List<string>();

    /// <summary>
    /// Generators are cached under the 64-bit hash of their key rather than the key string.
    /// </summary>
    Dictionary<ulong, PRNG> generators = new Dictionary<ulong, PRNG>();

    void bootstrap()
    {
    }
    
    /*
     * Public API
     */

    public float value
    {
        get
        {
            return defaultRandom.value;
        }
    }

    public float range(float min, float max)
    {
        return defaultRandom.Range(min, max);
    }

    public int range(int min, int max)
    {
        return defaultRandom.Range(min, max);
    }

    static ulong randomUnknownSeed
    {
        get
        {
            // Each factor is below 2^31, so the product stays below 2^62 and fits a ulong. It is
            // zero whenever either draw is zero.
            return ((ulong)Random.Range(0, int.MaxValue) * (ulong)Random.Range(0, int.MaxValue));
        }
    }

    static string ConcatValues(int year, int month, int day, string key, string[] extraValues)
    {
        StringBuilder hashValue = new StringBuilder();
        // Fixed widths make the date prefix always eight digits. The key follows directly and each
        // extra value is preceded by a tab, so key "k" with extras "a" and "b" ends in "k\ta\tb".
        hashValue.Append(year.ToString("D4"));
        hashValue.Append(month.ToString("D2"));
        hashValue.Append(day.ToString("D2"));
        hashValue.Append(key);
        for (int i = 0; i < extraValues.Length; i++)
        {
            hashValue.Append('\t');
            hashValue.Append(extraValues[i]);
        }
        return hashValue.ToString();
    }

    static string ConcatValues(int year, int month, int day, string[] extraValues)
    {
        // Without the key, every key reset with the same date and extras gets the same seed, which
        // is what unique = false selects.
        StringBuilder hashValue = new StringBuilder();
        hashValue.Append(year.ToString("D4"));
        hashValue.Append(month.ToString("D2"));
        hashValue.Append(day.ToString("D2"));
        for (int i = 0; i < extraValues.Length; i++)
        {
            hashValue.Append('\t');
            hashValue.Append(extraValues[i]);
        }
        return hashValue.ToString();
    }

    public PRNG RandomForKey(string key)
    {
        ulong hash = StringUlongHash(key);
        PRNG value = null;
        if (generators.ContainsKey(hash))
        {
            value = generators[hash];
        }
        else
        {
            ulong seed = hash;
            // The default key and listed keys get a random seed on first creation instead of their
            // hash, so their sequence differs between runs.
            if (key == defaultPRNGKey || keysToDefaultToUnknownSeed.Contains(key))
            {
                seed = randomUnknownSeed;
            }
            value = new PRNG(true, seed, key);
            generators[hash] = value;
        }
        return value;
    }

    public PRNG InitializeRandomForKeyWithDate(string key, DateTime date, bool unique = true, params string[] extraValues)
    {
        PRNG value = this.RandomForKey(key);
        string hashSeed = unique ? DeterministicController.ConcatValues(date.Year, date.Month, date.Day, key, extraValues) : DeterministicController.ConcatValues(date.Year, date.Month, date.Day, extraValues);
		SingletonMono<DailyMissionController>.instance.LogPRNGHashString(hashSeed);

        // Reseeds the cached generator in place rather than creating a new one.
        value.Reset(StringUlongHash(hashSeed));
        return value;
    }

    public PRNG InitializeRandomForKeyWithUnknownSeed(string key)
    {
        PRNG value = this.RandomForKey(key);
        value.Reset(randomUnknownSeed);
        return value;
    }

    public PRNG InitializeRandomForKeyWithFixedSeed(string key)
    {
        PRNG value = this.RandomForKey(key);
        value.Reset(StringUlongHash(key));
        return value;
    }

    public void InitializeDefaultRandomWithDate(DateTime date, params string[] extraValues)
    {
        defaultRandom.Reset(StringUlongHash(DeterministicController.ConcatValues(date.Year, date.Month, date.Day, defaultPRNGKey, extraValues)));
    }

    public void InitializeDefaultRandomWithUnknownSeed()
    {
        defaultRandom.Reset(randomUnknownSeed);
    }

    public static ulong StringUlongHash(string value)
    {
        int rotationBits = 3;
        ulong hash = 109846532057091; // congruent to 3 (mod 8)
        for (int i = 0; i < value.Length; i++)
        {
            // The shift count, named rotationBits, always lands in 3 to 10 and depends on the
            // previous count, the index and the character. For example, "A" (65) at index 0 gives
            // ((3+0+65)&7)+3 = 7, so hash becomes (hash<<7)+hash, i.e. hash*129, XOR 65, wrapping
            // modulo 2^64. An empty string returns the starting constant.
            rotationBits = ((rotationBits + i + value[i]) & 7) + 3; // [3, 10]
            hash = (hash << rotationBits) + hash ^ value[i];
        }
        return hash;
    }
}
