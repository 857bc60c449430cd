// Stands in for NGUI's NGUIText: the shared text helpers (symbol markup, measuring, wrapping).
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class NGUIText
{
	/// The dash put between two numbers, as in "3-10".
	public static string dash = "-";

	/// Length of the markup symbol ([rrggbb], [rrggbbaa], [-], [b], [/b], [url=..] and the like) at index, or 0.
	public static int SymbolLength(string text, int index)
	{
		if (text == null || index >= text.Length || text[index] != '[') return 0;
		int close = text.IndexOf(']', index + 1);
		if (close < 0) return 0;
		string inner = text.Substring(index + 1, close - index - 1);
		switch (inner)
		{
			case "-": case "b": case "/b": case "i": case "/i": case "u": case "/u": case "s": case "/s":
			case "c": case "/c": case "sub": case "/sub": case "sup": case "/sup": case "/url":
				return close - index + 1;
		}
		if (inner.StartsWith("url=")) return close - index + 1;
		if ((inner.Length == 6 || inner.Length == 8) && IsHex(inner)) return close - index + 1;
		return 0;
	}

	static bool IsHex(string s)
	{
		foreach (char c in s)
		{
			if (!((c >= '0' && c <= '9') || (c >= 'a' && c <= 'f') || (c >= 'A' && c <= 'F'))) return false;
		}
		return true;
	}

	/// The text with every markup symbol taken out.
	public static string StripSymbols(string text)
	{
		if (string.IsNullOrEmpty(text)) return text;
		StringBuilder sb = new StringBuilder(text.Length);
		for (int i = 0; i < text.Length;)
		{
			int n = SymbolLength(text, i);
			if (n > 0) { i += n; continue; }
			sb.Append(text[i]);
			i++;
		}
		return sb.ToString();
	}

	/// Width of one character in units of the font size: full-width characters take a whole unit, others half.
	public static float GlyphWidth(char c)
	{
		if (c >= 0xFF61 && c <= 0xFF9F) return 0.5f;
		return c >= 0x1100 ? 1f : 0.5f;
	}

	/// Size of the text in units of the font size; spacing is given in the same units.
	public static Vector2 Measure(string text, bool encoding, float spacingX, float spacingY)
	{
		if (text == null) text = string.Empty;
		float maxX = 0f, x = 0f;
		int lines = 1;
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (c == '\n')
			{
				maxX = Mathf.Max(maxX, x);
				x = 0f;
				lines++;
				continue;
			}
			if (encoding)
			{
				int n = SymbolLength(text, i);
				if (n > 0) { i += n - 1; continue; }
			}
			x += GlyphWidth(c) + spacingX;
		}
		maxX = Mathf.Max(maxX, x);
		return new Vector2(maxX, lines + (lines - 1) * spacingY);
	}

	/// Breaks the text into lines no wider than maxWidth (font-size units; 0 or less for no limit),
	/// at a space where the line has one, and keeps at most maxLines lines (0 for all).
	public static string WrapText(string text, float maxWidth, int maxLines, bool encoding, float spacingX)
	{
		if (string.IsNullOrEmpty(text)) return string.Empty;
		List<string> lines = new List<string>();
		foreach (string para in text.Split('\n'))
		{
			if (maxWidth <= 0f) { lines.Add(para); continue; }
			StringBuilder line = new StringBuilder();
			float x = 0f;
			int lastSpace = -1;
			for (int i = 0; i < para.Length; i++)
			{
				int n = encoding ? SymbolLength(para, i) : 0;
				if (n > 0)
				{
					line.Append(para, i, n);
					i += n - 1;
					continue;
				}
				char c = para[i];
				float w = GlyphWidth(c) + spacingX;
				if (x + w > maxWidth && line.Length > 0)
				{
					if (c == ' ')
					{
						lines.Add(line.ToString());
						line.Clear();
						x = 0f;
						lastSpace = -1;
						continue;
					}
					if (lastSpace > 0)
					{
						string rest = line.ToString(lastSpace + 1, line.Length - lastSpace - 1);
						lines.Add(line.ToString(0, lastSpace));
						line.Clear().Append(rest);
						x = Measure(rest, encoding, spacingX, 0f).x;
					}
					else
					{
						lines.Add(line.ToString());
						line.Clear();
						x = 0f;
					}
					lastSpace = -1;
				}
				if (c == ' ') lastSpace = line.Length;
				line.Append(c);
				x += w;
			}
			lines.Add(line.ToString());
		}
		if (maxLines > 0 && lines.Count > maxLines) lines.RemoveRange(maxLines, lines.Count - maxLines);
		return string.Join("\n", lines);
	}
}
