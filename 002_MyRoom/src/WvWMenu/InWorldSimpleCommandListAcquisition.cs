/*
 * Supplies the in-world simple-command list: string-table name and dialog text, WVWFIXED chat and
 * the WvW_Chat_Template_Link_ prefix.
 */
namespace WvWMenu {
/// <summary>
/// 簡易コマンド入手クラス--リンク
/// </summary>
public class InWorldSimpleCommandListAcquisition : SimpleCommandListAcquisition {

	protected override string GetName () {
		return StringTable.GetStringTable (StringTable.TableData.WVW_IN_WORLD);
	}

	protected override ChatType GetChatType () {
		return ChatType.WVWFIXED;
	}

	protected override string GetWordingsID () {
		// This prefix differs from the in-map one, so each list reads its own numbered templates.
		return "WvW_Chat_Template_Link_";
	}

	protected override string GetDialogMessage () {
		return StringTable.GetStringTable (StringTable.TableData.WVW_IN_WORLD_DIALOG);
	}
}
}
