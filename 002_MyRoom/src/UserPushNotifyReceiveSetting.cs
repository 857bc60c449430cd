/*
 * Keeps a fixed table of push-notification receive types and an index into it:
 * SetSelectReceiveType moves the index by value, SelectNext cycles it, and GetSelectReceiveType
 * reads the current entry.
 */
using System;

/// <summary>
/// プッシュ通知の受信設定
/// </summary>
public class UserPushNotifyReceiveSetting {

	/// <summary>
	/// プッシュ通知カテゴリのビット
	/// </summary>
	public enum ReceiveCategoryBit
	{
		/// <summary>
		/// Values are bit flags, so the table below uses 3 for kFriend and kGuild together, 2 for
		/// kGuild alone and 1 for kFriend alone.
		/// </summary>
		kFriend	= 1 << 0,	// フレンド
		kGuild	= 1 << 1,	// ギルド
	};

	/// <summary>
	/// 受信種別情報
	/// </summary>
	public class ReceiveTypeInfo
	{
		public int receive_type;		// 受信種別
		public string name;	// 受信名
	}

	/// <summary>
	/// 受信種別情報テーブル
	/// </summary>
	ReceiveTypeInfo[] m_receive_types = {
		new ReceiveTypeInfo() { receive_type = 3, name = StringTable.GetStringTable(StringTable.TableData.kPushNotificationSettingAll), },
		new ReceiveTypeInfo() { receive_type = 2, name = StringTable.GetStringTable(StringTable.TableData.kPushNotificationOnlyGuild), },
		new ReceiveTypeInfo() { receive_type = 1, name = StringTable.GetStringTable( StringTable.TableData.kPushNotificationOnlyFriend), },
		new ReceiveTypeInfo() { receive_type = 0, name = StringTable.GetStringTable(StringTable.TableData.kPushNotificationNot), },
	};

	int m_select_index = 0;	// 選択されたプッシュ通知の受信タイプ

	/// <summary>
	/// プッシュ通知の受信設定を生成
	/// </summary>
	public UserPushNotifyReceiveSetting() {
		m_select_index = 0;
	}

	/// <summary>
	/// プッシュ通知の受信タイプを選択
	/// </summary>
	/// <param name="receive_type">受信種別</param>
	public void SetSelectReceiveType( int receive_type ) {
		// FindIndex gives -1 when no entry matches (e.g. receive_type 5), so the check below falls
		// back to index 0, which is receive_type 3.
		m_select_index = System.Array.FindIndex( m_receive_types, element => element.receive_type == receive_type );

		if( m_select_index < 0 ) {
			// もし存在しなかった時は先頭
			m_select_index = 0;
		}
	}

	/// <summary>
	/// プッシュ通知の受信タイプを取得
	/// </summary>
	/// <returns>選択中の受信種別情報</returns>
	public ReceiveTypeInfo GetSelectReceiveType() {
		return m_receive_types[ m_select_index ];
	}

	/// <summary>
	/// 次へ進める
	/// </summary>
	public void SelectNext() {
		// Wraps around, so from index 3 (receive_type 0) the next step returns to index 0
		// (receive_type 3).
		m_select_index = ( m_select_index + 1 ) % m_receive_types.Length;
	}
}
