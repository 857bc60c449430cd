/// <summary>
/// Web API の答えのキー.
/// </summary>
public static class WebAPIConstants
{
	/// <summary>結果のメッセージ.</summary>
	public const string kMessage = "message";
}
