/// <summary>
/// サインインしたアカウント。認証要求はこの ID とトークンで行う。
/// </summary>
public class AccountInfo
{
	public static AccountInfo inst = new AccountInfo();

	/// <summary> サインインで得た ID とトークン (再取得したトークンもここに入る) </summary>
	public static string default_garnorex_id;
	public static string default_garnorex_token;

	public string unique_id;
	public string token;
	/// <summary> 加入中のコース (ビットフラグ) </summary>
	public int user_course_types;
	public bool is_charged_course;

	/// <summary> 取り直したトークンをこのアカウントの認証に使う </summary>
	public static void SetGarnorexToken(string token)
	{
		default_garnorex_token = token;
		inst.token = token;
	}
}
