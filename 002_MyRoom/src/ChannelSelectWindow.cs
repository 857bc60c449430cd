/*
 * Drives the channel-selection window shown at title login and in game. It fetches per-channel
 * load for a field, builds one scroll bar per channel, and logs in or changes channel on the
 * selected bar. Awake routes bar clicks to ClickChannelBar. Start fills the labels, runs
 * TitleGetChannelInfo or InGameGetChannelInfo, and only then builds keyboard focus from the bars.
 * With world selection on, the international and origin buttons switch the current server group
 * through OverWriteCurrentServerInfo and reload the list, and PlayerPrefs keeps the chosen world
 * and channel between sessions. The fetch, click and login paths all read and write
 * m_NowSelectBar, m_BarList and m_isAllFull.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Inherits click routing from UiPanelControl: OnChildClick receives each button by its GameObject
/// name, and OnBackKey handles the back key.
/// </summary>
public class ChannelSelectWindow : UiPanelControl
{	
    /// <summary>
    /// 前回選択したサーバー（ワールド）グループ
    /// </summary>
	public const string WORLD_SAVE_KEY = "ChannelSelectUI_LastLoginWorld";
    /// <summary>
    /// 前回選んだチャンネル
    /// </summary>
	public const string lastLoginWorldSaveKey = "ChannelSelectUI_LastLoginChannel";

	public const string returnServerNoSaveKey = "ChannelSelectUI_OriginReturnServerNo";

    /// <summary>
    /// Group number treated as the international world: 1 when GameSystemBase.isDevelopServer is
    /// set, 140 otherwise. Saved and current group numbers are compared against it to pick the
    /// title text and the button highlight.
    /// </summary>
    public static int interNationalServerNo { get { return GameSystemBase.isDevelopServer ? DEVELOP_INTERNATIONAL_SERVER_NO : PUBLIC_INTERNATIONAL_SERVER_NO; } }

    /// <summary>
    /// Traffic bands used by GetTrafficStr, each an inclusive upper bound in percent; anything
    /// above CONGESTION_PAR, so 100 and up, falls in the full band, which also blocks login.
    /// </summary>
    private const int COMFORTABLE_PAR = 30; // 快適
    private const int NORMAL_PAR = 50; // 通常
    private const int CONGESTION_PAR = 99; // 混雑

    private const int DEVELOP_INTERNATIONAL_SERVER_NO = 1;  // 海外用のサーバー
    private const int PUBLIC_INTERNATIONAL_SERVER_NO = 140;  // 海外用のサーバー

    /// <summary>
    /// Child object name looked up under each world button label's parent in Awake to find that
    /// button's background sprite.
    /// </summary>
    private readonly string OriginalSpriteName = "n_ent_square_01_org_1_31";
    private readonly Color OriginalColor = new Color32(255, 255, 255, 255);
    private readonly string SelectSpriteName = "n_ent_square_04_gre_1_31";
    private readonly Color SelectColor = new Color32(0x54, 0xFF, 0x00, 0x50);


    [SerializeField]
	UnityEngine.GameObject m_LoginButton;

	[SerializeField]
	UnityEngine.GameObject m_CancelButton;
	
	[SerializeField]
	UnityEngine.GameObject m_TitleLabel;
	[SerializeField]
	UILabel m_TitleLabelCom;

    [SerializeField]
    UILabel m_MsgLabel;

    [SerializeField]
    UILabel m_LoginButtonLabelCom;

    [SerializeField]
    UILabel m_BackButtonLabel;

    [SerializeField]
    UILabel m_InternationalLabel;

    [SerializeField]
    UILabel m_OriginLabel;

    [SerializeField]
    UILabel m_LeftTitleLabel;

    /// <summary>
    /// Found in Awake, not serialized, and stays null when its label is not assigned.
    /// </summary>
    UISprite m_InternationalButtonSprite;

    UISprite m_OriginButtonSprite;

    /// <summary>
    /// Currently highlighted bar; CreateBar resets it to the first bar, and both login paths use
    /// its ChannelNo.
    /// </summary>
    ChannelSelectBar m_NowSelectBar = null;
	/// <summary>
	/// Bars owned by m_ScrollBarPanel; CreateBar's list callback replaces this list and DestroyBar
	/// clears it.
	/// </summary>
	List<ChannelSelectBar> m_BarList;


	/// <summary>
	/// Gate for OnBackKey; TitleLogin clears it for the whole login attempt so the back key cannot
	/// close the window mid-request.
	/// </summary>
	bool m_isBackKey = false;


	/// <summary>
	/// Set by TitleGetChannelInfo when no channel reported 99 percent or less; while set, the 100
	/// percent checks in TitleLogin and on bar clicks at the title are bypassed.
	/// </summary>
	bool m_isAllFull = false;

	ChrListResponsePacket.LoginCharacterInfo m_CharaInfo;

	PlayerInfo m_Info;

	public enum WindowMode
	{
		NORMAL
		,WORLD_SELECT
	}

	/// <summary>
	/// Must be chosen before Start runs, because Awake resets it to NORMAL; CreateFromTitle sets it
	/// after creation for SetTextLabel and GetFocusObjList to read.
	/// </summary>
	public WindowMode windowMode { get; set; }

	bool m_isInGame = false;
	/// <summary>
	/// Setting this also shows or hides the help book button; Start reads m_isInGame to pick the
	/// in-game or title fetch path.
	/// </summary>
	public bool IsInGame
	{
		get { return m_isInGame; }
		set
		{
			m_isInGame = value;
			m_helpBookButton.SetActive(value);
		}
	}

	public ChrListResponsePacket.LoginCharacterInfo CharaInfo
	{
		get { return m_CharaInfo; }
		set
		{
			m_CharaInfo = value;
		}
	}
	public PlayerInfo PlayerInfo
	{
		get { return m_Info; }
		set
		{
			m_Info = value;
		}
	}

	bool m_isColStop = false;
    /// <summary>
    /// Server group the list is shown for; it starts at the international group and is replaced by
    /// the saved, forced or clicked world.
    /// </summary>
    int m_NowServerGroupNo;

	UIFocusableComponent m_FocusCom = null;

	[SerializeField]
	ScrollBarPanel_lambda m_ScrollBarPanel;
	[SerializeField]
	UnityEngine.GameObject m_helpBookButton;
	private HelpBookElement helpBookElement;
	/// <summary>
	/// Resets per-instance state and resolves the help book entry only when invite data exists for
	/// this window and is enabled. It then routes bar clicks from the scroll panel to
	/// ClickChannelBar.
	/// </summary>
	override protected void Awake ()
	{
		base.Awake ();

		m_NowSelectBar = null;

		m_helpBookButton.SetActive (false);
		// ヘルプブック情報の取得
		var inviteContentInfo = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.ChannelSelectWindow);
		if (inviteContentInfo.HasValue)
		{
			var data = inviteContentInfo.Value;
			if (data.isEnable)
			{
				helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(data.help_book_id);
			}
		}

		if (m_InternationalLabel != null)
		{
			m_InternationalButtonSprite = m_InternationalLabel.transform.parent.Find(OriginalSpriteName).GetComponent<UISprite>();
		}
		if (m_OriginLabel != null)
		{
			m_OriginButtonSprite = m_OriginLabel.transform.parent.Find(OriginalSpriteName).GetComponent<UISprite>();
		}



        m_NowServerGroupNo = interNationalServerNo;

		m_BarList = new List<ChannelSelectBar>();

		m_isBackKey = true;


		m_isAllFull = false;

		m_isColStop = false;
		windowMode = WindowMode.NORMAL;

        m_ScrollBarPanel.BarClickFunc = (obj) =>
        {
            ClickChannelBar(obj);
        };

    }

	/// <summary>
	/// Loads the window from one of two prefab folders, chosen by isWorldSelect, and sets the
	/// matching WindowMode after creation.
	/// </summary>
	public static ChannelSelectWindow CreateFromTitle()
	{
		ChannelSelectWindow Wind = null;
		if(isWorldSelect)
        {
            Wind = CommonApiBase.CreateUi("CommonPrefabs/", "ChannelSelectWindow").GetComponent<ChannelSelectWindow>();
            Wind.windowMode = WindowMode.WORLD_SELECT;
        }
        else
        {
			Wind = CommonApiBase.CreateUi("ConnectDialogPrefabs/", "ChannelSelectWindow").GetComponent<ChannelSelectWindow>();
			Wind.windowMode = WindowMode.NORMAL;
		}
		return Wind;
	}

	// テキストのセットウィンドウモード変更時
	private void SetTextLabel()
	{
		// In WORLD_SELECT the title joins two table strings with two spaces and m_MsgLabel keeps
		// its prefab text; NORMAL sets the message and the international label instead.
		switch (windowMode)
		{
			case WindowMode.NORMAL:
				m_TitleLabelCom.text = StringTable.GetStringTable((StringTable.TableData)1233);
				m_LoginButtonLabelCom.text = StringTable.GetStringTable((StringTable.TableData)1236);
				m_BackButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)1235);
				m_MsgLabel.text = StringTable.GetStringTable((StringTable.TableData)1234);

				m_InternationalLabel.text = StringTable.GetStringTable((StringTable.TableData)3896);
				break;
			case WindowMode.WORLD_SELECT:
                m_TitleLabelCom.text = string.Format("{0}  {1}", StringTable.GetStringTable((StringTable.TableData)1233), StringTable.GetStringTable((StringTable.TableData)3897));
                m_LeftTitleLabel.text = StringTable.GetStringTable((StringTable.TableData)3895);
				m_LoginButtonLabelCom.text = StringTable.GetStringTable((StringTable.TableData)1236);
				m_BackButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)1235);
                m_OriginLabel.text = StringTable.GetStringTable((StringTable.TableData)3897);
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Runs after creation, so IsInGame, CharaInfo and PlayerInfo set by the caller are already in
	/// place. Focus is built last because GetFocusObjList needs the bars that the fetch creates.
	/// </summary>
	IEnumerator Start ()
	{
		SetTextLabel();

		NetManager.inst.MailWaitCheck = false;

		// 国際サーバーだった場合は切り替えボタンを触れさせないので戻るボタンも切る
		if (TorrelixSetting.Instance.GetDataOnPlatform().ForceSelectInternationalServer)
		{
			CommonUtil.SetActiveRecursively(m_LoginButton.gameObject, false);
			CommonUtil.SetActiveRecursively(m_BackButtonLabel.transform.parent.gameObject, false);
		}

		// Without world selection the origin world button is hidden entirely.
		if (!ChannelSelectWindow.isWorldSelect)
		{
			m_OriginLabel.transform.parent.gameObject.SetActive(false);
		}

		if (m_isInGame)
		{
			m_NowSelectBar = null;
			yield return InGameGetChannelInfo();
		}
		else
		{
			CommonUtil.SetActiveRecursively(m_LoginButton.gameObject, false);
			// isTitleLogin stays raised only for the duration of the first title fetch.
			NetManager.inst.isTitleLogin = true;
			yield return TitleGetChannelInfo(true);
			NetManager.inst.isTitleLogin = false;
		}

		SetFocus();
    }

    private void SetFocus()
	{
		// Submit on a bar jumps focus to the login button, except in game when that bar is the
		// channel already joined. The cancel key only moves focus to the cancel button and does
		// not close the window.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.VERTICAL, this.gameObject);
		m_FocusCom.onSubmitKeyAction = (obj) =>
			{
			if (obj != null)
			{
				if (obj.name == "ChannelSelectBar")
				{
					if (IsInGame)
					{
						ChannelSelectBar nowBar = obj.GetComponent<ChannelSelectBar>();
						if (nowBar != null && nowBar.ChannelNo != NetManager.inst.channelNo)
						{
							m_FocusCom.SelectObject(m_LoginButton, false);
						}
					}
					else
					{
						m_FocusCom.SelectObject(m_LoginButton, false);
					}
				}
			}
		};
		m_FocusCom.onCancelKeyAction = () =>
		{
            m_FocusCom.SelectObject(m_CancelButton, false);
        };
	}

	private void UpdateFocus()
	{
		if (m_FocusCom != null)
		{
			m_FocusCom.SetParts(GetFocusObjList(), false);
		}
	}

	/// <summary>
	/// Builds the order in which keyboard focus walks vertically. In NORMAL it is every bar from
	/// top to bottom, then login, then cancel. In WORLD_SELECT only the world buttons can take
	/// focus, and the origin button only when its sprite was found.
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> listFocusObj = new List<GameObject>();
		if (windowMode == WindowMode.NORMAL)
		{
			foreach (var bar in m_BarList)
			{
				listFocusObj.Add(bar.gameObject);
			}
			listFocusObj.Add(m_LoginButton);
			listFocusObj.Add(m_CancelButton);
		}
		else if (windowMode == WindowMode.WORLD_SELECT)
		{
            //ボタンフォーカス
            listFocusObj.Add(m_InternationalButtonSprite.transform.parent.gameObject);
            if (m_OriginButtonSprite != null)
            {
                listFocusObj.Add(m_OriginButtonSprite.transform.parent.gameObject);
            }
        }
		else
		{
			listFocusObj.Add(m_CancelButton);
			foreach (var bar in m_BarList)
			{
				listFocusObj.Add(bar.gameObject);
			}
			listFocusObj.Add(m_LoginButton);
		}
        return listFocusObj;
	}

	/// <summary>
	/// Wraps the load label in a color tag by band. For example, 30 gives the first band, 45 the
	/// second, 99 the third, and 100 or above the last.
	/// </summary>
	private string GetTrafficStr(int percent)
	{
		string str = string.Empty;

		if (percent <= COMFORTABLE_PAR)
		{
			//快適
			str = "<color=#00ff5a>" + StringTable.GetStringTable((StringTable.TableData)1238) + "</color>";
		}
		else if (percent <= NORMAL_PAR)
		{
			//やや快適
			str = "<color=#90ff00>" + StringTable.GetStringTable((StringTable.TableData)1237) + "</color>";
		}
		else if (percent <= CONGESTION_PAR)
		{
			//やや混雑
			str = "<color=#ffa200>" + StringTable.GetStringTable((StringTable.TableData)1239) + "</color>";
		}
		else
		{
			//混雑
			str = "<color=#FF0000>" + StringTable.GetStringTable((StringTable.TableData)1240) + "</color>";
		}
		return str;
	}

	/// <summary>
	/// Destroys the bars through the panel and empties the list so no stale bar stays selectable.
	/// </summary>
	public void DestroyBar()
	{
		m_ScrollBarPanel.AllBarDestroy();
        m_BarList.Clear();
    }

	/// <summary>
	/// Only disables each bar's collider and then forgets the list; the bar objects themselves are
	/// not destroyed here.
	/// </summary>
	public void ColisionOffBar()
	{
		for (int i = 0; i < m_BarList.Count; i++)
		{
			m_BarList[i].GetComponent<BoxCollider>().enabled = false;
		}
		m_BarList.Clear();
	}

	/// <summary>
	/// Dispatches on the clicked GameObject's name and ignores names not listed. Cancel restores
	/// the main UI in game, otherwise deactivates the window, and destroys it in both cases.
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		string str = component.name;
		if (str != null)
		{
			if (str == "LoginButton")//ログインボタン
			{
				StartCoroutine(ClickLoginButton());
			}
			else if (str == "CancelButton")//戻るボタン	
			{
				if (m_isInGame)
				{
					UIManager.MainUIVisible = true;
				}
				else
				{
					CommonUtil.SetActiveRecursively(this.gameObject, false);
				}
				Destroy(this.gameObject);
			}
			else if (str == "International,Button") //国際サーバー
			{
				ClickInternationalButton();
			}
			else if (str == "AndroidOrigin,Button") //オリジンサーバー
			{
				ClickOriginButton();
			}
			else if (str == "HelpBook")
			{
				OnClickHelpBook();
			}
		}
	}

	/// <summary>
	/// Shrinks the window to near-zero scale instead of hiding it while the help content is open,
	/// and the close callback restores scale one. Does nothing when Awake resolved no help book.
	/// </summary>
	private void OnClickHelpBook()
	{
		if (this.helpBookElement != null)
		{
			this.transform.localScale = new Vector3(0.001f, 0.001f, 0.001f);
			HelpContentExec.Create(
				(bool res) =>
				{
					this.transform.localScale = Vector3.one;
				},
				this.helpBookElement);
		}
	}

	/// <summary>
	/// Acts only while m_isBackKey is set. Unity defers Destroy to the end of the frame, so the
	/// calls after it still run on the live object.
	/// </summary>
	override public void OnBackKey()
    {
        if(m_isBackKey == true)
        {
            Destroy(this.gameObject);
            if (m_isInGame)
            {
                UIManager.MainUIVisible = true;
            }
            CommonUtil.SetActiveRecursively(this.gameObject, false);
        }
	}

    /// <summary>
    /// The coroutine runs up to its first yield before this returns, so the highlight colors are
    /// set right away, not after the server switch finishes.
    /// </summary>
    private void ClickInternationalButton()
    {
		StartCoroutine(ClickInternationalButtonTask());
		m_InternationalButtonSprite.color = Color.green;
		m_OriginButtonSprite.color = Color.white;
	}

	/// <summary>
	/// Switches the current server info to the international group first, then records the group
	/// and reloads channels so the list reflects the new world. Focus is rebuilt afterwards for the
	/// new bars.
	/// </summary>
	private IEnumerator ClickInternationalButtonTask()
    {
        // 今の国際コードでの再接続処理
		yield return OverWriteCurrentServerInfo(interNationalServerNo);
		m_NowServerGroupNo = interNationalServerNo;

		m_TitleLabelCom.text = string.Format("{0}  {1}",StringTable.GetStringTable((StringTable.TableData)1233), StringTable.GetStringTable((StringTable.TableData)3896));

		yield return TitleGetChannelInfo(false);
		UpdateFocus();
    }

	private void ClickOriginButton()
	{
		StartCoroutine(ClickOriginButtonTask());
		m_InternationalButtonSprite.color = Color.white;
		m_OriginButtonSprite.color = Color.green;
	}

	/// <summary>
	/// Returns true for group 1 or group 140, whichever kind of server is running, unlike
	/// interNationalServerNo, which picks only one of them.
	/// </summary>
	public static bool IsInternationalServer()
	{
		if (ServerInfo.currentServerInfo.serverGroupNo == 1)
		{
			return true;
		}
		else if (ServerInfo.currentServerInfo.serverGroupNo == PUBLIC_INTERNATIONAL_SERVER_NO)
		{
			return true;
		}
		else
		{
			return false;
		}
	}


	/// <summary>
	/// Same sequence as the international task, but with the origin group taken from NetManager.
	/// </summary>
	private IEnumerator ClickOriginButtonTask()
	{
        yield return OverWriteCurrentServerInfo(NetManager.originServerGroupNo);
        this.m_NowServerGroupNo = NetManager.originServerGroupNo;

        m_TitleLabelCom.text = string.Format("{0}  {1}", StringTable.GetStringTable((StringTable.TableData)1233), StringTable.GetStringTable((StringTable.TableData)3897));

		//チャンネル情報更新
		yield return TitleGetChannelInfo(false);
		UpdateFocus();

	}

	//ワールド切り替えメソッド
	public static IEnumerator OverWriteCurrentServerInfo(int groupNo)
	{
		// The mapping update runs as a coroutine owned by GameSystem.inst and finishes before the
		// current server info is overwritten from groupNo and the platform server list, so the
		// overwrite sees the updated mapping.
		yield return GameSystem.inst.StartCoroutine( CommonApi.UpdateServerMappingTask());
		// サーバー設定保存処理
		ServerInfo.OverwriteCurrentServerInfoFromWorldSelectMenu(groupNo, TorrelixSetting.Instance.ServerInfoList);
		yield break;
    }


    /// <summary>
    /// Picks a channel change in game and a full login at the title; both wait until done.
    /// </summary>
    private IEnumerator ClickLoginButton()
	{
		if (m_isInGame)
		{
			yield return StartCoroutine(ChannelChangeLogin());
		}
		else
		{
			yield return StartCoroutine(TitleLogin());
		}
	}

	/// <summary>
	/// Locks the back key and buttons, then re-fetches load for the character's field, using 0 when
	/// it has none, inside an auth session. The login is refused if the selected channel now
	/// reports 100 percent or more, unless all channels were full. For example, channel 3 reading
	/// 100 while another reads 60 sets isOK to false, shows the full message and reloads the list.
	/// </summary>
	private IEnumerator TitleLogin()
	{
        //通信処理
        bool isOK = true;

		m_isBackKey = false;
		ButtonOnOff(false);

        int field = 0;
        if(m_CharaInfo.inFieldNo.HasValue)
		{
			field = m_CharaInfo.inFieldNo.Value;
		}

		yield return NetManager.inst.StartAuth();

		// Runs during GetMobfieldInfoStart and can only turn isOK false, so when the selected
		// channel is missing from the result the login goes ahead.
		var callback = new System.Action<MobfieldInfo[]>((obj) =>
		{
			int channel = m_NowSelectBar.ChannelNo;


			for (int i = 0; i < obj.Length; i++)
			{
				//チャンネルを探して
				if (channel == obj[i].channel)
				{
					//最大人数以上だったらはじく
					if (100 <= obj[i].connection_status_percent && !m_isAllFull)
					{
						isOK = false;
					}
				}
			}
		});
		yield return CommonApi.GetMobfieldInfoStart(callback, field);

		NetManager.inst.EndAuth();
		// On success the chosen world and channel are saved before login. If
		// NetManager.inst.isLogin is still false afterwards, the window stays open with its
		// buttons enabled again.
		if (isOK)
		{
			if (ChannelSelectWindow.isWorldSelect)
			{
				ChannelSelectWindow.SaveLastSelectWorldAndChannel(m_NowServerGroupNo, m_NowSelectBar.ChannelNo);
			}
			UserRaidUtil.UserRaidNotifyClear(m_Info.PlayerNo);
			QuestUtilBase.GuerrillaAcceptNotifyClear(m_Info.PlayerNo);
			yield return NetManager.inst.StartLogin(m_Info, true, m_NowSelectBar.ChannelNo, m_Info.mapNo);
			ButtonOnOff(true);
			if (NetManager.inst.isLogin)
			{
				UIManager.MainUIVisible = true;
				Destroy(this.gameObject);
			}
		}
		else
		{
	        var okWindObj = CommonApiBase.CreateUi("CommonPrefabs/", "OkWindow");
	        OKWindow okWind = okWindObj.AddComponent<OKWindow>();
	        okWind.SetText(StringTable.GetStringTable((StringTable.TableData)1242), StringTable.GetStringTable((StringTable.TableData)1241));
			okWind.SetButtonText(StringTable.GetStringTable((StringTable.TableData)10));

			// Polls each frame until the OK window deactivates itself on close, then removes it at
			// once before refreshing the list.
			while (okWindObj.activeSelf)
			{
				yield return null;
			}
			DestroyImmediate(okWindObj);

			yield return TitleGetChannelInfo(false);
            ButtonOnOff(true);
        }

		m_isBackKey = true;
    }

	/// <summary>
	/// The buttons stay disabled while NetManager changes channel.
	/// </summary>
	private IEnumerator ChannelChangeLogin()
	{
		ButtonOnOff(false);
		yield return NetManager.inst.ChannelChange(m_NowSelectBar.ChannelNo);
		ButtonOnOff(true);
	}

	/// <summary>
	/// Moves the highlight to the clicked bar, then decides whether the login button shows. At the
	/// title with all channels full it stays shown; otherwise a bar at 100 or more, or the current
	/// channel in game, hides it. For example, in game on Ch.2, clicking Ch.2 hides login even
	/// though its real load is 20 percent.
	/// </summary>
	private void ClickChannelBar(GameObject component)
	{
		if (m_NowSelectBar != null)
		{
			m_NowSelectBar.ChangeColor(false);
		}
		m_NowSelectBar = component.GetComponent<ChannelSelectBar>();
		m_NowSelectBar.ChangeColor(true);

		CommonUtil.SetActiveRecursively(m_LoginButton.gameObject, true);
		
		if (!m_isInGame && m_isAllFull)
		{
			CommonUtil.SetActiveRecursively(m_LoginButton.gameObject, true);
		}
		else if (100 <= m_NowSelectBar.Traffic)
		{
			CommonUtil.SetActiveRecursively(m_LoginButton.gameObject, false);
		}
		else if (m_NowSelectBar.ChannelNo == NetManager.inst.channelNo && m_isInGame)
		{
			CommonUtil.SetActiveRecursively(m_LoginButton.gameObject, false);
		}
		else
		{
			CommonUtil.SetActiveRecursively(m_LoginButton.gameObject, true);
		}
	}

	//チャンネルセレクトウィンドウのボタンのオンオフの設定
	private void ButtonOnOff(bool in_Flag)
	{
		// Enables or disables clicks on login, cancel and every bar together; m_isColStop holds
		// the inverse of in_Flag.
		m_LoginButton.GetComponent<BoxCollider>().enabled = in_Flag;
		m_CancelButton.GetComponent<BoxCollider>().enabled = in_Flag;
		m_isColStop = !in_Flag;

		for (int i = 0; i < m_BarList.Count; ++i)
		{
			m_BarList[i].GetComponent<BoxCollider>().enabled = in_Flag;
		}
	}

	//ここでチャンネル情報のバーの作成
	private void CreateBar(MobfieldInfo[] obj, FieldElement field)
	{
        // Rebuilds every bar from the response sorted by ascending channel, so 3, 1, 2 becomes 1,
        // 2, 3. An empty response yields a single placeholder, channel 1 on field 10001, so there
        // is always a bar to select.
        var fieldInfoList = new List<MobfieldInfo>();
        if (obj.Length == 0)
        {
            // デバッグのため
            var debugObj = new MobfieldInfo();
            debugObj.channel = 1;
            debugObj.field_no = 10001;
            field = GlobalResources.GLOBAL_RESOURCES.fieldData.find(debugObj.field_no);
            fieldInfoList = new List<MobfieldInfo>() { debugObj };
        }
        else
        {
            fieldInfoList.AddRange(obj);
        }

        fieldInfoList.Sort((MobfieldInfo a, MobfieldInfo b) => { return a.channel - b.channel; });

        // The old bars go first so the new list replaces m_BarList instead of adding to it.
        DestroyBar();

        m_ScrollBarPanel.CreateAndSetBar<ChannelSelectBar>(
            (bar, idx) =>
            {
                bar.ChannelNo = 0;
                var info = fieldInfoList[idx];

                var channel = info.channel;
                var status = info.connection_status_percent;
                // The room name is blank when the field lookup failed.
                string roomName = field == null ? string.Empty : field.field_jname;

                bar.ChannelNo = channel;
                bar.Label = roomName + "(Ch." + channel + ")" + GetTrafficStr(status);
                bar.Traffic = status;

                // The joined channel is drawn blue and forced to 100 traffic, so the login checks
                // treat it as unselectable.
                if (m_isInGame && channel == NetManager.inst.channelNo)
                {
                    bar.SetBlueColor();
                    bar.Traffic = 100;
                }
                else
                {
                    bar.SetWhiteColor();
                }
            },
            (list) =>
            {
                this.m_BarList = list;
            },
            fieldInfoList.Count,
            "ChannelSelectBar"
            );
        m_ScrollBarPanel.ScrollReset();
        // Relies on the list callback having filled m_BarList by this point; the first bar becomes
        // the default selection.
        m_NowSelectBar = m_BarList[0];
        m_NowSelectBar.ChangeColor(true);
    }

    /// <summary>
    /// Title-side fetch. On the first call with world selection it restores the saved world only if
    /// that world matches the international or origin group, and always takes the saved channel. It
    /// then applies the world to the server info and requests channel load inside an auth session
    /// behind a connect dialog. Finally it re-selects the saved channel.
    /// </summary>
    private IEnumerator TitleGetChannelInfo(bool isStartGet)
	{
		int field = 0;
		int lastChannel = 1;
		bool check = false;

		if (isStartGet && ChannelSelectWindow.isWorldSelect)
		{
			ChannelSelectWindow.GetLastSelectWorldAndChannel((srvNo, channel) =>
			{
				if (srvNo != 0)
				{
					if(srvNo == ChannelSelectWindow.interNationalServerNo)
                    {
						m_NowServerGroupNo = srvNo;
					}
					if (srvNo == NetManager.originServerGroupNo)
					{
						m_NowServerGroupNo = srvNo;
					}

				}
					// The saved channel is taken even when no world was saved; a 0 channel then
					// skips the re-selection further down.
					lastChannel = channel;
			});
		}

		// With no field, field 0, or an international special map, the channel list is fetched
		// for the system lobby field instead, on the first load and on each refresh.
		if (!m_CharaInfo.inFieldNo.HasValue || m_CharaInfo.inFieldNo == 0 || GlobalResources.GLOBAL_RESOURCES.fieldData.IsInternationalSpecialMap(m_CharaInfo.inFieldNo.Value))
		{
			field = FieldSpecialInfo.SystemFieldLoby.fieldId;
		}
		else
		{
			field = m_CharaInfo.inFieldNo.Value;
		}

		if (ChannelSelectWindow.isWorldSelect)
		{
			// Forced international greys out and disables the origin button and overrides any
			// saved or clicked group.
			if (TorrelixSetting.Instance.GetDataOnPlatform().ForceSelectInternationalServer)
			{
				m_OriginButtonSprite.color = Color.gray;
				m_OriginLabel.color = Color.gray;
				m_OriginLabel.transform.parent.GetComponent<Collider>().enabled = false;
				m_NowServerGroupNo = ChannelSelectWindow.interNationalServerNo;
			}

			// Both branches reapply the server info; they differ only in the title suffix and
			// which button is green.
			if (m_NowServerGroupNo == NetManager.originServerGroupNo)
			{
				yield return OverWriteCurrentServerInfo(m_NowServerGroupNo);
				m_TitleLabelCom.text = string.Format("{0}  {1}", StringTable.GetStringTable((StringTable.TableData)1233), StringTable.GetStringTable((StringTable.TableData)3897));
				m_OriginButtonSprite.color = Color.green;
				m_InternationalButtonSprite.color = Color.white;
			}
			else
			{
				yield return OverWriteCurrentServerInfo(m_NowServerGroupNo);
				m_TitleLabelCom.text = string.Format("{0}  {1}", StringTable.GetStringTable((StringTable.TableData)1233), StringTable.GetStringTable((StringTable.TableData)3896));
				m_OriginButtonSprite.color = Color.white;
				m_InternationalButtonSprite.color = Color.green;
			}
		}

		// The lookup may return null, and CreateBar then leaves the room name empty.
		FieldElement ele = GlobalResources.GLOBAL_RESOURCES.fieldData.find(field);

		var callback = new System.Action<MobfieldInfo[]>((obj) =>
		{
			CreateBar(obj, ele);

			for (int i = 0; i < obj.Length; i++)
			{
				if(obj[i].connection_status_percent <= CONGESTION_PAR)
				{
					check = false;
                    break;
                }
			}
		});

		CommonUtil.CreateConnectDialog();
		yield return NetManager.inst.StartAuth();
		// check is set only after auth starts, and the callback clears it if any channel reports
		// CONGESTION_PAR (99) or less. If the callback never runs, check stays true.
		check = true;

		yield return CommonApi.GetMobfieldInfoStart(callback, field);
		NetManager.inst.EndAuth();
		CommonUtil.DeleteConnectDialog();

		//変更前と同じ番号の背景とチャンネルを入れる
		if (ChannelSelectWindow.isWorldSelect && isStartGet && lastChannel != 0)
		{
			// Example: a saved channel 3 moves the highlight from the first bar to the bar whose
			// ChannelNo is 3; with no such bar the first bar stays selected.
			foreach (var temp in m_BarList)
			{
				if(temp.ChannelNo == lastChannel)
                {
					m_NowSelectBar.ChangeColor(false);
					temp.ChangeColor(true);
					m_NowSelectBar = temp;
					break;
				}
			}
		}

		// Login is shown first. When all channels were full it stays shown; otherwise the selected
		// bar's traffic decides.
		CommonUtil.SetActiveRecursively(m_LoginButton.gameObject, true);
		m_isAllFull = check;
		if (!m_isAllFull)
		{
			if (100 <= m_NowSelectBar.Traffic)
			{
				CommonUtil.SetActiveRecursively(m_LoginButton.gameObject, false);
			}
			else
			{
				CommonUtil.SetActiveRecursively(m_LoginButton.gameObject, true);
			}
		}
		CommonUtil.SetActiveRecursively(m_BackButtonLabel.transform.parent.gameObject, true);
	}

	/// <summary>
	/// In-game fetch for the field NetManager is currently on. It hides the main UI while the
	/// window is open and titles the window with the current channel and, with world selection, the
	/// world name. Login is hidden when the default first bar is the current channel or is full.
	/// </summary>
	private IEnumerator InGameGetChannelInfo()
	{
		int field = 0;
		field = NetManager.inst.channelFieldNo;

		FieldElement ele = GlobalResources.GLOBAL_RESOURCES.fieldData.find(field);

		var callback = new System.Action<MobfieldInfo[]>((obj) =>
		{
			CreateBar(obj, ele);
		});


		yield return CommonApi.GetMobfieldInfoStart(callback, field);

		CommonUtil.SetActiveRecursively(m_LoginButton.gameObject, true);
		UIManager.MainUIVisible = false;
		CommonUtil.SetActiveRecursively(m_BackButtonLabel.transform.parent.gameObject, true);

		int channelNo = NetManager.inst.channelNo;
		m_TitleLabelCom.text = StringTable.GetStringTable((StringTable.TableData)1243) + "(Ch." + channelNo + ")  ";
		if (ChannelSelectWindow.isWorldSelect)
		{
			string worldName = string.Empty;
			if (ServerInfo.currentServerInfo.serverGroupNo != ChannelSelectWindow.interNationalServerNo)
			{
				worldName = StringTable.GetStringTable((StringTable.TableData)3897);
			}
			else
			{
				worldName = StringTable.GetStringTable((StringTable.TableData)3896);
			}
			m_TitleLabelCom.text = m_TitleLabelCom.text + worldName;
		}

		if (m_NowSelectBar.ChannelNo == NetManager.inst.channelNo)
		{
			CommonUtil.SetActiveRecursively(m_LoginButton.gameObject, false);
		}
		else if (100 <= m_NowSelectBar.Traffic)
		{
			CommonUtil.SetActiveRecursively(m_LoginButton.gameObject, false);
		}
	}

   /// <summary>
   /// Backed by PlannerSetting, so the value is global and not per window.
   /// </summary>
   static public bool isWorldSelect
	{
		get
		{
			return PlannerSetting.instance.enableInternationalServer;
		}
		set
		{
			// ワールド移動を終えたら国際サーバの選択を閉じる (NetManager.ChangeWorld).
			PlannerSetting.instance.enableInternationalServer = value;
		}
	}

	/// <summary>WvW サーバへの移動中 (NetManager.SettingWvW が立てる).</summary>
	static public bool isWvsWChange;

	/// <summary>WvW サーバへの移動でマッピング登録を終えてチャンネルを変える段 (NetManager.SettingWvW が立てる).</summary>
	static public bool isWvsWChannelChange;

	/// <summary>ワールド選択で最後に選んで保存したチャンネル (SaveLastSelectWorldAndChannel).</summary>
	static public int selectedChannelIndex
	{
		get { return PlayerPrefs.GetInt(lastLoginWorldSaveKey, 0); }
	}

	/// <summary>
	/// Reads the saved world group and channel, each defaulting to 0 when never saved, and passes
	/// them to callback synchronously.
	/// </summary>
	static public void GetLastSelectWorldAndChannel(System.Action<int, int> callback)
	{
		int worldNo;
		int channel = 0;

		worldNo = PlayerPrefs.GetInt(WORLD_SAVE_KEY, 0);
		channel = PlayerPrefs.GetInt(lastLoginWorldSaveKey, 0);

		callback(worldNo, channel);

	}


	#region 保存メソッド 
	/// <summary>
	/// Written only by TitleLogin, after the channel check has passed.
	/// </summary>
	static public void SaveLastSelectWorldAndChannel(int serverGroupNo, int channel)
	{
		PlayerPrefs.SetInt(WORLD_SAVE_KEY, serverGroupNo);
		PlayerPrefs.SetInt(lastLoginWorldSaveKey, channel);
	}
    #endregion

    /// <summary>
    /// Shows an OK dialog naming the origin world, the field and the channel NetManager is on, then
    /// yields each frame until the dialog reference reads null. Returns at once when the field
    /// lookup fails.
    /// </summary>
    static public IEnumerator ReturnOriginServerMsg()
	{
        var fieldElement = GlobalResources.GLOBAL_RESOURCES.fieldData.find(NetManager.inst.channelFieldNo);
		if (fieldElement != null)
		{
			var dlg = OkWindowExec.Create(
				(bool res) => { },
				StringTable.GetStringTable((StringTable.TableData)3901),
				string.Format(
					StringTable.GetStringTable((StringTable.TableData)3898),
					StringTable.GetStringTable((StringTable.TableData)3897),// オリジナルサーバー
					fieldElement.field_jname,
					NetManager.inst.channelNo));
			while (dlg != null)
			{
				yield return null;
			}
		}
	}


}
