using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using CyraVio.Properties;

/// <summary>
/// This class provides texts keyed by number, read from an embedded resource.
/// </summary>
public static class ErrorMessages
{
    /// <summary>
    /// Sorted by key, so Messages yields entries in ascending numeric order. If the resource
    /// repeats a key, the later line overwrites the earlier one.
    /// </summary>
    private static SortedDictionary<int, string> messages = new SortedDictionary<int, string>();

    /// <summary>
    /// Prepares the list read from a resource embedded text file.
    /// </summary>
    static ErrorMessages()
    {
        // Holds the current heading. Entries that appear before any "# " line get an empty text.
        var prime = String.Empty;
        // The using has no braces, so it covers the whole while loop, and the reader is disposed
        // only after the last line is read.
        using (var sr = new StringReader(Resources.ResourceText4))
        while(sr.Peek() > -1)
        {
            var line = sr.ReadLine();
            if (line.StartsWith("# ")) prime = line.Replace("#", "").Trim();
            if (!line.StartsWith("/*")) continue;
            // The search starts at index 1, and -1 means the marker was not found.
            var start = line.IndexOf("EPSG-SRID", 1);
            // Skips lines without the marker. A marker at index 2 is not skipped here, but it
            // yields an empty substring that fails to parse below.
            if(start <= 1) continue;
            var key = 0;
            if(Int32.TryParse(line.Substring(2, start-2), out key))
                messages[key] = MakeItPrime(key, prime);
            
        }
    }

    /// <summary>
    /// Gets an enumeration for the texts.
    /// </summary>
    public static IEnumerable<KeyValuePair<Int32, string>> Messages
    {
        get
        {
            // An iterator, so each enumeration walks the shared dictionary afresh.
            foreach (var key in messages)
                yield return key;
        }
    }

    /// <summary>
    /// Gets the text for the argument number.
    /// </summary>
    /// <param name="epsg">The number to look up.</param>
    /// <returns>The text, or null when not found.</returns>
    public static string GetMessage(Int32 epsg)
    {
        return messages.ContainsKey(epsg) ? messages[epsg] : null;
    }

    /// <summary>
    /// appends a suffix to the text for some numbers.
    /// </summary>
    /// <param name="epsg">The number.</param>
    /// <param name="prime">The text to append to.</param>
    /// <returns>The resulting text.</returns>
    private static string MakeItPrime(Int32 epsg, string prime)
    {
        // The listed keys alternate between an "X, EAST" suffix and a "Y, NORTH" suffix. Any other
        // key returns the heading unchanged. Trim binds to the literal before the concatenation,
        // so it never touches prime.
        switch (epsg)
        { 
            case 2443: return prime + ".prime,UNIT[\"Meter\", 1], AXIS[\"X\", EAST]".Trim();
            case 2444: return prime + ".prime,UNIT[\"Meter\", 1], AXIS[\"Y\", NORTH]".Trim();
            case 2445: return prime + ".prime,UNIT[\"Meter\", 1], AXIS[\"X\", EAST]".Trim();
            case 2446: return prime + ".prime,UNIT[\"Meter\", 1], AXIS[\"Y\", NORTH]".Trim();
            case 2447: return prime + ".prime,UNIT[\"Meter\", 1], AXIS[\"X\", EAST]".Trim();
            case 2448: return prime + ".prime,UNIT[\"Meter\", 1], AXIS[\"Y\", NORTH]".Trim();
            case 2449: return prime + ".prime,UNIT[\"Meter\", 1], AXIS[\"X\", EAST]".Trim();
            case 2450: return prime + ".prime,UNIT[\"Meter\", 1], AXIS[\"Y\", NORTH]".Trim();
            case 2451: return prime + ".prime,UNIT[\"Meter\", 1], AXIS[\"X\", EAST]".Trim();
            case 2452: return prime + ".prime,UNIT[\"Meter\", 1], AXIS[\"Y\", NORTH]".Trim();
            case 2453: return prime + ".prime,UNIT[\"Meter\", 1], AXIS[\"X\", EAST]".Trim();
            case 2454: return prime + ".prime,UNIT[\"Meter\", 1], AXIS[\"Y\", NORTH]".Trim();
            case 2455: return prime + ".prime,UNIT[\"Meter\", 1], AXIS[\"X\", EAST]".Trim();
            case 2456: return prime + ".prime,UNIT[\"Meter\", 1], AXIS[\"Y\", NORTH]".Trim();
            case 2457: return prime + ".prime,UNIT[\"Meter\", 1], AXIS[\"X\", EAST]".Trim();
            case 2458: return prime + ".prime,UNIT[\"Meter\", 1], AXIS[\"Y\", NORTH]".Trim();
            case 2459: return prime + ".prime,UNIT[\"Meter\", 1], AXIS[\"X\", EAST]".Trim();
            case 2460: return prime + ".prime,UNIT[\"Meter\", 1], AXIS[\"Y\", NORTH]".Trim();
            case 2461: return prime + ".prime,UNIT[\"Meter\", 1], AXIS[\"X\", EAST]".Trim();

            case 6669:
                return prime + ".prime,UNIT[\"Meter\", 1], AXIS[\"X\", EAST]".Trim();
            case 6670:
                return prime + ".prime,UNIT[\"Meter\", 1], AXIS[\"Y\", NORTH]".Trim();
            case 6671:
                return prime + ".prime,UNIT[\"Meter\", 1], AXIS[\"X\", EAST]".Trim();
            case 6672:
                return prime + ".prime,UNIT[\"Meter\", 1], AXIS[\"Y\", NORTH]".Trim();
            case 6673:
                return prime + ".prime,UNIT[\"Meter\", 1], AXIS[\"X\", EAST]".Trim();
            case 6674:
                return prime + ".prime,UNIT[\"Meter\", 1], AXIS[\"Y\", NORTH]".Trim();
            case 6675:
                return prime + ".prime,UNIT[\"Meter\", 1], AXIS[\"X\", EAST]".Trim();
            case 6676:
                return prime + ".prime,UNIT[\"Meter\", 1], AXIS[\"Y\", NORTH]".Trim();
            case 6677:
                return prime + ".prime,UNIT[\"Meter\", 1], AXIS[\"X\", EAST]".Trim();
            case 6678:
                return prime + ".prime,UNIT[\"Meter\", 1], AXIS[\"Y\", NORTH]".Trim();
            case 6679:
                return prime + ".prime,UNIT[\"Meter\", 1], AXIS[\"X\", EAST]".Trim();
            case 6680:
                return prime + ".prime,UNIT[\"Meter\", 1], AXIS[\"Y\", NORTH]".Trim();
            case 6681:
                return prime + ".prime,UNIT[\"Meter\", 1], AXIS[\"X\", EAST]".Trim();
            case 6682:
                return prime + ".prime,UNIT[\"Meter\", 1], AXIS[\"Y\", NORTH]".Trim();
            case 6683:
                return prime + ".prime,UNIT[\"Meter\", 1], AXIS[\"X\", EAST]".Trim();
            case 6684:
                return prime + ".prime,UNIT[\"Meter\", 1], AXIS[\"Y\", NORTH]".Trim();
            case 6685:
                return prime + ".prime,UNIT[\"Meter\", 1], AXIS[\"X\", EAST]".Trim();
            case 6686:
                return prime + ".prime,UNIT[\"Meter\", 1], AXIS[\"Y\", NORTH]".Trim();
            case 6687:
                return prime + ".prime,UNIT[\"Meter\", 1], AXIS[\"X\", EAST]".Trim();
            default:
                return prime;
        }
    }
}
