/*
 * Shows a guild member's profile dialog and runs the actions the viewer may take on that member.
 * Create instantiates the prefab and starts setInfo, which fills the labels, fetches the server
 * profile, works out both sides' roles, then calls SetWindow to pick which buttons are visible and
 * enabled, and finally checks whether the room button can be used. Clicks arrive through
 * OnChildClick and branch in OnClickTask into leaving the guild, a friend request, leadership
 * transfer, exile, the sub-master toggle, room entry or closing. Most finishing paths report a
 * GuildManager.Result through the stored callback and destroy the dialog, while cancel paths
 * reactivate it and rerun SetWindow so button visibility is reapplied.
 */
using UnityEngine;
using System.Collections
;
using System.Collections.Generic;
using System
;

/// <summary>
/// Dialog component whose state is filled once by Create and then read by every button handler.
/// </summary>
public class GuildProfileExec : UiPanelControl
{
    [SerializeField]
    private UILabel LeftTitleLabel;
    [SerializeField]
    private UILabel RightTitleLabel;
    [SerializeField]
    private UILabel LevelTextLabel;
    [SerializeField]
    private UILabel JobTextLabel;
    [SerializeField]
    private UILabel GuildTextLabel;
    [SerializeField]
    private UILabel MessageTextLabel;
    [SerializeField]
    private UILabel TotalPaymentTextLabel;
    [SerializeField]
    private UILabel InspectionTextLabel;
    [SerializeField]
    private UILabel ApplyButtonLabel;
    [SerializeField]
    private UILabel TrustButtonLabel;
    [SerializeField]
    private UILabel ExileButtonLabel;
    [SerializeField]
    private UILabel CloseButtonLabel;
    [SerializeField]
    private UILabel MyRoomButtonLabel;
    [SerializeField]
    private UISprite MyRoomSprite;
    [SerializeField]
    private UILabel SubMasterButtonLabel;
    [SerializeField]
    private UISprite SubMasterSprite;
    [SerializeField]
    private UILabel PlayerNoLabel;
    [SerializeField]
    private UILabel LevelLabel;
    [SerializeField]
    private UILabel JobLabel;
    [SerializeField]
    private UILabel GuildLabel;
    [SerializeField]
    private UILabel MessageLabel;
    [SerializeField]
    private UILabel TotalPaymentLabel;
    [SerializeField]
    private UILabel InspectionLabel;
    [SerializeField]
    private GameObject ApplyButtonObj;
    [SerializeField]
    private UISlicedSprite ApplyButtonBack;
    [SerializeField]
    private GameObject TrustButtonObj;
    [SerializeField]
    private GameObject ExileButtonObj;
    [SerializeField]
    private GameObject SubMasterButtonObj;

    /// <summary>
    /// Grey used for the apply button's label and background when that button is disabled.
    /// </summary>
    private readonly Color32 OFF_BUTTON_COLOR = new Color32(121,121,121,255);

    private GuildMemberInfo m_memberInfo;

    /// <summary>
    /// Roles of the viewing player, as passed to Create; m_member_master and m_member_subMaster
    /// hold the roles of the member being viewed.
    /// </summary>
    private bool m_masterFlag;

    private bool m_subMasterFlag;

    private bool m_member_master;

    private bool m_member_subMaster;

    /// <summary>
    /// Default cap on sub-masters, kept when the constant table has no entry; Awake may overwrite
    /// it.
    /// </summary>
    private int m_subMasterMax = 2;

    private GuildMenuExec guildMenu;

    /// <summary>
    /// Stays at its previous value, null on first use, until the profile request fills it in
    /// setInfo; the leave-guild confirmation formats it into its text.
    /// </summary>
    private string guildName;

    /// <summary>
    /// Set by SetWindow when the viewed member is the viewer, which turns the apply button into the
    /// leave-guild button in OnClickTask.
    /// </summary>
    private bool myProfileFlag;

    /// <summary>
    /// Callback given to Create; every path that closes the dialog calls it once before destroying
    /// the GameObject.
    /// </summary>
    private Action<GuildManager.Result> result;

