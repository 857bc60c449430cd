using UnityEngine;
using System;
using KeyValue = System.Collections.Generic.KeyValuePair<string, string>;


/// <summary>
/// 共通API定義
/// 依頼関連
/// </summary>
public partial class CommonApi : CommonUtil
{


	//===================================================
	// 依頼機能
	//===================================================


	/// <summary>
	/// クエスト：ランダムで指定したレベルの依頼を取得します
	/// </summary>
	/// <param name="_level">レベル(W～A)</param>
	/// <param name="_otherCharid">相手キャラID</param>
	/// <param name="dst">APIから返却されるデータ</param>
	public static void QuestRandomAutoAccept(int _level, string _otherCharid, Action<QuestRandomAutoAcceptResponse> dst)
	{
		// _level is sent before _otherCharid. The error handler is null.
		CommonUtil.PacketEmitStandby<QuestRandomAutoAcceptResponse>("quest_random_autoaccept", new string[] { _level.ToString(), _otherCharid }, (response) => { dst(response); }, null);
	}


	/// <summary>
	/// クエスト完了
	/// </summary>
	/// <param name="_quest_id">依頼ID</param>
	/// <param name="_dst"> </param>
	public static void QuestFinish(int _quest_id, Action<QuestFinishResponse> _dst)
	{
		// The caller's _dst runs whatever the result; the extra step happens only on success.
		CommonUtil.PacketEmitStandby<QuestFinishResponse>("achieve_quest_finish", new string[] { _quest_id.ToString() },

			// 結果を受け取り
			_response => 
			{
				// 依頼終了
				if (_response.result == ServerApiResult.GAMEAPIRESULT_OK)
				{
					// AppsFlyer 送信
					if (_quest_id == 1120002)
					{
						// Sent only when the quest finishes with ServerApi_OK and the id is
						// 1120002.
						Torrelix.Services.appsFlyerService.SendDashQuestFinish();
					} // AppsFlyer 送信
				} // 依頼終了

				_dst(_response);
			},

			null
		);
	}


	/// <summary>
	/// クリアリザーブ
	/// </summary>
	/// <param name="_id">依頼ID</param>
	/// <param name="_dst">クリアリザーブ結果</param>
	public static void QuestClearReserve(int _id, Action<QuestClearReserveResponse> _dst)
	{
		// The whole response, including its result, is passed to _dst as it arrives.
		CommonUtil.PacketEmitStandby<QuestClearReserveResponse>("achieve_quest_clear_reserve", new string[] { _id.ToString() },
			_response => _dst(_response),
			null
		);
	}


	/// <summary>
	/// クエストワールドアイテム送信リクエスト
	/// </summary>
	/// <param name="_param_1">クエスト進行度</param>
	/// <param name="_param_2">依頼ID</param>
	/// <param name="_param_3">アイテムコード</param>
	/// <param name="_dst">レスポンス取得</param>
	public static void QuestWorldItemSendRequest(string _param_1, string _param_2, int _param_3, Action<QuestWorldItemSendResponse> _dst)
	{
		// The argument order is progress, quest ID, then item code; only the item code is
		// converted from an int.
		PacketEmitStandby<QuestWorldItemSendResponse>("android_quest_world_item_send", new string[] { _param_1, _param_2 ,_param_3.ToString()},
			_response => _dst(_response),
			null
		);
	}


	/// <summary>
	/// クエストリストで受取可能な依頼を取得
	/// </summary>
	/// <param name="_dst">応答</param>
	public static void QuestAcceptListRequest(Action<QuestAcceptListResponse> _dst)
	{
		// Sends no parameters and passes the full response on.
		PacketEmitStandby<QuestAcceptListResponse>("quest_accept_list", new string[] { },
			_response => _dst(_response),
			null
		);
	}
}
