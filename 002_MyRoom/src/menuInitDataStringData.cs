/// <summary>
/// Message names the pad config screen sends to its buttons.
/// </summary>
public static class menuInitDataStringData
{
	/// <summary>Sent to the selected button when the cursor leaves it.</summary>
	public const string CursorOffMethodStr = "CursorOff";
}
