/*
 * Supplies the in-map simple-command list: string-table name and dialog text, WVWFIXED_AREA chat
 * and the WvW_Chat_Template_ prefix.
 */
namespace WvWMenu {
/// <summary>
/// 簡易コマンド入手クラス--チャット
/// </summary>
public class InMapSimpleCommandListAcquisition : SimpleCommandListAcquisition {

	protected override string GetName () {
		return StringTable.GetStringTable (StringTable.TableData.WVW_IN_MAP);
	}

	protected override ChatType GetChatType () {
		return ChatType.WVWFIXED_AREA;
	}

	protected override string GetWordingsID () {
		// The base class appends 1, 2, 3 and so on until no string is defined.
		return "WvW_Chat_Template_";
	}

	protected override string GetDialogMessage () {
		return StringTable.GetStringTable (StringTable.TableData.WVW_IN_MAP_DIALOG);
	}
}
}
