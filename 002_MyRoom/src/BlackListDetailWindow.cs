/*
 * Shows a player's detail window, reached from the blacklist search screen, with their name,
 * number, level, job and profile message, and lets the user add that player to the blacklist,
 * report them or go back. Init fills the labels from Player and stores the report and back
 * callbacks. Start sets the fixed button texts and enables the back key. The Regist button runs
 * ClickRegist, which asks for confirmation. It then calls the server in sequence: blacklist
 * change, friend deletion, declining a pending friend application, and refusing a guild
 * application. It refreshes the blacklist data and shows a result dialog.
 */
using System.Collections.Generic;
using UnityEngine;

// UIPanelControlの作成
public class BlackListDetailWindow : UiPanelControl
{
    // ボタン上のテキスト情報
    [SerializeField]
    private UILabel m_LeftTitleLabel;
    [SerializeField]
    private UILabel m_RightTitleLabel;
    [SerializeField]
    private UILabel m_RegistButtonLabel;
    [SerializeField]
    private UILabel m_ReportButtonLabel;
    [SerializeField]
    private UILabel m_BackButtonLabel;

    [SerializeField]
    private UILabel m_playerNoLabel;
    [SerializeField]
    private UILabel m_LevelLabel;
    [SerializeField]
    private UILabel m_JobNameLabel;
    [SerializeField]
    private UILabel m_IntroduceNameLabel;
    [SerializeField]
    private UILabel m_IntroduceLabel;

    /// <summary>
    /// ブラックリスト確認で表示する対象プレイヤー
    /// </summary>
    private BlackListSearchWindow.OPCInfo m_Player;
    /// <summary>
    /// Player must be set before Init, which reads it for every label and for the profile request.
    /// </summary>
    public BlackListSearchWindow.OPCInfo Player { get { return m_Player; } set { m_Player = value; } }
    /// <summary>
    /// バックキーの操作可能、不可情報
    /// 特にブラックリスト追加、解除でのバックキーを禁止にする
    /// </summary>
    private bool m_isBackKey = false;

    /// <summary>
    /// キーボード操作用
    /// </summary>
    private UIFocusableComponent m_FocusCom;

    protected override void Awake()
    {
        // Awake builds the focus list from the button labels' parent objects, so all three
        // serialized button labels must be assigned before this runs.
        base.Awake();

        SetFocus();
    }

    /// <summary>
    /// ボタンに反応するアクション
    /// </summary>
    private System.Action<GameObject> m_buckButtonAction;
    private System.Action<GameObject> m_reportButtonAction;
    /// <summary>
    /// Stores the two callbacks that OnChildClick and OnBackKey invoke. It yields until the profile
    /// request finishes, and the introduction text is set only inside that request's callback.
    /// </summary>
    public System.Collections.IEnumerator Init(System.Action<GameObject> reportButtonAction, System.Action<GameObject> buckeButtonAction)
    {
        m_reportButtonAction = reportButtonAction;
        m_buckButtonAction = buckeButtonAction;
        m_LeftTitleLabel.text = m_RightTitleLabel.text = m_Player.name;
        // The number appears right after the table prefix, with no separator added here.
        m_playerNoLabel.text = string.Format("{0}{1}", StringTable.GetStringTable(StringTable.TableData.STUTAS_FIRST_PLAYER_NO), m_Player.playerNo);
        m_LevelLabel.text = string.Format("Lv.{0}", m_Player.level);
        string jobName = GlobalResources.GLOBAL_RESOURCES.jobData.GetFullName(m_Player.jobNo);
        // Only the job heading is wrapped in the color tag, while the job name keeps the label's
        // own color.
        m_JobNameLabel.text = string.Format("<color=#FFC686FF>{0}</color>{1}", StringTable.GetStringTable(StringTable.TableData.OPC_BLACK_LIST_DETAIL_JOB), jobName);
        yield return CommonApi.GetCharacterProfileStart((GetCharacterProfileRespons.CharacterProfileInfo obj) => {

            m_IntroduceLabel.text = obj.message;
        }, m_Player.playerNo);
    }

