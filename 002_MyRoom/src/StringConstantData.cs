/// <summary>
/// PlayerPrefs keys of the user raid: the field to return to from the reception, and the notices
/// already shown per player and raid.
/// </summary>
public static class StringConstantData
{
	public const string UserRaidBackFieldNo = "UserRaidBackFieldNo_";
	public const string UserRaidBackFieldX = "UserRaidBackFieldX_";
	public const string UserRaidBackFieldY = "UserRaidBackFieldY_";
	public const string UserRaidBackFieldZ = "UserRaidBackFieldZ_";
	public const string UserRaidBackFieldAngle = "UserRaidBackFieldAngle_";
	public const string UserRaidTotalNum = "UserRaidTotalNum";
	public const string UserRaidStart = "UserRaidStart_";
	public const string UserRaidClear = "UserRaidClear_";
	public const string UserRaidFail = "UserRaidFail_";
	public const string UserRaidRaidUid = "_RaidUid_";
}
