/// <summary>
/// 技術戦ランキングの種類
/// </summary>
public enum WHICH_RANKING_KIND
{
	PARTY,
	GUILD,
	MULTI_GUILD,
}
