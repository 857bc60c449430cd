/// <summary>
/// ログインボーナスのプレハブのパス.
/// </summary>
public static class Def
{
	public const string CommonUI_Bonus_ScrollBar = "CommonUI/Bonus/ScrollBar";
	public const string GAMEOBJECT_LOGIN_BONUS_TOTAL_CHIP_PREFAB = "CommonUI/Bonus/LoginBonusTotalChip";
}
