/*
 * A Unity UI panel that lists one job's skills as a scrolling column of reusable bars and shows
 * the selected skill in a companion detail window. Start shows a connecting dialog and asks the
 * server for the character status, which sets the job number. For a job of rank 2 or more it also
 * collects disciple (master) skill ids, refreshes the learned skills, then calls InfoUpdate to
 * fill the bars. InfoUpdate reuses bars by index and creates new ones only past the end of
 * m_BarList. It hides any leftovers and rebuilds the focus list. The NextButton changes the
 * displayed job through JobSkillChange, and Closing reports Close through the callback given to
 * Create.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using System.Collections;

public class SkillMenuWindow : UiPanelControl
{
    [SerializeField] private ScrollBarPanel_lambda m_ScrollBarPanel;
    [SerializeField] private UILabel		m_TitleLabel;
	[SerializeField] private UILabel		m_CloseButtonLabel;
	
	[SerializeField] private UILabel		m_JexpPointLabel;
	[SerializeField] private UILabel		m_JobTitleLabel;
	[SerializeField] private UILabel		m_JobButtonLabel;
	[SerializeField] private UISlicedSprite	m_JobButtonBack;
	[SerializeField] private UISlicedSprite m_ArrowSprite;
	[SerializeField] private GameObject		m_JobButtonObj;
	[SerializeField] private UIViewport		m_effectCameraVP;
    [SerializeField] private UILabel        m_JexpTextLabel;

    [SerializeField] private GameObject     m_helpBookButton;

    private List< SkillItemBar >		m_BarList;
	private GameObject					m_BarPrefab;
	private SkillItemElement			m_SelectSkill;
	/// <summary>
	/// Job number treated as the novice: it shows the shared default skills and novice-only skills,
	/// and it locks the job button unless the debug flag is set.
	/// </summary>
	private readonly int				NOVICE_JOB_ID		= 1;
	private int							m_BaseJobNo			= 1;		//	開いた時の職業No
	/// <summary>
	/// Job currently displayed; values of 0 or below mean the magic (master) category, while
	/// m_BaseJobNo keeps the character's real job so the cycle can return to it.
	/// </summary>
	private int							m_JobNo				= 1;

	/// <summary>
	/// Master skill numbers taken from stored jobs other than the base job; filled only in Start
	/// and only for job rank 2 or higher.
	/// </summary>
	private List< int >					m_MasterSkillsId;

	private SkillItemData				m_SkillItemData;
	private SkillItemBar				m_SelectSkillBar;

	private SkillDetailWindow			m_SkillDetailWindow;

	private Action< GameConstants.WindowResult >		m_Result;

	private UIFocusableComponent		m_FocusCom;

    private HelpBookElement             helpBookElement;            //ヘルプブック情報（存在しない場合はnull）
    /// <summary>
    /// Job experience from the last status response; it is passed to every bar so it can decide
    /// whether to show a level-up icon.
    /// </summary>
    private int                         jobExp;                     //使用可能JExp

	//------------------------------------------------
	//  プロパティ
	//------------------------------------------------

    //	見習いかどうか
    public bool IsJobNovice
    {
        get { return ( m_JobNo == NOVICE_JOB_ID ); }
    }

	//	魔法カテゴリかどうか
	public bool IsMastarCategory
	{
		// True for the -1 that JobSkillChange sets when the novice page moves on to the master
		// category.
		get { return ( m_JobNo <= 0 ); }
	}

	/// <summary>
	/// The callback stored here is invoked only from ClickCloseButton, with Close.
	/// </summary>
	public static SkillMenuWindow Create( Action< GameConstants.WindowResult > result )
	{
		SkillMenuWindow window = CommonApiBase.CreateUi("UI/Skill/SkillMenuWindow", "SkillMenuWindow").GetComponent< SkillMenuWindow >();
		window.m_Result = result;

		return window;
	}

	protected override void	LateUpdate()
	{
		base.LateUpdate();

		// Runs only while the focus component reports axis input, so keyboard or pad navigation
		// highlights and details the focused bar just as a click would.
		if( m_FocusCom == null || m_FocusCom.CurAxis == false )
		{
			return;
		}

		//	現在使われてるスクロールバーの選項目を探す
		foreach( var bar in m_BarList )
		{
			if( m_FocusCom.selectedObject != bar.gameObject )
			{
				continue;
			}

			if( m_SelectSkillBar != null )
			{
				m_SelectSkillBar.ChangeColor( false );
			}
			bar.ChangeColor( true );

			m_SelectSkillBar = bar;
			m_SelectSkill = bar.Element;

			m_SkillDetailWindow.InfoUpdate( m_SelectSkill, bar.IsMaster );
			break;
		}
	}

	protected override void	Awake()
	{
		base.Awake();

		m_BarList		= new List< SkillItemBar >();
		// If the prefab fails to load, CreateBar returns without adding bars, so only bars that
		// already exist can be shown.
		m_BarPrefab		= ( GameObject )Resources.Load( "UI/Skill/SkillItemBar" );
		m_MasterSkillsId = new List< int >();

		m_ScrollBarPanel.BarClickFunc = ( bar ) =>
		{
			ClickBar( bar );
		};

		// The detail window is created alongside this panel and destroyed in ClickCloseButton.
		m_SkillDetailWindow = SkillDetailWindow.Create( this );

		m_TitleLabel.text		= StringTable.GetStringTable( StringTable.TableData.MsgSkillWindowTitle );
		m_CloseButtonLabel.text	= StringTable.GetStringTable( StringTable.TableData.CloseButton );

		m_JexpTextLabel.text    = StringTable.GetStringTable(StringTable.TableData.MsgSkillWindowJExp);
		m_JobButtonLabel.text	= string.Empty;
		m_JobTitleLabel.text	= StringTable.GetStringTable( StringTable.TableData.MsgSkillWindowJobSkill );

		m_SkillItemData = GlobalResources.GLOBAL_RESOURCES.skillItemData;

		var backData = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.SkillMenuWindow);

        // The help button stays visible only when an enabled invite entry exists for this window
        // and its help book id resolves to an element.
        if (backData != null && backData.Value.isEnable)
        {
            helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find( backData.Value.help_book_id );
        }

        if (helpBookElement == null)
        {
            m_helpBookButton.SetActive( false );
        }

		CameraSetting ();

		//	フォーカスセット
		SetFocus();

		// Paired with the unregister in OnDestroy so the player event does not keep calling into a
		// destroyed panel.
		RegistSkillBoostEvent();

		//	使用可能JExp
		jobExp = 0;
	}

	private IEnumerator Start()
    {
        CommonUtilBase.CreateConnectDialog();

        yield return GetStatus( 
            job_no =>
            {
			    // Both come from the server's job number; m_JobNo then changes as the user pages,
			    // while m_BaseJobNo marks the job to return to.
			    m_JobNo     = job_no;
                m_BaseJobNo = job_no;

                SkillWindowManager.m_inst.NumJobNo = m_JobNo;
            } );

        JobElement jobElement = GlobalResources.GLOBAL_RESOURCES.jobData.FindByJobID( m_BaseJobNo );
		
        //	開拓者・第一職業（上の方のB以上？）じゃないと弟子技能見れない
		if( jobElement.jobRank >= 2 )
		{
			yield return CommonApi.GetJobStrageList( (res) =>
			{
				foreach (var item in res)
				{
					// Skips entries that have no master skill and the entry for the character's
					// own current job.
					if (item.master_skillitem_no <= 0) continue;
					if (m_BaseJobNo == item.job_no) continue;

					m_MasterSkillsId.Add(item.master_skillitem_no);
				}
			} );
		}

		yield return SkillWindowManager.m_inst.LearnSkillUpdate();

		//	皆伝値で下に表示するものとか
		InfoUpdate();

		//	スクロールバー初期位置設定(choice_no以下の定数)
		m_ScrollBarPanel.ScrollReset();

		CommonUtilBase.DeleteConnectDialog();
	}

	private void	Update()
	{
		//	臨時でスキルレベル更新する場所変更・・・（レベル上がったら更新必要な様に）
		if (SkillWindowManager.m_inst.IsRefreshSkillUpdate)
		{
			// Init refreshes status and skills and then reuses the existing bars through
			// InfoUpdate.
			StartCoroutine(Init());
		}
	}

	private void    OnDestroy()
    {
        TermRegistSkillBoostEvent();
    }

	public IEnumerator	Init()
	{
		CommonUtilBase.CreateConnectDialog();

		// The empty callback keeps the page the user is viewing, although GetStatus still
		// overwrites m_BaseJobNo from the response.
		yield return GetStatus( job_no => { } );

		yield return SkillWindowManager.m_inst.LearnSkillUpdate();

		yield return PlayerController.inst.LoadSkillBoostList();

		InfoUpdate();

		CommonUtilBase.DeleteConnectDialog();
	}

	//---------------------------------------------------------
	//	カメラセットアップ
	//---------------------------------------------------------
	void CameraSetting()
	{

		var orthoCam = UICamera.currentCamera;
		if (orthoCam == null){
			GameObject uiRoot = GameObject.Find ("AR_UI_Rendering_Root");
			if(uiRoot != null){
				Transform orthoTransform = uiRoot.transform.Find("AR_UI_Camera");
				if(orthoTransform != null){
					orthoCam = orthoTransform.GetComponent<Camera>();
				}
			}
		}

		m_effectCameraVP.sourceCamera = orthoCam;
		// Matches the effect viewport to the UI camera; for example, an orthographic size of 1
		// with a rect height of 0.5 gives a full size of 2.
		m_effectCameraVP.fullSize = orthoCam.orthographicSize / orthoCam.rect.height;
	}

	public void	InfoUpdate()
	{
		CommonUtilBase.CreateConnectDialog();

		SkillTreeNodeList skillTreeNodeList = GlobalResources.GLOBAL_RESOURCES.skillTreeNodeList;

		// Default skills are sorted by ascending skill_item_no so the shared skills appear in a
		// stable order at the top.
		List< SkillItemElement > skillItemDataDefSkill = new List< SkillItemElement >( System.Array.FindAll( m_SkillItemData.elements, e => e.IsDefaultSKill ) );
		skillItemDataDefSkill.Sort((a, b) => a.skill_item_no - b.skill_item_no);
		int barIndex = 0;

		//	共通習得済みスキルを一番上に表示する
		if (IsJobNovice)
		{
			foreach (var item in skillItemDataDefSkill) {
				CheckCreateBar (ref barIndex, item);
			}
		}

		//	魔法カテゴリーだったらそれ用に一通り表示する
		if( IsMastarCategory )
		{
			foreach( var skillId in m_MasterSkillsId )
			{
				SkillItemElement item = m_SkillItemData.find( skillId );
				if( item == null )	continue;

				CheckCreateBar( ref barIndex, item, true );
			}
		}
		//	メニュー一覧項目表示
		else if (ShortCutManager.m_inst.DebugSkillFlag) {
			List<ReincarnationBonusSkillElement> reinBonusEleList = new List<ReincarnationBonusSkillElement>();

			foreach (var item in skillTreeNodeList)
			{
				if (item == null || item.skillItem == null || m_JobNo != item.jobNo)
				{
					continue;
				}

                var skillsFromNode = SkillWindowManager.m_inst.GetSkillTreeNodeSkill(item.skillItem.skill_item_no);

                foreach (var node in skillsFromNode)
                {
                    CheckCreateBar(ref barIndex, node);

                    var reinBonus = GlobalResources.GLOBAL_RESOURCES.reincarnationBonusSkillData.find(node.skill_item_no);
                    if (reinBonus != null)
                    {
                        reinBonusEleList.Add(reinBonus);
                    }
                }
			}

			foreach (var reinBonus in reinBonusEleList)
			{
				var item = GlobalResources.GLOBAL_RESOURCES.skillItemData.find(reinBonus.bonus_skillitem_no);
				if (item != null)
				{
					CheckCreateBar(ref barIndex, item);
				}
			}
		}
		else
		{
			foreach (var node in skillTreeNodeList)
			{
				if (node == null || node.skillItem == null || m_JobNo != node.jobNo)
				{
					continue;
				}

				var item = node.skillItem;

				// A node is shown if its display condition is not 1, or its prerequisite is met,
				// or it is already learned. It also needs any required quest to be cleared and
				// enough reincarnations.
				if ((item.condition_display != 1 || SkillWindowManager.m_inst.IsPreconditionSkill(item.precondition_skill_item_no) || SkillWindowManager.m_inst.GetIsLearn(item.skill_item_no)) &&
				    (item.clear_quest_no == 0 || SkillWindowManager.m_inst.IsClearQuest(item.clear_quest_no)) &&
				    PlayerController.inst.playerStatus.reincarnationCount >= item.limit_reincarnation_count_min)
				{
					// Adds two bars: first the node's base skill marked as not learned through the
					// tree, then the highest learned level of that skill.
					CheckCreateBar(ref barIndex, item, false, false);
					CheckCreateBar(ref barIndex, SkillWindowManager.m_inst.GetLernMaxLevelSkill(item));
				}
			}
		}

		if (IsJobNovice)
		{
			//-------------------------------------------------------
			//  見習い職業専用スキルをここで追加する
			//-------------------------------------------------------
			//	クリアスキルの情報を取得
			var conclusionNode = SkillWindowManager.m_inst.LearnSkillsFromSlot;
			var reinbonuss = SkillWindowManager.m_inst.LearnSkillsFromReinBonus;

			if (conclusionNode != null && conclusionNode.Length > 0)
			{
				for (int j = 0; j < conclusionNode.Length; j++)
				{
					var nodeItem = GlobalResources.GLOBAL_RESOURCES.skillItemData.find(conclusionNode[j]);
					if (nodeItem == null) continue;

                    CheckCreateBar(ref barIndex, nodeItem);
				}
			}
			if (reinbonuss != null && reinbonuss.Length > 0)
			{
				for (int j = 0; j < reinbonuss.Length; j++)
				{
					var nodeItem = GlobalResources.GLOBAL_RESOURCES.skillItemData.find(reinbonuss[j]);
					if (nodeItem == null) continue;

                    CheckCreateBar(ref barIndex, nodeItem);
				}
			}
		}

		//	使われなかったバーは隠す
		while (barIndex < m_BarList.Count)
		{
			m_BarList[barIndex++].gameObject.SetActive(false);
		}

		m_ScrollBarPanel.BarRoot.Reposition();

		CommonUtilBase.DeleteConnectDialog();

		//	フォーカスセットの対象に関しても一度リセット
		m_FocusCom.SetParts(GetFocusObjList(), true);

		ReqFocus();
	}

	/// <summary>
	/// _index is the slot position. A bar already at that slot is refilled, otherwise a new one is
	/// appended, and the caller's counter then advances by one.
	/// </summary>
	private void	CheckCreateBar( ref int _index, SkillItemElement ele, bool isMaster = false, bool isTreeLearn = true )
	{
		//	生成済みならそっち更新
		if( _index < m_BarList.Count )
		{
			BarUpdate( ele, m_BarList[ _index ], isMaster, isTreeLearn );
		}
		else
		{
			CreateBar( ele, isMaster, isTreeLearn );
		}

		_index++;
	}

	private void	BarUpdate( SkillItemElement ele, SkillItemBar itemBar, bool isMaster, bool isTreeLearn )
	{
		if( itemBar.gameObject.activeSelf == false )
		{
			itemBar.gameObject.SetActive( true );
		}

		// Resets depth so a reused bar lines up with newly created ones.
		itemBar.transform.SetLocalPosZ( 0.0f );
		itemBar.Element = ele;
		itemBar.IsMaster = isMaster;
		itemBar.IsTreeLearn = isTreeLearn;

		itemBar.SetEquipMark( ShortCutManager.m_inst.myCharaShortcut.IsShortCut( ele.skill_item_no ) );

		//	見習い共通スキルレベルUP取り扱い対象の項目かどうかを確認し、レベルアップ取り扱い対象の場合はレベルアップアイコンを表示する
		itemBar.SetNextSkillInfo( SkillWindowManager.m_inst.FindNextLevelSkill(ele.skill_item_no),
			isTreeLearn,jobExp, SkillWindowManager.m_inst.IsPreconditionSkill( ele.precondition_skill_item_no ), PlayerController.inst.playerStatus.level );

		// The bar becomes selected when nothing is selected yet, or when it holds the element the
		// detail window shows. After JobSkillChange clears m_SelectSkill, the first refilled bar
		// is selected and later bars are not, because ClickBar sets m_SelectSkill again.
		if( m_SelectSkill == null || m_SkillDetailWindow.SelectSkill == null || m_SkillDetailWindow.SelectSkill == ele )
		{
			ClickBar( itemBar.gameObject );
		}
	}

	private void	CreateBar( SkillItemElement ele, bool isMaster, bool isTreeLearn )
	{
		if( m_BarPrefab == null )	return;

		var obj = CommonApiBase.CreateUi( m_ScrollBarPanel.BarRoot.gameObject, m_BarPrefab, true );
		if( obj == null )	return;

		m_ScrollBarPanel.AddBar( obj );

		//	紐づけた情報を更新
		var itemBar = obj.GetComponent< SkillItemBar >();
		BarUpdate( ele, itemBar, isMaster, isTreeLearn );

		m_BarList.Add( itemBar );

		//	初期値としてポップアップデータをいれておく
		if( m_SelectSkill == null || m_SkillDetailWindow.SelectSkill == null || m_SkillDetailWindow.SelectSkill == ele )
		{
			ClickBar( obj );
		}
	}

	/// <summary>
	/// Destroys every bar object through the scroll panel and empties the list, so the next fill
	/// creates all bars again.
	/// </summary>
	private void	DeleteBar()
	{
		if( m_BarList != null )
		{
			for(int i = 0; i < m_BarList.Count; i++ )
			{
				m_ScrollBarPanel.DestroyBar( m_BarList[ i ].gameObject );
			}

			m_BarList.Clear();
		}
	}

	/// <summary>
	/// Moves the highlight from the previous bar to this one and passes its element and master flag
	/// to the detail window; LateUpdate repeats these steps for focus movement.
	/// </summary>
	private void	ClickBar( GameObject obj )
	{
		SkillItemBar itemBar = obj.GetComponent< SkillItemBar >();
        if (m_SelectSkillBar != null)
        {
            m_SelectSkillBar.ChangeColor( false );
        }
		itemBar.ChangeColor( true );

		m_SelectSkillBar = itemBar;
		m_SelectSkill = itemBar.Element;

		m_SkillDetailWindow.InfoUpdate( m_SelectSkill, itemBar.IsMaster );
	}

	/// <summary>
	/// Sends a status request. The response updates the player status, the experience label and
	/// jobExp, reports the job number to the caller, and sets m_BaseJobNo. The button updates run
	/// only after the exchange finishes.
	/// </summary>
	private IEnumerator	GetStatus( Action<int> job_no )
	{
		var ret = NetManager.inst.ExchangePacket<ChrStatResponsePacket>(( res ) =>
		{
		    PlayerController.inst.playerStatus.UpdateStatus( res );

            m_JexpPointLabel.text   = res.inJobNowExp.ToString();

			jobExp = res.inJobNowExp;

			job_no( (int)res.inJobNo );
            m_BaseJobNo = res.inJobNo;

		}, new ChrStatRequestPacket() );

        yield return ret;

		JobButtonUpdate();

		//	見習いは職業切り替えできない
		if( m_BaseJobNo == NOVICE_JOB_ID && !ShortCutManager.m_inst.DebugSkillFlag )
		{
			// Greys the label and background and disables the collider and arrow, so a novice
			// cannot open other job pages.
			Color32 disableColor = new Color32( 141, 141, 141, 255 );
			m_JobButtonLabel.color = disableColor;
			m_JobButtonBack.color = disableColor;

			m_JobButtonObj.GetComponent< Collider >().enabled = false;
			m_ArrowSprite.enabled = false;
		}
	}

	//	常時チェック項目はyieldで呼んでるが、こちらは選択中のカテゴリが変更された時に表示を更新する
	private void	JobSkillChange( int pageNum = 1 )
	{
		if (ShortCutManager.m_inst.DebugSkillFlag)
		{
			var jobLength = GlobalResources.GLOBAL_RESOURCES.jobData.GetElementCount();
			var current = GlobalResources.GLOBAL_RESOURCES.jobData.GetJobIndex( m_JobNo );
			current += pageNum;
			if (current >= jobLength) current = 0;
			else if (current < 0) current = 0;

			m_JobNo = GlobalResources.GLOBAL_RESOURCES.jobData.FindByIndex(current ).id;
		}
		else if (m_JobNo > 0)
		{
			var now = GlobalResources.GLOBAL_RESOURCES.jobData.FindByJobID( m_JobNo );

			if (now != null)
			{
				m_JobNo = ( now.id != NOVICE_JOB_ID ) ?
					now.formerJobId : ( m_MasterSkillsId.Count > 0 ) ? -1 : m_BaseJobNo;
			}
			else
			{
				m_JobNo = m_BaseJobNo;
			}
		}
		else
		{
			m_JobNo = m_BaseJobNo;
		}

		SkillWindowManager.m_inst.NumJobNo = m_JobNo;

		//	選択項目リセット
		m_SelectSkill = null;

		m_ScrollBarPanel.ScrollReset();

		//	関わる部分の表示を更新
		JobButtonUpdate();
		InfoUpdate();
	}

	private void	JobButtonUpdate()
	{
		// Job numbers below 1 show the magic category title instead of a job short name.
		if( m_JobNo < 1 )
		{
			    m_JobButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.MsgSkillWindowMajic );
			return;
		}

		m_JobButtonLabel.text = GlobalResources.GLOBAL_RESOURCES.jobData.GetShortName( m_JobNo );
	}

    public override void OnChildClick(GameObject component)
    {
	    // Routing depends on the child GameObject names, so renaming those objects in the prefab
	    // stops the matching action.
	    var btn_name = component.name;

	    if (btn_name == "CloseButton")
	    {
		    ClickCloseButton();
	    }
	    else if (btn_name == "NextButton")
	    {
		    JobSkillChange();
	    }
	    else if (btn_name == "HelpButton")
	    {
		    OnClickHelpBook();
	    }
	}

	public override void	OnBackKey()
	{
		// The back key does nothing while an overlay panel exists, so it cannot close this window
		// underneath that panel.
		if( OverlayUiPanelControl.isExist == true )
		{
			return;
		}

        ClickCloseButton();
    }

    private void OnClickHelpBook()
    {
        if(helpBookElement==null)
        {
            return;
        }
        //スキルパネル以外の表示を消す
        m_SkillDetailWindow.gameObject.SetActive(false);
        HelpContentExec.Create(
            //ヘルブを閉じた時にスキルパネル以外の表示を戻す
            (bool res) =>
            {        
				m_SkillDetailWindow.gameObject.SetActive(true);
    			gameObject.SetActive(true);
            }
            ,helpBookElement);

        gameObject.SetActive(false);
    }

	private void	ClickCloseButton()
	{
		// The caller is notified first. Unity's Destroy takes effect at the end of the frame, so
		// the detail window can still save boost info and unregister its events. DestroyImmediate
		// then runs OnDestroy here, which removes the boost event handler.
		m_Result( GameConstants.WindowResult.Close );
		Destroy( m_SkillDetailWindow.gameObject );
		m_SkillDetailWindow.SaveSkillBoostInfo();
		m_SkillDetailWindow.TermRegistEvent ();

        CommonApi.ActionInspectionNotifyStart();

        DestroyImmediate( gameObject );
	}

	//	選択リストの初期定義・画面の中のスキルパーツ等の再セット用
	void	SetFocus()
	{
		List< GameObject > m_ObjList = GetFocusObjList();

		// Vertical mode moves focus through the list in the order GetFocusObjList builds it.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus( m_ObjList.ToArray(), UIFocusableComponent.OperationMode.VERTICAL, gameObject );

		m_FocusCom.onSubmitKeyAction = ( obj ) =>
		{
			// Submitting on a skill bar hands focus to the detail window; other objects are left
			// to their own click handling.
			if( obj == null ) return;

			//	詳細画面に移動
			if( obj.name == "SkillItemBar" && m_SkillDetailWindow != null )
			{
				m_SkillDetailWindow.ReqFocus();
			}
		};

		// Cancel input is routed to the close button's parent object.
		m_FocusCom.SetCancelButtonChange(m_CloseButtonLabel.transform.parent.gameObject);

		//	ポップアップで左右の変更ボタン対策
		m_FocusCom.disableDefaultLRMove = true;
	}

	List< GameObject >	GetFocusObjList()
	{
		// Order is job button, then every bar in m_BarList, including deactivated ones, then the
		// close button.
		List< GameObject > m_ObjList = new List< GameObject >();
		//	変更ボタン
		m_ObjList.Add( m_JobButtonObj );

		//	各スキルパーツ
		foreach( var bar in m_BarList )
		{
			m_ObjList.Add( bar.gameObject );
		}

		//	閉じるボタン
		m_ObjList.Add( m_CloseButtonLabel.transform.parent.gameObject );

		return m_ObjList;
	}

	public void		ReqFocus()
	{
		UIFocusManager.RequestFocus( m_FocusCom );
	}

    private void RegistSkillBoostEvent()
    {
        PlayerController.inst.ChangeSkillBoostCoolTimeState += ChangeSkillBoostCoolState;
    }

    private void TermRegistSkillBoostEvent()
    {
        PlayerController.inst.ChangeSkillBoostCoolTimeState -= ChangeSkillBoostCoolState;
    }

    private void ChangeSkillBoostCoolState()
    {
        // A change in skill boost cool-time state removes the boost effect from every bar, whether
        // or not it is shown.
        for (int i = 0; i < m_BarList.Count; i++)
        {
            m_BarList[i].DeleteBoostEffect();
        }
    }
}
