/// <summary>
/// Web API の送受信で使う名前、端末設定のキーと、公式サイト案内のエラー番号.
/// </summary>
public static partial class Constants
{
	/// <summary>Web API の送り先.</summary>
	public static class WebAPIParam
	{
		/// <summary>パラメータを POST で受ける Web API のパス (ホストは GameConstants.WebAPIHttpHost).</summary>
		public const string WWW_ACTION_POST = GameConstants.WebAPIPathApi + "action";
	}

	/// <summary>Web API の応答 JSON の項目名.</summary>
	public static class WebAPIResultParam
	{
		/// <summary>結果の値.</summary>
		public const string RESULT_PRMTYPE_STR_JSON = "result";
		/// <summary>結果の本文.</summary>
		public const string CONTENT_PRMTYPE_STR_JSON = "content";
	}

	/// <summary>端末に残す設定のキー.</summary>
	public static class PlayerPrefsKey
	{
		/// <summary>装備セット・アバターセット画面で最後に選んだセット番号 (後ろにキャラ番号).</summary>
		public const string EQUIPMENTSET_WINDOW = "EquipmentSetWindow_";
		/// <summary>
		/// Same pattern as EQUIPMENTSET_WINDOW: the character number is appended, so
		/// "AvatarSetWindow_" + 3 gives a separate key for each character.
		/// </summary>
		public const string AVATARSET_WINDOW = "AvatarSetWindow_";
		/// <summary>エモーションショートカットの説明を出したか (0 = まだ).</summary>
		public const string SHOW_EMOTION_SHORTCUT_DESC = "ShowEmotionShortcutDesc";
		/// <summary>最後に装備した装備セット・アバターセットの番号 (後ろにキャラ番号).</summary>
		public const string GLOBAL_CHANGE_EQUIP_SET_NO = "GlobalChangeEquipSetNo_";
		/// <summary>
		/// The character number is appended here as well, keeping the avatar set apart from
		/// GLOBAL_CHANGE_EQUIP_SET_NO.
		/// </summary>
		public const string GLOBAL_CHANGE_AVATAR_SET_NO = "GlobalChangeAvatarSetNo_";
	}

	/// <summary>数を選ぶウインドウのボタンの名前.</summary>
	public static class ButtonName
	{
		public const string OkButton = "OkButton";
		public const string CancelButton = "CancelButton";
		/// <summary>数を増やす.</summary>
		public const string LeftButton = "LeftButton";
		/// <summary>数を減らす.</summary>
		public const string RightButton = "RightButton";
	}

	/// <summary>属性付与の確認ウインドウのプレハブ (武器は PREFAB_RESOURCE_PATH の下, 防具は PREFAB_RESOURCE_PATH_UI の下) と戻るボタンの名前.</summary>
	public const string PREFAB_RESOURCE_PATH = "Prefabs/";
	public const string PREFAB_RESOURCE_PATH_UI = "Prefabs/UI/";
	public const string PREFAB_PATH_ELEMENTCASE = "ElementCase";
	/// <summary>
	/// Holds the same name as PREFAB_PATH_ELEMENTCASE; which folder the prefab comes from depends
	/// on the prefix joined to it, PREFAB_RESOURCE_PATH or PREFAB_RESOURCE_PATH_UI.
	/// </summary>
	public const string PREFAB_PATH_ELEMENTCASE_RES_UI = "ElementCase";
	public const string PREFAB_ELEMENTGRANDE_DIALOGWINDOW = "ElementGranrDialogWindow";
	public const string PREFAB_PATH_BUTTON_BACK = "ButtonBack";

	/// <summary>属性の付いた武器のアイコン.</summary>
	public const string item_w_element = "item_w_element";
	/// <summary>アイテム選択ウインドウのプレハブ (一覧と決定, 一覧のみ, メッセージ付き).</summary>
	public const string UI_SELECT_WINDOW = "Window_ItemSelect";
	public const string UI_ITEM_SELECT_WINDOW = "Window_ItemSelectItem";
	public const string UI_MSG_SELECT_WINDOW = "Window_ItemSelectMsg";
	/// <summary>アイテム選択ウインドウのボタンの名前 (決定, 戻る, 一覧の行).</summary>
	public const string OK_BUTTON = "OKButton";
	/// <summary>
	/// OK_BUTTON ("OKButton") differs in case from ButtonName.OkButton ("OkButton"), and Unity
	/// object names compare case-sensitively, so the two are not interchangeable.
	/// </summary>
	public const string BACK_BUTTON = "BackButton";
	public const string IS_ITEM_BUTTON = "ItemBar";

	/// <summary>公式サイト案内ダイアログに出すエラー番号.</summary>
	public enum OfficialSite
	{
		/// <summary>公式サイトの版の問い合わせが通信できなかった.</summary>
		NET_ERROR = 10,
	}

	/// <summary>エリアの買い物画面の文字列 (カテゴリ名を囲む括弧).</summary>
	public static class AreaBuyStringDefine
	{
		/// <summary>
		/// Used as a pair around the name: STRING_DEFINE_1001 + name + STRING_DEFINE_1002.
		/// </summary>
		public const string STRING_DEFINE_1001 = "「";
		public const string STRING_DEFINE_1002 = "」";
	}
}
