/*
 * Builds the width tables that EastAsianWidth reads, from text lines of the form "code
 * point;letter", where the code point may also be a "start..end" range. Create writes single code
 * points into a char array indexed by code point and collects the ranges, then checks a set of
 * ranges given in code against that array. It clears a fixed range's entries when they all already
 * hold its letter, so that range serves them instead. It then trims the array after its highest
 * set code point into eawList and writes all ranges into rangesList as text. Both fields stay
 * empty or null until Create runs.
 */
using System;
using System.Linq;
using System.Collections.Generic;

public class EastAsianWidthData
{
    /// <summary>
    /// One letter byte per code point, from 0 up to the highest single code point that has a
    /// letter; gaps hold 0.
    /// </summary>
    public List<byte> eawList = new List<byte>();
    /// <summary>
    /// Ranges written as "start-end=letter" with lowercase hex bounds, sorted by start and joined
    /// by ';'.
    /// </summary>
    public string rangesList;
    /// <summary>
    /// One entry per line: before ';' is a hex code point, or a range written with "..", and after
    /// it is the width letter.
    /// </summary>
    private string data =
"0021;N\n"
+ "0022;N\n"
+ "0023;H\n"
+ "0024;F\n"
+ "0025;N\n"
+ "0026;N\n"
+ "0027;N\n"
+ "0028;F\n"
+ "0029;F\n"
+ "002A;H\n"
+ "002B;N\n"
+ "002C;N\n"
+ "002D;N\n"
+ "002E;H\n"
+ "002F;N\n"
+ "0030;F\n"
+ "0031..0039;W\n"
+ "003A..003B;H\n"
+ "003C..003E;N\n"
+ "003F..0040;H\n"
+ "0041;F\n"
+ "0042..005A;W\n"
+ "005B;F\n"
+ "005C;H\n"
+ "005D;F\n"
+ "005E;H\n"
+ "005F;N\n"
+ "0060;N\n"
+ "0061;W\n"
+ "0062;W\n"
+ "0063;H\n"
+ "0064;W\n"
+ "0065;W\n"
+ "0066;H\n"
+ "0067;W\n"
+ "0068;W\n"
+ "0069;W\n"
+ "006C;W\n"
+ "006D;W\n"
+ "006E..0070;W\n"
+ "0071;W\n"
+ "0072..0073;H\n"
+ "0074;W\n"
+ "0075..0079;W\n"
+ "007A;H\n"
+ "007B;F\n"
+ "007C;H\n"
+ "007D;F\n"
+ "007E;H\n"
+ "00A2..00A3;F\n"
+ "00A5..00A6;F\n"
+ "00A7;A\n"
+ "00A8;F\n"
+ "00AC;F\n"
+ "00AF;F\n"
+ "00AA;A\n"
+ "00B0..00B1;F\n"
+ "00B2..00B3;A\n"
+ "00B4;F\n"
+ "00B5;A\n"
+ "00B6..00B7;F\n"
+ "00B8;F\n"
+ "00B9;A\n"
+ "00BA;A\n"
+ "00BC..00BE;A\n"
+ "00D7;A\n"
+ "00F7;A\n"
+ "0101;W\n"
+ "0111;W\n"
+ "0113;W\n"
+ "011B;W\n"
+ "0126..0127;W\n"
+ "012B;W\n"
+ "0131..0133;W\n"
+ "0138;W\n"
+ "013F..0142;W\n"
+ "0144;W\n"
+ "0148..014B;W\n"
+ "014D;W\n"
+ "0152..0153;W\n"
+ "0166..0167;W\n"
+ "016B;W\n"
+ "01CE;W\n"
+ "01D0;W\n"
+ "01D2;W\n"
+ "01D4;W\n"
+ "01D6;W\n"
+ "01D8;W\n"
+ "01DA;W\n"
+ "01DC;W\n"
+ "0251;W\n"
+ "0261;W\n"
+ "02C4;W\n"
+ "02C7;W\n"
+ "02C9..02CB;W\n"
+ "02CD;W\n"
+ "02D0;W\n"
+ "02D8..02DB;W\n"
+ "02DD;W\n"
+ "02DF;W\n"
+ "0300..036F;A\n"
+ "0391..03A1;A\n"
+ "03A3..03A9;A\n"
+ "03B1..03C1;A\n"
+ "03C3..03C9;A\n"
+ "0401;W\n"
+ "0410..044F;W\n"
+ "0451;W\n"
+ "2010;A\n"
+ "2013..2016;A\n"
+ "2018..2019;A\n"
+ "201C..201D;A\n"
+ "2020..2022;A\n"
+ "2024..2027;A\n"
+ "2030;A\n"
+ "2032..2033;A\n"
+ "2035;A\n"
+ "203B;A\n"
+ "203E;A\n"
+ "2074;A\n"
+ "207F;A\n"
+ "2081..2084;A\n"
+ "20AC;A\n"
+ "2103;F\n"
+ "2105;A\n"
+ "2109;F\n"
+ "2113;A\n"
+ "2116;N\n"
+ "2121..2122;A\n"
+ "2126;A\n"
+ "212B;A\n"
+ "2153..2154;A\n"
+ "215B;A\n"
+ "215E..215F;A\n"
+ "2160..216B;A\n"
+ "2170..2179;A\n"
+ "2189;A\n"
+ "2190..2194;A\n"
+ "2195..2199;A\n"
+ "21B8..21B9;A\n"
+ "21D2;F\n"
+ "21D4;F\n"
+ "21E7;A\n"
+ "2200;F\n"
+ "2202..2203;F\n"
+ "2207..2208;A\n"
+ "220B;F\n"
+ "220F;A\n"
+ "2211;A\n"
+ "2215;A\n"
+ "221A;A\n"
+ "221D..2220;A\n"
+ "2223;F\n"
+ "2225;F\n"
+ "2227..222C;A\n"
+ "222E;A\n"
+ "2234..2237;A\n"
+ "223C..223D;A\n"
+ "2248;A\n"
+ "2252;A\n"
+ "2260..2261;A\n"
+ "2264..2267;A\n"
+ "226A..226B;A\n"
+ "226E..226F;A\n"
+ "2282..2283;A\n"
+ "2286..2287;A\n"
+ "2295;A\n"
+ "2299;A\n"
+ "22A5;A\n"
+ "22BF;A\n"
+ "2312;A\n"
+ "2460..2473;A\n"
+ "2474..2487;N\n"
+ "2488..249B;A\n"
+ "249C..24E9;A\n"
+ "24EB..24FF;N\n"
+ "2500..254B;N\n"
+ "254F..2505;N\n"
+ "2509..2573;N\n"
+ "2576..258F;N\n"
+ "2590..2591;N\n"
+ "2596..259F;N\n"
+ "25A0;A\n"
+ "25A2;N\n"
+ "25A3..25A9;A\n"
+ "25B2..25B3;A\n"
+ "25B6..25B7;A\n"
+ "25BC..25BD;A\n"
+ "25C0..25C1;A\n"
+ "25C6..25C7;A\n"
+ "25CB;A\n"
+ "25CE..25D1;A\n"
+ "25E2..25E5;N\n"
+ "25EF;A\n"
+ "25FF;N\n"
+ "2605..2606;A\n"
+ "2609;A\n"
+ "260E..260F;A\n"
+ "261C;A\n"
+ "261E;A\n"
+ "2640;A\n"
+ "2642;A\n"
+ "2660..2661;A\n"
+ "2663..2665;A\n"
+ "2667..266A;A\n"
+ "266C..266D;A\n"
+ "266F;A\n"
+ "269E..269F;N\n"
+ "3000;F\n"
+ "3001..3009;F\n"
+ "300A;F\n"
+ "300B;F\n"
+ "300C;F\n"
+ "300D;F\n"
+ "300E;F\n"
+ "300F;F\n"
+ "3010;F\n"
+ "3011;F\n"
+ "3012;N\n"
+ "3013;F\n"
+ "3015;F\n"
+ "3016;F\n"
+ "3017;F\n"
+ "3018;F\n"
+ "3019;F\n"
+ "301A;F\n"
+ "301B;F\n"
+ "301D;F\n"
+ "301F;F\n"
+ "3020;N\n"
+ "309B..309C;N\n"
+ "3231;W\n"
+ "3232..3236;A\n"
+ "3237;W\n"
+ "338E;A\n"
+ "338F;A\n"
+ "339B;N\n"
+ "339D;N\n"
+ "339E;N\n"
+ "339F;N\n"
+ "33A0;N\n"
+ "33A1;N\n"
+ "33A2;N\n"
+ "33A3;N\n"
+ "33C4;A\n"
+ "33CE;A\n"
+ "33D0;A\n"
+ "33D8;A\n"
+ "3400..4DBF;W\n"
+ "4E00..9FB5;W\n"
+ "A000..A48C;W\n"
+ "A490..A4C6;W\n"
+ "C7B0;W\n"
+ "D7A3;W\n"
+ "D800..DFFF;N\n"
+ "E000;A\n"
+ "F900;W\n"
+ "FA6A;W\n"
+ "FAD9;W\n"
+ "FB00;W\n"
+ "FFE6;W\n"
+ "FF01..FF07;F\n"
+ "FF08;F\n"
+ "FF09;F\n"
+ "FF0A..FF0B;F\n"
+ "FF0C;F\n"
+ "FF0D;F\n"
+ "FF0E..FF0F;F\n"
+ "FF10..FF19;F\n"
+ "FF1A..FF1B;F\n"
+ "FF1C;F\n"
+ "FF1D;F\n"
+ "FF1E;F\n"
+ "FF1F..FF20;F\n"
+ "FF21..FF3A;F\n"
+ "FF3B;F\n"
+ "FF3C;F\n"
+ "FF3D;F\n"
+ "FF3E;F\n"
+ "FF3F;F\n"
+ "FF40;F\n"
+ "FF41..FF5A;F\n"
+ "FF5B;F\n"
+ "FF5C;F\n"
+ "FF5D;F\n"
+ "FF5E;F\n"
+ "FF5F;F\n"
+ "FF60;F\n"
+ "FF61;H\n"
+ "FF62;H\n"
+ "FF63;H\n"
+ "FF64..FF9F;H\n"
+ "FFA0;H\n"
+ "FFA1..FFDC;H\n"
+ "FFE0;F\n"
+ "FFE1;F\n"
+ "FFE2;F\n"
+ "FFE3;F\n"
+ "FFE4;F\n"
+ "FFE5;F\n"
+ "FFE8;H\n"
+ "FFE9;H\n"
+ "FFEA;H\n"
+ "FFEB;H\n"
+ "FFEC;H\n"
+ "FFED;H\n"
+ "FFEE;H\n"
+ "FFEF;N\n"
+ "FFF9..FFFB;N\n"
+ "FFFC;N\n"
+ "FFFD;A\n"
+ "20000;W\n"
+ "2FFFD;W\n"
+ "30000;W\n"
+ "3FFFD;W\n"
+ "20000..2A6D6;W\n"
+ "2A6D7..2A6DD;W\n"
+ "2F800..2FA1D;W\n"
+ "E0001;N\n"
+ "E0020..E007F;N\n"
+ "E0100..E01EF;A";

