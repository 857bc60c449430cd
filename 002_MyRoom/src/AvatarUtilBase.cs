/// <summary>
/// アバター表示の共通処理の基底.
/// </summary>
public class AvatarUtilBase
{
	/// <summary>アバターを作る時の画質. 低いほど軽いモデルを使う.</summary>
	public enum GraphicsQualityType
	{
		INVALID = -1,
		low,
		MIDLOW,
		middle,
		high,
		ULTRA,
	}

	/// <summary>既定の顔. 男性(0)は 1, 女性は 64.</summary>
	public static int GetDefaultFaceId(int sexNo)
	{
		return sexNo == 0 ? 1 : 64;
	}

	/// <summary>既定の髪. 男性(0)は 1, 女性は 64.</summary>
	public static int GetDefaultHairId(int sexNo)
	{
		return sexNo == 0 ? 1 : 64;
	}

	/// <summary>既定の胴装備のアイテム番号(男女共通).</summary>
	public static int GetDefaultTopsId_org(int sexNo)
	{
		return 3020011;
	}

	/// <summary>既定の脚装備のアイテム番号(男女共通).</summary>
	public static int GetDefaultBottomsId_org(int sexNo)
	{
		return 3030011;
	}

	/// <summary>既定の右手武器のアイテム番号.</summary>
	public static int GetDefaultRightWeaponId_org()
	{
		return GameConstants.DEFAULT_RIGHT_WEAPON_NO;
	}
}
