// Stands in for NGUI's UISlicedSprite: a sprite drawn as nine slices so its border keeps its size.
using UnityEngine;

public class UISlicedSprite : UISprite
{
	/// A sliced sprite keeps the size it was given: only its position is rounded.
	public override void MakePixelPerfect()
	{
		Vector3 pos = transform.localPosition;
		pos.x = Mathf.Round(pos.x);
		pos.y = Mathf.Round(pos.y);
		transform.localPosition = pos;
	}
}
