/*
 * Runs a mail composition window. It labels its UI from the string table and lets the user choose
 * recipients through a pull-down or a friend picker. It then passes subject, body and recipients
 * to a confirmation window for sending, to the draft store, or back to the caller on close. Child
 * clicks are gated by m_isClickUpdate, so further clicks are ignored until a dialog callback,
 * OnEnable or an unmatched name clears it. Opening a picker or confirmation window deactivates
 * this GameObject, and that window's callback reactivates or destroys it. Start fetches guild info
 * asynchronously to decide whether the pull-down or the free-address button is shown.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class MailMakeWindow2 : UiPanelControl
{
    [SerializeField] UILabel m_title_label;
    [SerializeField] UILabel m_address_label;
    /// <summary>
    /// Not serialized; PullDownInit finds it among the children at runtime.
    /// </summary>
    PullDownListButton m_pull_down;
    [SerializeField] UILabel m_address_input_label;
    [SerializeField] UILabel m_subject_label;
    [SerializeField] UILabel m_transmission_button_label;
    [SerializeField] UILabel m_reset_button_label;
    [SerializeField] UILabel m_conserve_button_label;
    [SerializeField] UILabel m_close_button_label;
    [SerializeField] InputCheck m_message_input;
    [SerializeField] InputCheck m_subject_input;
    /// <summary>
    /// Rebuilt by UpdateFocus, which destroys any previous instance first.
    /// </summary>
    UIFocusableComponent m_focus;

    public bool is_failed {set {m_is_failed = value;}}
    public int mail_no {set {m_mail_no = value;}}
    public Action<MailMenuWindow.Result> call_back {set {m_call_back = value;}}
    /// <summary>
    /// May be set before Start has run, so it initializes the pull-down lazily to give SelectBar a
    /// target.
    /// </summary>
    public string address_pull_down_selection
    {
        set
        {
            if (m_pull_down == null)
            {
                PullDownInit();
            }
            m_pull_down.SelectBar(value);
        }
    }
    public string subject_input_text { set { m_subject_input.text = value; } }
    public string message_input_text { set { m_message_input.text = value; } }

    MailGroup m_selectGroup;
    /// <summary>
    /// Starts as an empty array rather than null, so the Length checks in TransmissionMail and
    /// SelectFriendsCallBack need no null test.
    /// </summary>
    MailMultiAddressSelectBar.BarMetaData[] m_select_friends = new MailMultiAddressSelectBar.BarMetaData[0];
    MailMultiAddressSelectWindow m_address_select_window;
    bool m_is_failed;
    public static readonly string kResourcePath = "MailWindow/MakeMailWindow";

    /// <summary>
    /// Set when a click starts an action and cleared by that action's dialog callback, by OnEnable,
    /// or when no button name matches.
    /// </summary>
    bool m_isClickUpdate = false;
    int m_mail_no;
    Action<MailMenuWindow.Result> m_call_back;

    /// <summary>
    /// Instantiates the prefab under the UI root and stores the result callback used by Close,
    /// ConserveMail and TransmissionComplite.
    /// </summary>
    public static MailMakeWindow2 Create(Action<MailMenuWindow.Result> res)
    {
        MailMakeWindow2 mailWindow2 = default(MailMakeWindow2);
        GameObject go = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, kResourcePath);
        mailWindow2 = go.GetComponent<MailMakeWindow2>();
        mailWindow2.m_call_back = res;
        return mailWindow2;
    }

    protected override void Awake()
    {
        base.Awake(); // 基底クラスの処理を挟む

        m_title_label.text = StringTable.GetStringTable(StringTable.TableData.bb_erai_tuusin_seisei);
        m_address_label.text = StringTable.GetStringTable(StringTable.TableData.bb_erai_tuusin_atesaki);
        m_transmission_button_label.text = StringTable.GetStringTable(StringTable.TableData.bb_erai_soushinn);
        m_reset_button_label.text = StringTable.GetStringTable(StringTable.TableData.bb_erai_haki);
        m_conserve_button_label.text = StringTable.GetStringTable(StringTable.TableData.bb_erai_hozonn);
        m_close_button_label.text = StringTable.GetStringTable(StringTable.TableData.bb_erai_menu_tojiru);
        m_message_input.m_placeholderText = StringTable.GetStringTable(StringTable.TableData.bb_erai_tuusin_honnbunn);
        m_address_input_label.text = StringTable.GetStringTable(StringTable.TableData.bb_erai_tuusin_atesaki_free);
        m_subject_label.text = StringTable.GetStringTable(StringTable.TableData.bb_erai_tuusin_ittyoumei);

        // The body text's default value uses the same prompt string as its placeholder.
        m_message_input.defaultText = StringTable.GetStringTable(StringTable.TableData.bb_erai_tuusin_honnbunn);
        // ConserveMail saves drafts with the literal FriendReceive group, not with this field.
        m_selectGroup = MailGroup.FriendReceive;
    }

    void Start()
    {
        // UpdateFocus reads the pull-down's focus list, so the pull-down must be initialized
        // before it runs.
        if (m_pull_down == null)
        {
            PullDownInit();
        }

        UpdateFocus();
        // The connect dialog stays up until the guild info callback deletes it.
        CommonUtilBase.CreateConnectDialog();

        // ギルドリーダーが居れば、プルダウンを有効にする
        CommonApi.GetGuildInfoStart((GuildInfo guild_info, GuildMemberInfo[] member_infos) => {
            // A guild with a leader shows the pull-down. Otherwise the free-address button (the
            // label's parent) is shown instead, and initial focus goes to whichever one is
            // visible.
            bool is_relations_build = guild_info.leader_no > 0;

            this.m_pull_down.gameObject.SetActive(is_relations_build);
            this.m_address_input_label.transform.parent.gameObject.SetActive(!is_relations_build);

            m_focus.SelectObject(is_relations_build ? this.m_pull_down.gameObject : this.m_address_input_label.transform.parent.gameObject, false);

            CommonUtilBase.DeleteConnectDialog();
        }, 0, false);
    }

    private void PullDownInit()
    {
        if (m_pull_down == null)
        {
            m_pull_down = this.gameObject.GetComponentInChildren<PullDownListButton>();
        }

        // Entry order is free, friend, guild member. OnSelectionChange and TransmissionMail
        // compare the selected text against these same strings.
        var meta_data = new System.Collections.Generic.List<string>
        {
            StringTable.GetStringTable(StringTable.TableData.bb_erai_tuusin_atesaki_free),
            StringTable.GetStringTable(StringTable.TableData.bb_erai_tuusin_atesaki_friend),
            StringTable.GetStringTable(StringTable.TableData.bb_erai_tuusin_atesaki_guildmenber)
        };

        m_pull_down.Init(meta_data, this.OnSelectionChange);
    }

    /// <summary>
    /// Opens the friend picker and hides this window. The picker's callback clears the click flag
    /// and writes the chosen names into the free-address label.
    /// </summary>
    IEnumerator AddressInput()
    {
        // 宛先を選択する
        m_address_select_window = MailMultiAddressSelectWindow.CreateInFriends((MailMultiAddressSelectBar.BarMetaData[] result) =>
        {
            m_isClickUpdate = false;
            SelectFriendsCallBack(result, m_address_input_label);
        });
        this.gameObject.SetActive(false);
        yield break;
    }

    IEnumerator TransmissionMail()
    {
        // Chosen friends take precedence. For example, with two friends picked, friends mode is
        // used whatever the pull-down shows.
        if (m_select_friends.Length > 0)
        {
            // 通信先選択したので通信する
            var window = MailMultiTransmissionConfirmationWindow.CreateInFriendsMode(TransmissionComplite, m_subject_input.text, m_message_input.text, m_select_friends);
            window.is_failed = m_is_failed;
            window.mail_no = m_mail_no;
            // The click flag stays set here. TransmissionComplite either destroys the window or
            // reactivates it, and reactivation clears the flag through OnEnable.
            this.gameObject.SetActive(false);
        }
        else if (m_pull_down.ButtonLabel.text == StringTable.GetStringTable(StringTable.TableData.bb_erai_tuusin_atesaki_guildmenber))
        {
            var window = MailMultiTransmissionConfirmationWindow.CreateInGuildMode(TransmissionComplite, m_subject_input.text, m_message_input.text);
            window.is_failed = m_is_failed;
            window.mail_no = m_mail_no;
            this.gameObject.SetActive(false);
        }
        else
        {
            // The window stays active in this branch, so the OK callback itself must clear the
            // click flag.
            OkWindowExec.Create((bool res)=> { m_isClickUpdate = false; }, StringTable.GetStringTable(StringTable.TableData.bb_erai_tuusin_atesaki_not_selected),
                StringTable.GetStringTable(StringTable.TableData.bb_ok));
        }
        yield break;
    }

    /// <summary>
    /// Asks for confirmation and clears only the body; the subject is kept.
    /// </summary>
    IEnumerator ResetMessage()
    {
        // 本文をリセットする
        YesNoExec.Create((result) =>
        {
            m_isClickUpdate = false;
            if (result)
            {
                m_message_input.text = string.Empty;
            }
        }, StringTable.GetStringTable(StringTable.TableData.bb_erai_haki), StringTable.GetStringTable(StringTable.TableData.bb_erai_tuusin_honnbunn_reset));
        yield break;
    }

    IEnumerator ConserveMail()
    {
        // 本文を下書きに保存する
        YesNoExec.Create((bool ok_result) =>
        {
            m_isClickUpdate = false;
            if (ok_result)
            {
                // Only subject and body are stored; the recipient list is not saved.
                MailMenuWindow.SetConserveMail(MailMenuWindow.ConserveType.Conserve, m_subject_input.text, m_message_input.text, MailGroup.FriendReceive);
                // ウィンドウを閉じる
                Destroy(this.gameObject);
                // Unity defers Destroy to the end of the frame, so this object is still usable
                // when the callback runs.
                m_call_back.Invoke(MailMenuWindow.Result.Update);
            }
        }, StringTable.GetStringTable(StringTable.TableData.bb_erai_hozonn), StringTable.GetStringTable(StringTable.TableData.bb_erai_tuusin_hozonn));
        yield break;
    }

    IEnumerator Close()
    {
        Destroy(this.gameObject);
        if(m_call_back != null)
        {
            m_call_back.Invoke(MailMenuWindow.Result.Back);
        }
        yield break;
    }

    /// <summary>
    /// A click arriving while the flag is set is dropped. Otherwise the flag is set before the
    /// coroutine starts.
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        if(m_isClickUpdate == true)
        {
            return;
        }
        m_isClickUpdate = true;
        this.StartCoroutine(OnChildTask(component));
    }
    
    IEnumerator OnChildTask(GameObject component)
    {
        // Routes by the clicked object's name, compared against strings obtained from Module. Each
        // matched branch starts its own action coroutine.
        var name = component.name;
        if (name == Module.gxp<string>(2758208655u))
        {
            StartCoroutine(AddressInput());
        }
        else if(name == Module.gxn<string>(2610862332u))
        {
            StartCoroutine(TransmissionMail());
        }
        else if (name == Module.gxp<string>(2507038467u))
        {
            StartCoroutine(ResetMessage());
        }
        else if(name == Module.gxn<string>(3128569410u))
        {
            StartCoroutine(ConserveMail());
        }
        else if (name == Module.gxm<string>(3663957724u))
        {
            StartCoroutine(Close());
        }
        else
        {
            // A name that matches no button starts nothing, so the flag is released at once.
            m_isClickUpdate = false;
        }
        yield return null;
    }

    /// <summary>
    /// Reactivation after a sub-window closes releases the click guard. The friend-picker and send
    /// paths hide the window without clearing the flag.
    /// </summary>
    void OnEnable()
    {
        m_isClickUpdate = false;
    }

    /// <summary>
    /// When an input is submitted, its text is passed through changeString and then an
    /// invalid-character replacement. Subject and body use different ReplaceInvalidChars methods.
    /// </summary>
    public override void OnChildSubmit(GameObject component)
    {
        string name = component.name;
        if (name != null)
        {
            if (name == Module.gxp<string>(1112308584u))
            {
                m_subject_input.text = CommonUtilBase.ReplaceInvalidChars(GlobalResources.GLOBAL_RESOURCES.wordNGChatData.changeString(m_subject_input.text));
            }
            else if (name == Module.gxo<string>(4046952526u))
            {
                m_message_input.text = MailMakeWindow.ReplaceInvalidChars(GlobalResources.GLOBAL_RESOURCES.wordNGChatData.changeString(m_message_input.text));
            }
        }
    }

    // 送信完了
    void TransmissionComplite(bool is_close)
    {
        // メールを送信したので閉じる要求ならば閉じる
        if (is_close == true)
        {
            // A close request destroys the window and reports Close. Otherwise the window is
            // reactivated so the user can edit and try again.
            Destroy(this.gameObject);
            if (m_call_back != null)
            {
                m_call_back.Invoke(MailMenuWindow.Result.Close);
            }
            return;
        }

        // 閉じる要求がなければ動作できるようにする
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Closes the same way as the close button but skips the click guard.
    /// </summary>
    public override void OnBackKey()
    {
        this.StartCoroutine(Close());
    }

    // プルダウンのライブラリ からこっち
    private void OnSelectionChange(string selected_item)
    {
        // Choosing friend opens the picker and writes the result onto the pull-down's button
        // label. Choosing free or guild member discards any earlier recipients.
        if (selected_item == StringTable.GetStringTable(StringTable.TableData.bb_erai_tuusin_atesaki_friend))
        {
            // フレンド内一覧選択画面へ
            m_address_select_window = MailMultiAddressSelectWindow.CreateInFriends((MailMultiAddressSelectBar.BarMetaData[] result) =>
            {
                m_selectGroup = MailGroup.FriendReceive;
                SelectFriendsCallBack(result, m_pull_down.ButtonLabel);
            });
            // ウィンドウを休止状態にする
            this.gameObject.SetActive(false);
        }
        else if (selected_item == StringTable.GetStringTable(StringTable.TableData.bb_erai_tuusin_atesaki_free)
            || selected_item == StringTable.GetStringTable(StringTable.TableData.bb_erai_tuusin_atesaki_guildmenber))
        {
            // 宛先一覧を空にする
            m_select_friends = new MailMultiAddressSelectBar.BarMetaData[0];
            // Both the free and guild-member choices set GuildReceive.
            m_selectGroup = MailGroup.GuildReceive;
        }
    }

    void SelectFriendsCallBack(MailMultiAddressSelectBar.BarMetaData[] result, UILabel label)
    {
        // The picker leaves its closing to this window.
        Destroy(m_address_select_window.gameObject);
        // A null result keeps the recipients chosen earlier, which may be an empty array.
        if (result != null)
        {
            m_select_friends = result;
        }

        if (m_select_friends.Length > 0)
        {
            string[] user_names = new string[m_select_friends.Length];
            for (int i = 0; i < user_names.Length; i++)
            {
                user_names[i] = m_select_friends[i].name;
            }
            // The names are condensed to fit the given label. For example, three picked friends
            // give three names passed to GetMultiAddressNameOmission.
            label.text = CommonApi.GetMultiAddressNameOmission(user_names, label);
        }
        else
        {
            // 宛先が無い時はデフォルトに戻す
            m_pull_down.SelectBar(StringTable.GetStringTable(StringTable.TableData.bb_erai_tuusin_atesaki_free));
            // Restores the free-address text on whichever label was passed in, either the
            // pull-down button or the address input label.
            label.text = StringTable.GetStringTable(StringTable.TableData.bb_erai_tuusin_atesaki_free);
        }
        // Reactivation also fires OnEnable, which clears the click flag.
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// Collects focus targets in order: the address button, the pull-down entries, subject, body,
    /// then the send, reset, save and close buttons.
    /// </summary>
    void UpdateFocus()
    {
        List<GameObject> focus_objects = new List<GameObject>();
        focus_objects.Add(m_address_input_label.transform.parent.gameObject);
        focus_objects.AddRange(m_pull_down.GetFocusObjList().ToArray());
        focus_objects.Add(m_subject_input.gameObject);
        focus_objects.Add(m_message_input.gameObject);
        focus_objects.Add(m_transmission_button_label.transform.parent.gameObject);
        focus_objects.Add(m_reset_button_label.transform.parent.gameObject);
        focus_objects.Add(m_conserve_button_label.transform.parent.gameObject);
        focus_objects.Add(m_close_button_label.transform.parent.gameObject);

        // 既存のフォーカスは作り直す
        if (m_focus != null)
        {
            Destroy(m_focus.gameObject);
        }
        // The new focus component is created only after any old one is destroyed, so this window
        // never holds two of them.
        m_focus = UIFocusableComponent.CreateAndSetFocus(focus_objects.ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
    }
}
