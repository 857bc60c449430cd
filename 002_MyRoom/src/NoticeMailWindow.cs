/*
 * Shows one mail or notice in a detail window: Create instantiates the prefab and calls SetInfo,
 * which fills sender, subject and body and adds the attached item name and receive time. Awake
 * localizes the fixed labels and builds vertical focus over the description panel and the delete
 * and close buttons. Delete asks for confirmation, calls the server while a connect dialog shows
 * and hides the window, then destroys it and reports Update on success or shows it again on
 * failure. Closing by button, back key or cancel reports InfoUpdate if the mail was unread when
 * opened, otherwise Back, then destroys the window.
 */
using UnityEngine;
using System.Collections;

public class NoticeMailWindow : UiPanelControl
{
	
	#region variables

	// title
	[SerializeField]
	private UILabel m_TitleLabel;
		
	// close button
	[SerializeField]
	private UILabel m_CloseButtonLabel;

	// address
	[SerializeField]
	private UILabel m_AddressTextLabel;
	
	// subject
	[SerializeField]
	private UILabel m_SubjectTextLabel;

	// deleteButton
	[SerializeField]
	protected UILabel m_DeleteButtontLabel;

	// address
	[SerializeField]
	protected UILabel m_AddressLabel;
	
	// subject
	[SerializeField]
	protected UILabel m_SubjectLabel;

	// description
	[SerializeField]
	private ItemDescPanel m_DescPanel;

	// お知らせデータ
	protected MailInfo	m_MailInfo;

	// 結果通知コールバック
	protected System.Action<MailMenuWindow.Result>	m_Result;
	
	/// <summary>
	/// Set only in SetInfo when the mail was not yet read, so closing reports InfoUpdate and the
	/// caller can refresh read state.
	/// </summary>
	protected bool	m_UnreadFlag;		// 未読フラグ

	// フォーカスコンポーネント
	protected UIFocusableComponent	m_FocusCom;

	#endregion

	#region Create

	public static NoticeMailWindow	Create(System.Action<MailMenuWindow.Result> res,MailInfo info)
	{
		NoticeMailWindow window = CommonApiBase.CreateUi("NoticeMailWindow", "NoticeMailWindow").GetComponent<NoticeMailWindow>();
		// m_Result and m_MailInfo stay null until this call, and the click, back and delete paths
		// all use them.
		window.SetInfo(res,info);
		return window;
	}

	#endregion

	#region implementation

	// Awake
	protected override void Awake()
	{
		base.Awake();

		m_TitleLabel.text 			= StringTable.GetStringTable(StringTable.TableData.TABLE_MAIL_WINDOW_TITLE);
		m_DeleteButtontLabel.text	= StringTable.GetStringTable(StringTable.TableData.TABLE_MAIL_WINDOW_DELETE);
		m_CloseButtonLabel.text 	= StringTable.GetStringTable(StringTable.TableData.TABLE_MAIL_WINDOW_CLOSE);
		m_AddressTextLabel.text 	= StringTable.GetStringTable(StringTable.TableData.TABLE_MAIL_WINDOW_ADDRESS);
		m_SubjectTextLabel.text 	= StringTable.GetStringTable(StringTable.TableData.TABLE_MAIL_WINDOW_SUBJECT);

		SetFocus();

	}

	// お知らせ情報の登録
	protected virtual	void	SetInfo(System.Action<MailMenuWindow.Result> res,MailInfo info)
	{
		// 手前に表示
		this.transform.SetLocalPosZ(0.0f);
		
		m_Result = res;
		m_MailInfo = info;

		
		// 送り主
		m_AddressLabel.text = m_MailInfo.player_name;
		
		// 件名
		m_SubjectLabel.text = m_MailInfo.title;

		// 本文
		m_DescPanel.DescText = m_MailInfo.messsage;
		
		// 受信時間
		{
			// Collects optional trailer lines; with both an item and a time the body gains "\n" +
			// "\n<item line>\n" + "\n<time line>\n".
			string	add = string.Empty;

			if( info.src_append_item_no > 0 )
			{
				ItemElement	itm = GlobalResources.GLOBAL_RESOURCES.itemData.find(info.src_append_item_no);
				add += "\n" + string.Format(StringTable.GetStringTable(StringTable.TableData.TABLE_RES_PAGER_WINDOW_WITH_TARGET), itm.jpName) + "\n";
			}

			// A default DateTime has 0 ticks, so an unset time adds no line.
			if( info.create_time.Ticks > 0 )
			{
				add += "\n" + StringTable.GetStringTable(StringTable.TableData.TABLE_RES_PAGER_WINDOW_RECVTIME) + " : " + info.create_time.ToString("yyyy/MM/dd HH:mm") + "\n";
			}

			// The body is left untouched when neither trailer line was built.
			if( add != string.Empty )
			{
				m_DescPanel.DescText += "\n" + add;
			}
		}

		// 既読かどうか
		if( !m_MailInfo.is_already_read )
		{
			
			m_UnreadFlag = true;

			// 添付があるなら内容取得をする（表示データの生存が目的）
			if( info.appended_item_count > 0 )
			{
				// The callback ignores the result, so a failed fetch changes nothing in this
				// window.
				CommonApi.MailGainItemStart( (dst)=>
				{
				}, m_MailInfo.group, m_MailInfo.mail_no,null,true);
			}
		}
	}


