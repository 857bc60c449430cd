/*
 * Shows one incoming or outgoing friend or guild mail in a popup, and runs the profile, reply,
 * protect, delete and close actions on it. Create instantiates the prefab and calls SetInfo, which
 * stores the mail, mode, protected count and result callback, fills the labels and runs SetText
 * last; Awake separately reads the protection cap and builds keyboard focus. Clicks arrive through
 * OnChildClick, which sets the m_isClickUpdate lock and routes by button object name to one
 * coroutine per action. Those coroutines call the server through CommonApi and show confirm or OK
 * dialogs. Each path that invokes m_Result then destroys this window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Window component on the mail detail prefab; SetInfo, OnClickTask and GetFocusObjList are
/// virtual, so derived windows can change setup, click routing and focus order.
/// </summary>
public class FriendMailWindow : UiPanelControl
{
    //--- Inspector ---

    [SerializeField] protected UILabel m_TitleLabel;
    [SerializeField] protected UILabel m_ReplyButtonLabel;
    [SerializeField] protected UILabel m_ProtectionButtonLabel;
    /// <summary>
    /// Delete button label; it is greyed with OFF_BUTTON_COLOR together with m_DeleteButtontBack
    /// whenever deletion is blocked.
    /// </summary>
    [SerializeField] protected UILabel m_DeleteButtontLabel;
    [SerializeField] protected UILabel m_CloseButtonLabel;
    [SerializeField] protected UILabel m_AddressTextLabel;
    [SerializeField] protected UILabel m_SubjectTextLabel;
    /// <summary>
    /// Sender or recipient button; SetInfo destroys it when the mail has no player name, otherwise
    /// its child AddressLabel shows that name.
    /// </summary>
    [SerializeField] protected GameObject m_AddressButton;
    [SerializeField] protected UILabel m_SubjectLabel;
    [SerializeField] protected GameObject m_ReplyButtonObj;
    [SerializeField] protected GameObject m_DeleteButtontObj;
    [SerializeField] protected UISprite m_DeleteButtontBack;
    [SerializeField] protected GameObject m_ProtectionButtonObj;
    /// <summary>
    /// Body panel; SetInfo writes the message into it and appends the item and timestamp lines, and
    /// its own focus targets head the focus list.
    /// </summary>
    [SerializeField] protected ItemDescPanel m_DescPanel;

    protected MailInfo m_MailInfo;                          //メールの情報
    /// <summary>
    /// Grey at RGB 121,121,121 with full alpha, used only to make the delete button look disabled.
    /// </summary>
    private readonly Color32 OFF_BUTTON_COLOR = new Color32(121, 121, 121, 255);
    /// <summary>
    /// Caller's callback; it receives Close, Back, Update or InfoUpdate.
    /// </summary>
    protected System.Action<MailMenuWindow.Result> m_Result;//結果クロージャ


    /// <summary>
    /// Cap on protected mails; it defaults to 30 and Awake replaces it with the first value of the
    /// MAIL_PROTECT_MAX constant when that entry exists.
    /// </summary>
    private int m_ProtectMax = 30;      // 保護メール最大数
    /// <summary>
    /// Supplied by the caller at creation and never changed here, so the cap check in ProtectTask
    /// uses the count as it was when the window opened.
    /// </summary>
    private int m_ProtectingCount;      // 保護中のメール数
    /// <summary>
    /// Set when SetInfo marks an unread incoming mail as read, so Close also sends InfoUpdate and
    /// the caller's list can refresh.
    /// </summary>
    protected bool m_UnreadFlag;        // 未読フラグ
    /// <summary>
    /// While true, OnChildClick ignores clicks; it is cleared by OnEnable, by unknown button names
    /// and by the dialog callbacks in the profile, protect and delete flows.
    /// </summary>
    protected bool m_isClickUpdate;     // クリック制限
    protected UIFocusableComponent m_FocusCom;  // フォーカス管理
    /// <summary>
    /// Friend and Guild are incoming mail, Transmission and GuildTransmission outgoing; this split
    /// decides labels, visible buttons and which reply and delete path runs.
    /// </summary>
    private MailMode m_MailMode;                //画面の状態

    //------------------------------------

    /// <summary>
    /// メールモード
    /// </summary>
    public enum MailMode
    {
        /// <summary>フレンドメール</summary>
        Friend,
        /// <summary>送信メール</summary>
        Transmission,
        /// <summary>ギルドメール</summary>
        Guild,
        /// <summary>ギルド送信メール</summary>
        GuildTransmission
    }

    //------------------------------------

    /// <summary>
    /// フレンドメール情報画面
    /// </summary>
    /// <param name="res">結果</param>
    /// <param name="info">一通の情報</param>
    /// <param name="mode">メールモード</param>
    /// <param name="protectingCount">保護中のメール数</param>
    /// <returns>FriendMailWindow</returns>
    public static FriendMailWindow Create(System.Action<MailMenuWindow.Result> res, MailInfo info, MailMode mode, int protectingCount)
    {
        // SetInfo must follow, because every handler reads m_MailInfo and m_Result.
        GameObject go = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, "Prefabs/4754_2/4724_0_1.prefab");
        FriendMailWindow win = go.GetComponent<FriendMailWindow>();
        win.SetInfo(res, info, mode, protectingCount);
        return win;
    }

    //---- ビルトイン関数 ----
    protected override void Awake()
    {
        base.Awake();

        // 保護メールの最大数を取得
        ConstElement element = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.MAIL_PROTECT_MAX);
        if(element != null)
        {
            m_ProtectMax = int.Parse(element.value[0]);
        }

        // Local Z is reset to 0 here, and SetInfo repeats it.
        UIExtension.SetLocalPosZ(this.transform, 0);
        // Focus is built from GetFocusObjList at this point, so it covers the buttons as they
        // exist when Awake runs.
        SetFocus();
    }

    /// <summary>
    /// 表示文章の設定
    /// </summary>
    private void SetText()
    {
        //返信ボタンの文章
        if(m_MailInfo.is_conserve || m_MailInfo.is_failed)
        {
            m_ReplyButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.RESEND_MAIL);
        }
        else
        {
            m_ReplyButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.REPLY);
        }

        //LABEL
        m_ProtectionButtonLabel.text = StringTable.GetStringTable(m_MailInfo.protected_flg ? StringTable.TableData.PROTECT_CANCEL : StringTable.TableData.PROTECTION);
        m_DeleteButtontLabel.text = StringTable.GetStringTable(StringTable.TableData.DELETE);
        m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CLOSE_1);
        m_SubjectTextLabel.text = StringTable.GetStringTable(StringTable.TableData.SUBJECT);

        //タイトル
        if(m_MailMode == MailMode.Friend || m_MailMode == MailMode.Transmission)
        {
            m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.FRIEND_MAIL);
        }
        else
        {
            m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_MAIL);
        }

        // 受信メールは差出人、送信メールは宛先
        if(m_MailMode == MailMode.Friend || m_MailMode == MailMode.Guild)
        {
            m_AddressTextLabel.text = StringTable.GetStringTable(StringTable.TableData.SENDER);
        }
        else
        {
            m_AddressTextLabel.text = StringTable.GetStringTable(StringTable.TableData.DESTINATION);

            if(m_MailInfo.is_conserve || m_MailInfo.is_failed)
            {
                m_TitleLabel.text = m_TitleLabel.text + StringTable.GetStringTable(StringTable.TableData.REDEMPTION_MAIL);
            }
            else
            {
                m_TitleLabel.text = m_TitleLabel.text + StringTable.GetStringTable(StringTable.TableData.SENT_MAIL);
            }
        }
    }

    /// <summary>
    /// 外部からデータ取得
    /// </summary>
    /// <param name="res">成否クロージャ</param>
    /// <param name="info">情報</param>
    /// <param name="mode">メールモード</param>
    /// <param name="protectingCount">保護中のメール数</param>
    protected virtual void SetInfo(System.Action<MailMenuWindow.Result> res, MailInfo info, MailMode mode, int protectingCount)
    {
        UIExtension.SetLocalPosZ(this.transform, 0);
        m_ProtectingCount = protectingCount;

        m_Result = res;
        m_MailInfo = info;

        // 外部から
        m_MailMode = mode;

        // 表示テキスト
        if (string.IsNullOrEmpty(m_MailInfo.player_name))
        {
            Destroy(m_AddressButton);
        }
        else
        {
            // The name goes into the button's child named AddressLabel.
            m_AddressButton.transform.Find("AddressLabel").GetComponent<UILabel>().text = m_MailInfo.player_name;
        }

        m_SubjectLabel.text = m_MailInfo.title;
        m_DescPanel.DescText = m_MailInfo.messsage;

        // desc collects optional item and timestamp blocks; each block starts and ends with a
        // newline, and desc is appended to the body only when non-empty.
        string desc = string.Empty;

        // 添付アイテム
        if (m_MailInfo.group == MailGroup.GuildReceive &&
            info.src_append_item_no > 0 &&
            info.appended_item_count > 0)
        {
            // The item master supplies the display name jpName.
            ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(info.src_append_item_no);
            desc = desc + Environment.NewLine + string.Format("{0}{1}{2}個", StringTable.GetStringTable(StringTable.TableData.ATTACHED_ITEM), itemElement.jpName, info.appended_item_count) + Environment.NewLine;
        }
        else if (info.src_append_item_no > 0 &&
            info.appended_item_count <= 0)
        {
            ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(info.src_append_item_no);
            desc = desc + Environment.NewLine + string.Format(StringTable.GetStringTable(StringTable.TableData.RECEIVED_ITEM), itemElement.jpName) + Environment.NewLine;
        }

        // 送信日時
        if (info.create_time.Ticks > 0)
        {
            desc = desc + Environment.NewLine + StringTable.GetStringTable(StringTable.TableData.GREGORIAN_CALENDAR) + ":" + info.create_time.ToString("yyyy年MM月dd日 HH時mm分ss秒") + Environment.NewLine;
        }

        if (desc != string.Empty)
        {
            // desc itself begins with a newline, so this extra one leaves a blank line between the
            // body and the extras.
            m_DescPanel.DescText += Environment.NewLine + desc;
        }

        // Protect state, the delete lock and read marking apply only to incoming mail.
        if (m_MailMode == MailMode.Friend ||
            m_MailMode == MailMode.Guild)
        {
            // 保護中のメールは削除不可
            if (m_MailInfo.protected_flg)
            {
                // Disabling the collider is what blocks clicks; the colours only signal it, as in
                // DeleteButtonOffMode.
                m_DeleteButtontObj.GetComponent<Collider>().enabled = false;
                m_DeleteButtontLabel.color = OFF_BUTTON_COLOR;
                m_DeleteButtontBack.color = OFF_BUTTON_COLOR;
                m_ProtectionButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.PROTECT_CANCEL);
            }

            // 未読メールは既読にする
            if (!m_MailInfo.is_already_read)
            {
                // Marks the mail read through MailGainItemStart with an empty callback, so the
                // result is not checked. Compared with the calls in ProtectTask, the last two
                // arguments are null and true.
                m_UnreadFlag = true;
                CommonApi.MailGainItemStart(delegate (ServerApiResult result) { }, m_MailInfo.group, m_MailInfo.mail_no, null, true);
            }
        }
        else
        {
            // 送信メールは保護するボタンを非表示
            m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.SEND_MAIL);
            m_ProtectionButtonObj.SetActive(false);

            // 送信済みメールは返信ボタンを非表示
            if (!m_MailInfo.is_conserve && !m_MailInfo.is_failed)
            {
                m_ReplyButtonObj.SetActive(false);
            }
        }

        // テキストデータ表示
        SetText();
    }


    ///--------------------------------------------
    ///プロフィール
    protected IEnumerator ProfileExec()
    {
        // Filled by the profile callback: name and number come from the mail, job and level from
        // the server response.
        BlackListSearchWindow.OPCInfo player = new BlackListSearchWindow.OPCInfo();

        // プロフィール情報取得
        yield return CommonApi.GetCharacterProfileStart(
                    delegate (GetCharacterProfileRespons.CharacterProfileInfo prof)
                    {
                        player.name = m_MailInfo.player_name;
                        player.playerNo = m_MailInfo.player_no;
                        player.jobNo = prof.job_no;
                        player.level = prof.level;
                    },
                    m_MailInfo.player_no);

        // A null message becomes empty before it is passed to the report.
        string reportMessage = string.IsNullOrEmpty(m_MailInfo.messsage) ? string.Empty : m_MailInfo.messsage;
        BlackListDetailWindow detailWindow = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, "CommonGUI/BlackListDetailWindow.prefab").GetComponent<BlackListDetailWindow>();
        detailWindow.Player = player;


        // The first callback opens the report flow for the mail's player with this mail's text and
        // the detail window. The second callback runs when the detail window is left: it shows
        // this window again, clears the click lock and destroys the detail window.
        StartCoroutine(detailWindow.Init(
        delegate (GameObject window)
        {
            GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/4944_0/4924_3.prefab"));
            obj.GetComponent<BlackListManager>().OpenReport(m_MailInfo.player_no, reportMessage, m_MailInfo.player_name, window);
        },
        delegate (GameObject window)
        {
            gameObject.SetActive(true);
            m_isClickUpdate = false;
            Destroy(window);
        }
        ));

        // This window stays hidden while the detail window is up; showing it again from the second
        // callback also runs OnEnable.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 返信
    /// </summary>
    protected IEnumerator ReplyExec()
    {
        // Hidden while composing; each branch's callback either passes Close on and destroys this
        // window, or shows it again.
        CommonUtilBase.SetActiveRecursively(gameObject, false);

        // 返信処理分け
        if (m_MailMode == MailMode.Friend)
        {
            // フレンドメール返信
            System.Action<MailMenuWindow.Result> Cr = delegate (MailMenuWindow.Result result)
            {
                if (result == MailMenuWindow.Result.Close)
                {
                    m_Result(MailMenuWindow.Result.Close);
                    Destroy(gameObject);
                }
                else
                {
                    CommonUtilBase.SetActiveRecursively(gameObject, true);
                    // On return, a saved mail keeps the protection button hidden.
                    if (m_MailInfo.is_conserve)
                    {
                        m_ProtectionButtonObj.SetActive(false);
                    }
                }
            };

            if (m_MailInfo.isConverseAttachmentMail)
            {
                MailMakeWindow.Create(Cr, m_MailInfo);
            }
            else
            {
                MailMakeWindow2 win2 = MailMakeWindow2.Create(Cr);
                win2.address_pull_down_selection = StringTable.GetStringTable(StringTable.TableData.REPLY_DESTINATION_23);
                win2.subject_input_text = m_MailInfo.title;
                win2.message_input_text = m_MailInfo.messsage;
            }
        }
        else if ((m_MailMode == MailMode.Transmission || m_MailMode == MailMode.GuildTransmission) &&
            m_MailInfo.is_conserve)
        {
            // 再送メール
            System.Action<MailMenuWindow.Result> Cr = delegate (MailMenuWindow.Result result)
            {
                if (result == MailMenuWindow.Result.Close)
                {
                    m_Result(MailMenuWindow.Result.Close);
                    Destroy(gameObject);
                }
                else
                {
                    CommonUtilBase.SetActiveRecursively(gameObject, true);
                    if (m_MailInfo.is_conserve)
                    {
                        m_ProtectionButtonObj.SetActive(false);
                    }
                }
            };

            // The composer is built from its resource path and the callback assigned afterwards,
            // unlike MailMakeWindow2.Create in the friend branch.
            MailMakeWindow2 win2 = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, MailMakeWindow2.kResourcePath).GetComponent<MailMakeWindow2>();
            win2.call_back = Cr;
            win2.address_pull_down_selection = StringTable.GetStringTable(StringTable.TableData.RETURN_DEST_5);
            win2.subject_input_text = m_MailInfo.title;
            win2.mail_no = (int)m_MailInfo.mail_no;
            win2.message_input_text = m_MailInfo.messsage;
            win2.is_failed = m_MailInfo.is_failed;
        }
        else if (m_MailMode == MailMode.Guild)
        {
            // ギルドメール返信
            System.Action<MailMenuWindow.Result> Cr = delegate (MailMenuWindow.Result result)
            {
                if (result == MailMenuWindow.Result.Close)
                {
                    m_Result(MailMenuWindow.Result.Close);
                    Destroy(gameObject);
                }
                else
                {
                    CommonUtilBase.SetActiveRecursively(gameObject, true);
                }
            };

            MailMakeWindow2 win2 = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, MailMakeWindow2.kResourcePath).GetComponent<MailMakeWindow2>();
            win2.call_back = Cr;
            win2.address_pull_down_selection = StringTable.GetStringTable(StringTable.TableData.RETURN_DEST_5);
            win2.subject_input_text = m_MailInfo.title;
            win2.message_input_text = MailMakeWindow.ReplyTextSetting(m_MailInfo.messsage);
        }
        else
        {
            // 送信済みメールの本文で新規作成
            MailMakeWindow.Create(delegate (MailMenuWindow.Result result)
            {
                if (result == MailMenuWindow.Result.Close)
                {
                    m_Result(MailMenuWindow.Result.Close);
                    Destroy(gameObject);
                }
                else
                {
                    CommonUtilBase.SetActiveRecursively(gameObject, true);
                }
            }, m_MailInfo.messsage, string.Empty);
        }

        yield break;
    }

    ///--------------------------------------------
    /// <summary>
    /// 保護するボタン
    /// </summary>
    protected IEnumerator ProtectExec()
    {
        // protect is true when the mail is not yet protected, so one button toggles both ways.
        bool protect = m_MailInfo.protected_flg == false;

        // 保護するか確認
        if (protect == true)
        {
            YesNoExec.Create(
                delegate (bool res)
                {
                    // The click lock clears on either answer; only Yes starts the server task.
                    m_isClickUpdate = false;
                    if (res)
                    {
                        StartCoroutine(ProtectTask(true));
                    }
                },
                StringTable.GetStringTable(StringTable.TableData.PROTECTION),
                StringTable.GetStringTable(StringTable.TableData.PROTECT_6)
            );
        }
        else
        {
            YesNoExec.Create(
                delegate (bool res)
                {
                    m_isClickUpdate = false;
                    if (res)
                    {
                        StartCoroutine(ProtectTask(false));
                    }
                },
                StringTable.GetStringTable(StringTable.TableData.PROTECT_CANCEL),
                StringTable.GetStringTable(StringTable.TableData.PROTECT_CANCEL_1)
            );
        }
        yield break;
    }

    private IEnumerator ProtectTask(bool protect)
    {
        ServerApiResult s_res;

        string title = "";
        string body = "";

        // The connecting dialog opens before any check, and every path removes it before showing a
        // result.
        CommonUtilBase.CreateConnectDialog();
        // Starts as FAIL, so a callback that never fires counts as failure.
        s_res = ServerApiResult.GAMEAPIRESULT_FAIL;

        // 保護ボタン押下
        if (protect == true)
        {
            // 保護最大数に達していた場合
            if (m_ProtectingCount >= m_ProtectMax)
            {
                CommonUtilBase.DeleteConnectDialog();
                CommonUtilBase.SetActiveRecursively(gameObject, false);

                OkWindowExec.Create(
                    delegate (bool res)
                    {
                        CommonUtilBase.SetActiveRecursively(gameObject, true);
                    },
                    StringTable.GetStringTable(StringTable.TableData.PROTECT_FAILED),
                    StringTable.GetStringTable(StringTable.TableData.PROTECT_MAIL_MAX)
                );
                yield break;
            }

            // The third argument true requests protection; the unprotect branch passes false.
            yield return CommonApi.MailGainItemStart(
            (x) =>
            {
                s_res = x;
            },
            this.m_MailInfo.group,
            this.m_MailInfo.mail_no,
            true,
            null);

            if (s_res == ServerApiResult.GAMEAPIRESULT_OK)
            {
                title = StringTable.GetStringTable(StringTable.TableData.PROTECT_COMPLETE);
                body = StringTable.GetStringTable(StringTable.TableData.PROTECT_7);
            }
            else
            {
                title = StringTable.GetStringTable(StringTable.TableData.PROTECT_FAILED);
                body = StringTable.GetStringTable(StringTable.TableData.PROTECT_FAILED_1);
            }
        }
        else
        {
            yield return CommonApi.MailGainItemStart(
            (x) =>
            {
                s_res = x;
            },
            this.m_MailInfo.group,
            this.m_MailInfo.mail_no,
            false,
            null);

            if (s_res == ServerApiResult.GAMEAPIRESULT_OK)
            {
                title = StringTable.GetStringTable(StringTable.TableData.PROTECT_CANCEL);
                body = StringTable.GetStringTable(StringTable.TableData.PROTECT_CANCEL_2);
            }
            else
            {
                title = StringTable.GetStringTable(StringTable.TableData.PROTECT_CANCEL_FAILED);
                body = StringTable.GetStringTable(StringTable.TableData.PROTECT_CANCEL_FAILED_1);
            }
        }

        CommonUtilBase.DeleteConnectDialog();
        // After a result the window hides. On OK it reports InfoUpdate and is destroyed, on
        // success and failure alike, so the caller can reload the mail's state.
        CommonUtilBase.SetActiveRecursively(gameObject, false);

        // お知らせ表示
        OkWindowExec.Create(
            delegate(bool res)
            {
                m_Result(MailMenuWindow.Result.InfoUpdate);
                Destroy(gameObject);
            },
            title,
            body
        );
    }

    ///--------------------------------------------
    /// 削除
    protected IEnumerator DeleteExec()
    {
        // Same confirm pattern as protecting: the lock clears on either answer and DeleteTask
        // starts only on Yes.
        YesNoExec.Create(
            delegate (bool res)
            {
                m_isClickUpdate = false;
                if (res)
                {
                    StartCoroutine(DeleteTask());
                }
            },
            StringTable.GetStringTable(StringTable.TableData.DELETE),
            StringTable.GetStringTable(StringTable.TableData.DELETE_ANSWER_6)
        );
        yield break;
    }

    /// <summary>
    /// 項目削除タスク
    /// </summary>
    private IEnumerator DeleteTask()
    {
        CommonUtilBase.CreateConnectDialog();

        // 送信失敗メール
        if ((m_MailMode == MailMode.Transmission || m_MailMode == MailMode.GuildTransmission) &&
            m_MailInfo.is_failed)
        {
            CommonUtilBase.DeleteConnectDialog();
            CommonUtilBase.SetActiveRecursively(gameObject, false);

            MailMenuWindow.DeleteConserveMail(MailMenuWindow.ConserveType.Failed, (int)m_MailInfo.mail_no);

            OkWindowExec.Create(
                delegate (bool res)
                {
                    m_Result(MailMenuWindow.Result.Update);
                    Destroy(gameObject);
                },
                StringTable.GetStringTable(StringTable.TableData.SUCCESS),
                StringTable.GetStringTable(StringTable.TableData.ERROR_5)
            );
        }
        // 保存メール
        else if (m_MailInfo.is_conserve)
        {
            CommonUtilBase.DeleteConnectDialog();
            CommonUtilBase.SetActiveRecursively(gameObject, false);

            MailMenuWindow.DeleteConserveMail(MailMenuWindow.ConserveType.Conserve, (int)m_MailInfo.mail_no);

            OkWindowExec.Create(
                delegate (bool res)
                {
                    m_Result(MailMenuWindow.Result.Update);
                    Destroy(gameObject);
                },
                StringTable.GetStringTable(StringTable.TableData.SUCCESS),
                StringTable.GetStringTable(StringTable.TableData.ERROR_5)
            );
        }
        else
        {
            // Server-held mail starts as FAIL. On error the window comes back after OK and stays
            // open; on success it reports Update and closes.
            ServerApiResult s_res = ServerApiResult.GAMEAPIRESULT_FAIL;

            yield return CommonApi.MailDeleteStart
            (
                delegate (ServerApiResult res)
                {
                    s_res = res;
                },
                m_MailInfo.group,
                m_MailInfo.mail_no
            );

            CommonUtilBase.DeleteConnectDialog();
            CommonUtilBase.SetActiveRecursively(gameObject, false);

            // エラー
            if (s_res != ServerApiResult.GAMEAPIRESULT_OK)
            {
                OkWindowExec.Create(
                    delegate (bool res)
                    {
                        CommonUtilBase.SetActiveRecursively(gameObject, true);
                    },
                    StringTable.GetStringTable(StringTable.TableData.ERROR_3),
                    StringTable.GetStringTable(StringTable.TableData.ERROR_4)
                );
                // Waits one frame after the error dialog is created.
                yield return null;
            }
            else
            {
                OkWindowExec.Create(
                    delegate (bool res)
                    {
                        m_Result(MailMenuWindow.Result.Update);
                        Destroy(gameObject);
                    },
                    StringTable.GetStringTable(StringTable.TableData.SUCCESS),
                    StringTable.GetStringTable(StringTable.TableData.ERROR_5)
                );
            }
        }
    }

    /// <summary>
    /// 削除ボタン押下不可能モード関数
    /// </summary>
    protected void DeleteButtonOffMode()
    {
        // Same lock as for protected mail in SetInfo: the collider off blocks clicks and the
        // colours signal it.
        m_DeleteButtontObj.GetComponent<Collider>().enabled = false;
        m_DeleteButtontLabel.color = OFF_BUTTON_COLOR;

        m_DeleteButtontBack.color = OFF_BUTTON_COLOR;
    }

    /// <summary>
    /// 閉じる
    /// </summary>
    protected IEnumerator Close()
    {
        // Back is always sent. If SetInfo marked an unread mail as read, InfoUpdate follows, and
        // then the window is destroyed.
        m_Result(MailMenuWindow.Result.Back);

        if (m_UnreadFlag == true)
        {
            m_Result(MailMenuWindow.Result.InfoUpdate);
        }

        Destroy(gameObject);
        yield break;
    }

    //--- UI Control ---

    public override void OnChildClick(GameObject component)
    {
        // One action runs at a time; the lock set here is cleared by that action's dialog
        // callbacks, by OnEnable or by the default case.
        if (m_isClickUpdate == true)
        {
            return;
        }
        m_isClickUpdate = true;

        StartCoroutine(OnClickTask(component));
    }

    protected virtual IEnumerator OnClickTask(GameObject component)
    {
        // Dispatch goes by the clicked GameObject's name, so renaming a button in the prefab makes
        // its click fall to the default case.
        switch (component.name)
        {

            case "ObjectButton":
                yield return ProfileExec();                       // 開始
                break;
            case "Btn_Reply":
                yield return ReplyExec();                       // 開始
                break;
            case "Btn_Protect":
                yield return ProtectExec();                     // 開始
                break;
            case "Btn_Delete":
                yield return DeleteExec();                      // 開始
                break;
            case "Btn_Close":
                yield return Close();
                break;
            default:
                m_isClickUpdate = false;
                break;
        }
    }

    /// <summary>
    /// Showing the window again, as ProfileExec's second callback does, clears the click lock.
    /// </summary>
    void OnEnable()
    {
        m_isClickUpdate = false;        // 初見でアップデート
    }

    /// <summary>
    /// バック
    /// </summary>
    public override void OnBackKey()
    {
        // The back key does nothing while an overlay panel exists; otherwise it closes without
        // checking the click lock.
        if (OverlayUiPanelControl.isExist)
        {
            return;
        }

        StartCoroutine(Close());
    }

    /// <summary>
    /// フォーカス設定
    /// </summary>
    protected void SetFocus()
    {
        // Vertical focus runs over GetFocusObjList; the cancel key moves focus to the close button
        // rather than closing.
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.VERTICAL, gameObject);
        m_FocusCom.onCancelKeyAction = () =>
        {
            m_FocusCom.SelectObject(m_CloseButtonLabel.transform.parent.gameObject, false);
        };
    }

    /// <summary>
    /// フォーカスリスト
    /// </summary>
    /// <returns></returns>
    protected virtual List<GameObject> GetFocusObjList()
    {
        // List order sets vertical navigation: body targets first, then address, reply, protect,
        // delete and close.
        List<GameObject> focusObjList = new List<GameObject>();
        focusObjList.AddRange(m_DescPanel.GetFocusObjList());                           // 本文
        focusObjList.Add(m_AddressButton);                 // プロフィール
        focusObjList.Add(m_ReplyButtonObj);                             // 返信
        focusObjList.Add(m_ProtectionButtonObj);                   // 保護
        focusObjList.Add(m_DeleteButtontObj);                           // 削除
        // The close button is the label's parent, the same object the cancel key selects.
        focusObjList.Add(m_CloseButtonLabel.transform.parent.gameObject);           // 閉じる
        return focusObjList;
    }
}
