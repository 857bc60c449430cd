/// <summary>
/// アプリのゲーム設定.
/// </summary>
public class AppGameSetting
{
	public static readonly AppGameSetting inst = new AppGameSetting();

	/// <summary>ログイン後の PvStadium 予約の確認を行わない.</summary>
	public bool isSkipPvPolling;
}
