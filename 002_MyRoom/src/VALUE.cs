/// <summary>
/// 画面の共通の値: ボタンのオブジェクト名.
/// </summary>
public static class VALUE
{
	/// <summary>
	/// Each value must equal the button object's name exactly, including letter case.
	/// </summary>
	public const string COMMON_BUTTION_NAME_OK = "ButtonOK";
	public const string COMMON_BUTTION_NAME_YES = "ButtonYes";
	public const string COMMON_BUTTION_NAME_NO = "ButtonNo";
}
