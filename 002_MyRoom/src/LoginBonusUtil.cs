/// <summary>
/// Maps a running login-day count onto positions within repeating cycles and builds the login bonus
/// notification window. GetGainCount folds the count into a 1 to 7 position. GetTotalGainCount
/// folds it into a 1 to final-day position, where the final day comes from the loaded bonus table's
/// final entry, or 360 if there is none. Is2ndCycle compares against that same final day.
/// CreateOkWindowLoginBonusNotify assembles the message texts and wraps the caller's callback.
/// </summary>
public sealed class LoginBonusUtil
{
	public LoginBonusUtil()
	{
	}

	/// <summary>報酬取得回数（1周における1日の要素数に対する余りから算出）</summary>
	public static int GetGainCount(int total_gain)
	{
		// A count of zero returns 0; otherwise multiples of 7 map to 7 rather than 0, so 14 gives
		// 7 and 15 gives 1.
		int account_index = 0;
		if(total_gain != 0)
		{
			account_index = total_gain % 7;
			if(account_index == 0)
			{
				account_index = 7;
			}
		}
		return account_index;
	}

	public static int GetFinalDay()
	{
		// Fallback used when the bonus table yields no final entry.
		int finalDay = 360;
		{
			LoginBonussElement bonus = GlobalResources.GLOBAL_RESOURCES.loginBonussData.getFinalDay();
			if(bonus != null)
			{
				finalDay = bonus.day;
			}
		}
		return finalDay;
	}

	/// <summary>1周における登録日数を取得</summary>
	public static int GetTotalGainCount(int total_gain)
	{
		int finalDay;
		// Unlike GetGainCount, zero returns 1 here; with a final day of 360, 361 gives 1 and 720
		// gives 360.
		int account_index = 1;
		if(total_gain != 0)
		{
			finalDay = GetFinalDay();
			account_index = total_gain % finalDay;
			if(account_index == 0)
			{
				account_index = finalDay;
			}
		}
		return account_index;
	}

	/// <summary>登録日数が2周目かを判定</summary>
	public static bool Is2ndCycle( int total_gain )
	{
		// The final day itself still counts as the first cycle: with 360, a count of 360 is false
		// and 361 is true.
		return total_gain > GetFinalDay();
	}

	/// <summary>
	/// ログインボーナス通知ウィンドウ生成
	/// </summary>
	/// <param name="title">ウィンドウタイトル文</param>
	/// <param name="isTotalBonus">100日目、200日目、365日目のボーナス演出かどうか</param>
	/// <param name="loginDay">登録日数</param>
	public static OkWindowLoginBonusNotify CreateOkWindowLoginBonusNotify(System.Action<bool> result, string title, bool isSendMailBonus , LoginBonussElement nowBonus , LoginBonussElement nextBonus , bool isTotalBonus, int loginDay, bool nowBonusIs2ndCycle, bool nextBonusIs2ndCycle)
	{
		string message = StringTable.GetStringTable(StringTable.TableData.SY_VERSION_RESTORE_INFO);
		if(isSendMailBonus)
		{
			message += "\n\n" + StringTable.GetStringTable(StringTable.TableData.SY_LOGINBONUS_15);
		}
		string labelText_ok = StringTable.GetStringTable(StringTable.TableData.SY_LOGINBONUS_13);
		string message2 = "";
		// The clear description is used for the milestone bonuses; both formats receive loginDay.
		if(isTotalBonus == false)
		{
			message2 = string.Format(StringTable.GetStringTable(StringTable.TableData.SC_LOGINBONUS_DESCRIPTION),loginDay);
		}
		else
		{
			message2 = string.Format(StringTable.GetStringTable(StringTable.TableData.SC_LOGINBONUS_DESCRIPTION_CLEAR),loginDay);
		}
		// The wrapper checks result for null, so callers may pass none.
		OkWindowLoginBonusNotify ret = OkWindowLoginBonusNotify.Create(delegate(bool r)
		{
			if(result != null)
			{
				result(r);
			}
		},title , message , labelText_ok, nowBonus , nextBonus , message2 , nowBonusIs2ndCycle , nextBonusIs2ndCycle);
		return ret;
	}
}
