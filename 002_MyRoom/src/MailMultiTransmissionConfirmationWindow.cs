/*
 * Confirmation screen for sending one mail to several recipients, in a friend mode or a guild
 * mode. Each static factory instantiates the prefab at kResourcePath, fills the labels, and stores
 * the completion callback and a transmission manager. Pressing send passes the subject and message
 * text to the manager and hides the window; the server result chooses the text of an OK dialog and
 * updates the saved failed-mail list. Dismissing that dialog reports true to the callback and
 * destroys the window. Cancel or back reports false and destroys it, and any other clicked child
 * runs the address-touch action.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// メール送信確認ウィンドウ
/// </summary>
public class MailMultiTransmissionConfirmationWindow : UiPanelControl
{
	[SerializeField] private UILabel m_title_label;  //!< タイトルラベル
	[SerializeField] private UILabel m_address_label;			//!< 宛名ラベル
	[SerializeField] private UILabel m_address_input_label;		//!< 宛名入力ラベル
	[SerializeField] private UILabel m_subject_label;			//!< 件名ラベル
	[SerializeField] private UILabel m_subject_input_label;		//!< 件名入力ラベル
	[SerializeField] private UILabel m_message_input_label;		//!< メッセージ入力ラベル
	[SerializeField] private UILabel m_message_label;			//!< メッセージラベル
	[SerializeField] private UILabel m_transmission_button_label;	//!< 送信ボタンラベル
	[SerializeField] private UILabel m_cancel_button_label;	//!< キャンセルボタンラベル

	//!	UIフォーカス
	private UIFocusableComponent m_focus;

	//!	コールバック
	private System.Action<bool> m_call_back = null;

	///	宛名にタッチしたときの処理
	private System.Action m_address_click = null;

	/// メール送信マネージャー
	private IMailMultiTransmissionManager m_mail_manager;
	
	/// <summary>
	/// When m_is_failed has been set to true, a successful send deletes the saved failed mail
	/// numbered m_mail_no; neither value affects the send itself.
	/// </summary>
	private bool m_is_failed = false;
	private int m_mail_no = 0;


	///	作成
	public static readonly string kResourcePath = "friend/mail_multi_transmission_confirmation_window";
	
	/// <summary>
	/// フレンド機能モードで作成
	/// </summary>
	/// <returns>The to friends mode.</returns>
	/// <param name="subject">Subject.</param>
	/// <param name="message">Message.</param>
	/// <param name="player_infos">Player infos.</param>
	public static MailMultiTransmissionConfirmationWindow CreateInFriendsMode(System.Action<bool> dst, string subject , string message, MailMultiAddressSelectBar.BarMetaData[] player_infos)
	{
		// Each selected player's id is queued on the manager in player_infos order before the
		// window is created.
		var mail_manager = new MailMultiTransmissionManager();
		
		foreach (var info in player_infos)
		{
			mail_manager.AddAddress(info.id);
		}

		var window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, kResourcePath).GetComponent<MailMultiTransmissionConfirmationWindow>();
		// Names are copied into an array parallel to player_infos so the address label can show
		// the whole recipient list in shortened form.
		string[] player_names = new string[player_infos.Length];
		for (int i = 0; i < player_infos.Length; ++i)
		{
			player_names[i] = player_infos[i].name;
		}
		window.SetMultiAddressName(player_names);
		window.subject_input_label_text = subject;
		window.message_input_label_text = message;
		
		window.call_back = dst;
		
		// Touching the address opens the recipient list window and hides this one; the list
		// window's close callback reactivates the captured window.
		window.address_click = new System.Action (() => {
			MailTransmissionListWindow.Create (() => {
				window.gameObject.SetActive (true);
			}, player_infos);
			
			window.gameObject.SetActive (false);
		});

		//最後にセットする
		window.GroupInfo = MailGroup.FriendReceive;
		window.mail_manager = mail_manager;

		return window;
	}
	
	/// <summary>
	/// ギルド機能モードで作成
	/// </summary>
	/// <returns>The to guild mode.</returns>
	/// <param name="subject">Subject.</param>
	/// <param name="message">Message.</param>
	public static MailMultiTransmissionConfirmationWindow CreateInGuildMode(System.Action<bool> dst, string subject, string message)
	{
		var mail_manager = new MailGuildTransmissionManager();
		
		var window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, kResourcePath).GetComponent<MailMultiTransmissionConfirmationWindow>();
		window.mail_manager = mail_manager;
		// Guild mode shows a fixed table string instead of player names and sets no address_click,
		// so touching the address does nothing here.
		window.address_input_label_text = StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_2525);
		window.subject_input_label_text = subject;
		window.message_input_label_text = message;
		
		window.call_back = dst;

		//最後にセットする
		window.GroupInfo = MailGroup.GuildReceive;
		return window;
	}

	//! メール転送先のグループ種別取得
	public MailGroup GroupInfo { get; set; }

	#region セッター

	//!	コールバックをセット
	public System.Action<bool> call_back { set { m_call_back = value; } }
	
	///	宛名入力ラベルの文字列
	public string address_input_label_text	{ set { m_address_input_label.text = value; } }

	///	件名入力ラベルの文字列
	public string subject_input_label_text	{ set { m_subject_input_label.text = value; } }

	///	メッセージ本文入力ラベルの文字列
	public string message_input_label_text	{ set { m_message_input_label.text = value; } }

	///	宛名にタッチしたときの処理
	public System.Action address_click		{ set { m_address_click = value; } }
	
	/// メール送信マネージャー
	public IMailMultiTransmissionManager mail_manager { set { m_mail_manager = value; } }
	
	public void SetMultiAddressName(string[] player_names)
	{
		m_address_input_label.text = CommonApi.GetMultiAddressNameOmission (player_names, m_address_input_label);
	}
	
	public bool is_failed { set { m_is_failed = value; } }
	
	public int mail_no { set { m_mail_no = value; } }

	#endregion	// セッター


	#region	イベント
	//!	初期化
	protected override void Awake()
	{
		// The base setup runs before the labels and the focus are set up.
		base.Awake();

		//	テキストをセットしていきます
		m_title_label.text					= StringTable.GetStringTable( StringTable.TableData.STRING_TABLE_2531 );
		m_address_label.text				= StringTable.GetStringTable( StringTable.TableData.STRING_TABLE_2495 );
		m_subject_label.text				= StringTable.GetStringTable( StringTable.TableData.STRING_TABLE_2496 );
		m_message_label.text				= StringTable.GetStringTable( StringTable.TableData.STRING_TABLE_2500 );
		m_transmission_button_label.text	= StringTable.GetStringTable( StringTable.TableData.STRING_TABLE_2491 );
		m_cancel_button_label.text			= StringTable.GetStringTable( StringTable.TableData.STRING_TABLE_2 );

		//	フォーカスセット
		UpdateFocus();
	}

	///	ボタンクリックコールバック
	public override void OnChildClick( GameObject component )
	{
		// Dispatch goes by the clicked GameObject's name; any name other than the two button names
		// falls through to the address-touch branch.
		var name = component.name;
		
		switch (name)
		{
			case "m_button_cancel":			OnBackKey();		break;
			// The window is hidden right after the request starts and is not shown again; the OK
			// dialog's callback destroys it.
			case "m_button_transmission":
			{

				// The title and message loaded here are the ones shown when the result is not OK;
				// the success branch overwrites both.
				System.Action<ServerApiResult> callback=(result) => {
					string ok_title         = StringTable.GetStringTable( StringTable.TableData.STRING_TABLE_2503);
					string ok_message       = StringTable.GetStringTable( StringTable.TableData.STRING_TABLE_2504);

					if (result != ServerApiResult.GAMEAPIRESULT_OK)
					{
						// On failure the current subject and message text are saved as a failed
						// mail together with the group.
						MailMenuWindow.SetConserveMail(MailMenuWindow.ConserveType.Failed, 
						                               m_subject_input_label.text, 
						                               m_message_input_label.text,
						                               GroupInfo, false);
					}
					else
					{
						ok_title   = StringTable.GetStringTable( StringTable.TableData.STRING_TABLE_2501);
						ok_message = StringTable.GetStringTable( StringTable.TableData.STRING_TABLE_2502);

						// Only a successful resend of an earlier failed mail removes its saved
						// copy.
						if (m_is_failed) 
						{
							MailMenuWindow.DeleteConserveMail(MailMenuWindow.ConserveType.Failed, m_mail_no);
						}
					}

					// Both outcomes end the same way: the dialog's callback reports true to the
					// caller even after a failed send, then destroys the window.
					OkWindowExec.Create(
						(res)=>{
							if (m_call_back != null)
							{
								m_call_back(true);
							}
							Destroy(gameObject);
						},
						ok_title , ok_message );
				
				};
				
				//メールを送信します
				m_mail_manager.Transmission(callback, m_subject_input_label.text, m_message_input_label.text);

				//	Ui自身を操作不能にする
				gameObject.SetActive( false );
			}
				break;
			default:
			{
				// Stays null in guild mode, so this branch is then a no-op.
				if (m_address_click != null)
				{
					m_address_click();
				}
			}
				break;
		}
	}
	
	///	セットアップ
	public override void OnBackKey()
	{
		// Cancel and the back key report false and destroy the window without sending anything.
		if( m_call_back != null )
		{
			m_call_back(false);
		}
		Destroy( gameObject );
	}
	#endregion	// イベント

	#region	メソッド
	///	フォーカスの更新
	private void UpdateFocus()
	{
		//	フォーカス対象リスト
		List<GameObject>	focus_list = new List<GameObject>();

		//	不可 / 可能
		focus_list.Add(m_cancel_button_label.transform.parent.gameObject);
		// Focus moves between the parents of the button labels, cancel first and then send.
		focus_list.Add(m_transmission_button_label.transform.parent.gameObject);

		//	既存のフォーカスを破棄します
		if( m_focus != null )
		{
			// Any earlier focus object is destroyed first, so repeated calls do not leave several
			// focus components behind.
			Destroy( m_focus.gameObject );
		}
		
		//	フォーカスをセットして上げます
		m_focus = UIFocusableComponent.CreateAndSetFocus( focus_list.ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject );
	}

	#endregion	// メソッド
}
