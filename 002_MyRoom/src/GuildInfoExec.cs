/*
 * Shows the guild information panel with the guild name and level, inspection amount, founding
 * date, notice text and the first bulletin-board message, and sends button clicks to the guild
 * sub-screens. Awake finds the help-book entry, caches the shared guild menu, routes board-window
 * clicks back to this panel, fills the fixed labels and builds the focus list. Start then works
 * out the player's master and sub-master rights and runs BulletinBoardInfoUpdate, which loads the
 * guild info and then the board message. Editing the notice opens a touch keyboard that Update
 * polls each frame until the text is sent or dropped. Sub-screens hide this panel and, when they
 * return, show it again and refresh it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GuildInfoExec : UiPanelControl
{
	[SerializeField]
	private UILabel GuildNameLabel;
	[SerializeField]
	private UILabel GuildMemberLabel;
	[SerializeField]
	private UILabel GuildSkillLabel;
	[SerializeField]
	private UILabel GuildStatusLabel;
	[SerializeField]
	private UILabel NotificationsButtonLabel;
	[SerializeField]
	private UILabel CloseLabel;
	[SerializeField]
	private UILabel InspectionTitleLabel;
	[SerializeField]
	private UILabel InspectionIndexLabel;
	[SerializeField]
	private UILabel EstablishmentTitleLabel;
	[SerializeField]
	private UILabel EstablishmentDateLabel;
	[SerializeField]
	private UILabel NoticeTitleLabel;
	[SerializeField]
	private UILabel NoticeCuttingLabel;
	[SerializeField]
	private UILabel BulletinBoardTitleLabel;
	[SerializeField]
	private UIDraggablePanel DraggablePanel;
	[SerializeField]
	private UILabel NoticeComment;
	[SerializeField]
	private GameObject NoticeButton;
	[SerializeField]
	private UILabel BoardNameLabel;
	[SerializeField]
	private UILabel BoardCommentLabel;
	[SerializeField]
	private GameObject BulletinBoardWindow;
	[SerializeField]
	private GameObject m_helpBookButton;
	/// <summary>
	/// Stays null unless an enabled content entry exists for this window, which hides the help
	/// button and makes OnClickHelpBook do nothing.
	/// </summary>
	private HelpBookElement helpBookElement;
	private GuildMenuExec guildMenu;
	/// <summary>
	/// Non-null only while a notice edit is open; Update sets it back to null once the edit is
	/// sent, cancelled or dropped on logout.
	/// </summary>
	private TouchScreenKeyboard NoticeKeyboard;
	private bool NoticeSendFlag;
	private UIFocusableComponent m_FocusCom;
	/// <summary>
	/// Characters per line for the board preview; with MAX_LINAGE_COUNT the comment limit is 18 * 6
	/// = 108.
	/// </summary>
	private readonly int MAX_WORD_COUNT = 18;
	private readonly int MAX_LINAGE_COUNT = 6;
	[SerializeField]
	private int MaxNoticeTextCount = 150;
	private string m_text = string.Empty;

	public static GuildInfoExec Create()
	{
		return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "Prefab_Any/GuildManager/GuildInfo").GetComponent<GuildInfoExec>();
	}

	protected override void Awake()
	{
		base.Awake();
		var contentData = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.GuildInfoExec);
		if(contentData != null && contentData.Value.isEnable){
			var data = contentData.Value;
			helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(data.help_book_id);
		}

		if(helpBookElement == null){
			m_helpBookButton.SetActive(false);
		}
        guildMenu = GuildManager.m_inst.guildMenu;

        // The added UiComponentControl points at this panel, so clicks on the board window reach
        // OnChildClick, which matches them by the window's object name.
        BulletinBoardWindow.AddComponent<UiComponentControl>().panelControll = this;

		SetTexts();

		// The focus list includes the notification button's parent, which Start may destroy later.
		SetFocus();
	}

	private void SetTexts()
	{
		GuildMemberLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_TEXT_000);
		GuildSkillLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_TEXT_001);
		GuildStatusLabel.text = StringTable.GetStringTable(StringTable.TableData.m_14990);
		NotificationsButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_TEXT_010);
		CloseLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_TEXT_011);
		InspectionTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_TEXT_021);
		EstablishmentTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_TEXT_022);
		NoticeTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_TEXT_023);
		BulletinBoardTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_TEXT_026);
	}

    // サブマスターフラグ取得
    IEnumerator Start()
    {
		// The break after the board update means this loop body runs once.
		while(true)
		{
			int player_no = PlayerController.inst.fieldPlayer.playerNo;
			guildMenu.m_masterFlag = (guildMenu.m_guildInfo.leader_no == player_no);
			// Only an entry whose number matches the player's updates the sub-master flag; if none
			// matches, the previous flag value stays.
			var targetInfo = Array.Find(guildMenu.m_member_infos, info => player_no == info.charactor_no);
			if(targetInfo.charactor_no == player_no)
			{
				guildMenu.m_subMasterFlag = (targetInfo.sub_leader_flg == 1);
			}
			var subMasterMemss = Array.FindAll(guildMenu.m_member_infos, info => info.sub_leader_flg == 1);
			// Counts every member marked as sub-master; for example, two flagged members give 2.
			guildMenu.m_subMasterCount = subMasterMemss.Length;
            // サブマス 及び マスター権限でサブマス解除通知ボタンを使える
            if (!(guildMenu.m_subMasterFlag || guildMenu.m_masterFlag) || !GameSystemBase.IsEnablePushNotifications)
            {
                // サブマス解除ボタンを無効にする
                GameObject.Destroy(NotificationsButtonLabel.transform.parent.parent.gameObject);
            }
            // Runs after the flags are set, because BulletinBoardInfoUpdate hides the notice
            // button based on them.
            yield return BulletinBoardInfoUpdate();
            break;
        }
    }

    void Update()
    {
        if (NoticeKeyboard != null)
        {
            // A finished edit is sent only while NoticeSendFlag is set; the text is trimmed to
            // MaxNoticeTextCount first.
            if (NoticeKeyboard.done && !NoticeKeyboard.wasCanceled)
            {
                if (NoticeSendFlag)
                {
                    NoticeSend(StringLengthCheck(NoticeKeyboard.text, MaxNoticeTextCount));
                    NoticeKeyboard = null;
                }
            }
            else if (!NetManager.inst.isLogin)
            {
                // After logout the keyboard is closed and dropped without sending anything.
                NoticeKeyboard.active = false;
                NoticeKeyboard = null;
            }
            else if (NoticeKeyboard.wasCanceled)
            {
                // On cancel the flag is cleared so a later edit has to be reopened through the
                // notice edit button.
                NoticeSendFlag = false;
                NoticeKeyboard = null;
            }
        }
    }

    public IEnumerator BulletinBoardInfoUpdate()
    {
        // Clears the board labels first so an empty message list does not leave the previous
        // message on screen.
        LabelReset();
        if (!guildMenu.m_masterFlag && !guildMenu.m_subMasterFlag)
        {
            CommonUtilBase.SetActiveRecursively(NoticeButton, false);
        }
        CommonUtilBase.CreateConnectDialog();
        // The callback replaces the cached guild info and ignores the member info; the labels
        // below read it only after the request finishes.
        yield return CommonApi.GetGuildInfoStart((in_info, in_memberInfo) =>
        {
            guildMenu.m_guildInfo = in_info;
        }, 0, false);

        var info = guildMenu.m_guildInfo;
        GuildNameLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.GUILD_TEXT_007), info.name, info.lv);
        InspectionIndexLabel.text = CommonUtil.GetTextOfMoneyAmount(info.guild_inspection, false);
        // create_date is treated as a Unix timestamp and shown as two-digit year/month/day.
        EstablishmentDateLabel.text = CommonUtilBase.UnixTimeStampToDateTime((double)info.create_date).ToString("yy/MM/dd");
        // Strips "[-]" symbols, then passes the notice through the NG-word filter before display.
        NoticeComment.text = GlobalResources.GLOBAL_RESOURCES.wordNGChatData.changeString(NGUITools.StripSymbols(info.message, "[-]"));
        DraggablePanel.ResetPosition();

        yield return BulletinBoardUpdate();
        // The outer connect dialog is removed only after the board request, which shows and
        // removes its own dialog as well.
        CommonUtilBase.DeleteConnectDialog();
    }

    IEnumerator BulletinBoardUpdate()
    {
        int count = 0;
        // Starting at index 0 with a count of 1 requests only the first message in the list.
        int count_num = 1;
        GuildMessageElement[] eles = new GuildMessageElement[0];
        CommonUtilBase.CreateConnectDialog();
        yield return CommonApi.GuildMessageListStart((obj, isNext) =>
        {
            eles = obj;
        }, count, count_num);
        CommonUtilBase.DeleteConnectDialog();

        if (eles.Length > 0)
        {
            BoardNameLabel.text = GuildUtil.GetGuildMessageNameString(eles[0]);
            // The comment is limited to 18 characters per line and 108 in total.
            BoardCommentLabel.text = GuildUtil.GetGuildMessageCommentString(eles[0], MAX_WORD_COUNT, MAX_WORD_COUNT * MAX_LINAGE_COUNT);
        }
    }

    void LabelReset()
    {
        BoardNameLabel.text = string.Empty;
        BoardCommentLabel.text = string.Empty;
    }

    //お知らせテキストクロック送信
    UnityEngine.Coroutine NoticeSend(string in_text)
    {
        return StartCoroutine(noticeSend(in_text));
    }
    IEnumerator noticeSend(string in_text)
    {
        // The flag is cleared before the request, so Update will not send the same edit twice.
        NoticeSendFlag = false;
        in_text = NGUITools.StripSymbols(in_text, "[-]");
        m_text = in_text;
        // NG-word replacement comes first, then invalid characters are replaced; the filtered text
        // is what gets sent.
        m_text = CommonUtilBase.ReplaceInvalidChars(GlobalResources.GLOBAL_RESOURCES.wordNGChatData.changeString(m_text));
        yield return CommonApi.SetGuildMessageStart((obj) =>
        {
        }, m_text);
        // The label is updated after the request returns; the request's callback result is not
        // checked.
        NoticeComment.text = m_text;
        DraggablePanel.ResetPosition();
    }

    void WindowOnOff(bool enable)
    {
        // Toggles every direct child recursively while leaving this object's own active state
        // unchanged.
        for (int i = 0; i < this.transform.childCount; i++)
        {
            GameObject go = this.transform.GetChild(i).gameObject;
            CommonUtilBase.SetActiveRecursively(go, enable);
        }
    }

    //文字数オーバーチェック
    string StringLengthCheck(string in_text, int textMax)
    {
        string tmp_text = in_text;
        if (tmp_text.Length > textMax)
        {
            // Remove keeps the first textMax characters; text at or under the limit is returned as
            // it is.
            tmp_text = tmp_text.Remove(textMax);
        }
        return tmp_text;
    }

    IEnumerator DebugInputTask(Action<string> text)
    {
        yield return CommonApi.DebugInputTask(in_text =>{
            text(in_text);
        });
    }

    public override void OnChildClick(GameObject component)
    {
        // Each click starts its own coroutine; OnClickTask compares the object name with each
        // event name in turn, and the first match wins.
        StartCoroutine(OnClickTask(component));
    }

    IEnumerator OnClickTask(GameObject component){
        if (component.name == GuildBulletinBoardWindow.NotificationsButtonEvent)
        {
            GuildPushNotifications.WindowController subMasterRelease = GuildPushNotifications.WindowController.Create();
            subMasterRelease.callback = (result) =>
            {
                // Choosing the push-notification result brings this panel back; any other result
                // closes the whole guild menu.
                if (result == GameConstants.WindowResult.PushNotifications)
                {
                    this.gameObject.SetActive(true);
                    return;
                }
                guildMenu.AllDelete();
            };
            subMasterRelease.CreateMainWindow();
            // The panel is hidden only after the notification window has been created.
            this.gameObject.SetActive(false);
            yield break;
        }
        if (component.name == GuildBulletinBoardWindow.NoticeEditEvent)
        {
            // The keyboard is prefilled with the cached guild text and shows a table string as
            // placeholder; Update handles the result.
            NoticeKeyboard = TouchScreenKeyboard.Open(guildMenu.guildInfo.m_text, TouchScreenKeyboardType.Default, false, false, false, false, StringTable.GetStringTable(StringTable.TableData.GUILD_TEXT_020));
            NoticeSendFlag = true;
            yield break;
        }

        if (component.name == GuildSkillMenu.SkillEvent)
        {
            CommonUtilBase.SetActiveRecursively(this.gameObject, false);

            GuildSkillMenu.Create((res) =>{
                CommonUtilBase.SetActiveRecursively(this.gameObject, true);
                StartCoroutine(BulletinBoardInfoUpdate());
            });
            yield break;
        }
        if (component.name == GuildMemberInfoExec.MemberEvent)
        {
            CommonUtilBase.SetActiveRecursively(this.gameObject, false);

            GuildMemberInfoExec.Create(res => {
                // Any result other than Back from the member screen closes the whole guild menu,
                // since membership or rank may have changed.
                if(res != GuildManager.Result.Back){
                    guildMenu.AllDelete();
                }else{
                    CommonUtilBase.SetActiveRecursively(this.gameObject, true);
                    StartCoroutine(BulletinBoardInfoUpdate());
                }
            });
            yield break;
        }
        if (component.name == BulletinBoardWindow.name)
        {
            CommonUtilBase.SetActiveRecursively(this.gameObject, false);

            GuildBulletinBoardWindow.Create(res => {
                CommonUtilBase.SetActiveRecursively(this.gameObject, true);
                StartCoroutine(BulletinBoardInfoUpdate());
            });
            yield break;
        }
        if (component.name == this.guildMenu.guildStatus.GetStatusPanelName())
        {
            // The status panel is shown and initialised before this panel is hidden, so the two
            // screens never go blank at the same time.
            CommonUtilBase.SetActiveRecursively(this.guildMenu.guildStatus.gameObject, true);
            yield return this.guildMenu.guildStatus.InitInfo();
            CommonUtilBase.SetActiveRecursively(this.gameObject, false);
            yield break;
        }
        if (component.name == GuildBulletinBoardWindow.HelpEvent)
        {
            OnClickHelpBook();
            yield break;
        }
        if (component.name == GuildBulletinBoardWindow.CloseEvent)
        {
            guildMenu.AllDelete();
            yield break;
        }
    }

    // ヘルプブック
    void OnClickHelpBook(){
        // Without a help-book entry the click is ignored, which matches the hidden button.
        if(helpBookElement != null){
            this.gameObject.SetActive(false);
            var exec = HelpContentExec.Create(res => {
                this.gameObject.SetActive(true);
            }, helpBookElement);
            return;
        }
    }

    public override void OnBackKey()
    {
        // The back key closes the whole guild menu instead of returning to a previous screen.
        guildMenu.AllDelete();
    }

    private void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
    }

    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> list = new List<GameObject>();
        // Each label's parent object is the button itself, so these parents are what the focus
        // component can move between.
        list.Add(GuildStatusLabel.transform.parent.gameObject);
        list.Add(GuildMemberLabel.transform.parent.gameObject);
        list.Add(GuildSkillLabel.transform.parent.gameObject);
        list.Add(NotificationsButtonLabel.transform.parent.gameObject);
        list.Add(CloseLabel.transform.parent.gameObject);
        list.Add(NoticeCuttingLabel.transform.parent.gameObject);
        list.Add(BulletinBoardWindow);
        return list;
    }
}
