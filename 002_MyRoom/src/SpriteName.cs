/// <summary>
/// Sprite names of the item bars' frames, as the other item bars name them.
/// </summary>
public static class SpriteName
{
	/// <summary>Frame of a bar that is not selected.</summary>
	public const string COMMON_ITEM_FRAME = "windowFrameBlack";
	/// <summary>Frame of the selected bar.</summary>
	public const string COMMON_ITEM_FRAME_U_COM = "windowFrameWhite";
}