    /// <summary>
    /// Fills eawList and rangesList on this instance and returns it, so the call can be chained
    /// after the constructor.
    /// </summary>
    public EastAsianWidthData Create()
    {
        var list = data.Split('\n');
        // For "0031..0039" this gives "0031", the text before the first dot.
        var rangeStart = new Func<string, string>(s => s.Substring(0, s.IndexOf('.')));
        // For "0031..0039" this gives "0039", the text after the last dot.
        var rangeEnd = new Func<string, string>(s => s.Substring(s.LastIndexOf('.') + 1));
        // Indexed by code point; '\0' marks a code point with no single entry.
        var array = new char[1114111];
        var ranges = new List<RangeMap<char>>();
        // Any text after '#' is dropped, and lines without ';' are skipped.
        var entries = list
            .Select(x => x.Split('#'))
            .Select(arr => arr[0].Trim())
            .Where(x => x.Contains(';'))
            .Select(x => x.Split(';'));
        foreach (var fields in entries)
        {
            // A dot in the code point field marks a range; ranges are never written into the
            // array.
            if (fields[0].Contains('.'))
            {
                ranges.Add(new RangeMap<char>
                {
                    Start = ParseHex(rangeStart(fields[0])),
                    End = ParseHex(rangeEnd(fields[0])),
                    Value = fields[1].Last()
                });
            }
            else
            {
                // Only the last letter of the width field is kept, and a later line for the same
                // code point overwrites an earlier one.
                array[ParseHex(fields[0])] = fields[1].Last();
            }
        }

        // Fixed ranges added in code. They are merged into rangesList unless the data lists the
        // same range; a partial overlap with a data range would make GetValue throw.
        var fixedRanges = new RangeMap<char>[]
        {
            new RangeMap<char>
            {
                Start = 0x2F800,
                End = 0x2FA1D,
                Value = 'W'
            },
            new RangeMap<char>
            {
                Start = 0x4DC0,
                End = 0x4DFF,
                Value = 'N'
            },
            new RangeMap<char>
            {
                Start = 0xD7B0,
                End = 0xD7C6,
                Value = 'N'
            },
            new RangeMap<char>
            {
                Start = 0xD7CB,
                End = 0xD7FB,
                Value = 'N'
            },
            new RangeMap<char>
            {
                Start = 0xE0001,
                End = 0xE0001,
                Value = 'N'
            },
            new RangeMap<char>
            {
                Start = 0xE0020,
                End = 0xE007F,
                Value = 'N'
            },
            new RangeMap<char>
            {
                Start = 0xE0100,
                End = 0xE01EF,
                Value = 'A'
            }
        };

        // A fixed range replaces single entries only when every array entry inside it already
        // holds its letter. For example, "E0001;N" sets array[0xE0001] to 'N', so the range
        // E0001..E0001 with 'N' matches and that entry is cleared. If any entry differs, including
        // an empty one, the array is left unchanged.
        foreach (var range in fixedRanges)
        {
            var mismatch = false;
            for (var i = range.Start; i <= range.End; i++)
            {
                if (array[i] != range.Value)
                {
                    mismatch = true;
                }
            }
            if (!mismatch)
            {
                for (var i = range.Start; i <= range.End; i++)
                {
                    array[i] = '\0';
                }
            }
        }

        // Walks down from the top to find the highest code point with a letter, so eawList ends
        // there instead of spanning the whole array.
        var last = 0;
        for (var i = array.Length - 1; ; i--)
        {
            if (array[i] != 0)
            {
                last = i;
                break;
            }
        }

        // Casting char to byte keeps the low 8 bits, which leaves the ASCII width letters
        // unchanged.
        for (var k = 0; k <= last; k++)
        {
            eawList.Add((byte)array[k]);
        }

        // Fixed ranges whose Start and End both equal those of a data range are left out, so that
        // range is listed once. For example, 0x2F800..0x2FA1D with 'W' becomes "2f800-2fa1d=W".
        rangesList = string.Join(";", ranges.Concat(fixedRanges.Where(r => !ranges.Any(m => m.Start == r.Start && m.End == r.End))).OrderBy(m => m.Start).Select(m => string.Format("{0:x}-{1:x}={2}", m.Start, m.End, m.Value)).ToArray());
        return this;
    }

    /// <summary>
    /// int.Parse throws FormatException when s is not hexadecimal.
    /// </summary>
    int ParseHex(string s)
    {
        return int.Parse(s, System.Globalization.NumberStyles.HexNumber);
    }

    /// <summary>
    /// Start and End are inclusive code points; Value is the width letter.
    /// </summary>
    public struct RangeMap<T>
    {
        public int Start;
        public int End;
        public T Value;
    }
}
