// Stands in for NGUI's UISprite: a widget that draws one named sprite of an atlas.
using UnityEngine;

public class UISprite : UIWidget
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName;
	[SerializeField] protected float mFillAmount = 1f;

	public UIAtlas atlas
	{
		get { return mAtlas; }
		set { mAtlas = value; }
	}

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value; }
	}

	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}

	/// The atlas entry that spriteName names, or null when the atlas lacks it.
	public UIAtlas.Sprite GetAtlasSprite()
	{
		return mAtlas != null ? mAtlas.GetSprite(mSpriteName) : null;
	}

	public override Material material
	{
		get { return mAtlas != null ? mAtlas.spriteMaterial : base.material; }
		set { base.material = value; }
	}

	/// Rounds the position and scales the widget to the sprite's size in pixels.
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		UIAtlas.Sprite sp = GetAtlasSprite();
		if (sp == null) return;
		Rect outer = sp.outer;
		if (mAtlas.coordinates == UIAtlas.Coordinates.TexCoords)
		{
			Texture tex = mAtlas.texture;
			if (tex == null) return;
			outer = new Rect(0f, 0f, outer.width * tex.width, outer.height * tex.height);
		}
		float w = Mathf.Round(outer.width + sp.paddingLeft + sp.paddingRight);
		float h = Mathf.Round(outer.height + sp.paddingTop + sp.paddingBottom);
		if (sp.rotated) { float t = w; w = h; h = t; }
		transform.localScale = new Vector3(Mathf.Max(w, 1f), Mathf.Max(h, 1f), 1f);
	}
}
