// Stands in for NGUI's BMFont: the glyph table of a bitmap font, by character code.
using System.Collections.Generic;

public class BMFont
{
	readonly Dictionary<int, BMGlyph> mDict = new Dictionary<int, BMGlyph>();

	/// The glyph of the text's first character (a whole surrogate pair counts as one), or null when the font lacks it.
	public BMGlyph GetGlyph(string text)
	{
		if (string.IsNullOrEmpty(text)) return null;
		BMGlyph glyph;
		return mDict.TryGetValue(NguiDynamicFont.GetUtf32CodePoint(text), out glyph) ? glyph : null;
	}

	internal BMGlyph GetGlyph(int index, bool createIfMissing)
	{
		BMGlyph glyph;
		if (!mDict.TryGetValue(index, out glyph) && createIfMissing)
		{
			glyph = new BMGlyph { index = index };
			mDict.Add(index, glyph);
		}
		return glyph;
	}

	internal void Clear()
	{
		mDict.Clear();
	}
}
