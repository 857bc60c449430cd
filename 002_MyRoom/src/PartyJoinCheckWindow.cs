/*
 * Shows a modal for one party recruitment in one of two modes: joining someone else's listing, or
 * confirming the player's own listing. Either Create overload spawns the panel and calls the
 * matching SetInfo, which copies the conditions into fields, fills the labels and sets up the
 * password controls. A tap on the confirm button runs the player checks (join mode only) and then
 * one network coroutine. Every way out sends a bool to the caller's callback and destroys the
 * panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PartyJoinCheckWindow : UiPanelControl
{
    /// <summary>
    /// Join is set by the PartyAcceptInfo overload of SetInfo and Recruit by the parameter-list
    /// overload; SetLabel and OnClickTask branch on it.
    /// </summary>
    enum Mode
    {
        Join,
        Recruit,
    }

    [SerializeField] UILabel TitleLabel;
    [SerializeField] UILabel JoinButtonLabel;
    [SerializeField] UILabel BackButtonLabel;
    [SerializeField] UILabel CommentTextLabel;
    [SerializeField] UILabel CountTextLabel;
    [SerializeField] UILabel LimitTextLabel;
    [SerializeField] UILabel PasswordTextLabel;
    [SerializeField] UILabel CommentLabel;
    [SerializeField] UILabel CountLabel;
    [SerializeField] UILabel MinInspectionLabel;
    [SerializeField] UILabel MaxInspectionLabel;
    [SerializeField] InputCheck m_PasswordInput;

    [SerializeField] GameObject JoinButtonObj;
    [SerializeField] UISprite KeySprite;

    [SerializeField] UISlicedSprite JoinButtonBack;
    [SerializeField] UISlicedSprite PasswordInputBack;

    /// <summary>
    /// Sprite name given to the password box background in Recruit mode, where the box is
    /// display-only.
    /// </summary>
    readonly string NON_SELECT_SPRITE = "MH_0002_0004_14";
    /// <summary>
    /// Grey applied to the join button label, its background and the key sprite while joining is
    /// blocked until a password is entered.
    /// </summary>
    readonly Color32 OFF_BUTTON_COLOR = new Color32(121, 121, 121, 255);

    /// <summary>
    /// Resolves to the parent of the button's label, so the label must stay a direct child of the
    /// button object for focus navigation to reach it.
    /// </summary>
    protected GameObject join_button
    {
        get { return this.JoinButtonLabel.transform.parent.gameObject; }
    }

    protected GameObject back_button
    {
        get { return this.BackButtonLabel.transform.parent.gameObject; }
    }

    protected GameObject password_input_button
    {
        get { return this.m_PasswordInput.gameObject; }
    }

    /// <summary>
    /// These defaults last only until SetInfo overwrites every one of them from its arguments.
    /// </summary>
    string comment = string.Empty;
    int amountNum = 0;
    int limitLevelMin = 1;
    int limitLevelMax = 100;
    int limitReincarnationMin = 0;
    int limitReincarnationMax = 10;
    /// <summary>
    /// In both modes the range is inclusive: with min 100 and max 300, a player at 300 passes
    /// CheckInspection and one at 301 does not.
    /// </summary>
    int minInspection = 0;
    int maxInspection = 0;
    string password = string.Empty;

    protected override void Awake()
    {
        // SetFocus runs here, so focus navigation exists whichever Create overload is used; the
        // inspection values set next are later replaced by SetInfo.
        base.Awake();
        SetFocus();

        minInspection = 1;
        maxInspection = 1;
    }

	/// <summary>
	/// Join-mode entry point: the returned window holds the listing and later sends its seat and
	/// leader number with the join request.
	/// </summary>
	public static PartyJoinCheckWindow Create(System.Action<bool> res, PartyAcceptInfo info)
    {
        var panelObj = CommonApiBase.CreateUi( "PartyJoinCheckWindow", "PartyJoinCheckWindow");
        var sc = panelObj.GetComponent<PartyJoinCheckWindow>();
        sc.SetInfo(res, info);

        return (sc);
    }

    /// <summary>
    /// Recruit-mode entry point: the values are the player's own recruitment settings, sent to the
    /// server only after the player confirms.
    /// </summary>
    public static PartyJoinCheckWindow Create(
        System.Action<bool> res,
        string in_comment,
        int in_amount,
        int in_minLimit,
        int in_maxLimit,
        int incarmationMin,
        int incarmationMax,
        string in_password,
        int in_minInspection,
        int in_maxInspection)
    {
        var panelObj = CommonApiBase.CreateUi("PartyJoinCheckWindow", "PartyJoinCheckWindow");
        var sc = panelObj.GetComponent<PartyJoinCheckWindow>();
        sc.SetInfo(res, in_comment, in_amount, in_minLimit, in_maxLimit, incarmationMin, incarmationMax, in_password, in_minInspection, in_maxInspection);

        return (sc);
    }

    /// <summary>
    /// SetInfo calls this last, once the password is known; in Join mode the password caption
    /// depends on whether the listing has a password.
    /// </summary>
    void SetLabel()
    {
        if (m_Mode == Mode.Join)
        {
            TitleLabel.text = StringTable.GetStringTable((StringTable.TableData)570);
            JoinButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)614);
            BackButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)566);

            PasswordTextLabel.text = password == string.Empty ? StringTable.GetStringTable((StringTable.TableData)540) : StringTable.GetStringTable((StringTable.TableData)577);
        }
        else
        {
            TitleLabel.text = StringTable.GetStringTable((StringTable.TableData)613);
            JoinButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)615);
            BackButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)579);

            PasswordTextLabel.text = StringTable.GetStringTable((StringTable.TableData)540);
        }

        CommentTextLabel.text = StringTable.GetStringTable((StringTable.TableData)537);
        CountTextLabel.text = StringTable.GetStringTable((StringTable.TableData)538);
        LimitTextLabel.text = StringTable.GetStringTable((StringTable.TableData)549);
        m_PasswordInput.m_placeholderText = StringTable.GetStringTable((StringTable.TableData)545);
    }
    Mode m_Mode = Mode.Join;

    /// <summary>
    /// The listing is kept in acceptInfo because ApplyExec later needs its seatNo and leader_no,
    /// not just the copied fields.
    /// </summary>
    protected virtual void SetInfo(System.Action<bool> res, PartyAcceptInfo info)
    {
        result = res;
        m_Mode = Mode.Join;
        acceptInfo = info;

        this.comment = acceptInfo.comment;
        this.amountNum = acceptInfo.amount;
        this.limitLevelMin = acceptInfo.minLv;
        this.limitLevelMax = acceptInfo.maxLv;

        this.limitReincarnationMin = acceptInfo.minReincarnation;
        this.limitReincarnationMax = acceptInfo.maxReincarnation;
        this.password = acceptInfo.password;

        minInspection = acceptInfo.min_fighting_power;
        maxInspection = acceptInfo.max_fighting_power;

        this.CommentLabel.text = this.comment;
        CountLabel.text = amountNum.ToString();
        MinInspectionLabel.text = minInspection.ToString();
        MaxInspectionLabel.text = maxInspection.ToString();

        JoinButtonLabel.pivot = UIWidget.Pivot.Center;
        JoinButtonLabel.lineWidth = 200;
        // The label is centred and pushed slightly forward on z, the same layout the Recruit
        // overload uses.
        JoinButtonLabel.transform.localPosition = new Vector3(0, 0, -1f);

        // The input is cleared so IsPasswordCheck compares only what the player types in this
        // window.
        m_PasswordInput.text = string.Empty;

        // Only an exactly empty string hides the password row; any other value, null included,
        // goes to the branch that shows the input.
        if (password == string.Empty)
        {
            CommonUtilBase.SetActiveRecursively(m_PasswordInput.gameObject, false);
            PasswordTextLabel.enabled = false;
            m_PasswordInput.enabled = false;
            PasswordInputBack.enabled = false;
            KeySprite.enabled = false;
        }
        else
        {
            PasswordTextLabel.enabled = true;
            PasswordTextLabel.text = StringTable.GetStringTable((StringTable.TableData)577);
            m_PasswordInput.enabled = true;
            PasswordInputBack.enabled = true;
            KeySprite.enabled = true;

            CommonUtilBase.SetActiveRecursively(m_PasswordInput.gameObject, true);

            // With a password, joining starts blocked: the collider is off and the button is grey
            // until OnChildSubmit sees non-empty input.
            JoinButtonObj.GetComponent<Collider>().enabled = false;
            JoinButtonLabel.color = OFF_BUTTON_COLOR;
            JoinButtonBack.color = OFF_BUTTON_COLOR;

            KeySprite.color = OFF_BUTTON_COLOR;
        }

        SetLabel();
    }

    void SetInfo(
        System.Action<bool> res,
        string in_comment,
        int in_amount,
        int in_minLimit,
        int in_maxLimit,
        int incarmationMin,
        int incarmationMax,
        string in_password,
        int in_minInspection,
        int in_maxInspection)
    {
        // Recruit mode never sets acceptInfo; ApplyExec, the only user of acceptInfo, runs only in
        // Join mode.
        m_Mode = Mode.Recruit;
        result = res;

        this.comment = in_comment;
        this.amountNum = in_amount;
        this.limitLevelMin = in_minLimit;
        this.limitLevelMax = in_maxLimit;
        
        this.limitReincarnationMin = incarmationMin;
        this.limitReincarnationMax = incarmationMax;
        this.password = in_password;

        minInspection = in_minInspection;
        maxInspection = in_maxInspection;

        this.CommentLabel.text = this.comment;
        CountLabel.text = amountNum.ToString();
        
        // The box is activated but its collider is turned off, so the player's own password is
        // shown as read-only text in both the label and the input.
        CommonUtilBase.SetActiveRecursively(m_PasswordInput.gameObject, true);
        m_PasswordInput.GetComponent<Collider>().enabled = false;
        m_PasswordInput.label.text = password;
        m_PasswordInput.text = password;

        MinInspectionLabel.text = minInspection.ToString();
        MaxInspectionLabel.text = maxInspection.ToString();
        PasswordTextLabel.enabled = true;

        JoinButtonLabel.pivot = UIWidget.Pivot.Center;
        JoinButtonLabel.lineWidth = 200;
        JoinButtonLabel.transform.localPosition = new Vector3(0, 0, -1f);

        SetLabel();

        // This runs after SetLabel on purpose: SetLabel sets the Recruit caption, and this line
        // replaces it.
        PasswordTextLabel.text = StringTable.GetStringTable((StringTable.TableData)554);

        KeySprite.enabled = false;

        PasswordInputBack.spriteName = NON_SELECT_SPRITE;

        // The confirm button is always usable here, since there is no password to type before
        // confirming one's own listing.
        JoinButtonObj.GetComponent<Collider>().enabled = true;
        JoinButtonLabel.color = Color.white;
        JoinButtonBack.color = Color.white;
    }

    /// <summary>
    /// Asks the server for the listing's seat, waits up to 7 seconds, then shows a result dialog
    /// whose button closes this window.
    /// </summary>
    IEnumerator ApplyExec()
    {
        // Starts at a non-zero value, so if the response handler never runs (for example on
        // timeout), the result takes the failure path.
        int err_code = 255;

        CommonUtilBase.CreateConnectDialog();

        // Sends the listing's own password; OnClickTask has already required the typed text to
        // match it when one is set.
        var req = new PartyTakeupAllChannelRequest(acceptInfo.seatNo, password, acceptInfo.leader_no);
        yield return NetManager.inst.ExchangePacket<PartyTakeupAllChannelResponse>( 
            (PartyTakeupAllChannelResponse obj) =>
            {
                err_code = obj.result;
            },
            req,
            7.0f
            );

        string msg = StringTable.GetStringTable((StringTable.TableData)570);
        string leader_msg = StringTable.GetStringTable((StringTable.TableData)571);

        if (err_code == 0)
        {
            PartyManager.inst.GetPartyInfoExec();
        }
        else
        {
            msg = StringTable.GetStringTable((StringTable.TableData)572);

            // Code 290 names the leader only when PartyManager knows who the leader is; otherwise,
            // and for any other non-zero code, a generic failure text is used.
            if (err_code == 290 && PartyManager.inst.leaderInfo.HasValue)
            {
                leader_msg = string.Format(StringTable.GetStringTable((StringTable.TableData)1027), PartyManager.inst.leaderInfo.Value.name);
            }
            else
            {
                leader_msg = StringTable.GetStringTable((StringTable.TableData)573);
            }
        }

        CommonUtilBase.DeleteConnectDialog();
        // The window is only hidden here so the callback can destroy it after the result dialog is
        // dismissed; the caller gets true on success and on failure alike.
        CommonUtilBase.SetActiveRecursively(this.gameObject, false);

        OkWindowExec.Create(
            (res2) =>
            {
                this.result(true);
                Destroy(gameObject);
            },
            msg,
            leader_msg
        );
    }

    /// <summary>
    /// Publishes the player's recruitment, then refreshes the member list and recruitment list
    /// before confirming with a dialog.
    /// </summary>
    IEnumerator AcceptExec()
    {
        CommonUtilBase.CreateConnectDialog();

        // Word filtering and invalid-character replacement work on a local copy, so the stored
        // comment stays as entered.
        string comment = this.comment;
        comment = GlobalResources.GLOBAL_RESOURCES.wordNGChatData.changeString(comment);
        comment = CommonUtilBase.ReplaceInvalidChars(comment);
        NetManager.inst.SendPacket(new PartyChangeAcceptAllChannelRequest(true, this.amountNum, this.limitLevelMin, this.limitLevelMax, comment, password, limitReincarnationMin, limitReincarnationMax, minInspection, maxInspection), true);
        // Waiting one frame after the fire-and-forget send comes before the member list is
        // fetched.
        yield return null;

        yield return CommonApi.GetPartyMemberListStart(
            (PartyMemberInfo[] infos, PartyMemberInfo leader, bool isArea) =>
            {
                PartyManager.inst.SetPartyInfo(infos, leader, isArea);
            },
            false
        );

        // Set before the recruitment list is fetched, so it is already true when SetAcceptInfo and
        // AddPartyButton run.
        PartyManager.inst.recruitFlag = true;

        yield return PartyManager.GetPartyAccept(
            (PartyAcceptInfo[] infos) =>
            {
                PartyManager.inst.SetAcceptInfo(infos);
                // The player's own listing gets a party button only if the fetched list contains
                // it.
                if (PartyManager.inst.myPartyAcceptInfo.HasValue)
                {
                    PartyManager.inst.AddPartyButton(PartyManager.inst.myPartyAcceptInfo.Value);
                }
            }
        );

        CommonUtilBase.DeleteConnectDialog();
        CommonUtilBase.SetActiveRecursively(this.gameObject, false);

        OkWindowExec.Create(
            (res) =>
            {
                this.result(true);
                Destroy(gameObject);
            },
            StringTable.GetStringTable((StringTable.TableData)613),
            StringTable.GetStringTable((StringTable.TableData)616)
        );
    }

    IEnumerator OnClickTask(GameObject component)
    {
        // m_IsButtonTap makes taps re-entrant-safe: while one click is running, further clicks are
        // dropped until a failed check clears the flag or the window is destroyed.
        if (m_IsButtonTap) yield break;

        string name = component.name;
        if (name == null) yield break;

        // FateLabel is the confirm object and OtherLabel the back object; other names do nothing.
        if (name == "FateLabel")
        {
            m_IsButtonTap = true;

            if (m_Mode == Mode.Join)
            {
                // Checks run in this order: level, then inspection, then password. The first
                // failure hides the window, shows a message that reactivates it when closed, and
                // clears the tap flag so the player can try again.
                if (!IsLimitLevelCheck())
                {
                    CommonUtilBase.SetActiveRecursively(this.gameObject, false);
                    OkWindowExec.Create(
                        (res) =>
                        {
                            CommonUtilBase.SetActiveRecursively(this.gameObject, true);
                        },
                        StringTable.GetStringTable((StringTable.TableData)567),
                        StringTable.GetStringTable((StringTable.TableData)568)
                    );

                    m_IsButtonTap = false;
                    yield break;
                }

                if (!CheckInspection())
                {
                    CommonUtilBase.SetActiveRecursively(gameObject, false);
                    OkWindowExec.Create(
                        (res) =>
                        {
                            CommonUtilBase.SetActiveRecursively(gameObject, true);
                        },
                        StringTable.GetStringTable((StringTable.TableData)567),
                        StringTable.GetStringTable((StringTable.TableData)575)
                    );

                    m_IsButtonTap = false;
                    yield break;
                }

                // A listing without a password skips the comparison; the reincarnation limits are
                // not checked by this window.
                if (password != string.Empty && !IsPasswordCheck())
                {
                    CommonUtilBase.SetActiveRecursively(this.gameObject, false);
                    OkWindowExec.Create(
                        (res) =>
                        {
                            CommonUtilBase.SetActiveRecursively(this.gameObject, true);
                        },
                        StringTable.GetStringTable((StringTable.TableData)580),
                        StringTable.GetStringTable((StringTable.TableData)581)
                    );

                    m_IsButtonTap = false;
                    yield break;
                }

                // After a successful check the tap flag stays set, since the window is destroyed
                // once the result dialog closes.
                yield return ApplyExec();
            }
            else
            {
                yield return AcceptExec();
            }
        }
        else if (name == "OtherLabel")
        {
            m_IsButtonTap = true;
            // Back reports false at once, without any network call.
            this.result(false);
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Inclusive on both ends: with min 10 and max 20, levels 10 and 20 pass, while 9 and 21 fail.
    /// </summary>
    bool IsLimitLevelCheck()
    {
        int myLevel = PlayerController.inst.playerStatus.level;

        if (limitLevelMin > myLevel)
        {
            return false;
        }

        if (myLevel > limitLevelMax)
        {
            return false;
        }

        return true;
    }

    bool IsPasswordCheck()
    {
        // An exact, case-sensitive string comparison with the typed input.
        return password == m_PasswordInput.text;
    }

    bool CheckInspection()
    {
        int inspection = PlayerController.inst.playerStatus.Inspection;

        if (minInspection > inspection)
        {
            return false;
        }

        if (inspection <= maxInspection)
        {
            return true;
        }

        return false;
    }

    #region private

    PartyAcceptInfo acceptInfo;
    System.Action<bool> result;
    
    /// <summary>
    /// Cleared only on validation failures in OnClickTask; the success paths destroy the window
    /// instead.
    /// </summary>
    bool m_IsButtonTap = false;

    private UIFocusableComponent m_FocusCom;

    /// <summary>
    /// Order sets vertical navigation order, with confirm above back; subclasses can override it to
    /// add focus targets.
    /// </summary>
    protected virtual GameObject[] GetFocusObjects()
    {
        return new GameObject[]{
            join_button,
            back_button,
        };
    }

    protected void SetFocus()
    {
        // Any earlier focus object is destroyed first, so calling SetFocus again does not leave
        // two components handling input.
        if (m_FocusCom != null)
        {
            Destroy(m_FocusCom.gameObject);
        }

        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjects(), UIFocusableComponent.OperationMode.VERTICAL, this.gameObject);
        // The cancel key only moves the selection to back; it does not close the window.
        m_FocusCom.onCancelKeyAction = delegate () {
            m_FocusCom.SelectObject(back_button, false);
        };
    }

    public override void OnChildClick(GameObject component)
    {
        StartCoroutine(this.OnClickTask(component));
    }

    /// <summary>
    /// Submitting on KeyImage re-evaluates the confirm button from the current input: it is enabled
    /// if text is present and disabled and greyed if the input is empty.
    /// </summary>
    public override void OnChildSubmit(GameObject component)
    {
        string name = component.name;
        if (name != null) {
            if (name == "KeyImage")
            {
                // The collider and label colour are set to enabled first; the empty-text branch
                // below turns them back off.
                JoinButtonObj.GetComponent<Collider>().enabled = true;
                JoinButtonLabel.color = Color.white;

                if (m_PasswordInput.text == string.Empty)
                {
                    JoinButtonObj.GetComponent<Collider>().enabled = false;
                    JoinButtonLabel.color = OFF_BUTTON_COLOR;
                    JoinButtonBack.color = OFF_BUTTON_COLOR;
                    KeySprite.color = OFF_BUTTON_COLOR;
                }
                else
                {
                    JoinButtonBack.color = Color.white;
                    KeySprite.color = Color.white;
                }

                return;
            }
        }
    }

    /// <summary>
    /// Works like the back button: false goes to the callback and the panel is destroyed, even
    /// while a network coroutine may still be running.
    /// </summary>
    public override void OnBackKey()
    {
        result(false);
        Destroy(gameObject);
    }

    #endregion
}
