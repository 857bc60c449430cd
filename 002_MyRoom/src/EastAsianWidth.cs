/*
 * Classifies characters by East Asian width and measures strings in display columns. The static
 * constructor builds two lookups from EastAsianWidthData: a byte list indexed directly by code
 * point, and an array of hex ranges parsed from its rangesList text. GetValue tries the ranges
 * first and falls back to the list. GetKind turns the stored letter into a kind, and IsFullWidth
 * decides between two columns and one, settling Ambiguous by the language read at startup.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class EastAsianWidth
{
    public enum EastAsianWidthKind
    {
        Full,
        Half,
        Wide,
        Narrow,
        Ambiguous,
        Neutral
    }

    /// <summary>
    /// One parsed range: code points Start through End, both inclusive, share the letter in Value.
    /// </summary>
    private class Map
    {
        public int Start;
        public int End;
        public byte Value;
    }

    /// <summary>
    /// Searched before eaw; ranges must not overlap, since GetValue accepts at most one match.
    /// </summary>
    private static Map[] map;
    /// <summary>
    /// Letter per code point, indexed directly by the code point value; 0 means no entry.
    /// </summary>
    private static List<byte> eaw = new List<byte>();
    /// <summary>
    /// Set once at type initialization; it decides whether Ambiguous characters count as full
    /// width.
    /// </summary>
    private static bool isEastAsian;

    static EastAsianWidth()
    {
        switch (StringTable.languageType)
        {
            case LanguageType.Japanese:
            case LanguageType.Chinese:
            case LanguageType.TraditionalChinese:
                isEastAsian = true;
                break;
            case LanguageType.English:
            case LanguageType.French:
                isEastAsian = false;
                break;
            default:
                isEastAsian = false;
                break;
        }

        // rangesList entries look like "2f800-2fa1d=W", separated by ';'; both bounds are read as
        // hex.
        var parse = new Func<string, int>(s => int.Parse(s, System.Globalization.NumberStyles.HexNumber));
        var data = new EastAsianWidthData().Create();
        foreach (var b in data.eawList)
        {
            eaw.Add(b);
        }
        map =
            data.rangesList
            .Split(';')
            .Select(l => l.Split('='))
            .Select(arr => new { Range = arr[0].Split('-'), Value = arr[1] })
            .Select(m => new Map
            {
                Start = parse(m.Range[0]),
                End = parse(m.Range[1]),
                Value = (byte)m.Value[0]
            })
            .ToArray();
    }

    private static EastAsianWidthKind GetKind(char c)
    {
        return GetKind((int)c);
    }

    private static EastAsianWidthKind GetKind(int c)
    {
        var a = GetValue(c);
        switch (a)
        {
            case (byte)'F':
                return EastAsianWidthKind.Full;
            case (byte)'H':
                return EastAsianWidthKind.Half;
            case (byte)'W':
                return EastAsianWidthKind.Wide;
            // Create keeps the last character of the width field, so a value written as "Na"
            // arrives here as 'a'.
            case (byte)'a':
                return EastAsianWidthKind.Narrow;
            case (byte)'A':
                return EastAsianWidthKind.Ambiguous;
            case (byte)'N':
                return EastAsianWidthKind.Neutral;
            default:
                return EastAsianWidthKind.Neutral;
        }
    }

    private static byte GetValue(int c)
    {
        // SingleOrDefault gives null when no range contains c.
        var m = map.SingleOrDefault(m2 => m2.Start <= c && c <= m2.End);
        // eaw only reaches the highest single code point set in the data; a c beyond it or with
        // no entry gives 0, which GetKind treats as Neutral.
        return m != null ? m.Value : (c < eaw.Count ? eaw[c] : (byte)0);
    }

    /// <summary>
    /// 全角かどうか
    /// </summary>
    public static bool IsFullWidth(char c)
    {
        return IsFullWidth((int)c);
    }

    /// <summary>
    /// 全角かどうか
    /// </summary>
    public static bool IsFullWidth(int c)
    {
        var kind = GetKind(c);
        switch (kind)
        {
            case EastAsianWidthKind.Full:
            case EastAsianWidthKind.Wide:
                return true;
            // Ambiguous takes two columns only for Japanese, Chinese and traditional Chinese.
            case EastAsianWidthKind.Ambiguous:
                return isEastAsian;
            case EastAsianWidthKind.Half:
            case EastAsianWidthKind.Narrow:
            default:
                return false;
        }
    }

    /// <summary>
    /// Counts display columns, two for each full-width char and one for any other, so a full-width
    /// char followed by a half-width one gives 3. Each UTF-16 char is measured on its own.
    /// </summary>
    public static int GetStringByte(string value)
    {
        var result = 0;
        foreach (var c in value)
        {
            if (IsFullWidth(c))
            {
                result += 2;
            }
            else
            {
                result++;
            }
        }
        return result;
    }

    public static string Substring(int startIndex, int endIndex, string value)
    {
        var index = 0;
        var cnt = 0;
        foreach (var c in value)
        {
            // Widths are summed from the first char of value, not from startIndex, and counting
            // stops once startIndex plus that sum passes endIndex. With startIndex 0, endIndex 3
            // and only full-width chars, the sums go 0, 2, 4, so two chars are taken.
            if (startIndex + index > endIndex)
            {
                break;
            }
            if (!IsFullWidth(c))
            {
                index++;
            }
            else
            {
                index += 2;
            }
            cnt++;
        }
        // cnt becomes the length taken from startIndex, capped so the result stays inside value.
        return value.Substring(startIndex, Math.Min(cnt, value.Length - startIndex));
    }
}
