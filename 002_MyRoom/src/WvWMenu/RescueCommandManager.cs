/*
 * Sends a rescue request as fixed WvW chat, formatted as a /gsc command followed by the request
 * text and the field number.
 */
namespace WvWMenu {
/// <summary>
/// 救援コマンドマネージャクラス
/// </summary>
public class RescueCommandManager : IRescueCommandManager {

	int m_field_no;

	/// <summary>
	/// フィールド番号
	/// </summary>
	public int field_no {set {m_field_no = value;}}

	/// <summary>
	/// チャット発言
	/// </summary>
	public void Remark() {

		//テキスト
		string text_value = "救援要請鳴らしてください！";
		// When this constant exists, its first value replaces the built-in text.
		ConstElement const_element = GlobalResources.GLOBAL_RESOURCES.constData.Find (GameConstants.WVW_RESCUE_COMMAND_NO);
		if (const_element != null) {
			text_value = const_element.value [0];
		}

		// If field_no was never set, 0 is sent as the field number.
		CommonApi.ChatSay (ChatType.WVWFIXED, string.Format ("/gsc {0} {1}", text_value, m_field_no));
	}
}
}
