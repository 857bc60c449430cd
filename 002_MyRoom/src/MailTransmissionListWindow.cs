/*
 * Panel that lists the recipients of a multi-address mail as scrolling bars, with a back button.
 * Create instantiates the UI, stores the completion callback and builds one
 * MailMultiAddressSelectBar for each entry in player_infos. The focus set is then rebuilt from the
 * back button plus those bars. Any child click or the back key invokes the stored callback, if one
 * is set, and destroys the panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MailTransmissionListWindow : UiPanelControl
{

	// タイトルテキスト
	[SerializeField]
	UILabel m_title_label;

	// メッセージテキスト
	[SerializeField]
	UILabel m_message_label;

	// 戻るボタンテキスト
	[SerializeField]
	UILabel m_back_button_label;

	// スクロールバー
	[SerializeField]
	ScrollBarPanel_lambda m_scroll_bar_panel;

	// フォーカス
	UIFocusableComponent m_focus;

	// 選択完了後のコールバック
	System.Action m_call_back;

	/// <summary>
	/// メール配信画面作成処理
	/// </summary>
	public static MailTransmissionListWindow Create(System.Action dst, MailMultiAddressSelectBar.BarMetaData[] player_infos)
	{
		// 作成処理
		var prefab_path = GameConstants.UI_ROOT_PATH;
		var object_path = Module.gxl<string>(732711751u);
		var new_object = CommonApiBase.CreateUi(prefab_path, object_path);

		// コンポーネントの取得
		MailTransmissionListWindow mail_transmission_list_window = new_object.GetComponent<MailTransmissionListWindow>();

		// コールバックの登録
		mail_transmission_list_window.call_back = dst;

		// バーの作成
		mail_transmission_list_window.CreateBar(player_infos);

		// パネルの返却
		return mail_transmission_list_window;
	}

	/// <summary>
	/// call_back プロパティ
	/// </summary>
	public System.Action call_back
	{
		// Write-only; Create sets it before the bars are built, and only OnBackKey reads the
		// field.
		set
		{
			m_call_back = value;
		}
	}


	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Awake()
	{
		// 基底クラス
		base.Awake();

		// ラベル
		m_title_label.text = StringTable.GetStringTable(StringTable.TableData.MAILTEMPLATE_LIST_TITLE);
		m_message_label.text = StringTable.GetStringTable(StringTable.TableData.MAILTEMPLATE_LIST_MESSAGE);
		m_back_button_label.text = StringTable.GetStringTable(StringTable.TableData.SYS_CANCEL);
	}

	/// <summary>
	/// バーの作成
	/// </summary>
	public void CreateBar(MailMultiAddressSelectBar.BarMetaData[] player_infos)
	{
		// バーの全破棄
		m_scroll_bar_panel.AllBarDestroy();

		// バー作成処理
		m_scroll_bar_panel.CreateAndSetBar<MailMultiAddressSelectBar>(
			(new_bar, index) => {
				// index runs from 0 to player_infos.Length - 1, because that length is passed as
				// the bar count.
				new_bar.MetaData = player_infos[index];
			},
			(list) => {
				/* nothing */
			},
			player_infos.Length,
			MailMultiAddressSelectBar.kResourcePath
		);
		m_scroll_bar_panel.ScrollReset();

		// フォーカスの更新
		UpdateFocus();
	}

	/// <summary>
	/// 子パネルのクリックコールバック
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		// 戻るボタンの処理
		OnBackKey();
	}

	/// <summary>
	/// 戻るキーの処理
	/// </summary>
	public override void OnBackKey()
	{
		// null以外の場合は呼び出し
		if (m_call_back != null)
		{
			m_call_back.Invoke();
		}
		// The panel is destroyed after the callback, so the callback runs while the panel still
		// exists.
		UnityEngine.Object.Destroy(this.gameObject);
	}

	/// <summary>
	/// フォーカスの更新
	/// </summary>
	private void UpdateFocus()
	{
		// 別のフォーカスへ切り替える為、破棄する
		var this_object = new List<GameObject>();
		if (m_focus != null)
		{
			// The previous focus component is destroyed so that repeated CreateBar calls do not
			// leave an old focus set behind.
			UnityEngine.Object.Destroy(m_focus.gameObject);
		}

		// 閉じるボタン
		this_object.Add(m_back_button_label.transform.parent.gameObject);

		// スクロールバー
		this_object.AddRange(m_scroll_bar_panel.BarList.ToArray());

		// フォーカスの作成
		m_focus = UIFocusableComponent.CreateAndSetFocus(
			this_object.ToArray(),
			UIFocusableComponent.OperationMode.NORMAL,
			this.gameObject
		);
	}
}
