using System.Collections.Generic;
using UnityEngine;

namespace WvWMenu {
/// <summary>
/// 簡易コマンド入手クラス
/// </summary>
public abstract class SimpleCommandListAcquisition : ISimpleCommandListAcquisition {

	/// <summary>
	/// ビューポートの名称
	/// </summary>
	string m_name;

	/// <summary>
	/// チャットタイプ
	/// </summary>
	int m_chat_type;

	/// <summary>
	/// ダイヤログメッセージ
	/// </summary>
	string m_dialog_message;

	/// <summary>
	/// ビューポートの名称
	/// </summary>
	abstract protected string GetName ();

	/// <summary>
	/// チャットタイプ
	/// </summary>
	abstract protected ChatType GetChatType ();

	/// <summary>
	/// 発言IDの前置詞
	/// </summary>
	abstract protected string GetWordingsID();

	/// <summary>
	/// ダイヤログメッセージ
	/// </summary>
	abstract protected string GetDialogMessage ();

 	/// <summary>データ</summary>
	SimpleCommandBar.BarMetaData[] m_commands = new SimpleCommandBar.BarMetaData [0];

	/// <summary>
	/// 簡易コマンドのビューポートの名称
	/// </summary>
	public string name {get {return m_name;}}

	/// <summary>
	/// チャットタイプ
	/// </summary>
	public int chat_type {get {return m_chat_type;}}

	/// <summary>
	/// ダイヤログメッセージ
	/// </summary>
	public string dialog_message {get {return m_dialog_message;}}
	
	/// <summary>メタデータ</summary>
	public SimpleCommandBar.BarMetaData[] commands {get {return m_commands;}}	

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize () {

		//--簡易コマンドのビューポートの名称
		m_name = GetName ();

		//--チャットタイプ
		m_chat_type = (int)GetChatType ();

		//--ダイヤログメッセージ
		m_dialog_message = GetDialogMessage ();

		// Counts consecutive defined phrases from key 1 upward.
		int mission_num = 0;
		List<string> commands = new List<string>();

		StringTable.TableData table_data;
		for (;;) {

			//--定義されている発言数をカウント
			table_data = StringTable.GetDefined(GetWordingsID() + (mission_num + 1).ToString());
			// The first undefined number ends the scan, so a gap hides every later phrase.
			if(table_data == StringTable.TableData.ERROR_DATA){
				break;
			}

			//--発言を追加
			commands.Add(StringTable.GetStringTable(table_data));
			// Example: keys _1 to _3 defined and _4 missing gives three commands.
			mission_num++;
		}

		//--発言数分の簡易コマンドを作成
		m_commands = new SimpleCommandBar.BarMetaData[mission_num];
		for (int iCnt = 0; iCnt < mission_num; ++iCnt) {
			// Command numbers are 1-based to match the phrase keys; that number is what gets
			// posted to chat.
			m_commands[iCnt] = new SimpleCommandBar.BarMetaData (iCnt+1, commands[iCnt]);
		}
	}
}
}
