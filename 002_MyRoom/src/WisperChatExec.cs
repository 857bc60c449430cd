/*
 * Shows a paged, sortable list of friends, lets the player pick one and send them a whisper
 * message through the injected IChatMessageSender. Create loads the panel, Awake sets labels and
 * disables the send button, and Start captures the list panel's default position and then runs
 * InfoUpdate, which fetches friends, picks the page of the last recipient and builds that page's
 * bars. Paging and sorting both rebuild bars through CreateExec, and SelectFriend and
 * MessageInputTask decide whether sending is allowed. Clicks and submits arrive by child object
 * name and are dispatched to these steps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class WisperChatExec : UiPanelControl
{
    /// <summary>
    /// Passed to every bar together with this GameObject; it matches the public SelectFriend
    /// method, so renaming one means renaming the other.
    /// </summary>
    private readonly string SELECT_METHOD_NAME = "SelectFriend";
    /// <summary>
    /// Per-bar offset InfoUpdate uses to scroll the list panel to the selected friend: the panel's
    /// y rises by this much while the clip y falls by the same amount.
    /// </summary>
    private readonly int BAR_SIZE = 80;
    private readonly int DISP_BAR_MAX = 3;
    /// <summary>
    /// Sort ids are indexes into the pull-down labels built in CreatePullDownSortBar; 2 is
    /// ascending level (the COMMON_LV label) and 4 is descending level, so the values don't follow
    /// the declaration order.
    /// </summary>
    private const int SORT_LAST_LOGIN = 0;
    private const int SORT_NAME = 1;
    private const int SORT_LV_ASCENDING = 2;
    private const int SORT_LV_DESCENDING = 4;
    private const int SORT_JOB = 3;
    string m_text = string.Empty;
    /// <summary>
    /// Used as the bar count for every page: in CreateExec, UpdateBar, pageMax and the page of the
    /// last recipient.
    /// </summary>
    int maxBarCount = 10;				// ２ページ目以降に表示するバーの数
    int pageMax = 1;					// ページの最大数
    int numPage = 1;					// 現在のページ数
    string m_receiverName = string.Empty;	// 受信者の名前
    [SerializeField]
    private PullDownListButton m_SortPullDownButton;//並び替えボタン.
    [SerializeField]
    private GameObject m_barPrefab;	// 相手と話すボタンプレハブ

    [SerializeField]
    private UILabel TitleLabel;			// タイトルのラベル
    [SerializeField]
    private UILabel PlayerNameTextLabel;	// プレイヤー名テキストのラベル
    [SerializeField]
    private UILabel PlayerJobTextLabel;	// プレイヤー職業テキストのラベル
    [SerializeField]
    private UILabel PlayerLoginTextLabel;       // ログイン日時テキストのラベル
    [SerializeField]
    private UILabel SpeechTextLabel;		// 発言テキストのラベル
    [SerializeField]
    private UILabel SpeechLabel;		// 発言ラベル
    [SerializeField]
    private UILabel CloseLabel;		// 閉じるラベル
    [SerializeField]
    private InputCheck m_Input;	//発言入力欄
    [SerializeField]
    private UISlicedSprite m_SpeechButonBack;//発言ボタンバック

    [SerializeField]
    private InputCheck m_pageInput;	//表示ページ入力欄
    [SerializeField]
    private UILabel m_pageLabel;	// 表示ページラベル
    [SerializeField]
    private GameObject m_leftPageObj;	// 左ページボタンのオブジェクト
    [SerializeField]
    private GameObject m_rightPageObj;	// 右ページボタンのオブジェクト

    [SerializeField]
    private UIGrid m_Grid;//フレンドバーグリッド
    [SerializeField]
    private UIDraggablePanel parentDraggablePanel;//フレンドバードラッグパネル

    /// <summary>
    /// Replaced as a whole by InfoUpdate and SortFriendList; pages are slices of this array.
    /// </summary>
    FriendInfo[] friendInfo;	// フレンド情報

    List<WisperFriendBar> m_barList; // 相手と話すボタンリスト
    NoneBar m_noneBar;//一人もいない場合のバー
    string m_defaultMessage;//デフォルトメッセージ
    /// <summary>
    /// Set by SelectFriend and MessageInputTask; MessageSpeech sends only while it is true.
    /// </summary>
    bool m_sendOkFlag;//送信お満足した場合TRUE

    Collider m_speechButtonCollider;//発言ボタン判定
    int friendNum;			// フレンド情報
    /// <summary>
    /// Starts at 0, which matches the login order InfoUpdate already applies, so choosing the first
    /// pull-down entry first does nothing.
    /// </summary>
    int m_CurrentSortId = 0;
    /// <summary>
    /// Kept in shared chat data so it outlives this window, which is destroyed after a send; the
    /// next window uses it to preselect that friend. 0 means none.
    /// </summary>
    int LastSendMessagePlayerNo
    {
        get
        {
            return GameSystem.inst.chatDatas.lastSentWhisperCharaNo;
        }
        set
        {
            GameSystem.inst.chatDatas.lastSentWhisperCharaNo = value;
        }
    }  // 最後にメッセージを送った相手

    private SpringPosition m_springPos;  // スクロールパネルの SpringPosition コンポーネント

    FriendInfo selectFriend;					// 選択したフレンド情報

    IChatMessageSender m_message_sender;

    /// <summary>
    /// MessageSpeech waits while this is non-null; OnBackKey destroys it.
    /// </summary>
    GameObject friendNoExistDialog
    {
        get;set;
    }

    public static WisperChatExec m_instance;

    Vector3 DefaultPanelPosition;
    Vector4 DefaultPanelCliprange;

    /// <summary>
    /// Loads the panel and injects the sender, which MessageSpeech needs before it can send.
    /// </summary>
    public static WisperChatExec Create(IChatMessageSender message_sender)
    {
        WisperChatExec exec = CommonApiBase.CreateUi("UiPanel/ChatHistoy/WisperFriendListWindow_UI", "WisperFriendListWindow_UI").GetComponent<WisperChatExec>();
        exec.m_message_sender = message_sender;
        return exec;
    }
    protected override void Awake() {
        base.Awake();
        TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.UIPANEL_WISPERCHATEXEC_TITLELABEL);
        PlayerNameTextLabel.text = StringTable.GetStringTable(StringTable.TableData.UIPANEL_WISPERCHATEXEC_PLAYERNAMETEXTLABEL);
        PlayerJobTextLabel.text = StringTable.GetStringTable(StringTable.TableData.UIPANEL_WISPERCHATEXEC_PLAYERJOBTEXTLABEL);
        PlayerLoginTextLabel.text = StringTable.GetStringTable( StringTable.TableData.UIPANEL_WISPERCHATEXEC_PLAYERLOGINTEXTLABEL );
        SpeechTextLabel.text = StringTable.GetStringTable(StringTable.TableData.UIPANEL_WISPERCHATEXEC_SPEECHTEXTLABEL) + StringTable.GetStringTable(StringTable.TableData.uiwisperchatexec_misshappensonlyholidays);
        SpeechLabel.text = StringTable.GetStringTable(StringTable.TableData.UIPANEL_WISPERCHATEXEC_SPEECHLABEL);
        CloseLabel.text = StringTable.GetStringTable(StringTable.TableData.MWELFAREUI_CANCEL);
        m_Input.label.text = StringTable.GetStringTable(StringTable.TableData.GACHAINFO_UIPANEL_GIFT_PRESENT_MESSAGE_DEFAULT);
        m_Input.text = StringTable.GetStringTable(StringTable.TableData.GACHAINFO_UIPANEL_GIFT_PRESENT_MESSAGE_DEFAULT);
        m_Input.m_placeholderText = StringTable.GetStringTable(StringTable.TableData.GACHAINFO_UIPANEL_GIFT_PRESENT_MESSAGE_DEFAULT);
        // The send button starts gray with its collider off until a recipient is chosen and
        // non-default text is entered.
        m_SpeechButonBack.color = Color.gray;
        m_speechButtonCollider = m_SpeechButonBack.transform.parent.GetComponent<Collider>();
        m_speechButtonCollider.enabled = false;
        if (m_barPrefab == null)
        {
            m_barPrefab = (GameObject)Resources.Load("UiPanel/ChatHistoy/WisperFriendNameBar01");
        }
        m_barList = new List<WisperFriendBar>();
        // Captured after the input was filled with the default string, so an input still equal to
        // it counts as no message.
        m_defaultMessage = m_Input.text;
        m_noneBar = NoneBar.Create(m_Grid.transform, m_Grid.cellWidth, m_Grid.cellHeight, StringTable.GetStringTable(StringTable.TableData.NOFRIENDBAR_TEXT002_));
        m_noneBar.gameObject.SetActive(false);
        m_instance = this;
        // Runs while m_barList is still empty; CreateExec adds the bars to focus later through
        // SetParts.
        SetFocus();
    }

	private IEnumerator Start()
	{
		CreatePullDownSortBar();
		// The default panel position and clip are captured before the first InfoUpdate.
		// PageUpdate resets the panel to these values.
		DefaultPanelPosition = parentDraggablePanel.transform.localPosition;
		DefaultPanelCliprange = parentDraggablePanel.GetComponent<UIPanel>().clipRange;
		yield return InfoUpdate();
	}

	/// <summary>
	/// =================
	/// 並び替えプルダウンバー
	/// -----------------
	/// </summary>
	public void CreatePullDownSortBar()
	{
		// The order of these labels defines the sort ids: the chosen label's index is passed to
		// SortFriendList.
		List<string> catNameList = new List<string>();
		catNameList.Add(StringTable.GetStringTable(StringTable.TableData.UIPANEL_SOLDIER_SORT_LOGIN_DATE));//最終ログイン日.
		catNameList.Add(StringTable.GetStringTable(StringTable.TableData.UIPANEL_SOLDIER_SORT_NAME));		//名前順.
		catNameList.Add(StringTable.GetStringTable(StringTable.TableData.COMMON_LV));  //レベル順.
		catNameList.Add(StringTable.GetStringTable(StringTable.TableData.UIPANEL_SOLDIER_SORT_JOB));//職業
		catNameList.Add(StringTable.GetStringTable(StringTable.TableData.UIPANEL_SOLDIER_SORT_LEV));//詳細.
		m_SortPullDownButton.Init(catNameList, labelName =>
		{
			// Looks the id up by label text; an unmatched label gives -1 and is ignored, and
			// duplicate texts would resolve to the first index.
			var sortId = catNameList.FindIndex(str => str == labelName);
			if (sortId >= 0)
				SortFriendList(sortId);
		});
	}

	/// <summary>
	/// =================
	/// ウィンドウを閉じる
	/// -----------------
	/// </summary>
	public void Delete()
	{
		Destroy(gameObject);
	}

	/// <summary>
	/// =================
	/// フレンド情報更新
	/// -----------------
	/// </summary>
	IEnumerator InfoUpdate()
	{
		// The connect dialog stays up for the whole fetch and is removed at the end of this
		// method.
		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.ListingFriend(in_info=>
		{
			List<FriendInfo> buf = new List<FriendInfo>(in_info);
			// Logged-in friends come first (b compared to a, so true sorts before false), then the
			// most recent login date.
			buf.Sort((FriendInfo a, FriendInfo b) => {
				int d = b.inLogined.CompareTo(a.inLogined);
				if (d == 0)
					d = b.login_date.CompareTo(a.login_date);
				return d;
			});
			friendInfo = buf.ToArray();
		}, true);

		// friendInfo is read after the yield, so the ListingFriend callback must already have
		// filled it.
		friendNum = friendInfo.Length;

		// 最後に送った相手を選択し、そのページを表示する
		if (LastSendMessagePlayerNo > 0)
		{
			int selectIndex = -1;
			for (int i = 0; i < friendNum; i++)
			{
				if (friendInfo[i].inCharaNo == LastSendMessagePlayerNo)
				{
					selectFriend = friendInfo[i];
					selectIndex = i;
					break;
				}
			}

			// If the stored recipient is no longer in the list, it is cleared so it is neither
			// preselected nor used later.
			if (selectIndex < 0)
			{
				LastSendMessagePlayerNo = 0;
			}
			else
			{
				// Example: selectIndex 23 with 10 bars per page gives 23 / 10 = 2, plus one, so
				// page 3.
				numPage = selectIndex / maxBarCount;
				numPage++;
				if (numPage == 0)
				{
					numPage++;
				}
				if (numPage <= 0)
				{
					numPage = 1;
				}

				// Example: index 23 on page 3 gives scrollCount 3; that is over DISP_BAR_MAX - 1 =
				// 2, so the panel scrolls by 1 bar, that is 80 units.
				int scrollCount = selectIndex - (numPage - 1) * maxBarCount;
				if (scrollCount > DISP_BAR_MAX - 1)
				{
					scrollCount -= DISP_BAR_MAX - 1;
					parentDraggablePanel.transform.localPosition = new Vector3(DefaultPanelPosition.x, DefaultPanelPosition.y + scrollCount * BAR_SIZE, 0f);
					parentDraggablePanel.panel.clipRange = new Vector4(DefaultPanelCliprange.x, DefaultPanelCliprange.y - scrollCount * BAR_SIZE, DefaultPanelCliprange.z, DefaultPanelCliprange.w);
				}
			}
		}

		// Rounds up and keeps at least one page: 23 friends give 2 + 1 = 3 pages, and 0 friends
		// give 1.
		pageMax = friendNum / maxBarCount;
		if (friendNum % maxBarCount > 0)
		{
			pageMax++;
		}
		if (pageMax == 0)
		{
			pageMax++;
		}

		LabelUpdate();
		CreateExec();

		// Done after CreateExec so the new bars exist to highlight, and so the send button can
		// enable if text is already entered.
		if (LastSendMessagePlayerNo > 0)
		{
			SelectFriend(selectFriend);
		}

		CommonUtilBase.DeleteConnectDialog();
	}

	/// <summary>
	/// =================
	/// 生成実行
	/// -----------------
	/// </summary>
	void CreateExec()
	{
		// Old bars are destroyed first, so each call shows only the current page.
		DeleteBar();
		// ボタン作成、乗せる
		int setMinValue = ( numPage - 1 ) * maxBarCount;				// 表示する配列の最小値
		int setMaxValue = friendNum - setMinValue;						// 表示する個数
		if (setMaxValue > maxBarCount)
		{
			setMaxValue = maxBarCount;
		}

		for (int i = setMinValue; i < setMinValue + setMaxValue;i++)
		{
			CreateBar(friendInfo[i]);
		}
		// The placeholder bar shows only when there are no friends.
		m_noneBar.gameObject.SetActive(friendNum<=0);
		m_Grid.Reposition();
		// Focus targets are rebuilt because the bar objects have changed.
		m_FocusCom.SetParts(GetFocusObjList(), true);
	}

	void CreateBar(FriendInfo in_info)
	{
		if (m_barPrefab != null)
		{
			var prefab = CommonApiBase.CreatePreUI(m_barPrefab, m_Grid.transform);
			if (prefab != null)
			{
				// Lets dragging a bar scroll the list panel.
				UIDragPanelContents uidragPanel = prefab.AddComponent<UIDragPanelContents>();
				uidragPanel.draggablePanel = parentDraggablePanel;

				WisperFriendBar controll = prefab.GetComponent<WisperFriendBar>();
				controll.SetInfo(this.gameObject, SELECT_METHOD_NAME, in_info);
				m_barList.Add(controll);

				// A newly created bar for the selected friend is highlighted at once.
				if (selectFriend.inCharaNo == in_info.inCharaNo)
				{
					controll.BackColorCheck(in_info.inCharaNo);
				}
			}
		}
	}
	//================================================================================
	//表示アップデート
	void UpdateBar()
	{
		// ボタン作成、乗せる
		int setMinValue = (numPage - 1) * maxBarCount;				// 表示する配列の最小値
		// The existing bars are reused with new data and are not recreated. The bar count stays as
		// it is.
		for (int i = 0; i < friendNum && i < m_barList.Count; i++)
		{
			// Bar i shows friend setMinValue + i; slots whose index reaches friendNum are left as
			// they are.
			int barNo = setMinValue + i;
			if (barNo < friendNum)
			{
				m_barList[i].SetInfo(this.gameObject, SELECT_METHOD_NAME, friendInfo[barNo]);
			}
		}
		parentDraggablePanel.Scroll(0f);
		m_noneBar.gameObject.SetActive(friendNum<=0);
		// Reapplies the selection highlight and the send-button state to the rebound bars.
		SelectFriend( selectFriend );
	}
	//================================================================================
	//表示削除
	void DeleteBar()
	{
		if (m_barList != null)
		{
			for (int i = 0; i < m_barList.Count; i++)
			{
				// DestroyImmediate removes the bars at once, so the grid Reposition that follows
				// in CreateExec sees only the new bars.
				DestroyImmediate(m_barList[i].gameObject);
			}
			m_barList.Clear();
		}
	}
	//================================================================================
	//表示並び替え
	private void SortFriendList(int _sortId) {
		// Choosing the current sort again causes no rebuild.
		if (m_CurrentSortId == _sortId)
			return;
		List<FriendInfo> buf;
		switch (_sortId) {
			case SORT_LAST_LOGIN:
			buf = new List<FriendInfo>(friendInfo);
			buf.Sort((FriendInfo a, FriendInfo b) => {
				int d = b.inLogined.CompareTo(a.inLogined);
				if (d == 0)
					d = b.login_date.CompareTo(a.login_date);
				return d;
			});
			break;
			case SORT_LV_DESCENDING:
			buf = new List<FriendInfo>(friendInfo);
			buf.Sort((FriendInfo a, FriendInfo b) => {
				// Subtracting levels orders higher levels first; the ascending case swaps the
				// operands.
				return b.inLevel - a.inLevel;
			});
			break;
			case SORT_LV_ASCENDING:
			buf = new List<FriendInfo>(friendInfo);
			buf.Sort((FriendInfo a, FriendInfo b) => {
				return a.inLevel - b.inLevel;
			});
			break;
			case SORT_JOB:
			buf = new List<FriendInfo>(friendInfo);
			buf.Sort((FriendInfo a, FriendInfo b) => {
				return a.inJobNo - b.inJobNo;
			});
			break;
			case SORT_NAME:
			buf = new List<FriendInfo>(friendInfo);
			buf.Sort((FriendInfo a, FriendInfo b) => {
				// Ordinal comparison orders names by character code, not by culture rules.
				return string.CompareOrdinal(a.inCharaName, b.inCharaName);
			});
			break;
			default:
				return;
		}
		m_CurrentSortId = _sortId;
		// The view returns to page 1; pageMax is unchanged because the friend count is the same.
		numPage = 1;
		friendInfo = buf.ToArray();
		LabelUpdate();
		CreateExec();
		// Rebinds the bars CreateExec just built and reapplies the selection.
		UpdateBar();
	}

    /// <summary>
    /// =================
    /// フレンドを選ぶ
    /// -----------------
    /// </summary>
    public void SelectFriend( FriendInfo in_info )
    {
        selectFriend = in_info;

        m_receiverName = selectFriend.inCharaName;

        // This path can only enable the send button; it never disables it.
        if (m_Input.text != string.Empty)
        {
            if (m_Input.text != m_defaultMessage)
            {
                if (m_receiverName != string.Empty)
                {
                    m_text = m_Input.text;
                    m_SpeechButonBack.color = Color.white;
                    m_speechButtonCollider.enabled = true;
                    m_sendOkFlag = true;
                }
            }
        }
        // Each bar checks the selected character number itself to decide its highlight.
        foreach( var bar in m_barList )
        {
            bar.BackColorCheck( selectFriend.inCharaNo );
        }
    }
    //================================================================================
	//メッセージ部テキスト更新
    void MessageInputTask()
    {
        // Called when the send box is submitted; any failed check turns the button gray and blocks
        // sending.
        if (m_Input.text != string.Empty)
        {
            if (m_receiverName != string.Empty)
            {
                if (m_Input.text != m_defaultMessage)
                {
                    m_text = m_Input.text;
                    m_SpeechButonBack.color = Color.white;
                    m_speechButtonCollider.enabled = true;
                    m_sendOkFlag = true;
                    return;
                }
            }
        }

        m_SpeechButonBack.color = Color.gray;
        m_speechButtonCollider.enabled = false;
        m_sendOkFlag = false;
        return;
    }
	//================================================================================
	//メッセージ送信アイエヌジー
	public IEnumerator MessageSpeech()
    {
		//名前選択、送信可能の場合有効
        if (m_receiverName != string.Empty)
        {
            if (m_sendOkFlag)
            {
                // The window's children are hidden before sending or showing the offline dialog.
                WindowOnOff( false);

                // Only a logged-in friend is messaged; the recipient is stored for the next
                // window, and this one is closed.
                if (selectFriend.inLogined)
                {
                    LastSendMessagePlayerNo = selectFriend.inCharaNo;
                    m_message_sender.ChatMessageSend(LastSendMessagePlayerNo, m_text);
                    Delete();
                }
                else
                {
                    // For an offline friend, the loop waits one frame at a time until the dialog
                    // is destroyed (for example by OnBackKey), then shows the window again.
                    friendNoExistDialog = GuildManager.CreateOkWindow(StringTable.GetStringTable(StringTable.TableData.CHATITEMPAGELOADBASE_FRIENDNOEXISTDIALOG_TITLE), string.Format(StringTable.GetStringTable(StringTable.TableData.CHATITEMPAGELOADBASE_FRIENDNOEXISTDIALOG_TEXT), selectFriend.inCharaName));
                    while (friendNoExistDialog != null)
                    {
                        yield return null;
                    }
                    WindowOnOff( true);
                }
            }
        }
    }
	//================================================================================
	//ウィンドウを開けるボタン
	public void WindowOnOff(bool in_switchFlag)
    {
        // Only the children are toggled, so the root stays active and the coroutine started from
        // OnChildClick keeps running.
        for (int i = 0; i < this.transform.childCount; i++)
        {
            GameObject childObject = this.transform.GetChild(i).gameObject;
            CommonUtilBase.SetActiveRecursively(childObject,in_switchFlag);
        }
    }

    //================================================================================
	//ページ更新
    public void PageUpdate(int in_page)
    {
        // With a single page, paging does nothing.
        if (pageMax <= 1)
        {
            return;
        }

        // The page controls are switched off while the page is rebuilt and switched back on at the
        // end.
        m_leftPageObj.GetComponent<Collider>().enabled = false;
        m_rightPageObj.GetComponent<Collider>().enabled = false;
        m_pageInput.GetComponent<Collider>().enabled = false;

        int page = in_page;

        // Wraps around: with 3 pages, page 0 becomes 3 and page 4 becomes 1.
        if ( page < 1 )
        {
            page = pageMax;
        }
        else if (page > pageMax )
        {
            page = 1;
        }

        numPage = page;

        LabelUpdate();

        if (m_springPos == null)
        {
            m_springPos = parentDraggablePanel.GetComponent<SpringPosition>();
        }
        // SpringPosition is disabled so it can't keep moving the panel after the reset below.
        if (m_springPos != null)
        {
            m_springPos.enabled = false;
        }

        // Returns to the position and clip captured in Start, undoing any scroll made by
        // InfoUpdate or dragging.
        parentDraggablePanel.transform.localPosition = DefaultPanelPosition;
        parentDraggablePanel.panel.clipRange = DefaultPanelCliprange;

        CreateExec();

        m_leftPageObj.GetComponent<Collider>().enabled = true;
        m_rightPageObj.GetComponent<Collider>().enabled = true;
        m_pageInput.GetComponent<Collider>().enabled = true;
    }

    public void SubmitTask()
    {
        int inputNum;

        // Clamps to 1..pageMax: with 3 pages, "7" becomes 3 and "0" becomes 1; non-numeric text
        // gives 1.
        if (int.TryParse(m_pageInput.text, out inputNum))
        {
            if (inputNum > pageMax)
            {
                inputNum = pageMax;
            }
            else if (inputNum < 1)
            {
                inputNum = 1;
            }
            numPage = inputNum;
            m_pageInput.text = numPage.ToString();
        }
        else
        {
            numPage = 1;
            inputNum = numPage;
            m_pageInput.text = numPage.ToString();
        }
        // PageUpdate returns early for a single page, but numPage and the input text are already
        // set by then.
        PageUpdate(inputNum);
    }

    void LabelUpdate()
    {
        // Fills the page format string with the current page and the page count, and mirrors the
        // page into the input box.
        m_pageLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.uipanel_friend_page), numPage, pageMax);
        m_pageInput.text = numPage.ToString();
    }

    public override void OnChildClick(GameObject component)
    {
        // Runs as a coroutine so MessageSpeech can wait on the offline dialog.
        StartCoroutine(OnClickTask(component));
    }

    private IEnumerator OnClickTask(GameObject component)
    {
        // Dispatch relies on child object names, so renaming these buttons in the prefab stops
        // their handling.
        switch (component.name)
        {
            case "SpeechButton01":
                yield return MessageSpeech();
                break;
            case "SwitchPage_L_Button01":
                PageUpdate(numPage - 1);
                break;
            case "SwitchPage_R_Button01":
                PageUpdate(numPage + 1);
                break;
            case "CloseButton01":
                Delete();
                break;
        }
    }

    public override void OnChildSubmit(GameObject component)
    {
        // Submit events are also told apart by object name: one goes to the message input, the
        // other to page entry.
        if (component.name == "SendButton_Box_Collider")
        {
            // メッセージ入力タスク
            MessageInputTask();
        }
        else if (component.name == "PageBar_Input_Label")
        {
            //フレンドページバーの入力操作
            SubmitTask();
        }
    }

    public override void OnBackKey()
    {
        // An open offline dialog is closed first, which ends MessageSpeech's wait; otherwise the
        // window closes.
        if (friendNoExistDialog != null)
        {
            Destroy(friendNoExistDialog);
            return;
        }
        Delete();
    }
    /// <summary>
    /// Created in SetFocus and refreshed by CreateExec each time the bars change.
    /// </summary>
    UIFocusableComponent	m_FocusCom;
    void SetFocus()
    {
        var list = GetFocusObjList();
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(list.ToArray(), UIFocusableComponent.OperationMode.HORIZONTAL, gameObject);
    }
    /// <summary>
    /// Focus order: sort controls, bars, left page, page input, right page, message input, send
    /// button, close button.
    /// </summary>
    List<GameObject> GetFocusObjList()
    {
        List<GameObject> _list = new List<GameObject>();
        _list.AddRange(m_SortPullDownButton.GetFocusObjList());//並び替えのパスが無効にならない.
        foreach (var bar in m_barList)
        {
            _list.Add(bar.gameObject);
        }
        _list.Add(m_leftPageObj);
        _list.Add(m_pageInput.gameObject);
        _list.Add(m_rightPageObj);
        _list.Add(m_Input.gameObject);
        _list.Add(m_speechButtonCollider.gameObject);
        _list.Add(CloseLabel.transform.parent.gameObject);
        return _list;
    }
}
