// Stands in for NguiDynamicFont, the dynamic-font add-on for NGUI: a font whose texture gets a
// cell for each character as updateCache asks for it, listed in its BMFont glyph table.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class NguiDynamicFont : MonoBehaviour
{
	[SerializeField] int mTextureSize = 512;
	[SerializeField] int mCellSize = 32;

	static readonly List<NguiDynamicFont> sFonts = new List<NguiDynamicFont>();

	Texture2D mTexture;
	readonly BMFont mFont = new BMFont();
	int mNextCell = 0;

	public Texture2D texture
	{
		get
		{
			if (mTexture == null) mTexture = new Texture2D(mTextureSize, mTextureSize);
			return mTexture;
		}
	}

	public BMFont bmFont { get { return mFont; } }

	void Awake()
	{
		sFonts.Add(this);
	}

	void OnDestroy()
	{
		sFonts.Remove(this);
	}

	/// Empties the glyph cache of every dynamic font, so characters get cells afresh.
	public static void ClearCache()
	{
		foreach (NguiDynamicFont font in sFonts)
		{
			font.mFont.Clear();
			font.mNextCell = 0;
		}
	}

	/// The Unicode code point of the text's first character, a surrogate pair read as one.
	public static int GetUtf32CodePoint(string text)
	{
		if (string.IsNullOrEmpty(text)) return 0;
		if (char.IsHighSurrogate(text[0]) && text.Length > 1 && char.IsLowSurrogate(text[1])) return char.ConvertToUtf32(text[0], text[1]);
		return text[0];
	}

	/// Gives every character of the text that has none yet a cell in the texture; when the texture
	/// is full the cache starts again from empty.
	public void updateCache(string text)
	{
		if (string.IsNullOrEmpty(text)) return;
		int perRow = Mathf.Max(texture.width / mCellSize, 1);
		int cells = perRow * Mathf.Max(texture.height / mCellSize, 1);
		TextElementEnumerator e = StringInfo.GetTextElementEnumerator(text);
		while (e.MoveNext())
		{
			int code = GetUtf32CodePoint(e.GetTextElement());
			if (mFont.GetGlyph(code, false) != null) continue;
			if (mNextCell >= cells)
			{
				mFont.Clear();
				mNextCell = 0;
			}
			BMGlyph glyph = mFont.GetGlyph(code, true);
			glyph.x = (mNextCell % perRow) * mCellSize;
			glyph.y = (mNextCell / perRow) * mCellSize;
			glyph.width = mCellSize;
			glyph.height = mCellSize;
			mNextCell++;
		}
	}
}
