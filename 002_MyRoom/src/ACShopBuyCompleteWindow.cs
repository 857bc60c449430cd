/*
 * Purchase-complete dialog. Create instantiates it under the UI root and fills the item icon, name
 * and count through SetInfo. Awake sets the fixed title, message and OK text and registers the OK
 * button for focus navigation. The OK button or the back key destroys the dialog.
 */
using UnityEngine;

/// <summary>
/// 購入完了ウィンドウ
/// </summary>
public class ACShopBuyCompleteWindow : UiPanelControl
{
	// 変数
	[SerializeField] private UILabel		m_TitleLabel;		// タイトルラベル
	[SerializeField] private UILabel		m_NameLabel;		// 名前ラベル
	[SerializeField] private UILabel		m_CountLabel;		// 個数ラベル
	[SerializeField] private UILabel		m_MsgLabel;			// メッセージラベル
	[SerializeField] private UISprite		m_IconSprite;		// アイコン
	[SerializeField] private UILabel		m_OKButtonLabel;	// 決定ボタンのラベル

	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		// 設定
		m_TitleLabel.text = StringTable.GetStringTable( StringTable.TableData.SHOP_BUY_COMPLETE_TITLE );
		m_MsgLabel.text = StringTable.GetStringTable( StringTable.TableData.SHOP_BUY_COMPLETE_MSG );

		m_OKButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.ETC_OK );

		SetFocus();
	}

	/// <summary>
	/// 生成
	/// </summary>
	public static ACShopBuyCompleteWindow Create( string spriteName, string itemName, int cnt )
	{
		// Instantiating the prefab runs Awake, so the fixed texts are set before SetInfo fills the
		// item fields.
		ACShopBuyCompleteWindow l_Window = CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, "ACShopBuyCompleteWindow" ).GetComponent<ACShopBuyCompleteWindow>();
		// The z of -600 places the dialog in front of the shop UI along the depth axis.
		Vector3 l_Pos = new Vector3( 0.0f, 0.0f, -600.0f );

		l_Window.transform.localPosition = l_Pos;

		// アイテムアイコン設定
		l_Window.SetInfo( spriteName, itemName, cnt );
		
		return l_Window;
	}

	/// <summary>
	/// 子がクリックされた時
	/// </summary>
	/// <param name="component">コンポーネント</param>
	public override void OnChildClick( GameObject component )
	{
		string l_Name = component.name;

		// Clicks on any other child are ignored.
		if( l_Name == "OkButton" ){
			Destroy( gameObject );
		}
	}

	/// <summary>
	/// バックキー
	/// </summary>
	public override void OnBackKey()
	{
		Destroy( gameObject );
	}

	/// <summary>
	/// 設定
	/// </summary>
	public void SetInfo( string spriteName, string itemName, int cnt )
	{
		AtlasResources.inst.SetItemSpriteAtlas( m_IconSprite, spriteName );
		m_NameLabel.text = itemName;
		// The count is inserted into a format string from the string table. With a format such as
		// "x{0}" and cnt 3, the label reads "x3".
		m_CountLabel.text = string.Format(StringTable.GetStringTable( StringTable.TableData.SHOP_BUY_COUNT_FORMAT), cnt);
	}

	/// <summary>
	/// フォーカス設定
	/// </summary>
	void SetFocus()
	{
		// コンポーネント群を作成
		var componentList = new System.Collections.Generic.List< GameObject >();
		// The OK label's parent is taken as the button object, and it is the only focusable entry.
		componentList.Add( m_OKButtonLabel.transform.parent.gameObject );
		UIFocusableComponent.CreateAndSetFocus( componentList.ToArray( ), UIFocusableComponent.OperationMode.HORIZONTAL, gameObject );
	}
}