	// DeleteExec
	protected	void	DeleteExec()
	{
		// Only a yes answer starts the delete; no leaves the window as it was.
		YesNoExec.Create((res)=>
		{
			if( res == true )
			{
				StartCoroutine(DeleteTask());
			}
		},StringTable.GetStringTable(StringTable.TableData.TABLE_GENERAL_WINDOW_KAKUNIN),StringTable.GetStringTable(StringTable.TableData.TABLE_GENERAL_WINDOW_DELETE_CTL));
	}

	// Deleteタスク
	private IEnumerator	DeleteTask()
	{
		// Starts as None, so if the callback never sets it the code takes the failure branch.
		ServerApiResult		s_res = ServerApiResult.None;
		
		CommonUtil.CreateConnectDialog();

		yield return CommonApi.MailDeleteStart( res=>
		{
			s_res = res;
		}, m_MailInfo.group, m_MailInfo.mail_no );

		CommonUtil.DeleteConnectDialog();

		// Hidden while the result dialog is up, so the window cannot be clicked again mid-flow.
		CommonUtil.SetActiveRecursively(this.gameObject, false);

		if( s_res == ServerApiResult.GAMEAPIRESULT_OK )
		{
			// The caller is told to update only after the user dismisses the success dialog, and
			// the window is destroyed right after.
			OkWindowExec.Create( (res)=>
			{
				// 一覧更新
				this.m_Result(MailMenuWindow.Result.Update);

				// 削除
				Destroy(this.gameObject);
			}, StringTable.GetStringTable(StringTable.TableData.TABLE_DELETE_RES_TITLE), StringTable.GetStringTable(StringTable.TableData.TABLE_DELETE_RES_TEXT));
		}
		else
		{
			// 失敗通知
			OkWindowExec.Create( (res)=>
			{
				// アクティブに戻す
				CommonUtil.SetActiveRecursively(this.gameObject, true);
				
			}, StringTable.GetStringTable(StringTable.TableData.TABLE_DELETE_RES_NG_TITLE), StringTable.GetStringTable(StringTable.TableData.TABLE_DELETE_RES_NG_TEXT));

		}
	}

	public override	void	OnChildClick(GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}

	//コマンド処理用タスク
	protected virtual IEnumerator OnClickTask(GameObject component)
	{
		string	objName = component.name;

		// Buttons are matched by the name of the label's parent object; a clicked object matching
		// neither name does nothing.
		if( objName == m_DeleteButtontLabel.transform.parent.gameObject.name )
		{
			DeleteExec();
		}
		else if( objName == m_CloseButtonLabel.transform.parent.gameObject.name )
		{
			if( m_UnreadFlag )
			{
				// 更新してから戻る
				m_Result(MailMenuWindow.Result.InfoUpdate);
			}
			else
			{
				m_Result(MailMenuWindow.Result.Back);
			}

			Destroy(this.gameObject);
		}

		yield return null;
	}
	
	// backKey
	public override void OnBackKey()
	{
		// Ignored while an overlay panel such as the confirmation dialog exists, so the window is
		// not closed underneath it.
		if( OverlayUiPanelControl.isExist )
		{
			return;
		}
		if( m_UnreadFlag )
		{
			// 更新してから戻る
			m_Result(MailMenuWindow.Result.InfoUpdate);
		}
		else
		{
			m_Result(MailMenuWindow.Result.Back);
		}

		Destroy(this.gameObject);
	}


	// SetFocus
	protected	void	SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjList().ToArray(),UIFocusableComponent.OperationMode.VERTICAL,gameObject);
		// The cancel (device back) key leaves the window as its close button does.
		m_FocusCom.onCancelKeyAction = ()=>
		{
			// バック押下通知
			OnBackKey();
		};
	}

	// フォーカス対象のコンポーネント一覧を取得
	protected virtual System.Collections.Generic.List<GameObject> GetFocusObjList()
	{
		// List order sets the vertical focus order: description items first, then delete, then
		// close.
		System.Collections.Generic.List<GameObject>	comList = new System.Collections.Generic.List<GameObject>();

		comList.AddRange(m_DescPanel.GetFocusObjList());
		comList.Add(m_DeleteButtontLabel.transform.parent.gameObject);
		comList.Add(m_CloseButtonLabel.transform.parent.gameObject);

		return comList;
	}


	#endregion

}
