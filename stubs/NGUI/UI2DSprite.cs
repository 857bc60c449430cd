// Stands in for NGUI's UI2DSprite: a widget that draws a Unity 2D sprite.
using UnityEngine;

public class UI2DSprite : UIWidget
{
	[SerializeField] Sprite mSprite;

	public Sprite sprite2D
	{
		get { return mSprite; }
		set { mSprite = value; }
	}

	public override Texture mainTexture
	{
		get { return mSprite != null ? mSprite.texture : base.mainTexture; }
		set { base.mainTexture = value; }
	}
}
