using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ApplyCheckExec : UiPanelControl 
{
	public enum BarKind
	{
		Party,
		Friend,
		Guild,
	}

	[SerializeField]
	private UILabel		m_TitleLabel;
	[SerializeField]
	private UILabel		m_PartyApplyLabel;
	[SerializeField]
	private UILabel		m_FriendApplyLabel;
	[SerializeField]
	private UILabel		m_GuildApplyLabel;
	[SerializeField]
	private UILabel		m_CloseLabel;
	[SerializeField]
	private UILabel		m_ApplyNumLabel;
	[SerializeField]
	private UISprite	m_PartyButtonBack;
	[SerializeField]
	private UISprite	m_FriendButtonBack;
	[SerializeField]
	private UISprite	m_GuildButtonBack;
	[SerializeField]
	private GameObject	m_GuildButtonObj;
	[SerializeField]
	private BarPageControl	m_BarPageCtrl;
	[SerializeField]
    private	ScrollBarPanel_lambda	 m_ScrollBarPanel;
	[SerializeField]
	private GameObject	m_helpBookButton;

	private HelpBookElement	helpBookElement;

	private List<FriendApplyPlayerBar>	m_BarList;
	private UnityEngine.GameObject		m_BarPrefab;
	private BarKind						m_SelectKind;
	private CompactDictionary<int, GetCharacterProfileRespons.CharacterProfileInfo>	m_ProfDict;

	private UIFocusableComponent				m_FocusCom;
	private UIFocusableComponent				m_ApplyFocusCom;

	private NoneBar m_noneBar;

	private readonly Color32	SELECT_COLOR = new Color32(0x99, 0xff, 0x33, 0xff);
	private readonly Color32	OFF_COLOR = new Color32(0x8d, 0x8d, 0x8d, 0xff);
	private readonly int		MAX_BAR_COUNT = 10;

	private List<GuildApplicationListRespons.GuildApplicationInfo>	m_ApplyInfoArray = new List<GuildApplicationListRespons.GuildApplicationInfo>();

	private static ApplyCheckExec		m_Instance;
	public static ApplyCheckExec inst { get { return ApplyCheckExec.m_Instance; }}

	public static ApplyCheckExec Create()
	{
		ApplyCheckExec		UI = CommonApiBase.CreateUi("TransactionMenu", "Control/ApplyCheckPrefab").GetComponent<ApplyCheckExec>();

		return UI;
	}

    protected override void Awake()
    {
		base.Awake();

		m_Instance = this;

		UIManager.MainUIVisible = false;
		m_TitleLabel.text = StringTable.GetStringTable( StringTable.TableData.TX_APPLY_CHECK_TITLE );
		m_PartyApplyLabel.text = StringTable.GetStringTable( StringTable.TableData.TX_BUTTON_PRTY );
		m_FriendApplyLabel.text = StringTable.GetStringTable( StringTable.TableData.TX_BUTTON_FRID );
		m_GuildApplyLabel.text = StringTable.GetStringTable( StringTable.TableData.TX_BUTTON_GULD );
		m_CloseLabel.text = StringTable.GetStringTable( StringTable.TableData.TX_CLOSE );

		m_BarPrefab = (GameObject)Resources.Load( "Prefab/UI/Control/FriendApplyInfoPrefab" );
		m_BarList = new List<FriendApplyPlayerBar>();

		m_ProfDict = new CompactDictionary<int, GetCharacterProfileRespons.CharacterProfileInfo>();

		CreateBar();

		m_ScrollBarPanel.BarClickFunc = ( GameObject bar ) => ClickBar(bar);

		m_BarPageCtrl.UpdateFunc = ( int page ) => UpdateBar();

		{
			UIGrid	BarRoot = m_ScrollBarPanel.BarRoot;

			m_noneBar = NoneBar.Create(
				m_ScrollBarPanel.BarRoot.transform,
				BarRoot.cellWidth,
				BarRoot.cellHeight,
				StringTable.GetStringTable( StringTable.TableData.TX_NONE_MESSAGE )
			);
		}

		m_noneBar.gameObject.SetActive( false );

		ContentInviteElement? contentInviteElement = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find( UiWindowNameEnum.ApplyCheckExec );
		if( contentInviteElement == null
		|| contentInviteElement.Value.isEnable == false )
		{
			m_helpBookButton.SetActive( false );
		}
		else
		{
			helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find( contentInviteElement.Value.help_book_id );
		}

		if( helpBookElement == null )
		{
			m_helpBookButton.SetActive( false );
		}

		SetFocus();
	}

	private IEnumerator Start()
	{
		if( FriendManager.m_inst.GetApplyList( FriendManager.ApplyKind.Party ).Count > 0 )
		{
			yield return StartCoroutine( InfoUpdate( BarKind.Party ) );

			if( m_ApplyFocusCom != null )
			{
				m_ApplyFocusCom.enabled = false;
			}
		}
		else if( FriendManager.m_inst.GetApplyList( FriendManager.ApplyKind.Friend ).Count > 0 )
		{
			yield return StartCoroutine( InfoUpdate( BarKind.Friend ) );

			if( m_ApplyFocusCom != null )
			{
				m_ApplyFocusCom.enabled = false;
			}
		}
		else
		{
			yield return StartCoroutine( InfoUpdate( BarKind.Party ) );

			if( m_ApplyFocusCom != null )
			{
				m_ApplyFocusCom.enabled = false;
			}
		}

		AddFocusEle();
	}

	private void ButtonColorChange()
	{
		bool GuildJoinPermissionFlag = GuildManager.permmisionFlag;

		if( !GuildJoinPermissionFlag && !FriendManager.m_inst.isGuildMasterTrustApply() )
		{
			m_GuildButtonObj.GetComponent<Collider>().enabled = false;
			m_GuildButtonBack.color	= OFF_COLOR;
			m_GuildApplyLabel.color	= OFF_COLOR;
		}

		switch( m_SelectKind )
		{
			case BarKind.Party:
				m_PartyButtonBack.color		= SELECT_COLOR;
				m_FriendButtonBack.color	= Color.white;

				if(GuildJoinPermissionFlag)
				{
					m_GuildButtonBack.color	= Color.white;
					m_GuildApplyLabel.color	= Color.white;
				}
				break;

			case BarKind.Friend:
				m_PartyButtonBack.color			= Color.white;
				m_FriendButtonBack.color		= SELECT_COLOR;

				if(GuildJoinPermissionFlag)
				{
					m_GuildButtonBack.color	= Color.white;
					m_GuildApplyLabel.color	= Color.white;
				}
				break;

			case BarKind.Guild:
				m_PartyButtonBack.color		= Color.white;
				m_FriendButtonBack.color	= Color.white;

				m_GuildApplyLabel.color	= Color.white;
				m_GuildButtonBack.color = SELECT_COLOR;
				break;
		}
	}

	private void CreateBar()
	{
		for( int i = 0 ; i < MAX_BAR_COUNT ; i++ )
		{
			FriendApplyPlayerBar	bar = CommonApiBase.CreatePreUI( m_BarPrefab, m_ScrollBarPanel.BarRoot.transform ).GetComponent<FriendApplyPlayerBar>();
			bar.gameObject.AddComponent<UIDragPanelContents>().draggablePanel = m_ScrollBarPanel.draggablePanel;
			bar.gameObject.SetActive( false );
			m_BarList.Add( bar );
			m_ScrollBarPanel.AddBar( bar.gameObject );
		}
		m_ScrollBarPanel.BarRoot.Reposition();
	}

	private void UpdateBar()
	{
		// Offset of the first list entry on the current page; pages are 1-based, so page 3 with 10
		// bars per page starts at index 20.
		int					page = ( m_BarPageCtrl.NowPage - 1 ) * MAX_BAR_COUNT;
		// BarKind and FriendManager.ApplyKind are cast to each other here and elsewhere, so both
		// enums must keep the same members in the same order.
		List<FriendManager.ApplyInfo>	list = FriendManager.m_inst.GetApplyList( (FriendManager.ApplyKind)m_SelectKind );

		if(m_SelectKind == BarKind.Guild)
		{
			for( int i = 0 ; i < MAX_BAR_COUNT ; i++ )
			{
				int	l = page + i;
				if( l < m_ApplyInfoArray.Count )
				{
					m_BarList[i].gameObject.SetActive( true );
					m_BarList[i]._GuildApplyInfo	= m_ApplyInfoArray[l];
					m_BarList[i].Kind				= m_SelectKind;

					if( list.Count > 0 )
					{
						// Guild entries are matched to the FriendManager list by name, not by
						// player number, so two applicants with the same name resolve to the first
						// match.
						FriendManager.ApplyInfo info = list.Find( obj => (m_ApplyInfoArray[l].name == obj.name) );
						if( info != null )
						{
							m_BarList[i].IsNew = info.newOld == FriendManager.ApplyInfo.NewOld.New;

							// Entries with guildMasterTrust stay in the list after being shown;
							// every other matched entry is removed from the shared list once
							// displayed.
							if(!info.guildMasterTrust)
							{
								list.Remove(info);
							}

							// Marking the entry Old after reading IsNew means the "new" badge
							// shows only on the first display of that entry.
							info.newOld = FriendManager.ApplyInfo.NewOld.Old;
						}
					}
				}
				else
				{
					m_BarList[i].gameObject.SetActive( false );
				}
			}

			// The empty-list bar depends on the whole guild array, not on the current page.
			m_noneBar.gameObject.SetActive( m_ApplyInfoArray.Count <= 0 );
		}
		else
		{
			for( int i = 0 ; i < MAX_BAR_COUNT ; i++ )
			{
				int	l = page + i;
				if( l < list.Count )
				{
					m_BarList[i].gameObject.SetActive( true );

					m_BarList[i]._ApplyInfo	= list[l];
					m_BarList[i].Kind		= m_SelectKind;

					// Without a cached profile the entry is only marked Old and the bar keeps
					// whatever Profile it held from an earlier assignment.
					if( false == m_ProfDict.ContainsKey( list[l].playerNo ) )
					{
						list[l].newOld = FriendManager.ApplyInfo.NewOld.Old;
					}
					else
					{
						m_BarList[i].Profile = m_ProfDict[list[l].playerNo];
					}
				}
				else
				{
					m_BarList[i].gameObject.SetActive( false );
				}
			}

			m_noneBar.gameObject.SetActive( list.Count <= 0 );
		}

		m_ScrollBarPanel.ScrollReset();
	}

	private void ClickBar( GameObject obj )
	{
		if( obj == null )
		{
			return;
		}

		FriendApplyPlayerBar	bar = obj.GetComponent<FriendApplyPlayerBar>();

		if( bar == null )
		{
			return;
		}

		if(bar.Kind == BarKind.Guild)
		{
			GuildApplicationListRespons.GuildApplicationInfo gu_info = bar._GuildApplyInfo;
			if(gu_info.master_trust)
			{
				CommonUtilBase.StartCoroutine(GuildMasterTrustAnswerExec(bar._GuildApplyInfo));
			}
			else
			{
				CommonUtilBase.StartCoroutine(ApplyAnswerExec(bar._GuildApplyInfo));
			}
			return;
		}

		if( bar.IsDeleteFlag )
		{
			ApplyFailureTask( bar.Kind, bar._ApplyInfo );
			return;
		}

		gameObject.SetActive( false );

		FriendPromptExec.Create(
			( GameConstants.WindowResult res ) =>
			{
				if( res != GameConstants.WindowResult.Cancel )
				{
					FriendManager.m_inst.GetApplyList( (FriendManager.ApplyKind)bar.Kind ).Remove( bar._ApplyInfo );
				}

				gameObject.SetActive( true );

				StartCoroutine( InfoUpdate(m_SelectKind) );
			},
			bar._ApplyInfo.playerNo,
			bar._ApplyInfo.name,
			bar._ApplyInfo.message,
			bar.Kind,
			bar._ApplyInfo.party_no
		);
	}

	public IEnumerator InfoUpdate( BarKind kind )
	{
		if( kind == BarKind.Guild) 
		{
			m_ScrollBarPanel.ScrollReset();

			CommonUtilBase.CreateConnectDialog();
			// AddRange appends to the existing array and it is never cleared here, so each guild
			// refresh adds the server list again on top of earlier results.
			yield return CommonApi.ListGuildApplicationStart(list => m_ApplyInfoArray.AddRange(list));
			CommonUtilBase.DeleteConnectDialog();

			if(m_ApplyInfoArray == null || m_ApplyInfoArray.Count <= 0 )
			{
				FriendManager.m_inst.GuildApplyInfoClear();
			}

			if(m_ApplyInfoArray != null && m_ApplyInfoArray.Count > 0 )
			{	
				// The page offset uses the current NowPage; unlike the other kinds, the guild
				// branch does not recalculate the page count or reset to page 1.
				int		page	= ( m_BarPageCtrl.NowPage - 1 ) * MAX_BAR_COUNT;
				int		count = 0;

				for( int i = 0 ; i < MAX_BAR_COUNT ;i++ )
				{
					int j = page+i;
					if(j < m_ApplyInfoArray.Count )
					{
						m_BarList[i]._GuildApplyInfo = m_ApplyInfoArray[j];
						m_BarList[i].Kind = kind;
						m_BarList[i].gameObject.SetActive(true);
						// count ends as the index of the last bar filled on this page, so the
						// profile loop below runs count+1 times; with one entry it runs once.
						count = i;
					}
					else
					{
						m_BarList[i].gameObject.SetActive(false);
					}
				}
			
				for(int i = 0 ; i <= count ; i++)
				{
					GetCharacterProfileRespons.CharacterProfileInfo gr = default(GetCharacterProfileRespons.CharacterProfileInfo);
					yield return CommonApi.GetCharacterProfileStart((res) =>
					{
						gr = res;
					}, 1);

					// This reads from the start of the array rather than from the page offset, so
					// it lines up with the bars only on page 1.
					GuildApplicationListRespons.GuildApplicationInfo _new_info = m_ApplyInfoArray[i];

					yield return CommonApi.GetGuildInfoStart(( arg1, arg2) =>
					{
						_new_info.charactor_no = arg1.leader_no;
					}, 
						gr.guild_no,true,false,true);

					m_BarList[i].Profile = gr;

					m_BarList[i]._GuildApplyInfo = _new_info;

				}
			}
		}
		else 
		if( FriendManager.m_inst.GetApplyList((FriendManager.ApplyKind)kind) != null )
		{
			int	page = ( m_BarPageCtrl.NowPage - 1 ) * MAX_BAR_COUNT;

			List<FriendManager.ApplyInfo>	list = FriendManager.m_inst.GetApplyList( (FriendManager.ApplyKind)kind );

			// Page count is recalculated from the list size and the view returns to page 1; the
			// offset computed above still uses the page that was open before.
			m_BarPageCtrl.CalcMaxPage( list.Count, MAX_BAR_COUNT );
			m_BarPageCtrl.NowPage = 1;

			m_noneBar.gameObject.SetActive( list.Count <= 0 );

			m_ScrollBarPanel.ScrollReset();

			FriendManager.m_inst.ApplyListCountCheck();

			for( int i = 0 ; i < MAX_BAR_COUNT ; i++ )
			{
				int	j = page + i;
				if( j < list.Count )
				{
					m_BarList[i]._ApplyInfo	= list[j];
					m_BarList[i].Kind		= kind;
					m_BarList[i].IsNew		= list[j].newOld == FriendManager.ApplyInfo.NewOld.New;

					m_BarList[i].gameObject.SetActive( true );

					// Profiles are fetched one at a time, each waiting for its own response, so a
					// page of 10 uncached players needs 10 sequential round trips.
					if( false == m_ProfDict.ContainsKey( list[j].playerNo ) )
					{
						GetCharacterProfileRespons.CharacterProfileInfo res = default(GetCharacterProfileRespons.CharacterProfileInfo);
						yield return CommonApi.GetCharacterProfileStart((res2) =>
						{
							res = res2;
						}, list[j].playerNo);

						m_BarList[i].Profile = res;
					}
					else
					{
						m_BarList[i].Profile = m_ProfDict[list[j].playerNo];
					}
				}
				else
				{
					m_BarList[i].gameObject.SetActive( false );
				}
			}

		}
		// The selected kind and button colours change only after the server replies, so during the
		// wait m_SelectKind still names the previous tab.
		UIManager.MainUIVisible = false;
		m_SelectKind = kind;
		ButtonColorChange();
	}

	public void AddBar( FriendManager.ApplyInfo in_info, BarKind in_kind )
	{
		// New entries for a tab other than the one being shown are not drawn; they appear on the
		// next InfoUpdate for that tab.
		if( m_SelectKind != in_kind )
		{
			return;
		}

		// Guild bars come from m_ApplyInfoArray, which only InfoUpdate fills, so a single added
		// entry cannot be shown here.
		if( in_kind == BarKind.Guild )
		{
			return;
		}

		UpdateBar();
	}

	private Coroutine GetProfile( int pl_no, System.Action<GetCharacterProfileRespons> prof )
	{
		return StartCoroutine( getProfile( pl_no, prof ) );
	}

	private IEnumerator getProfile( int pl_no, System.Action<GetCharacterProfileRespons> prof )
	{
		GetCharacterProfileRespons	profileRespons = null;
		
		PacketRecieveHandler PacketRecieveHandlerMethod
			= ( PacketType packetType, ResponsePacket packet ) =>
			{
				// Every received packet passes through this handler; only a profile response for
				// the requested player number ends the wait.
				if( packet is GetCharacterProfileRespons )
				{
					if( ( packet as GetCharacterProfileRespons ).info.character_no == pl_no )
					{
						profileRespons = packet as GetCharacterProfileRespons;
					}
				}
			};
		
		// The handler is registered before the request is sent, so a reply arriving at once is not
		// missed.
		NetManager.inst.packetRecieveEvent += PacketRecieveHandlerMethod;
		
		NetManager.inst.SendPacket( new GetCharacterProfileRequest( pl_no ), true );

		while( profileRespons == null )
		{
			yield return null;
		}
		
		// Unsubscribing after the wait stops later profile packets from overwriting the result.
		NetManager.inst.packetRecieveEvent -= PacketRecieveHandlerMethod;
		
		// The callback gets the response only when the player is not already cached; a cached
		// player yields null.
		if( m_ProfDict.ContainsKey( pl_no ) == false )
		{
			prof( profileRespons );
		}
		else
		{
			prof( null );
		}
	}

	public void ApplyFailureTask( BarKind in_kind, FriendManager.ApplyInfo in_applyInfo )
	{
		OkWindowExec.Create
		(
			( res ) =>
			{
				gameObject.SetActive( true );

				FriendManager.m_inst.GetApplyList( (FriendManager.ApplyKind)in_kind ).Remove( in_applyInfo );

				// After the error dialog the view always returns to the Party tab, whichever tab
				// the failed entry came from.
				StartCoroutine( InfoUpdate( BarKind.Party ) ); 
			},
			StringTable.GetStringTable( StringTable.TableData.TX_APPLY_ERROMESSAGE1 ),
			StringTable.GetStringTable( StringTable.TableData.TX_APPLY_ERROMESSAGE2 )
		);
		this.gameObject.SetActive( false );
	}

	// ギルド参加申請を許可する際に判別用
	private IEnumerator ApplyAnswerExec( GuildApplicationListRespons.GuildApplicationInfo info)
	{
		string text = string.Empty;

		int MemberMaxCount = 0;
		int memberNum = 0;
		bool isReserve = false;
		bool YesNoflag = false;

		// The panel is hidden while the guild query and the answer dialog run, and shown again on
		// every path that ends.
		gameObject.SetActive( false );

		{
			CommonUtilBase.CreateConnectDialog();
			yield return CommonApi.GetGuildInfoStart((GuildInfo guildInfo, GuildMemberInfo[] memberInfo) =>
			{
				memberNum = memberInfo.Length;

				{
					GuildSkillElement findElem = GlobalResources.GLOBAL_RESOURCES.guildSkillData.find((short)GuildSkillElement.SkillKind.EXTEND, (byte)guildInfo.extend_member_lv);
					if(findElem != null)
					{
						// The member limit is the default plus the bonus from the guild's
						// member-extension skill level; with a default of 30 and a bonus of 10 the
						// limit is 40.
						MemberMaxCount = GuildManager.DefaultMemberMax + findElem.effect_value;
					}
					else
					{
						MemberMaxCount = GuildManager.DefaultMemberMax;
					}
				}
			}, 0, true, false, true);
			CommonUtilBase.DeleteConnectDialog();
		}

		YesNoflag = false;
		isReserve = false;

		yield return CommonUtilBase.StartCoroutine( GuildManager.CreateJoinApplyWindowTask(
			(sbyte res) =>{
				// A result of 0 means the answer is put off: nothing is sent to the server and the
				// list is only refreshed.
				if(res == 0)
				{
					isReserve = true;
				}
				else
				{
					// Any result other than 0 or 1 counts as a refusal.
					YesNoflag = res == 1;
				}
			},
			info.name+" Lv"+info.lv,
			string.Format( StringTable.GetStringTable( StringTable.TableData.TX_SEND_MESSAGE01 ), info.name )+StringTable.GetStringTable( StringTable.TableData.TX_SEND_MESSAGE02 )));

		if(isReserve)
		{
			gameObject.SetActive( true );
			StartCoroutine( InfoUpdate( m_SelectKind ) );

			yield break;
		}

		CommonUtilBase.CreateConnectDialog();
		text = string.Empty;

		if(YesNoflag)
		{
			// When the guild is already full, accepting sends a refusal, and the message says the
			// guild is full.
			if(memberNum >= MemberMaxCount)
			{
				yield return CommonApi.RefuseGuildApplicationStart((obj) =>
				{
					if(obj == ServerApiResult.GAMEAPIRESULT_OK)
					{
						text = StringTable.GetStringTable( StringTable.TableData.TX_INFO_GUILD04 );
					}
					else
					{
						text = StringTable.GetStringTable( StringTable.TableData.TX_INFO_APPLY11 );
					}
				}, info.charactor_no);
			}
			else
			{
				yield return CommonApi.AddGuildMemberStart((obj) =>
				{
					if(obj == ServerApiResult.GAMEAPIRESULT_OK)
					{
						text = string.Format( StringTable.GetStringTable( StringTable.TableData.TX_INFO_GUILD02 ),info.name);

					}
					else
					{
						text = StringTable.GetStringTable( StringTable.TableData.TX_INFO_GUILD03 );
					}
				}, info.charactor_no);
			}
		}
		else
		{
			yield return CommonApi.RefuseGuildApplicationStart((obj) =>
			{
				if(obj == ServerApiResult.GAMEAPIRESULT_OK)
				{
					text = StringTable.GetStringTable( StringTable.TableData.TX_INFO_GUILD01 );
				}
				else
				{
					text = StringTable.GetStringTable( StringTable.TableData.TX_INFO_APPLY11 );
				}
			}, info.charactor_no);
		}

		CommonUtilBase.DeleteConnectDialog();

		OkWindowExec.Create(
			(res) =>
			{
				gameObject.SetActive( true );
				StartCoroutine( InfoUpdate( m_SelectKind ) );
			},
			StringTable.GetStringTable( StringTable.TableData.TX_GUILD03 ),
			text);
	}

	private IEnumerator GuildMasterTrustAnswerExec( GuildApplicationListRespons.GuildApplicationInfo info)
	{
		bool YesNoflag = false;
		ServerApiResult _result = ServerApiResult.GAMEAPIRESULT_FAIL;

		string text = string.Format(StringTable.GetStringTable( StringTable.TableData.TX_INFO_GUILD09 ), info.name)+StringTable.GetStringTable( StringTable.TableData.TX_INFO_GUILD08 );
		yield return GuildManager.CreateYesNoWindowTask(
			(res) =>
			{
				YesNoflag = res;
			},
			StringTable.GetStringTable( StringTable.TableData.TX_INFO_GUILD06 ),
			text);

		// The reply sends 1 to accept the handover and 0 to refuse it; _result starts as Failure
		// so a missing callback shows the error dialog.
		_result = ServerApiResult.GAMEAPIRESULT_FAIL;

		yield return CommonApi.GuildChangeMasterAns((res) =>
		{
			_result = res;
		},YesNoflag ? 1 : 0);

		if(_result == ServerApiResult.GAMEAPIRESULT_OK)
		{
			// On success the handover entries are dropped locally before the list is reloaded.
			FriendManager.m_inst.ApplyListRemoveGuildMaster();
			StartCoroutine( InfoUpdate( BarKind.Party ) );
		}
		else
		{
			OkWindowExec.Create(
				(res) =>
				{
					StartCoroutine( InfoUpdate( BarKind.Party ) );
				},
				StringTable.GetStringTable( StringTable.TableData.TX_INFO_APPLY16 ),
				StringTable.GetStringTable( StringTable.TableData.TX_OK ));
		}
	}

	private void WindowOnOff( bool in_active )
	{
		for( int i = 0 ; i < transform.childCount ; i++ )
		{
			GameObject	obj = transform.GetChild( i ).gameObject;

			CommonUtilBase.SetActiveRecursively( obj, in_active );
		}
	}

	public override void	OnChildClick( GameObject component )
	{
		StartCoroutine( OnClickTask( component ));
	}

	private IEnumerator OnClickTask( GameObject component )
	{
		string	objName = component.name;

		if( objName == "ButtonPartyApply" )
		{
			yield return StartCoroutine( InfoUpdate(BarKind.Party));
		}
		else
		if( objName == "ButtonFriendApply" )
		{
			yield return StartCoroutine( InfoUpdate(BarKind.Friend));
		}
		else
		if( objName == "ButtonGuildApply" )
		{
			yield return StartCoroutine( InfoUpdate(BarKind.Guild));
		}
		else
		if( objName == "ButtonHelp" )
		{
			OnClickHelpBook();
		}
		else
		if( objName == "ButtonUi_Close" )
		{
			// The apply counts are rechecked before the main UI comes back, so its indicators
			// reflect what was seen here.
			FriendManager.m_inst.ApplyListCountCheck();

			UIManager.MainUIVisible = true;
			SceneManager.invalidGamePlay = false;
			Destroy( gameObject );
		}

		yield break;
	}

	private void OnClickHelpBook()
	{
		if( helpBookElement == null )
		{
			return;
		}

		gameObject.SetActive( false );

		HelpContentExec.Create(
			( bool res )=>
			{
				gameObject.SetActive( true );
			},
			helpBookElement
		);
	}

	// バックキー
	public override void OnBackKey()
	{
		FriendManager.m_inst.ApplyListCountCheck();

		SceneManager.invalidGamePlay = false;
		// Unlike the close button, which uses Destroy, the back key removes the panel at once,
		// before the main UI is made visible.
		DestroyImmediate( gameObject );
		UIManager.MainUIVisible = true;
	}

	private void OnDestroy()
	{
		m_Instance = null;
	}

	private void SetFocus()
	{
		// The tab buttons and close form one focus group; the bars and page controls form a second
		// group that opens only when a tab is submitted.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(
			GetFocusObjList().ToArray(),
			UIFocusableComponent.OperationMode.VERTICAL,
			gameObject
		);

		m_FocusCom.onSubmitKeyAction = ( GameObject obj ) =>
		{
			if( obj == null )
			{
				return;
			}

			if( obj.name == "LabelBtnParty" )
			{
				m_ApplyFocusCom.enabled = true;
				m_ApplyFocusCom.SelectReset();
				return;
			}

			if( obj.name == "LabelBtnFriend" )
			{
				m_ApplyFocusCom.enabled = true;
				m_ApplyFocusCom.SelectReset();
			}
			else
			if( obj.name == "LabelBtnGuild" )
			{
				m_ApplyFocusCom.enabled = true;
				m_ApplyFocusCom.SelectReset();
			}
		};

		m_ApplyFocusCom = UIFocusableComponent.CreateAndSetFocus(
			GetApplyFocusObjList().ToArray(),
			UIFocusableComponent.OperationMode.VERTICAL,
			gameObject
		);

		// Cancel in the bar group hands focus back to the tab group; cancel in the tab group moves
		// focus to the close button.
		m_ApplyFocusCom.onCancelKeyAction = () =>
		{
			m_ApplyFocusCom.enabled = false;
		};

		m_FocusCom.onCancelKeyAction = () =>
		{
			m_FocusCom.SelectObject( m_CloseLabel.gameObject.transform.parent.gameObject, false );
		};
	}

	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();

		list.Add( m_PartyApplyLabel.transform.parent.gameObject );
		list.Add( m_FriendApplyLabel.transform.parent.gameObject );
		list.Add( m_GuildApplyLabel.transform.parent.gameObject );

		list.Add( m_CloseLabel.transform.parent.gameObject );

		return list;
	}

	private List<GameObject> GetApplyFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();

		foreach( FriendApplyPlayerBar bar in m_BarList )
		{
			list.Add( bar.gameObject );
		}

		list.AddRange( m_BarPageCtrl.GetFocusObjList() );

		return list;
	}

	public void AddFocusEle()
	{
		GameObject rightArrow = m_BarPageCtrl.RightArrowObject;
		GameObject leftArrow = m_BarPageCtrl.LeftArrowObject;

		// Left and right inside the bar group follow the links below instead of the default layout
		// order.
		m_ApplyFocusCom.disableDefaultLRMove = true;

		for( int i = 0; i < m_BarList.Count; ++i )
		{
			GameObject rightObj;

			// Right from a bar goes to the one before it and left goes to the one after it; the
			// first and last bars wrap onto the page arrows.
			if( i <= 0 )
			{
				rightObj = rightArrow;
			}
			else
			{
				rightObj = m_BarList[i - 1].gameObject;
			}

			GameObject leftObj;

			if( i >= m_BarList.Count - 1 )
			{
				leftObj = leftArrow;
			}
			else
			{
				leftObj = m_BarList[i + 1].gameObject;
			}

			m_ApplyFocusCom.AddItemLinkElem(
				new UIFocusableItemLinkElem(
					m_BarList[i].gameObject,
					rightObj,
					leftObj,
					null,
					null
				)
			);
		}

		// The three page controls link up to the last bar and down to the first, and left and
		// right cycle through the left arrow, page input and right arrow.
		m_ApplyFocusCom.AddItemLinkElem(
			new UIFocusableItemLinkElem(
				leftArrow,
				m_BarList[MAX_BAR_COUNT - 1].gameObject,
				m_BarList[0].gameObject,
				m_BarPageCtrl.PageInputObject,
				rightArrow
			)
		);

		m_ApplyFocusCom.AddItemLinkElem(
			new UIFocusableItemLinkElem(
				m_BarPageCtrl.PageInputObject,
				m_BarList[MAX_BAR_COUNT - 1].gameObject,
				m_BarList[0].gameObject,
				rightArrow,
				leftArrow
			)
		);

		m_ApplyFocusCom.AddItemLinkElem(
			new UIFocusableItemLinkElem(
				rightArrow,
				m_BarList[MAX_BAR_COUNT - 1].gameObject,
				m_BarList[0].gameObject,
				leftArrow,
				m_BarPageCtrl.PageInputObject
			)
		);
	}
} 
