/*
 * Wraps Unity's random generator for coin flips, ranges and picking a matching item.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Randomizer
{
    public static bool Bool()
    {
        return Random.value < 0.5f;
    }

    public static int Int(int min, int max)
    {
        // Unity's integer Range excludes its maximum, so adding 1 makes Int(1, 6) return 1 to 6.
        return Random.Range(min, max + 1);
    }

    public static byte Byte(byte min, byte max)
    {
        return (byte)Random.Range(min, max);
    }

    public static float Float(float min, float max)
    {
        return Random.Range(min, max);
    }

    public static T Select<T>(IEnumerable<T> items, Func<T, bool> match)
    {
        List<T> candidates = items.Where(i => match(i)).ToList();
        // Returns default(T) when nothing matches.
        return candidates.Count == 0 ? default(T) : candidates[Random.Range(0, candidates.Count)];
    }
}