    /// <summary>
    /// Awake normally runs during instantiation, before GetComponent returns, so static labels and
    /// focus are set before SetInfo starts loading member data. The returned component may still be
    /// loading when the caller gets it.
    /// </summary>
    public static GuildProfileExec Create(Action<GuildManager.Result> res,bool in_masterFlag,bool in_subMasterFlag,GuildMemberInfo in_info)
    {
        var go = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "Prefab/UI/Ingame/GuildProfileDialog");

        var com = go.GetComponent<GuildProfileExec>();

        com.SetInfo(res,in_masterFlag,in_subMasterFlag,in_info);

        return com;
    }

    /// <summary>
    /// Caches the guild menu and reads the sub-master cap from the first value of the constant
    /// entry; int.Parse throws if that value is not an integer. The room button starts grey and
    /// disabled until MyRoomButtonCheck decides otherwise.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        guildMenu = GuildManager.m_inst.guildMenu;

        var subMasterMaxData = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.GUILD_SUB_MASTER_MAX);

        if(subMasterMaxData != null)
        {
            m_subMasterMax = int.Parse(subMasterMaxData.value[0]);
        }

        SetText();

        ChangeMyRoomButtonColor(false);

        SetFocus();
    }

    /// <summary>
    /// Fills the fixed captions from the string table; SetWindow later relabels the apply button
    /// for the viewer's own profile.
    /// </summary>
    private void SetText()
    {
        JobTextLabel.text = StringTable.GetStringTable(StringTable.TableData.UIIngame143);

        RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.UIIngame171);

        GuildTextLabel.text = StringTable.GetStringTable(StringTable.TableData.UIIngame170);

        MessageTextLabel.text = StringTable.GetStringTable(StringTable.TableData.UIIngame169);

        ApplyButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.UIIngame173);

        TrustButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.UIIngame174);

        ExileButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.UIIngame175);

        CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.UIIngame176);

        MyRoomButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.UIIngame10780);

        SubMasterButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.UIIngame177);

        TotalPaymentTextLabel.text = StringTable.GetStringTable(StringTable.TableData.UIIngame192);

        InspectionTextLabel.text = StringTable.GetStringTable(StringTable.TableData.UIIngame194);
    }

    /// <summary>
    /// Starts the loading coroutine on this component; Create ignores the returned Coroutine.
    /// </summary>
    private Coroutine SetInfo(System.Action<GuildManager.Result> res, bool in_masterFlag, bool in_subMasterFlag, GuildMemberInfo in_info)
    {
        return StartCoroutine(setInfo(res,in_masterFlag,in_subMasterFlag,in_info));
    }

    /// <summary>
    /// Stores the inputs first, because the profile callback and SetWindow read the fields rather
    /// than the parameters.
    /// </summary>
    private IEnumerator setInfo(System.Action<GuildManager.Result> res, bool in_masterFlag, bool in_subMasterFlag, GuildMemberInfo in_info)
    {
        result = res;

        m_masterFlag = in_masterFlag;

        m_subMasterFlag = in_subMasterFlag;

        m_memberInfo = in_info;

        LeftTitleLabel.text = in_info.name;

        PlayerNoLabel.text = string.Format("ID：{0}",in_info.charactor_no);

        LevelLabel.text = in_info.lv.ToString();

        JobLabel.text = GlobalResources.GLOBAL_RESOURCES.jobData.GetFullName(in_info.job_no);

        // Shows guildName before the fetch, so the label holds the stale or null value until the
        // callback below overwrites it.
        GuildLabel.text = guildName;

        TotalPaymentLabel.text = CommonUtil.GetTextOfMoneyAmount(in_info.total_payment_new, false);

        CommonUtilBase.CreateConnectDialog();

        // Waits for the profile request; the callback replaces filtered words in the message,
        // shows the inspection amount, and substitutes a fixed text when release_enabled is set.
        yield return CommonApi.GetCharacterProfileStart((GetCharacterProfileRespons.CharacterProfileInfo prof)=>{

            MessageLabel.text = CommonUtilBase.ReplaceInvalidChars(GlobalResources.GLOBAL_RESOURCES.wordNGChatData.changeString(prof.message));

            InspectionLabel.text = CommonUtil.GetTextOfMoneyAmount(prof.inspection_index, false);

            if(prof.release_enabled)
            {
                InspectionLabel.text =  StringTable.GetStringTable(StringTable.TableData.UIIngame691);
            }

            guildName = prof.guild_name;

            GuildLabel.text = guildName;

        },m_memberInfo.charactor_no);

        // The connecting dialog stays up across the whole profile request and is removed only
        // after the request returns.
        CommonUtilBase.DeleteConnectDialog();

        // The viewed member counts as master when the guild's leader_no equals their number, and
        // as sub-master only when sub_leader_flg is exactly 1.
        m_member_master = (GuildManager.m_inst.guildMenu.m_guildInfo.leader_no == m_memberInfo.charactor_no);

        m_member_subMaster = (in_info.sub_leader_flg == 1);

        // Must run after both member role flags are set, since the button layout depends on them.
        SetWindow();

        // Runs last, so the room button stays disabled until every earlier step has finished.
        yield return MyRoomButtonCheck(m_memberInfo.charactor_no);
    }

    /// <summary>
    /// Chooses one of three layouts: the viewer's own profile, a viewer who is master or
    /// sub-master, or an ordinary viewer. Example: a master viewing a sub-master sees trust, exile
    /// and the sub-master button; a sub-master viewing another sub-master sees only exile, because
    /// the third sub-master case follows m_masterFlag.
    /// </summary>
    private void SetWindow()
    {
        // Own profile: the apply button becomes the leave button and stays enabled, and management
        // buttons and the room button are hidden.
        if(m_memberInfo.charactor_no == PlayerController.inst.fieldPlayer.playerNo)
        {
            myProfileFlag = true;

            ApplyButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.UIIngame669);

            CommonUtilBase.SetActiveRecursively(TrustButtonObj, false);

            CommonUtilBase.SetActiveRecursively(ExileButtonObj, false);

            CommonUtilBase.SetActiveRecursively(SubMasterButtonObj, false);

            ApplyButtonLabel.color   = Color.white;

            ApplyButtonBack.color    = Color.white;

            ApplyButtonBack.transform.parent.GetComponent<Collider>().enabled = true;

            MyRoomButtonLabel.transform.parent.gameObject.SetActive(false);
        }
        else if(m_masterFlag || m_subMasterFlag)
        {
            myProfileFlag = false;

            ApplyButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.UIIngame173);

            CommonUtilBase.SetActiveRecursively(TrustButtonObj, m_masterFlag);

            // Exile is offered for anyone except the guild leader.
            CommonUtilBase.SetActiveRecursively(ExileButtonObj, !m_member_master);

            if(m_member_master)
            {
                CommonUtilBase.SetActiveRecursively(SubMasterButtonObj, false);
            }
            else if(!m_member_subMaster)
            {
                CommonUtilBase.SetActiveRecursively(SubMasterButtonObj, true);
            }
            else
            {
                CommonUtilBase.SetActiveRecursively(SubMasterButtonObj, m_masterFlag);
            }

            // An existing friend cannot be sent another request, so the apply button is greyed and
            // its parent collider disabled to block clicks.
            if(FriendCheck(m_memberInfo.charactor_no))
            {
                ApplyButtonLabel.color   = OFF_BUTTON_COLOR;

                ApplyButtonBack.color = OFF_BUTTON_COLOR;

                ApplyButtonBack.transform.parent.GetComponent<Collider>().enabled = false;
            }
            else
            {
                ApplyButtonLabel.color   = Color.white;

                ApplyButtonBack.color    = Color.white;

                ApplyButtonBack.transform.parent.GetComponent<Collider>().enabled = true;
            }
        }
        else
        {
            myProfileFlag = false;

            ApplyButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.UIIngame173);

            CommonUtilBase.SetActiveRecursively(TrustButtonObj, false);

            CommonUtilBase.SetActiveRecursively(ExileButtonObj, false);

            CommonUtilBase.SetActiveRecursively(SubMasterButtonObj, false);

            // Same friend rule as above for viewers without management rights.
            if(FriendCheck(m_memberInfo.charactor_no))
            {
                ApplyButtonLabel.color   = OFF_BUTTON_COLOR;

                ApplyButtonBack.color = OFF_BUTTON_COLOR;

                ApplyButtonBack.transform.parent.GetComponent<Collider>().enabled = false;
            }
            else
            {
                ApplyButtonLabel.color   = Color.white;

                ApplyButtonBack.color    = Color.white;

                ApplyButtonBack.transform.parent.GetComponent<Collider>().enabled = true;
            }
        }

        // The sub-master button text toggles between grant and revoke according to the member's
        // current state, whichever branch ran above.
        if(!m_member_subMaster)
        {
            SubMasterButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.UIIngame177);
        }
        else
        {
            SubMasterButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.UIIngame178);
        }
    }

    /// <summary>
    /// Scans the guild menu's friend list for an entry whose inCharaNo matches. It returns early on
    /// the first match and returns false after a full scan with no match.
    /// </summary>
    private bool FriendCheck(int playerNo)
    {
        var num = 0;

        var val =  guildMenu.m_friendInfo;

        while(num < val.Length)
        {
            if(playerNo == val[num].inCharaNo)
            {
                return this;
            }

            num ++;
        }

        return false;
    }

    /// <summary>
    /// Leave-guild flow for the viewer's own profile. A master is shown a message and the dialog is
    /// restored, with no request sent. Anyone else sends RemoveGuildMember with their own number
    /// and an empty message.
    /// </summary>
    private IEnumerator GuildSecession()
    {
        if(m_masterFlag)
        {
            CommonUtilBase.SetActiveRecursively(this.gameObject, false);

            OkWindowExec.Create((bool res) =>
            {
                CommonUtilBase.SetActiveRecursively(this.gameObject, true);

                SetWindow();

            },StringTable.GetStringTable(StringTable.TableData.UIIngame669),StringTable.GetStringTable(StringTable.TableData.UIIngame711) + Module.gxm<string>(4014374308u) + StringTable.GetStringTable(StringTable.TableData.UIIngame712));

            yield break;
        }

        // Stays None if the callback never runs, which the check below treats as a failure.
        ServerApiResult s_result = ServerApiResult.None;

        CommonUtilBase.CreateConnectDialog();

        yield return CommonApi.RemoveGuildMemberStart((ServerApiResult res) =>
        {
            s_result = res;

        },m_memberInfo.charactor_no,string.Empty);

        CommonUtilBase.DeleteConnectDialog();

        // On failure the user sees an error, and confirming it closes the dialog with Close.
        if(s_result != ServerApiResult.GAMEAPIRESULT_OK)
        {
            OkWindowExec.Create((bool res) =>
            {
                result(GuildManager.Result.Close);

                DestroyImmediate(this.gameObject);

            },StringTable.GetStringTable(StringTable.TableData.UIIngame669),StringTable.GetStringTable(StringTable.TableData.UIIngame716));

            yield break;
        }

        // On success the OK dialog is created, and the chat message and room flag below are set
        // right away, without waiting for the user to confirm.
        OkWindowExec.Create((bool res) =>
        {
            result(GuildManager.Result.Close);

            DestroyImmediate(this.gameObject);

        },StringTable.GetStringTable(StringTable.TableData.UIIngame669),string.Format(StringTable.GetStringTable(StringTable.TableData.UIIngame715),guildMenu.m_guildInfo.name));

        // Reuses the success text for the system chat, with the guild name wrapped in extra fixed
        // text.
        Chat.AddSystemMessage(string.Format(StringTable.GetStringTable(StringTable.TableData.UIIngame715),Module.gxl<string>(3805026653u) + guildMenu.m_guildInfo.name + Module.gxn<string>(1417654376u)));

        // Marks the guild room as no longer open after leaving.
        NetManager.inst.isGuildRoomOpen = false;
    }

    /// <summary>
    /// Hides the dialog while the friend-request input is open. Cancelling restores it, and
    /// confirming sanitizes the message and sends the request; the dialog closes with Close only
    /// when FriendApplyTask calls back.
    /// </summary>
    private void FriendApply()
    {
        CommonUtilBase.SetActiveRecursively(this.gameObject, false);

        FriendInputExec.Create((bool res,string message)=>{

            if(!res)
            {
                CommonUtilBase.SetActiveRecursively(this.gameObject, true);

                SetWindow();

                return;
            }

            var bk_str = CommonUtilBase.ReplaceInvalidChars(message);

            FriendManager.m_inst.FriendApplyTask(m_memberInfo.charactor_no,m_memberInfo.name,bk_str,
                () =>
                {
                    result(GuildManager.Result.Close);

                    DestroyImmediate(this.gameObject);
                }
            );

        },StringTable.GetStringTable(StringTable.TableData.UIIngame173),string.Format(StringTable.GetStringTable(StringTable.TableData.UIIngame428),m_memberInfo.name),StringTable.GetStringTable(StringTable.TableData.UIIngame429) + Module.gxp<string>(1846979714u),StringTable.GetStringTable(StringTable.TableData.UIIngame431));
    }

    /// <summary>
    /// Asks the viewer for an exile message and, on confirm, runs GuildExileTask; cancelling
    /// restores the dialog.
    /// </summary>
    private void MemberExile()
    {
        CommonUtilBase.SetActiveRecursively(this.gameObject, false);

        FriendInputExec.Create((bool res,string message)=>{

            if(!res)
            {
                CommonUtilBase.SetActiveRecursively(this.gameObject, true);

                SetWindow();

                return;
            }

            // Half-width spaces are turned into full-width spaces before invalid characters are
            // replaced.
            var text = message.Replace(' ','　');

            var bk_str = CommonUtilBase.ReplaceInvalidChars(text);

            // Started through CommonUtilBase instead of this component, because this GameObject is
            // inactive at this point and Unity does not run coroutines started on inactive
            // objects.
            CommonUtilBase.StartCoroutine(GuildExileTask(() =>
                    {
                        CommonUtilBase.SetActiveRecursively(this.gameObject, true);
                    },
                    bk_str
                )
            );

        },StringTable.GetStringTable(StringTable.TableData.UIIngame175),string.Format(StringTable.GetStringTable(StringTable.TableData.UIIngame704),m_memberInfo.name),"「"+StringTable.GetStringTable(StringTable.TableData.UIIngame705),StringTable.GetStringTable(StringTable.TableData.UIIngame706));
    }

    /// <summary>
    /// Sends the removal request with the member's number and the message, then shows success or
    /// failure. Both outcomes report Update rather than Close, so the caller refreshes its member
    /// list whichever way the request went.
    /// </summary>
    private IEnumerator GuildExileTask(System.Action callBack,string message)
    {
        var bk_title = string.Empty;

        var bk_msg = string.Empty;

        ServerApiResult s_result = ServerApiResult.None;

        CommonUtilBase.CreateConnectDialog();

        yield return CommonApi.RemoveGuildMemberStart((ServerApiResult res) =>
        {
            s_result = res;

        },m_memberInfo.charactor_no,message);

        CommonUtilBase.DeleteConnectDialog();

        bk_title = StringTable.GetStringTable(StringTable.TableData.UIIngame175);

        if(s_result == ServerApiResult.GAMEAPIRESULT_OK)
        {
            bk_msg = string.Format(StringTable.GetStringTable(StringTable.TableData.UIIngame709),m_memberInfo.name);
        }
        else
        {
            bk_msg = StringTable.GetStringTable(StringTable.TableData.UIIngame708);
        }

        OkWindowExec.Create((bool res) =>
        {
            // The callback reactivates the dialog just before it is destroyed.
            callBack();

            result(GuildManager.Result.Update);

            DestroyImmediate(this.gameObject);

        },bk_title,bk_msg);
    }

    /// <summary>
    /// Asks the server to hand leadership to the viewed member, then shows a result dialog whose OK
    /// reports Close and destroys this dialog, whether or not the request succeeded.
    /// </summary>
    private IEnumerator MasterTrust(System.Action callBack)
    {
        var bk_title = string.Empty;

        var bk_msg = string.Empty;

        ServerApiResult s_result = ServerApiResult.None;

        CommonUtilBase.CreateConnectDialog();

        yield return CommonApi.GuildChangeMasterAsk((ServerApiResult res) =>
        {
            s_result = res;

        },m_memberInfo.charactor_no);

        CommonUtilBase.DeleteConnectDialog();

        if(s_result == ServerApiResult.GAMEAPIRESULT_OK)
        {
            bk_title = StringTable.GetStringTable(StringTable.TableData.UIIngame692);

            bk_msg = string.Format(StringTable.GetStringTable(StringTable.TableData.UIIngame701),m_memberInfo.name) +
                     Module.gxp<string>(4267194988u) +
                     StringTable.GetStringTable(StringTable.TableData.UIIngame702);
        }
        else
        {
            bk_title = StringTable.GetStringTable(StringTable.TableData.UIIngame698);

            bk_msg =  StringTable.GetStringTable(StringTable.TableData.UIIngame953);
        }

        OkWindowExec.Create((bool res) =>
        {
            callBack();

            result(GuildManager.Result.Close);

            DestroyImmediate(this.gameObject);

        },bk_title,bk_msg);
    }

    /// <summary>
    /// Grants or revokes sub-master in three steps: read the member's current scout and garage
    /// permissions, write new permissions, then set the sub-leader flag. Failure at the permission
    /// write shows an error and closes. Failure at the flag step writes the original permissions
    /// back before showing the error.
    /// </summary>
    private IEnumerator SubMasterSetEnable(bool _enable)
    {
        CommonUtilBase.CreateConnectDialog();

        ServerApiResult s_result = ServerApiResult.None;

        bool scout = false;

        bool garage = false;

        yield return CommonApi.GetGuildPermmisionStart((int no, bool in_scout, bool in_garage) =>
        {
            scout = in_scout;

            garage = in_garage;

        },m_memberInfo.charactor_no);

        yield return CommonApi.SetGuildPermmisionStart((ServerApiResult res) =>
        {
            s_result = res;

        },m_memberInfo.charactor_no,_enable || scout,_enable);

        if(s_result != ServerApiResult.GAMEAPIRESULT_OK)
        {
            // The connecting dialog opened at the start is removed on each exit path separately.
            CommonUtilBase.DeleteConnectDialog();

            var title = _enable ? StringTable.GetStringTable(StringTable.TableData.UIIngame676) : StringTable.GetStringTable(StringTable.TableData.UIIngame677);

            var content = _enable ? StringTable.GetStringTable(StringTable.TableData.UIIngame678) : StringTable.GetStringTable(StringTable.TableData.UIIngame679);

            OkWindowExec.Create((bool res) =>
            {
                result(GuildManager.Result.Close);

                DestroyImmediate(this.gameObject);

            },title,content);

            yield break;
        }

        yield return CommonApi.GuildSetSubLeader((ServerApiResult res) =>
        {
            s_result = res;

        },m_memberInfo.charactor_no,_enable?1:0);

        CommonUtilBase.DeleteConnectDialog();

        // A full success closes silently, with no confirmation dialog.
        if(s_result == ServerApiResult.GAMEAPIRESULT_OK)
        {
            result(GuildManager.Result.Close);

            DestroyImmediate(this.gameObject);

            yield break;
        }

        // Rollback to the permissions read earlier; its own result is ignored.
        yield return CommonApi.SetGuildPermmisionStart((ServerApiResult res) =>
        {
        },m_memberInfo.charactor_no,scout,garage);

        var bk_title = _enable ? StringTable.GetStringTable(StringTable.TableData.UIIngame676) : StringTable.GetStringTable(StringTable.TableData.UIIngame677);

        var bk_msg = _enable ? StringTable.GetStringTable(StringTable.TableData.UIIngame678) : StringTable.GetStringTable(StringTable.TableData.UIIngame679);

        OkWindowExec.Create((bool res) =>
        {
            result(GuildManager.Result.Close);

            DestroyImmediate(this.gameObject);

        },bk_title,bk_msg);
    }

    /// <summary>
    /// Each click runs as its own coroutine on this component.
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        StartCoroutine(OnClickTask(component));
    }

    /// <summary>
    /// Branches on the clicked child's name, compared with one fixed name per button, and handles
    /// only the first branch that matches.
    /// </summary>
    private IEnumerator OnClickTask(GameObject component)
    {
        var buttonName = component.name;

        if(buttonName == Module.gxm<string>(1674489716u))
        {
            // On the viewer's own profile this button means leaving the guild, so it asks for
            // confirmation first.
            if(myProfileFlag)
            {
                CommonUtilBase.SetActiveRecursively(this.gameObject, false);

                string content = string.Format(StringTable.GetStringTable(StringTable.TableData.UIIngame713), guildName) +
                                 Module.gxo<string>(913527427u) +
                                 StringTable.GetStringTable(StringTable.TableData.UIIngame714);

                YesNoExec.Create((bool res)=>{

                    if(!res)
                    {
                        CommonUtilBase.SetActiveRecursively(this.gameObject, true);

                        SetWindow();

                        return;
                    }

                    // The root is reactivated so this component can start the coroutine, and its
                    // children are hidden so nothing can be clicked while the request runs.
                    CommonUtilBase.SetActiveRecursively(this.gameObject, true);

                    CommonUtilBase.SetChildActiveRecursively(this.gameObject, false);

                    StartCoroutine(GuildSecession());

                },StringTable.GetStringTable(StringTable.TableData.UIIngame669),content);

                yield break;
            }

            FriendApply();
        }
        else if(buttonName == Module.gxn<string>(3735506498u))
        {
            CommonUtilBase.SetActiveRecursively(this.gameObject, false);

            // Leadership can only go to a member whose login_active is set; otherwise a message is
            // shown and the dialog is restored.
            if(!m_memberInfo.login_active)
            {
                OkWindowExec.Create((bool res) =>
                {
                    CommonUtilBase.SetActiveRecursively(this.gameObject, true);

                    SetWindow();

                },StringTable.GetStringTable(StringTable.TableData.UIIngame698),StringTable.GetStringTable(StringTable.TableData.UIIngame700));

                yield break;
            }

            string content = string.Format(StringTable.GetStringTable(StringTable.TableData.UIIngame693), m_memberInfo.name) +
                             Module.gxl<string>(3848437066u) +
                             StringTable.GetStringTable(StringTable.TableData.UIIngame694) +
                             StringTable.GetStringTable(StringTable.TableData.UIIngame695);

            YesNoExec.Create((bool res) =>
            {
                if(!res)
                {
                    CommonUtilBase.SetActiveRecursively(this.gameObject, true);

                    SetWindow();

                    return;
                }

                // Run through CommonUtilBase because this GameObject is still inactive here; the
                // callback reactivates it before the result dialog destroys it.
                CommonUtilBase.StartCoroutine(MasterTrust(()=>{

                    CommonUtilBase.SetActiveRecursively(this.gameObject, true);

                }));

            },StringTable.GetStringTable(StringTable.TableData.UIIngame692),content);
        }
        else if(buttonName == Module.gxl<string>(2109325997u))
        {
            MemberExile();
        }
        else if(buttonName == Module.gxp<string>(3959393481u))
        {
            // Close reports Back rather than Close, the same as the back key.
            result(GuildManager.Result.Back);

            DestroyImmediate(this.gameObject);
        }
        else if(buttonName == Module.gxo<string>(2224195938u))
        {
            StartCoroutine(EnterMyRoom());
        }
        else if(buttonName == Module.gxn<string>(2860127706u))
        {
            CommonUtilBase.SetActiveRecursively(this.gameObject, false);

            var subMasterCount = guildMenu.m_subMasterCount;

            string title = string.Empty;

            string content = string.Empty;

            // Granting needs an active login and a free slot. The message gives the first reason
            // that applies: with a cap of 2 and a count of 2, the cap message is shown with 2
            // filled in; with a count of 1 and the member offline, the offline message is shown.
            // Revoking has no pre-check.
            if(!m_member_subMaster)
            {
                if(!m_memberInfo.login_active || subMasterCount >= m_subMasterMax)
                {
                    if(subMasterCount < m_subMasterMax)
                    {
                        content = StringTable.GetStringTable(StringTable.TableData.UIIngame687);
                    }
                    else
                    {
                        content = string.Format(StringTable.GetStringTable(StringTable.TableData.UIIngame686), m_subMasterMax);
                    }

                    OkWindowExec.Create((bool res) =>
                    {
                        CommonUtilBase.SetActiveRecursively(this.gameObject, true);

                        SetWindow();

                    },StringTable.GetStringTable(StringTable.TableData.UIIngame676),content);

                    yield break;
                }

                title  = StringTable.GetStringTable(StringTable.TableData.UIIngame680);

                content = string.Concat(
                    string.Format(StringTable.GetStringTable(StringTable.TableData.UIIngame682), m_memberInfo.name),
                    Module.gxl<string>(636078490u),
                    StringTable.GetStringTable(StringTable.TableData.UIIngame695),
                    Module.gxl<string>(3848437066u),
                    StringTable.GetStringTable(StringTable.TableData.UIIngame683));
            }
            else
            {
                title = StringTable.GetStringTable(StringTable.TableData.UIIngame681);

                content = string.Concat(
                    string.Format(StringTable.GetStringTable(StringTable.TableData.UIIngame684), m_memberInfo.name),
                    Module.gxn<string>(4258195577u),
                    StringTable.GetStringTable(StringTable.TableData.UIIngame695),
                    Module.gxn<string>(1841482025u),
                    StringTable.GetStringTable(StringTable.TableData.UIIngame685));
            }

            YesNoExec.Create((bool res) =>
            {
                if(!res)
                {
                    CommonUtilBase.SetActiveRecursively(this.gameObject, true);

                    SetWindow();

                    return;
                }

                // Same pattern as leaving: the root becomes active so StartCoroutine works, and
                // its children stay hidden while the request runs.
                CommonUtilBase.SetActiveRecursively(this.gameObject, true);

                CommonUtilBase.SetChildActiveRecursively(this.gameObject, false);

                // The target state is the opposite of the member's current sub-master state.
                StartCoroutine(SubMasterSetEnable(!m_member_subMaster));

            },title,content);
        }

        yield break;
    }

    /// <summary>
    /// true makes the room button white and clickable with the enter caption; false greys it,
    /// disables its parent collider and switches to another caption.
    /// </summary>
    private void ChangeMyRoomButtonColor(bool flag)
    {
        if(flag)
        {
            MyRoomSprite.color = Color.white;

            MyRoomSprite.transform.parent.GetComponent<Collider>().enabled = true;

            MyRoomButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.UIIngame10780);

            MyRoomButtonLabel.color = Color.white;

            return;
        }

        MyRoomSprite.transform.parent.GetComponent<Collider>().enabled = false;

        MyRoomSprite.color = Color.gray;

        MyRoomButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.UIIngame540);

        MyRoomButtonLabel.color = Color.gray;
    }

    /// <summary>
    /// Raises the shared connection counter before the request and lowers it inside the callback.
    /// The button is enabled only when the member's room reports a Capacity above zero.
    /// </summary>
    private IEnumerator MyRoomButtonCheck(int playerNo)
    {
        ConnectCounter.GetInstance().PlusCount();

        yield return CommonApi.GetMyRoomBaseInfo((ServerApiResult result, MyRoomBaseInfo my_room_base_info) =>
        {
            ConnectCounter.GetInstance().MinusCount();

            ChangeMyRoomButtonColor(my_room_base_info.Capacity > 0);

        }, playerNo);
    }

    /// <summary>
    /// Asks for confirmation, then polls once per frame until the dialog object is destroyed, since
    /// a destroyed Unity object compares as false. Only a yes answer loads the member's room info,
    /// and the map change happens in that load's callback.
    /// </summary>
    private IEnumerator EnterMyRoom()
    {
        bool isEnter = false;

        var dialog = YesNoExec.Create((bool res) =>
        {
            isEnter = res;

        },StringTable.GetStringTable(StringTable.TableData.UIIngame10780),StringTable.GetStringTable(StringTable.TableData.UIIngame10782));

        while(dialog)
        {
            yield return null;
        }

        if(!isEnter) yield break;

        yield return MyRoomEdit.MyRoomEditManager.GetInstance().SetRoomInfo(()=>{

            CommonApi.MapChangeCharactorRoom(m_memberInfo.charactor_no);

        }, m_memberInfo.charactor_no, false);
    }

    /// <summary>
    /// The back key behaves exactly like the close button.
    /// </summary>
    public override void OnBackKey()
    {
        result(GuildManager.Result.Back);

        DestroyImmediate(this.gameObject);
    }

    /// <summary>
    /// Registers the buttons for focus navigation in this order: apply, room, trust, close, exile,
    /// sub-master. It runs in Awake, before SetWindow hides any of them, so the list always holds
    /// all six.
    /// </summary>
    private void SetFocus()
    {
        var lst = new List<GameObject>();

        lst.Add(ApplyButtonObj);

        lst.Add(MyRoomButtonLabel.transform.parent.gameObject);

        lst.Add(TrustButtonObj);

        lst.Add(CloseButtonLabel.transform.parent.gameObject);

        lst.Add(ExileButtonObj);

        lst.Add(SubMasterButtonObj);

        UIFocusableComponent.CreateAndSetFocus(lst.ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
    }
}
