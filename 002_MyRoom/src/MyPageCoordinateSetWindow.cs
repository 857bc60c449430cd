/// <summary>
/// マイページの着こなし設定ウィンドウ.
/// </summary>
public class MyPageCoordinateSetWindow
{
	/// <summary>使用中か確かめるギルドスタイルの効果 (CommonApi.GuildStyleUseCheckStart の値).</summary>
	public static class GuildStyleCheckDetailType_Type
	{
		/// <summary>商人.</summary>
		public const int Merchant = 2;
	}
}