    private void Start()
    {
        m_RegistButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OPC_BLACK_LIST_DETAIL_REGIST);
        m_ReportButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OPC_BLACK_LIST_DETAIL_REPORT);
        m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.DLG_BACK);
        m_IntroduceNameLabel.text = "<color=#FFC686FF>" + StringTable.GetStringTable(StringTable.TableData.OPC_BLACK_LIST_DETAIL_INTRODUCE);

        m_isBackKey = true;
    }

    /// <summary>
    /// Buttons are told apart by their GameObject name, and any name other than Regist, Report or
    /// Back is ignored. Report and Back call the delegates stored by Init, so Init must run first.
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        var componentName = component.name;

        switch (componentName)
        {
            case "Regist":
                StartCoroutine(ClickRegist());
                break;
            case "Report":
                m_reportButtonAction(this.gameObject);
                break;
            case "Back":
                m_buckButtonAction(this.gameObject);
                break;
        }
    }

    public override void OnBackKey()
    {
        if (m_isBackKey)
        {
            m_buckButtonAction(this.gameObject);
        }
    }

    /// <summary>
    /// ブラックリスト登録
    /// </summary>
    /// <returns></returns>
    private System.Collections.IEnumerator ClickRegist()
    {
        // 登録処理中はバックキーを禁止する
        this.m_isBackKey = false;
        // Carries each server step's outcome. Later steps run only while it is GAMEAPIRESULT_OK,
        // and its last value chooses the closing dialog.
        var result = ServerApiResult.GAMEAPIRESULT_ALREADY_REGISTED_BLACK_LIST;

        // ブラックリスト登録の問いかけ
        var dialog = CommonApi.CreateUi("YesNoWindow() as YesNoWindow", "Prefab/Ui/Window/YesNoWindow");
        var yws = dialog.AddComponent<YesNoWindow>();
        yws.SetButtonText(StringTable.GetStringTable(StringTable.TableData.BUTTON_YES), StringTable.GetStringTable(StringTable.TableData.BUTTON_NO));
        yws.SetText(StringTable.GetStringTable(StringTable.TableData.DIALOG_AGAIN_Q), string.Format(StringTable.GetStringTable(StringTable.TableData.BLACKLIST_ANNOUNCE_RELEASE), m_Player.name));
        yws.SetModal();
        // Polls once per frame until the dialog deactivates itself. Its m_result is read only
        // after that.
        while (dialog.activeSelf)
        {
            yield return null;
        }
        var isYes = yws.m_result;
        DestroyImmediate(dialog);
        if (!isYes)
        {
            this.m_isBackKey = true;
        }
        else
        {
            // クライアント内通信
            CommonUtilBase.CreateConnectDialog();

            var type = BlackListManager.inst;

            yield return CommonApi.BlackListChangeStart((ServerApiResult obj) =>
            {
                result = obj;
            }, m_Player.playerNo, true);
            // If the server rejects the change, the friend and guild steps are skipped and result
            // keeps the server's code.
            if (result == ServerApiResult.GAMEAPIRESULT_OK)
            {
                // The local OPC record is marked blocked only once the server accepted the
                // registration.
                OPCManager.inst.BlackListRegist(m_Player.playerNo, true);

                // DelFriend's outcome overwrites result. A failed friend removal therefore skips
                // the guild step and suppresses the success dialog, but the local record stays
                // marked.
                yield return CommonApi.DelFriend((ServerApiResult apiResult) => { result = apiResult; }, m_Player.playerNo);

                if (result == ServerApiResult.GAMEAPIRESULT_OK)
                {
                    var friendList = FriendManager.m_inst.GetApplyList(FriendManager.ApplyKind.Friend);
                    var index = -1;
                    // Linear search for the player in the pending friend applications. For
                    // example, entries for players 5, 9 and 12 with target 9 give index 1. An
                    // index of -1 means no match, so no answer is sent.
                    for (var i = 0; i < friendList.Count; i++)
                    {
                        if (friendList[i].playerNo == m_Player.playerNo)
                        {
                            index = i;
                            break;
                        }
                    }

                    if (0 <= index)
                    {
                        // Answering false declines the application. The local list entry is
                        // removed only when the server returns OK.
                        yield return CommonApi.AnswerApplicationFriend((ServerApiResult apiResult) => { result = apiResult; }, m_Player.playerNo, false);
                        if (result == ServerApiResult.GAMEAPIRESULT_OK)
                        {
                            friendList.RemoveAt(index);
                        }
                    }
                }
            }

            if (result == ServerApiResult.GAMEAPIRESULT_OK)
            {
                bool isExist = false;
                // Scans every guild application. isExist becomes true if any one matches, and the
                // refusal below is still sent only once.
                yield return CommonApi.ListGuildApplicationStart((GuildApplicationListRespons.GuildApplicationInfo[] ary) =>
                {
                    for(int i = 0; i < ary.Length;i++)
                    {
                        var gai = ary[i];
                        if(gai.charactor_no == this.m_Player.playerNo)
                        {
                            isExist = true;
                        }
                    }
                });

                if(isExist)
                {
                    // The refusal's result becomes the final result that picks the dialog.
                    yield return CommonApi.RefuseGuildApplicationStart((ServerApiResult apiResult) => { result = apiResult; }, m_Player.playerNo);
                }
            }

            // ブラックリストプレイヤー取得情報を更新
            yield return BlackListManager.GetBlackListInfo();
            // Removed only after the blacklist info refresh, which runs whatever the earlier
            // result was.
            CommonUtilBase.DeleteConnectDialog();

            // Only OK and ALREADY_REGISTED produce a closing dialog, so any other result ends
            // without a message.
            switch (result)
            {
                // 登録に成功した場合
                case ServerApiResult.GAMEAPIRESULT_OK:
                    {
                        var completeDialog = CommonApi.CreateUi("OKWindow() as OKWindow", "Prefab/Ui/Window/OKWindow");
                        var completeWindow = completeDialog.AddComponent<OKWindow>();
                        completeWindow.SetText(StringTable.GetStringTable(StringTable.TableData.BLACKLIST_REGIST_COMPLETE_TITLE), string.Format(StringTable.GetStringTable(StringTable.TableData.BLACKLIST_REGIST_COMPLETE), m_Player.name));
                        completeWindow.SetModal();

                        while (completeDialog.activeSelf)
                        {
                            yield return null;
                        }
                        Destroy(completeDialog);
                    }
                    break;

                // Covers the server reporting that the player is already on the blacklist.
                case ServerApiResult.GAMEAPIRESULT_ALREADY_REGISTED_BLACK_LIST:
                    // 同じプレーヤーのブラックリスト案件が来た場合
                    {
                        var dia = CommonApi.CreateUi("OKWindow() as OKWindow", "Prefab/Ui/Window/OKWindow");
                        var oks = dia.AddComponent<OKWindow>();
                        oks.SetText(StringTable.GetStringTable(StringTable.TableData.DLG_ERROR), StringTable.GetStringTable(StringTable.TableData.BLACKLIST_ERROR_ALREADY_RELEASE));
                        oks.SetModal();

                        while (dia.activeSelf)
                        {
                            yield return null;
                        }
                        Destroy(dia);
                    }
                    break;
            }

            this.m_isBackKey = true;
            if (BlackListManager.inst != null)
            {
                // The main view is refreshed only when the manager instance exists.
                BlackListManager.inst.ChangeMain(true);
            }
        }
        // Re-enables the back key on every path out, including the No answer.
        this.m_isBackKey = true;
    }

    /// <summary>
    /// 基本的に情報を持たないオブジェクトにFocusableComponentをつける関数
    /// </summary>
    private void SetFocus()
    {
        // The focus component is attached to this window's own GameObject.
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
    }


    /// <summary>
    /// カーソル移動が必要なオブジェクトのゲームオブジェクトを返す
    /// カーソル移動に必要なゲームオブジェクトに情報が入っていない場合
    /// 入っているところまで格上げして取得する
    /// </summary>
    /// <returns></returns>
    private List<GameObject> GetFocusObjList()
    {
        // Uses the parent of each label rather than the label itself, in the order Regist, Report,
        // Back.
        var obj = new List<GameObject>();

        obj.Add(m_RegistButtonLabel.transform.parent.gameObject);
        obj.Add(m_ReportButtonLabel.transform.parent.gameObject);
        obj.Add(m_BackButtonLabel.transform.parent.gameObject);

        return obj;
    }
}
