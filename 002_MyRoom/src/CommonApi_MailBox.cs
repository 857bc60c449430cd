using UnityEngine;
using System;
using System.Collections;
using System.Linq;
using KeyValue = System.Collections.Generic.KeyValuePair<string, string>;

/// <summary>
/// 共通API定義
/// メールボックス関連
/// </summary>
public partial class CommonApi : CommonUtil
{


	//===================================================
	// メール機能
	//===================================================



	/// <summary>
	/// 送信、またはゲーム運営から届いたメール
	/// </summary>
	/// <param name="dst">メール画面に表示するためのメール情報リスト</param>
	public static void MailLoad(Action<MailInfo[]> dst)
	{
		// Sends no parameters and passes only infoS, dropping isRestExist.
		CommonUtil.PacketEmitStandby<MailLoadResponse>("mbox_load", new string[] { }, (obj) => { dst(obj.infoS); }, (e) => { return null; });
	}
	/// <summary>
	/// 送信、またはゲーム運営から届いたメール
	/// </summary>
	/// <param name="packet">リクエストパラメーター</param>
	/// <param name="dst">メール画面に表示するためのメール情報リスト</param>
	public static void MailLoad(Action<MailInfo[]> dst, MailLoadRequest packet)
	{
		// Request arguments come from packet.GetParams(); only infoS is passed on.
		CommonUtil.PacketEmitStandby<MailLoadResponse>("mbox_load", packet.GetParams(), (obj) => { dst(obj.infoS); }, (e) => { return null; });
	}


	/// <summary>
	/// 送信、またはゲーム運営から届いたメール
	/// </summary>
	/// <param name="dst">メール画面に表示するためのメール情報リスト</param>
	public static void MailLoad(Action<MailInfo[], bool> dst)
	{
		// Also hands over isRestExist, which tells the caller whether more mail remains after this
		// batch.
		CommonUtil.PacketEmitStandby<MailLoadResponse>("mbox_load", new string[] { }, (obj) => { dst(obj.infoS, obj.isRestExist); }, (e) => { return null; });
	}
	/// <summary>
	/// 送信、またはゲーム運営から届いたメール
	/// </summary>
	/// <param name="packet">リクエストパラメーター</param>
	/// <param name="dst">メール画面に表示するためのメール情報リスト</param>
	public static void MailLoad(Action<MailInfo[], bool> dst, MailLoadRequest packet)
	{
		// Uses packet parameters and gives both infoS and isRestExist to dst.
		CommonUtil.PacketEmitStandby<MailLoadResponse>("mbox_load", packet.GetParams(), (obj) => { dst(obj.infoS, obj.isRestExist); }, (e) => { return null; });
	}




	/// <summary>
	/// メール一覧の先頭を取得
	/// </summary>
	/// <param name="otherParam">表示件数、ボーダータイプ(0:送信, 1:受信)</param>
	/// <param name="dst">取得したメール情報</param>
	public static void MailLoadListStart(System.Action<System.Collections.Generic.List<MailInfo>> dst, ReceiveParam otherParam)
	{
		// Falls back to MailGroup.All when customParam is null; the internal switch sends All to
		// fmail_load.
		MailGroup group = MailGroup.All;

		// customParam must hold a MailGroup value, or this cast throws.
		if (otherParam.customParam != null) group = (MailGroup)otherParam.customParam;

		// The first page always starts at offset 0, and the page size comes from
		// receiveCountPerPacket.
		CommonApi.MailLoadListStartInternal(dst, group, (short)0, otherParam.receiveCountPerPacket);
	}


	/// <summary>
	/// メール一覧の先頭を取得（内部処理）
	/// </summary>
	/// <param name="offset">取得を開始する位置</param>
	/// <param name="length">取得件数</param>
	/// <param name="dst">送信タブのメールと受信タブのメール　送信：0、受信：1</param>
	public static void MailLoadListStart(System.Action<System.Collections.Generic.List<MailInfo>> dst, MailGroup _group, short _offset, short _length)
	{
		// Passes the offset and length through with no checks, so callers choose the window.
		CommonApi.MailLoadListStartInternal(dst, _group, _offset, _length);
	}




