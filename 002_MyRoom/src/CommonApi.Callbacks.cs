using UnityEngine;
using Debug = UnityEngine.Debug;
using KeyValue = System.Collections.Generic.KeyValuePair<string, string>;

/// <summary>
/// 共通API定義
/// </summary>
public partial class CommonApi : CommonUtil {

	// バッジ状態情報が変更されるたびに呼ばれるイベント
	public static PredicateCallback userInfo = null;
	/// <summary>
	/// 実績取得_ロード完了
	/// </summary>
	public static VoidCallback AchieveStatusListLoadCompleted = null;

	/// <summary>
	/// 実績取得_受け取る直前に呼ばれる
	/// </summary>
	public static AchieveGainEventCallback AchieveGainEvent = null;

}
