namespace WvWMenu {
/// <summary>
/// SimpleCommandManagerの管理クラス
/// </summary>
public class SimpleCommandManager : ISimpleCommandManager {

	/// <summary>
	/// コマンドindex
	/// </summary>
	int m_command_index;

	/// <summary>
	/// チャットタイプ
	/// </summary>
	int m_chat_type;

	/// <summary>
	/// コマンドindex
	/// </summary>
	public int command_index {set {m_command_index = value;}}

	/// <summary>
	/// チャットタイプ
	/// </summary>
	public int chat_type {set {m_chat_type = value;}}

	/// <summary>
	/// 発言
	/// </summary>
	public void Remark () {
		// Only the command number is sent, not the phrase text; chat_type and command_index must
		// be set first, and both default to 0.
		CommonApi.ChatSay((ChatType)m_chat_type, m_command_index.ToString());
	}
}
}