	/// <summary>
	/// メール一覧の続きを取得
	/// </summary>
	/// <param name="otherParam">表示件数、ボーダータイプ(0:送信, 1:受信)</param>
	/// <param name="recv_param">取得した履歴と表示を行っている履歴数、表示最大数</param>
	/// <param name="dst">取得したメール情報</param>
	public static void MailLoadListNext(System.Action<System.Collections.Generic.List<MailInfo>> dst, ReceiveParam receiveparam)
	{
		MailGroup group = MailGroup.All;

		// Uses the same group rule as MailLoadListStart so that paging stays in one group.
		if (receiveparam.customParam != null) group = (MailGroup)receiveparam.customParam;

		// The offset is the count already received, so each call continues where the last one
		// ended. For example, 20 received means the next request starts at 20. The count is cast
		// to short, so values above 32767 overflow.
		CommonApi.MailLoadListStartInternal(dst, group, (short)receiveparam.receiveResultList.Count, receiveparam.receiveCountPerPacket);
	}




	/// <summary>
	/// メールスクロール通信の実体（コルーチン）
	/// </summary>
	/// <param name="receiveCountMax">取得する履歴の最大数</param>
	/// <param name="receiveCountPerPacket">１回に取得する件数指定</param>
	/// <param name="group">取得するメールのグループ</param>
	/// <param name="dst">取得したメール情報</param>
	static IEnumerator MailLoadListRoutine(int receiveCountMax, short receiveCountPerPacket, MailGroup group, System.Action<System.Collections.Generic.List<MailInfo>> dst)
	{
		// Gathers every batch, and dst is called once with the combined list.
		System.Collections.Generic.List<MailInfo> mailList = new System.Collections.Generic.List<MailInfo>();
		int receiveLength = 0;

		do
		{
			// Requests no more than what remains below receiveCountMax. With a max of 50, 40 held
			// and 20 per packet, this asks for 10.
			int length = Mathf.Min(receiveCountMax - mailList.Count, receiveCountPerPacket);
			// Reset before each request, so a batch that never arrives leaves it at 0 and ends the
			// loop.
			receiveLength = 0;

			// Waits on the object that MailLoadListStartInternal returns, and the batch callback
			// runs before the loop test.
			yield return MailLoadListStartInternal((dest) =>
			{
				// The batch size decides whether to continue. The offset is mailList.Count, taken
				// before the AddRange.
				receiveLength = dest.Count;
				mailList.AddRange(dest);
			}, group, (short)mailList.Count, (short)length);
		}
		while (receiveLength >= receiveCountPerPacket);

		// Runs once, after a short batch has ended the loop.
		dst(mailList);
	}




	//---------------------------------------------------
	// メール送信関連
	//---------------------------------------------------



	/// <summary>
	/// メール送信
	/// </summary>
	/// <param name="charid">キャラID</param>
	/// <param name="title">メールタイトル</param>
	/// <param name="message">メールメッセージ</param>
	/// <param name="dst">成否</param>
	public static void MailPost(string charid, string title, string message, Action<ServerApiResult> dst)
	{
		// Forwards with null metadata, which the overload below sends as an empty string.
		CommonApi.MailPost(charid, title, message, null, dst);
	}


	/// <summary>
	/// メール送信
	/// </summary>
	/// <param name="charid">キャラID</param>
	/// <param name="title">メールタイトル</param>
	/// <param name="message">メールメッセージ</param>
	/// <param name="metadata">アイテムフラグ情報</param>
	/// <param name="dst">成否</param>
	public static void MailPost(string charid, string title, string message, Metadata.Element metadata, Action<ServerApiResult> dst)
	{
		// The argument order is charid, title, message, metadata. A null metadata is sent as "" so
		// the array always holds four fields.
		CommonUtil.PacketEmitStandby<MailPostResponse>("fmail_post", new string[] {
			charid, title, message, (metadata == null) ? "" : metadata.Data
		}, (obj) => { dst(obj.result); }, (e) => { return null; });
	}




	//---------------------------------------------------
	// メール削除
	//---------------------------------------------------




	/// <summary>
	/// メールの削除
	/// </summary>
	/// <param name="messageid">削除するメールのid</param>
	/// <param name="mailtype">2:ならば送信ギルドメール、4ならば送信フレンドメール、それ以外は通常のメール</param>
	/// <param name="dst">成否</param>
	public static void MailDelete(string messageid, int mailtype, Action<ServerApiResult> dst)
	{
		// mailtype is compared with the integer values of MailType, so it must match those enum
		// values.
		switch (mailtype)
		{
			case (int)MailType.GuildSendMail:
				{
					// Sent guild mail has its own delete API, and its response packet exposes
					// Result with a capital R.
					CommonUtil.PacketEmitStandby<DeleteSendGuildMailResponsePacket>("gmail_send_delete", new string[] { messageid }, (obj) => { dst(obj.Result); }, (e) => { return null; });

					break;
				}

			case (int)MailType.FriendSendMail:
				{
					// Sent friend mail likewise uses its own API and a Result field.
					CommonUtil.PacketEmitStandby<DeleteSendFriendMailResponsePacket>("fmail_send_delete", new string[] { messageid }, (obj) => { dst(obj.Result); }, (e) => { return null; });

					break;
				}

			default:
				{
					// Any other type, received mail included, is deleted through mbox_delete.
					CommonUtil.PacketEmitStandby<MailDeleteResponse>("mbox_delete", new string[] { messageid }, (obj) => { dst(obj.result); }, (e) => { return null; });

					break;
				}
		}
	}




