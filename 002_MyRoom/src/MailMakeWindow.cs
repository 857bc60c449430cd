/*
 * Runs the mail composition window. The two static Create overloads instantiate the prefab and
 * fill it either as a new draft with quoted text and a subject, or from an existing mail for a
 * reply. Awake localizes the labels, reads the attachment weight cap, hides the attachment area
 * for blocked languages and builds keyboard focus. The Start coroutine decides whether attaching
 * is blocked by player level and computes the attachment count cap from constants plus a course
 * bonus. Clicks pass through OnChildClick's re-entry flag and are dispatched by object name to
 * send, save, reset, address or item selection, or close. Sub-windows hide this window until their
 * callback shows it again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Text;


/// <summary>
/// メール作成画面.
/// </summary>
public class MailMakeWindow : UiPanelControl
{
	/// <summary> タイトルラベル </summary>
	[SerializeField] private UILabel m_TitleLabel;
	/// <summary> 送信ボタンラベル </summary>
	[SerializeField] private UILabel m_TransmissionButtonLabel;
	/// <summary> 書き直しボタンラベル </summary>
	[SerializeField] private UILabel m_MessageResetButtonLabel;
	/// <summary> 保存ボタンラベル </summary>
	[SerializeField] private UILabel m_ConserveButtonLabel;
	/// <summary> 閉じるボタンラベル </summary>
	[SerializeField] private UILabel m_CloseButtonLabel;

	/// <summary> 宛先テキストラベル </summary>
	[SerializeField] private UILabel m_AddressTextLabel;
	/// <summary> 件名テキストラベル </summary>
	[SerializeField] private UILabel m_SubjectTextLabel;

	/// <summary> 宛先ラベル </summary>
	[SerializeField] private UILabel m_AddressLabel;
	/// <summary> 宛先オブジェクト </summary>
	[SerializeField] private GameObject m_AddressObj;
	/// <summary> 宛先のフレーム </summary>
	[SerializeField] private UISprite m_AddressBack;

	/// <summary> 添付アイテムラベル </summary>
	[SerializeField] private UILabel m_AttachTextLabel;
	/// <summary> 添付アイテムオブジェクト </summary>
	[SerializeField] private GameObject m_AttachItemObj;
	/// <summary> 添付アイテム名ラベル </summary>
	[SerializeField] private UILabel m_AttachItemNameLabel;
	/// <summary> 添付アイテム画像 </summary>
	[SerializeField] private UISprite m_AttachItemTexture;
	/// <summary> 添付アイテムフレーム画像 </summary>
	[SerializeField] private UISprite m_AttachFrameTexture;
	/// <summary> レアリティアイコン用 </summary>
	[SerializeField] private UIGrid m_RankRoot = null;
	/// <summary> 武器の枠線 </summary>
	[SerializeField] UILabel m_SlashLabel;

	/// <summary> 件名入力 </summary>
	[SerializeField] private InputCheck m_SubjectInput;
	/// <summary> メッセージ入力 </summary>
	[SerializeField] private InputCheck m_MessageInput;

	/// <summary> アイテムの説明パネル </summary>
	[SerializeField] private ItemDescPanel m_DescPanel;

	/// <summary> 未選択表示用 </summary>
	private readonly string NON_SELECT_SPRITE = "move_frame";

	/// <summary> 引用文章 </summary>
	private string m_QuoteText = string.Empty;
	/// <summary> 返信先プレイヤーNO </summary>
	private int m_SendPlayerNo = 0;
	/// <summary> 添付アイテム最大個数 </summary>
	private int m_MailAttachMaxCount = 10;
	/// <summary> 選択アイテム </summary>
	private InventoryListResponsePacket.Bag? m_AttachSelectItem = null;
	/// <summary> 添付アイテム個数 </summary>
	private int m_AttachItemCount = 0;

	/// <summary> 添付文容量最大数 </summary>
	private int m_AttachWeightMax = 900;
	/// <summary>
	/// Re-entry guard for OnChildClick. It is set before a click is dispatched and cleared at the
	/// end of OnChildTask, in several dialog callbacks, and in OnEnable.
	/// </summary>
	private bool m_isClickUpdate = false;
	/// <summary>
	/// Callback supplied by Create. Closing by button or back key invokes it with Back; dismissing
	/// a send result dialog invokes it with Close.
	/// </summary>
	private System.Action<MailMenuWindow.Result> m_Result;
	/// <summary>
	/// Mail this window was opened from, or null for a new draft. After a successful send, a
	/// SYSTEM-group entry with is_failed set is removed from the failed drafts by its mail_no.
	/// </summary>
	private MailInfo? m_MailInfo = null;
	/// <summary>
	/// Set in Start when the player level is below 10. AttachItemUpdate then draws the unavailable
	/// state and disables the attachment slot's collider.
	/// </summary>
	private bool m_IsNotAttach = false;
	private UIFocusableComponent m_FocusCom;

	/// <summary>
	/// While false, Start refreshes course info before reading the enabled course type, then sets
	/// it to true.
	/// </summary>
	private bool m_IsGetCourseInfo;

	/// <summary> レアリティ表示用の共通パーツ </summary>
	protected ItemBarCommonParts CommonParts;

	/// <summary>
	/// 生成処理.
	/// </summary>
	public static MailMakeWindow Create(System.Action<MailMenuWindow.Result> res, string quote_text, string subject)
	{
		// Awake has already run during instantiation and emptied the message input. SetInfo
		// therefore overrides that with the quote, and Start runs later with these fields in
		// place.
		MailMakeWindow alert = CommonApiBase.CreateUi("Prefab/MailMake", "MailMake").GetComponent<MailMakeWindow>();
		alert.SetInfo(res, quote_text, subject);

		return alert;
	}

	/// <summary>
	/// 生成処理.(返信用)
	/// </summary>
	public static MailMakeWindow Create(System.Action<MailMenuWindow.Result> res, MailInfo? reply_mail)
	{
		// A null reply_mail is accepted: SetInfo then only stores the callback and clears
		// m_MailInfo.
		MailMakeWindow alert = CommonApiBase.CreateUi("Prefab/MailMake", "MailMake").GetComponent<MailMakeWindow>();
		alert.SetInfo(res,reply_mail);

		return alert;
	}

	protected override void Awake()
	{
		base.Awake();

		m_TitleLabel.text = StringTable.GetStringTable( StringTable.TableData.MAIL_MAKE );
		m_TransmissionButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.MAIL_SEND );
		m_MessageResetButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.INQUIRY_RESET );
		m_ConserveButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.MAIL_CONSERVE );
		m_CloseButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.MAIL_CLOSE );
		m_AddressTextLabel.text = StringTable.GetStringTable( StringTable.TableData.MAIL_ADDRESS );
		m_SubjectTextLabel.text = StringTable.GetStringTable( StringTable.TableData.MAIL_SUBJECT );
		m_AddressLabel.text = StringTable.GetStringTable( StringTable.TableData.mail_address_select );
		m_AttachTextLabel.text = StringTable.GetStringTable( StringTable.TableData.MAIL_ATTACH );

		m_SubjectInput.m_placeholderText = StringTable.GetStringTable( StringTable.TableData.mail_subject_placeholder );
		m_MessageInput.text = string.Empty;
		m_MessageInput.defaultText = StringTable.GetStringTable( StringTable.TableData.mail_message_placeholder );
		m_MessageInput.m_placeholderText = StringTable.GetStringTable( StringTable.TableData.mail_message_placeholder );

		// The cap comes from the first value of the constant entry; int.Parse throws if that value
		// is not an integer. The fallback matches the field's initial 900.
		ConstElement data = GlobalResources.GLOBAL_RESOURCES.constData.Find(
									GameConstants.MAIL_ATTACH_WEIGHT_MAX );
		if( data != null )
		{
			m_AttachWeightMax = int.Parse( data.value[0] );
		}
		else
		{
			// テーブルデータが取れなかったらデフォルトの容量制限を設定
			m_AttachWeightMax = 900;
		}

		// 添付できない言語では添付欄を非表示
		if( GameConstants.CheckMailTradeBlockLang( StringTable.languageType ) )
		{
			m_AttachTextLabel.gameObject.SetActive( false );
			m_AttachItemObj.SetActive( false );
		}

		// Prepares the shared rarity parts before Start, whose first AttachItemUpdate call uses
		// CommonParts.
		CommonParts.GetRankIcon( m_RankRoot, m_SlashLabel );
		// SetFocus collects the serialized buttons and panels, so all of them must be assigned by
		// the time Awake runs.
		SetFocus();
	}

	private IEnumerator Start()
	{
		ConstElement data;

		// Must be set before AttachItemUpdate so the first draw already shows the blocked state.
		if( PlayerController.inst.playerStatus.level < 10 )
		{
			m_IsNotAttach = true;
		}

		AttachItemUpdate();

		// Shown for the course lookups below and removed at the end of Start.
		CommonUtilBase.CreateConnectDialog();

		//添付数の設定
		data = GlobalResources.GLOBAL_RESOURCES.constData.Find(
						GameConstants.MAIL_ATTACH_MAX );
		if( data != null )
		{
			// Base count cap that the course bonus below is added to. For example, a base of 10
			// plus a bonus entry of 5 gives 15.
			m_MailAttachMaxCount = int.Parse( data.value[0] );
		}
		else
		{
			m_MailAttachMaxCount = 10;
		}

		if( ! m_IsGetCourseInfo )
		{
			// The refresh runs on GameSystem.inst, and this coroutine waits for it; its callback
			// result is ignored.
			yield return GameSystem.inst.StartCoroutine( MyPageCourseInfo.UpdateCourseInfo( 
						obj => {}, 
						GameSystem.inst ) );

			m_IsGetCourseInfo = true;
		}

		var courseType = 0;
		// courseType stays 0 unless the callback assigns it. The branches below are tested in
		// order, and only the first match adds its bonus.
		yield return MyPageCourseInfo.GetEnableCourseType_1Day(
					ret => courseType = ret,
					AccountInfo.inst.user_course_types );

		// 300コース
		if( MyPageCourseInfo.IsCourseType_Normal300_( courseType ) )
		{
			data = GlobalResources.GLOBAL_RESOURCES.constData.Find(
							GameConstants.MAIL_APPEND_ADD_NUM_COURSE_300 );
			if( data != null )
			{
				m_MailAttachMaxCount += int.Parse( data.value[0] );
			}
		}
		// 350、ビギナーコース
		else if( MyPageCourseInfo.IsCourseType_Normal350_( courseType ) )
		{
			// The 350 and beginner courses read the same COURSE_300 constant as the 300 course, so
			// both get the same bonus.
			data = GlobalResources.GLOBAL_RESOURCES.constData.Find(
							GameConstants.MAIL_APPEND_ADD_NUM_COURSE_300 );
			if( data != null )
			{
				m_MailAttachMaxCount += int.Parse( data.value[0] );
			}
		}
		// 500コース
		else if( MyPageCourseInfo.IsCourseType_Normal500_( courseType ) )
		{
			data = GlobalResources.GLOBAL_RESOURCES.constData.Find(
							GameConstants.MAIL_APPEND_ADD_NUM_COURSE_500 );
			if( data != null )
			{
				m_MailAttachMaxCount += int.Parse( data.value[0] );
			}
		}
		// 700コース
		else if( MyPageCourseInfo.IsCourseType_Normal700_( courseType ) )
		{
			data = GlobalResources.GLOBAL_RESOURCES.constData.Find(
							GameConstants.MAIL_APPEND_ADD_NUM_COURSE_700 );
			if( data != null )
			{
				m_MailAttachMaxCount += int.Parse( data.value[0] );
			}
		}
		// 全コース
		else if( MyPageCourseInfo.IsCouseType_All_( courseType ) )
		{
			data = GlobalResources.GLOBAL_RESOURCES.constData.Find(
							GameConstants.MAIL_APPEND_ADD_NUM_COURSE_ALL );
			if( data != null )
			{
				m_MailAttachMaxCount += int.Parse( data.value[0] );
			}
		}

		CommonUtilBase.DeleteConnectDialog();
	}

	/// <summary>
	/// 初期情報設定（新規）.
	/// </summary>
	private void SetInfo(System.Action<MailMenuWindow.Result> res, string quote_text, string subject)
	{
		// A new draft has no reply target, so m_SendPlayerNo stays 0 until an address is chosen.
		m_QuoteText = quote_text;
		m_Result = res;
		m_MailInfo = null;

		m_MessageInput.text = m_QuoteText;
		m_SubjectInput.text = subject;
	}

	/// <summary>
	/// 返信文テキスト作成
	/// </summary>
	public static string ReplyTextSetting(string in_text)
	{
		// Example: "ab\ncd" becomes "\n\n> ab\n> cd". Prepending "\n" before Replace gives the
		// first line its "> " marker, and the outer "\n" leaves a blank line above the quote.
		if( in_text.Length > 0 )
		{
			var quote = "\n" + in_text;

			return "\n" + quote.Replace( "\n", "\n> " );
		}

		// Empty input yields an empty string with no quote marker.
		return string.Empty;
	}

	/// <summary>
	/// 初期情報設定（返信）.
	/// </summary>
	private void SetInfo( System.Action<MailMenuWindow.Result> res, MailInfo? reply_mail )
	{
		m_Result = res;

		m_MailInfo = reply_mail;

		if( m_MailInfo.HasValue )
		{
			MailInfo info = m_MailInfo.Value;

			// For any non-system mail, the reply goes to the sender. The address collider is
			// disabled so the recipient can't be changed, and the body is quoted via
			// ReplyTextSetting.
			if( info.group != MailGroup.SYSTEM )
			{
				m_QuoteText = info.messsage;

				m_SendPlayerNo = info.player_no;

				m_AddressLabel.text = info.player_name;

				// 返信先は変更不可
				m_AddressObj.GetComponent<Collider>().enabled = false;

				m_AddressBack.spriteName = NON_SELECT_SPRITE;

				m_SubjectInput.text = info.title;

				m_MessageInput.text = ReplyTextSetting( m_QuoteText );
			}
			else
			{
				// SYSTEM-group mail keeps its body verbatim without quoting. The address stays
				// selectable and m_SendPlayerNo is not set here.
				m_QuoteText = info.messsage;

				m_SubjectInput.text = info.title;

				m_MessageInput.text = m_QuoteText;
			}
		}
	}

	/// <summary>
	/// 送信プロセス.
	/// </summary>
	private IEnumerator TransmissionExec()
	{
		// Checks run in order: recipient number 0, then empty address label (both give the same
		// warning), then attachment weight. Every dialog callback clears m_isClickUpdate.
		if( m_SendPlayerNo == 0 )
		{
			OkWindowExec.Create(res => { m_isClickUpdate = false; }, StringTable.GetStringTable(StringTable.TableData.MAIL),
								StringTable.GetStringTable(StringTable.TableData.mail_warn5));
		}
		else if (m_AddressLabel.text == string.Empty)
		{
			OkWindowExec.Create(res => { m_isClickUpdate = false; }, StringTable.GetStringTable(StringTable.TableData.MAIL),
								StringTable.GetStringTable(StringTable.TableData.mail_warn5));
		}
		else if (m_AttachSelectItem.HasValue)
        {
			InventoryListResponsePacket.Bag info = m_AttachSelectItem.Value;
			var itemData = GlobalResources.GLOBAL_RESOURCES.itemData.find(info.itemNo);
			// Total weight is item weight times count and may equal the cap. With the default 900,
			// weight 100 times 9 passes, while times 10 gives 1000 and shows mail_warn7 formatted
			// with the cap.
			if (itemData.weight * m_AttachItemCount <= m_AttachWeightMax)
            {
				YesNoExec.Create(res =>
						{
							m_isClickUpdate = false;
							if (res)
							{
								// The post only runs after the user confirms. It runs on this
								// component's own coroutine.
								StartCoroutine(TransmissionTask());
							}
						}, StringTable.GetStringTable(StringTable.TableData.MAIL_SEND),
									StringTable.GetStringTable(StringTable.TableData.mail_confirm1));
			}
			else
            {
				OkWindowExec.Create(res => { m_isClickUpdate = false; }, StringTable.GetStringTable(StringTable.TableData.MAIL),
							string.Format(StringTable.GetStringTable(StringTable.TableData.mail_warn7), m_AttachWeightMax));
			}
		}
		else
		{
			YesNoExec.Create(res =>
			{
				m_isClickUpdate = false;
				if (res)
				{
					StartCoroutine(TransmissionTask());
				}
			}, StringTable.GetStringTable(StringTable.TableData.MAIL_SEND),
								StringTable.GetStringTable(StringTable.TableData.mail_confirm1));
		}

		// Returns right away while the dialog stays open, so OnChildTask releases its guard as
		// soon as the dialog is created.
		yield break;
	}

	/// <summary>
	/// 送信プロセス.( こちらは処理 )
	/// </summary>
	private IEnumerator TransmissionTask()
	{
		CommonUtilBase.CreateConnectDialog();

		ServerApiResult s_res = ServerApiResult.GAMEAPIRESULT_FAIL;

		// Without a selection, item id 0 and count 0 are sent.
		long id = 0;
		if (m_AttachSelectItem.HasValue)
		{
			InventoryListResponsePacket.Bag info = m_AttachSelectItem.Value;
			id = info.itemUniqueNo;
		}

		int attach_count = 0;
		if (m_AttachSelectItem.HasValue)
		{
			attach_count = m_AttachItemCount;
		}

		// s_res stays GAMEAPIRESULT_FAIL unless the callback reports otherwise, which routes to
		// the default failure branch. An empty subject is replaced by the mail_subject table
		// string.
		yield return CommonApi.MailPostStart( dst => {		//送信
							s_res = dst;
						}, MailGroup.FriendReceive, m_SendPlayerNo, ((m_SubjectInput.text == string.Empty) ?
								StringTable.GetStringTable( StringTable.TableData.mail_subject ) : m_SubjectInput.text),
								m_MessageInput.text, id, attach_count );

		if( s_res == ServerApiResult.GAMEAPIRESULT_OK )
		{
			// 送ったアイテムがショートカットに設定されているか確認
			if( id > 0 && ShortCutManager.m_inst.myCharaShortcut.IsShortCut( id ) )
			{
				// ショートカットを削除
				yield return ShortCutManager.m_inst.ItemShortCutUpdate( id );
			}
		}

		CommonUtilBase.DeleteConnectDialog();

		switch (s_res)
		{
			//送信成功
			case ServerApiResult.GAMEAPIRESULT_OK:
				{
					if (m_MailInfo.HasValue)
					{
						var mail_info = m_MailInfo.Value;

						if (mail_info.group == MailGroup.SYSTEM)
						{
							//送信できたので下げる
							if (mail_info.is_failed)
							{
								MailMenuWindow.DeleteConserveMail( MailMenuWindow.ConserveType.Failed, (int)mail_info.mail_no );
							}
						}
					}

					// The quest target refresh is started on the shared runner and not awaited.
					CommonUtilBase.StartCoroutine( SceneManager.questProgressManager.UpdateTargetInfo( null, null ) );

					OkWindowExec.Create(res => {
											m_Result.Invoke(MailMenuWindow.Result.Close);
											Destroy(this.gameObject);
										}, StringTable.GetStringTable(StringTable.TableData.MAIL_SEND_COMPLETE),
											StringTable.GetStringTable(StringTable.TableData.mail_sent));
				}
				break;
			//送信失敗
			case ServerApiResult.GAMEAPIRESULT_SERVER_MAINTENANCE:
				{
					// Maintenance failures save subject and body as a failed draft with the last
					// flag true; the default branch saves the same with false. Recipient and
					// attachment are not stored.
					MailMenuWindow.SetConserveMail( MailMenuWindow.ConserveType.Failed,
													m_SubjectInput.text, 
													m_MessageInput.text, 
													MailGroup.SYSTEM, 
													true );

					OkWindowExec.Create(res => {
											m_Result.Invoke(MailMenuWindow.Result.Close);
											Destroy(this.gameObject);
										}, StringTable.GetStringTable(StringTable.TableData.MAIL),
											StringTable.GetStringTable(StringTable.TableData.mail_warn6));
				}
				break;
			default:
				{
					MailMenuWindow.SetConserveMail( MailMenuWindow.ConserveType.Failed,
													m_SubjectInput.text, 
													m_MessageInput.text, 
													MailGroup.SYSTEM, 
													false );

					OkWindowExec.Create(res => {
											m_Result.Invoke(MailMenuWindow.Result.Close);
											Destroy(this.gameObject);
										}, StringTable.GetStringTable(StringTable.TableData.MAIL),
											StringTable.GetStringTable(StringTable.TableData.mail_warn1));
				}
				break;
		}

		// The window is hidden as soon as the result dialog exists. The dialog's callback later
		// reports Close and destroys it.
		this.gameObject.SetActive( false );
	}

	/// <summary>
	/// 保存処理.
	/// </summary>
	private IEnumerator ConserveExec()
	{
		// The callback does not clear m_isClickUpdate; OnChildTask clears it right after this
		// coroutine returns. Only subject and body are saved, as group FriendReceive.
		YesNoExec.Create(res =>
		{
			if( res )
			{
				MailMenuWindow.SetConserveMail( MailMenuWindow.ConserveType.Conserve,
											m_SubjectInput.text,
											m_MessageInput.text,
											MailGroup.FriendReceive );
			}
		}, StringTable.GetStringTable(StringTable.TableData.MAIL_CONSERVE),
							StringTable.GetStringTable(StringTable.TableData.mail_confirm3));

		yield break;
	}

	/// <summary>
	/// メッセージ書き直し処理.
	/// </summary>
	private IEnumerator MessageResetExec()
	{
		YesNoExec.Create(res =>
		{
			m_isClickUpdate = false;
			if (res)
			{
				// Clears only the message; subject, recipient and attachment stay.
				m_MessageInput.text = string.Empty;
			}
		}, StringTable.GetStringTable(StringTable.TableData.INQUIRY_RESET),
							StringTable.GetStringTable(StringTable.TableData.inquiry_warn1));

		yield break;
	}

	/// <summary>
	/// 宛先選択処理.
	/// </summary>
	private IEnumerator AddressSelectExec()
	{
		// The current recipient is passed in. On success the number and label are replaced, and on
		// cancel they are kept. In both cases the window is shown again and the address label and
		// address object are deactivated.
		MailAddressSelectWindow.Create(( result, info ) =>
		{
			this.gameObject.SetActive( true );

			// 選んだ宛先
			if( result )
			{
				m_SendPlayerNo = info.Value.inCharaNo;
				m_AddressLabel.text = info.Value.inCharaName;
			}
			
			m_AddressLabel.gameObject.SetActive( false );

			// 戻ってきたらウィンドウを非表示
			m_AddressObj.SetActive( false );
		}, m_SendPlayerNo );

		// 選択中はウィンドウを非表示
		this.gameObject.SetActive( false );

		yield break;
	}

	/// <summary>
	/// 添付アイテム選択ウィンドウを生成
	/// </summary>
	private void CreateItemAttachWindow()
	{
		// The current selection is passed in. Only an OK result replaces both the item and the
		// count and redraws the slot; any other result keeps the previous attachment.
		AttachItemSelectBagWindow.Create( (res, selectItem, count) => 
		{
			// 戻ってきたらウィンドウを再表示
			this.gameObject.SetActive( true );

			if (res == GameConstants.WindowResult.OK)
			{
				m_AttachSelectItem = selectItem;

				m_AttachItemCount = count;

				AttachItemUpdate();
			}
		}, m_AttachSelectItem);
	}

	/// <summary>
	///  アイテム選択処理.
	/// </summary>
	private IEnumerator AttachItemSelectExec()
	{
		CreateItemAttachWindow();

		// 選択中はウィンドウを非表示
		this.gameObject.SetActive( false );

		yield break;
	}

	/// <summary>
	/// 閉じるプロセス.
	/// </summary>
	/// <returns></returns>
	private IEnumerator Close()
	{
		// Reports Back before the object is destroyed, so the caller is notified while this window
		// still exists.
		m_Result.Invoke(MailMenuWindow.Result.Back);

		Destroy(this.gameObject);

		yield break;
	}

	/// <summary>
	/// 添付アイテムの状態更新
	/// </summary>
	private void AttachItemUpdate()
	{
		// Three display states: a selected item, attachment blocked by m_IsNotAttach, or an empty
		// selectable slot.
		if( m_AttachSelectItem.HasValue )
		{
			ItemElement itemData = default( ItemElement );

			InventoryListResponsePacket.Bag info = m_AttachSelectItem.Value;
			itemData = GlobalResources.GLOBAL_RESOURCES.itemData.find( info.itemNo );
			// An item number missing from the item table leaves the previous display unchanged.
			if( itemData == null )
			{
				return;
			}

			// Shows the item name and count; for example, count 3 renders as the name followed by
			// "×3".
			m_AttachItemNameLabel.text = string.Format( "{0}×{1}", itemData.jpName, m_AttachItemCount );

			AtlasResources.inst.SetItemSpriteAtlas( m_AttachItemTexture, itemData.iconPath );
			// The frame uses the icon's atlas, so it must be assigned after SetItemSpriteAtlas.
			m_AttachFrameTexture.atlas = m_AttachItemTexture.atlas;

			//枠線
			if( itemData.itemKind == 6 ||
				itemData.itemKind == 7 )
			{
				m_AttachFrameTexture.enabled = true;
			}
			else
			{
				m_AttachFrameTexture.enabled = false;
			}

			//★の表示
			CommonParts.SetInfoEx(m_AttachSelectItem.Value);
		}
		else if( m_IsNotAttach )
		{
			// 添付できない時
			var pos = m_AttachItemNameLabel.transform.localPosition;
			// The blocked state keeps x and z, moves the label to y -15 and colors it red. The
			// slot collider is disabled so it can't be clicked.
			m_AttachItemNameLabel.transform.localPosition = new Vector3( pos.x, -15, pos.z );
			m_AttachItemNameLabel.text = StringTable.GetStringTable( StringTable.TableData.equip_many );
			m_AttachItemNameLabel.color = Color.red;

			m_AttachItemTexture.atlas = AtlasResources.inst.item_atlas1;

			m_AttachItemTexture.spriteName = "none";
			m_AttachFrameTexture.enabled = false;

			CommonParts.Reset();
			m_AttachItemObj.GetComponent<Collider>().enabled = false;
		}
		else
		{
			m_AttachItemNameLabel.text = StringTable.GetStringTable( StringTable.TableData.mail_attach );

			m_AttachItemTexture.atlas = AtlasResources.inst.item_atlas1;
			m_AttachItemTexture.spriteName = "none";

			m_AttachFrameTexture.enabled = false;
			CommonParts.Reset();
		}
	}

	/// <summary>
	/// 文字置き換え（絵文字は潰して置換文字にする）
	/// </summary>
	public static string ReplaceInvalidChars(string text)
	{
		// 引数確認.
		if( 0 < text.Length )
		{
			// Each text element whose first char is a surrogate, meaning a character outside the
			// Basic Multilingual Plane, becomes "{●}". Example: "a" + a surrogate-pair emoji + "b"
			// gives "a{●}b". Elements without a surrogate pass through unchanged.
			var replaceValue = "{●}";
			var builder = new StringBuilder();

			// 処理内容確認.
			var enumerator = StringInfo.GetTextElementEnumerator( text );
			while( enumerator.MoveNext() )
			{
				// 絵文字か確認.
				var itemStr = ( string )enumerator.Current;
				if( char.IsSurrogate( itemStr[0] ) )
				{
					// 確認した文字が絵文字であればつぶしてデフォルト文字に置換
					builder.Append( replaceValue );
				}
				else
				{
					builder.Append( itemStr );
				}
			}

			return builder.ToString();
		}
		else
		{
			// 空の文字列を返して終了.
			return text;
		}
	}

	public override void OnChildClick(GameObject component)
	{
		// Clicks are ignored while a previous action's coroutine still holds the guard.
		if(m_isClickUpdate)
		{
			return;
		}

		m_isClickUpdate = true;

		StartCoroutine(OnChildTask(component));
	}

	private IEnumerator OnChildTask(GameObject component)
	{
		// Dispatch is by GameObject name. Unknown names do nothing except release the guard below.
		switch( component.name )
		{
			case "Btn_CloseUI":
				yield return Close();
				break;
			case "Btn_AttachItemSelect":
				yield return AttachItemSelectExec();
				break;
			case "Btn_AddressSelect":
				yield return AddressSelectExec();
				break;
			case "Btn_MessageReset":
				yield return MessageResetExec();
				break;
			case "Btn_Conserve":
				yield return ConserveExec();
				break;
			case "Btn_Transmission":
				yield return TransmissionExec();
				break;
		}

		// Reached once the action coroutine returns; dialog-based actions return as soon as their
		// dialog is created.
		m_isClickUpdate = false;
	}

	private void OnEnable()
	{
		// Deactivating the GameObject stops its coroutines. OnChildTask may then never reach its
		// reset after the address or item window hides this one, so clicks are released here when
		// it is shown again.
		m_isClickUpdate = false;
	}

	public override void OnChildSubmit(GameObject component)
	{
		// The subject goes through NG-word replacement, then CommonUtilBase.ReplaceInvalidChars.
		// The message goes through NG-word replacement, then this class's ReplaceInvalidChars.
		string cname = component.name;
		if(cname != null)
		{
			if(cname == "Panel_Subject")
			{
				//NG文字ReplaceInvalidChars
				m_SubjectInput.text = CommonUtilBase.ReplaceInvalidChars(
					GlobalResources.GLOBAL_RESOURCES.wordNGChatData.changeString( m_SubjectInput.text ) );
			}

			if(cname == "Panel_Message")
			{
				//NG文字ReplaceInvalidChars
				m_MessageInput.text = ReplaceInvalidChars(
					GlobalResources.GLOBAL_RESOURCES.wordNGChatData.changeString( m_MessageInput.text ) );
			}
		}
	}

	public override void OnBackKey()
	{
		// The back key is ignored while an overlay panel exists. Otherwise it acts like Close but
		// bypasses the click guard.
		if(OverlayUiPanelControl.isExist)
		{
			return;
		}
		m_Result.Invoke(MailMenuWindow.Result.Back);
		Destroy(this.gameObject);
	}

	private void SetFocus()
	{
		// フォーカスユーティリティをフォーカス対象の一番上に生やしてセット
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(
			GetFocusObjList().ToArray(),
			UIFocusableComponent.OperationMode.NORMAL,
			this.gameObject
			);
		
		// Submitting on the subject moves focus to the message input. SendMessage re-runs the
		// input's OnEnable handler, and DontRequireReceiver avoids an error if it has none.
		m_FocusCom.onSubmitKeyAction = (obj) =>
		{
			if (obj.name == "Panel_Subject")
			{
				// フォーカスをメッセージ入力に変更
				m_MessageInput.selected = true;
				m_MessageInput.SendMessage("OnEnable", SendMessageOptions.DontRequireReceiver);
			}
		};

		m_FocusCom.onCancelKeyAction = () =>
		{
			// Cancel moves focus to the close button, found as the parent of its label.
			m_FocusCom.SelectObject(m_CloseButtonLabel.transform.parent.gameObject, false);
		};
	}

	/// <summary>
	/// フォーカス対象のオブジェクトをリストで取得する
	/// </summary>
	/// <returns></returns>
	private List<GameObject> GetFocusObjList()
	{
		// Buttons are reached through their label's parent, so each label must stay a direct child
		// of its button object. The description panel contributes its own focus objects in
		// between.
		List<GameObject> objList = new List<GameObject>();
		
		objList.Add(m_CloseButtonLabel.transform.parent.gameObject);
		objList.Add(m_SubjectInput.gameObject);
		objList.Add(m_AddressObj);
		objList.Add(m_AttachItemObj);
		objList.AddRange(m_DescPanel.GetFocusObjList());
		objList.Add(m_TransmissionButtonLabel.transform.parent.gameObject);
		objList.Add(m_MessageResetButtonLabel.transform.parent.gameObject);
		objList.Add(m_ConserveButtonLabel.transform.parent.gameObject);

		return objList;
	}
}
