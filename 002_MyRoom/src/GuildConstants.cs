/// <summary>
/// ギルドの定数.
/// </summary>
public static class GuildConstants
{
	/// <summary>ギルドガーディアン施設の種類 (GuildGuardianFacilityElement.type).</summary>
	public enum Gfaci
	{
		/// <summary>ガーディアン復活時必要GP減少施設.</summary>
		Revival = 7,
	}
}
