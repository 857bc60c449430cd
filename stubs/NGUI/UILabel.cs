// Stands in for NGUI's UILabel: a widget that holds and lays out a text (wrapping, line limit, markup).
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Effect
	{
		None,
		Shadow,
		Outline,
	}

	[SerializeField] UIFont mFont;
	[SerializeField] UIFont mTrueTypeFont;
	[SerializeField] string mText = string.Empty;
	[SerializeField] int mWidth = 0;
	[SerializeField] int mMaxLineCount = 0;
	[SerializeField] int mSpacingX = 0;
	[SerializeField] int mSpacingY = 0;
	[SerializeField] bool mEncoding = true;
	[SerializeField] Effect mEffectStyle = Effect.None;
	[SerializeField] Color mEffectColor = Color.black;
	[SerializeField] Color mGradientTop = Color.white;
	[SerializeField] Color mGradientBottom = new Color(0.7f, 0.7f, 0.7f);

	public string text
	{
		get { return mText; }
		set { mText = value ?? string.Empty; }
	}

	public UIFont font
	{
		get { return mFont; }
		set { mFont = value; }
	}

	/// The font the label prints in, as the code measures its text with it: the one set, else the
	/// label's font, else a font of the label's own (a blank prefab's label sets none).
	public UIFont trueTypeFont
	{
		get
		{
			if (mTrueTypeFont == null) mTrueTypeFont = mFont != null ? mFont : gameObject.AddComponent<UIFont>();
			return mTrueTypeFont;
		}
		set { mTrueTypeFont = value; }
	}

	/// Width in pixels at which the text wraps (0: no wrapping).
	public int width
	{
		get { return mWidth; }
		set { mWidth = Mathf.Max(value, 0); }
	}

	/// The older name of the wrapping width.
	public int lineWidth
	{
		get { return mWidth; }
		set { mWidth = Mathf.Max(value, 0); }
	}

	public int maxLineCount
	{
		get { return mMaxLineCount; }
		set { mMaxLineCount = Mathf.Max(value, 0); }
	}

	/// Extra pixels between two lines.
	public int lineSpacing
	{
		get { return mSpacingY; }
		set { mSpacingY = value; }
	}

	public float effectiveSpacingX { get { return mSpacingX; } }

	public float effectiveSpacingY { get { return mSpacingY; } }

	public bool supportEncoding
	{
		get { return mEncoding; }
		set { mEncoding = value; }
	}

	public Effect effectStyle
	{
		get { return mEffectStyle; }
		set { mEffectStyle = value; }
	}

	public Color effectColor
	{
		get { return mEffectColor; }
		set { mEffectColor = value; }
	}

	public Color gradientTopColor
	{
		get { return mGradientTop; }
		set { mGradientTop = value; }
	}

	public Color gradientBottomColor
	{
		get { return mGradientBottom; }
		set { mGradientBottom = value; }
	}

	public override Material material
	{
		get
		{
			if (mMat != null) return mMat;
			return mFont != null ? mFont.material : null;
		}
		set { mMat = value; }
	}

	float fontSize
	{
		get
		{
			if (mFont != null && mFont.size > 0) return mFont.size;
			float s = Mathf.Abs(transform.localScale.y);
			return s > 0f ? s : 1f;
		}
	}

	/// The text as printed: wrapped at the width and cut at the line limit.
	public string processedText
	{
		get
		{
			float scale = Mathf.Abs(transform.localScale.x);
			float maxWidth = (mWidth > 0 && scale > 0f) ? mWidth / scale : 0f;
			return NGUIText.WrapText(mText, maxWidth, mMaxLineCount, mEncoding, mSpacingX / fontSize);
		}
	}

	/// Printed size in units of the font size (one unit a line), before the transform's scale.
	public override Vector2 relativeSize
	{
		get { return NGUIText.Measure(processedText, mEncoding, mSpacingX / fontSize, mSpacingY / fontSize); }
	}

	/// Printed size in pixels: the relative size times the transform's scale.
	public Vector2 printedSize
	{
		get
		{
			Vector2 rel = relativeSize;
			Vector3 scale = transform.localScale;
			return new Vector2(rel.x * scale.x, rel.y * scale.y);
		}
	}
}
