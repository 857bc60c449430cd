/// <summary>
/// ゲームのリソースのパス.
/// </summary>
public static class GameResourcePath
{
	/// <summary>クエスト開放アイテムの購入ダイアログ.</summary>
	public const string QUEST_OPEN_ITEM_BUY_DIALOG = "Dialog/QuestOpenItemBuyDialog";
}
