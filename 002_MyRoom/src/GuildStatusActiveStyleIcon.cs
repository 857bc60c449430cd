/*
 * Shows one guild style slot as a numbered label plus remaining-time text and, when clicked, sends
 * the slot's style number to an object chosen by the caller. InitInfo fills the labels from the
 * style data found by style number. With no style info, it falls back to ResetInfo, which writes
 * only a slot label chosen by guild level. Both the fallback and a failed lookup clear the event
 * target, so OnClick sends only for a slot whose style was found.
 */
using UnityEngine;

/// <summary>
/// クリック可能なギルドスタイルアイコンUI
/// </summary>
public class GuildStatusActiveStyleIcon : MonoBehaviour 
{
	/// <summary>
	/// スタイルのスロット位置
	/// </summary>
	[SerializeField]
	private UILabel m_StyleNameLabel;

	/// <summary>
	/// スタイルの復活時間
	/// </summary>
	[SerializeField]
	private UILabel m_RestTimeLabel;

	#region private members

	/// <summary>
	/// スタイルデータ
	/// </summary>
	private GuildStyleEnableInfo? m_style_info;

	/// <summary>
	/// イベントコールバック用
	/// </summary>
	private string m_eventName = string.Empty;

	/// <summary>
	/// イベントの送り先
	/// </summary>
	private GameObject m_eventSendObj;
	#endregion

	public void InitInfo(GameObject _eventSendObj, string _eventName, int _idx, GuildStyleEnableInfo? _style_info, int _guildLv)
	{
		m_eventSendObj = _eventSendObj;
		m_eventName = _eventName;
		m_style_info = _style_info;

		if(!m_style_info.HasValue)
		{
			ResetInfo( _idx, _guildLv );
			return;
		}

		GuildStyleElement element = GlobalResources.GLOBAL_RESOURCES.guildStyleData.find( m_style_info.Value.style_no );
		// A failed lookup falls through to the clearing below and leaves both labels as they were.
		if(element != null)
		{
			m_StyleNameLabel.text = _idx.ToString() + "：" + element.style_name;
			m_RestTimeLabel.text = string.Format( StringTable.GetStringTable( StringTable.TableData.STBL_GUILD_027 ), m_style_info.Value.RestDay ); 
			return;
		}

		// 内部変数クリア
		m_eventSendObj = null;
		m_eventName = string.Empty;
		m_style_info = null;
	}

	public void ResetInfo(int _idx, int _guildLv)
	{
		// 表記部分だけ
		if (_idx == 1)
		{
			// Each slot has its own level threshold: 2 for slot 1, 4 for slot 2 and 3 otherwise.
			// Below it, the table index is offset; for example, guildLv 1 on slot 1 gives
			// STBL_GUILD_003 + 1. At or above the threshold, STBL_GUILD_003 itself is used.
			m_StyleNameLabel.text = _idx.ToString() + "：" + StringTable.GetStringTable( StringTable.TableData.STBL_GUILD_003 + (_guildLv < 2 ? 1 : 0)); // ギルド２から
		}
		else if (_idx == 2)
		{
			m_StyleNameLabel.text = _idx.ToString() + "：" + StringTable.GetStringTable( StringTable.TableData.STBL_GUILD_003 + (_guildLv < 4 ? 3 : 0)); // ギルド４から

		}
		else
		{
			m_StyleNameLabel.text = _idx.ToString() + "：" + StringTable.GetStringTable( StringTable.TableData.STBL_GUILD_003 + (_guildLv < 3 ? 2 : 0)); // ギルド３から
		}

		m_RestTimeLabel.text = string.Empty;

		// 内部変数クリア
		m_eventSendObj = null;
		m_eventName = string.Empty;
		m_style_info = null;
	}

	/// <summary>
	/// 呼び出し元にメッセージを飛ばす
	/// </summary>
	private void OnClick()
	{
		if (m_eventSendObj != null)
		{
			// Reading m_style_info.Value is reached only with a non-null target, which InitInfo
			// keeps only when the style was found.
			m_eventSendObj.SendMessage( m_eventName, m_style_info.Value.style_no, SendMessageOptions.DontRequireReceiver );
		}
	}
}