	//---------------------------------------------------
	// サブキャラ受信メール受領
	//---------------------------------------------------



	/// <summary>
	/// メールに添付されたアイテムの受取
	/// </summary>
	/// <param name="messageid">アイテム取得を行うメッセージのid</param>
	/// <param name="dst">成否</param>
	public static void MailGainItem(string messageid, Action<ServerApiResult> dst)
	{
		// Sends only the message id to the general mailbox claim.
		CommonUtil.PacketEmitStandby<MailGainItemResponse>("mbox_gain", new string[] { messageid }, (obj) => { dst(obj.result); }, (e) => { return null; });
	}


	/// <summary>
	/// ギルドメール：受取
	/// </summary>
	/// <param name="messageid">アイテム取得を行うメッセージのid</param>
	/// <param name="sub_chara_id">受け取ったアイテムを直接渡すのならば、渡す対象のサブキャラのid</param>
	/// <param name="dst">成否</param>
	public static void MailGainItemGuild(string messageid, string subcharaid, Action<ServerApiResult> dst)
	{
		// Sends subcharaid as a second argument, unlike GuildMailGainItemRequest, which uses the
		// same gmail_gain with only the id.
		CommonUtil.PacketEmitStandby<MailGainItemResponse>("gmail_gain", new string[] { messageid, subcharaid }, (obj) => { dst(obj.result); }, (e) => { return null; });
	}




	//---------------------------------------------------
	// メール編集受領
	//---------------------------------------------------



	/// <summary>
	/// ギルドメール：受取
	/// </summary>
	/// <param name="messageid">アイテム取得を行うメッセージのid</param>
	/// <param name="dst">成否</param>
	public static void GuildMailGainItemRequest(string messageid, Action<ServerApiResult> dst)
	{
		// Same API as MailGainItemGuild, but without the sub-character argument.
		CommonUtil.PacketEmitStandby<MailGainItemResponse>("gmail_gain", new string[] { messageid }, (obj) => { dst(obj.result); }, (e) => { return null; });
	}


	/// <summary>
	/// サブキャラ受領
	/// </summary>
	/// <param name="messageid">アイテム取得を行うメッセージのid</param>
	/// <param name="dst">成否</param>
	public static void SubcharaMailGainItemRequest(string messageid, Action<ServerApiResult> dst)
	{
		// The sub-character claim uses smail_gain with the message id alone.
		CommonUtil.PacketEmitStandby<MailGainItemResponse>("smail_gain", new string[] { messageid }, (obj) => { dst(obj.result); }, (e) => { return null; });
	}


	/// <summary>
	/// フレンドメール：受取
	/// </summary>
	/// <param name="messageid">アイテム取得を行うメッセージのid</param>
	/// <param name="dst">成否</param>
	public static void FriendMailGainItemRequest(string messageid, Action<ServerApiResult> dst)
	{
		// The friend mail claim uses fmail_gain; all claim calls share MailGainItemResponse.
		CommonUtil.PacketEmitStandby<MailGainItemResponse>("fmail_gain", new string[] { messageid }, (obj) => { dst(obj.result); }, (e) => { return null; });
	}




	//--------------------------------------------------------------------------------
	// メールステータス修正
	//   modify(メールステータス変更処理)は、バトルフレンドのオートバトル受領時に使用
	//--------------------------------------------------------------------------------




	/// <summary>
	/// メールのデータ修正
	/// 送信：操作のリアルタイム性を加味したい場合に使用
	/// (現在、オートバトル受取時のみ。メールを開く終了時に送信。)
	/// </summary>
	/// <param name="messageid">送信確認、削除、受領のデータを修正したいメッセージID</param>
	/// <param name="data">送信メタデータ</param>
	/// <param name="dst">成否</param>
	public static void MailModify(string messageid, Metadata.Element data, Action<ServerApiResult> dst)
	{
		// data is dereferenced for data.Data with no null check, so callers must pass metadata.
		CommonUtil.PacketEmitStandby<MailModifyResponse>("mbox_modify", new string[] { messageid, data.Data }, (obj) => { dst(obj.result); }, (e) => { return null; });
	}
}
