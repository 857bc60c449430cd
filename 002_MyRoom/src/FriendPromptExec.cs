using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BarKind = ApplyCheckExec.BarKind;

/// <summary>
/// 申請確認表示
/// </summary>
public class FriendPromptExec : UiPanelControl
{
    /// <summary>ウィンドウタイトル</summary>
    [SerializeField]
    private UILabel m_TitleLabel;
    /// <summary>ウィンドウラベル</summary>
    [SerializeField]
    private UILabel m_Label;
    [SerializeField]
    private UILabel m_MessageLabel;

    /// <summary>リストのキャラ名ボタンラベル</summary>
    [SerializeField]
    private UILabel m_ProfileButtonLabel;
    /// <summary>承認ボタン</summary>
    protected GameObject yes_button { get { return m_YesButtonLabel.transform.parent.gameObject; } }
    /// <summary>承認ボタンのラベル</summary>
    [SerializeField]
    private UILabel m_YesButtonLabel;
    /// <summary>拒否ボタン</summary>
    protected GameObject no_button { get { return m_NoButtonLabel.transform.parent.gameObject; } }
    /// <summary>拒否ボタンのラベル</summary>
    [SerializeField]
    private UILabel m_NoButtonLabel;
    /// <summary>控えるボタン</summary>
    protected GameObject reserve_button { get { return m_ReserveButtonLabel.transform.parent.gameObject; } }
    /// <summary>控えるボタンのラベル</summary>
    [SerializeField]
    private UILabel m_ReserveButtonLabel;
    /// <summary>申請文章のラベル</summary>
    [SerializeField]
    private UILabel m_MessageTextLabel;

    /// <summary>キャラのプレイヤー番号</summary>
    private int m_PlayerNo;
    /// <summary>名前</summary>
    private string m_Name;
    /// <summary>種類</summary>
    private BarKind m_Kind;
    /// <summary>結果通知用</summary>
    private Action<GameConstants.WindowResult> m_Result;

    /// <summary>フォクーススクリプト</summary>
    private UIFocusableComponent m_FocusCom;

    /// <summary>
    /// 生成処理
    /// </summary>
    /// <param name="in_plNo"></param>
    /// <returns></returns>
    public static FriendPromptExec Create(Action<GameConstants.WindowResult> res, int in_plNo, string in_name, string in_message, BarKind in_kind, long party_no)
    {
        // Party invites never build this window; they are handed to PartyPromptWithMemberWindow,
        // so the Party branches in Setup and PromptExec run only when a subclass or other
        // caller reaches them.
        if (in_kind == BarKind.Party)
        {
            return PartyPromptWithMemberWindow.Create(res, in_plNo, in_name, in_message, in_kind, party_no);
        }

        // The prefab must carry a FriendPromptExec component, or GetComponent returns null and
        // Setup throws.
        FriendPromptExec obj = CommonApiBase.CreateUi("Apply/FriendPrompt", "FriendPromptWindow").GetComponent<FriendPromptExec>();

        // Setup runs after the prefab is instantiated, so Awake has already translated the button
        // labels and set focus before the title and message are filled.
        obj.Setup(res, in_plNo, in_name, in_message, in_kind);

        return obj;
    }

    #region 関数
    /// <summary>
    /// 初期化処理
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        // 翻訳処理
        {
            // 「申請文章」
            m_MessageTextLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_APPLICATION_MESSAGE_TEXT) + " :";
            // 「はい」
            m_YesButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_YES);
            // 「いいえ」
            m_NoButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_NO);
            // 「後で」
            m_ReserveButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_LATER);
            // 「プロフィール」
            if (m_ProfileButtonLabel != null)
            {
                // The profile button is optional in the prefab, which is why only this label is
                // null-checked.
                m_ProfileButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_VIEW_PROFILE);
            }
        }

        // フォーカス設定
        SetFocus();
    }

    /// <summary>
    /// 設定
    /// </summary>
    /// <param name="in_plNo"></param>
    protected void Setup(Action<GameConstants.WindowResult> res, int in_plNo, string in_name, string in_message, BarKind in_kind)
    {
        m_Result = res;

        // プレイヤー番号と名前の代入
        m_PlayerNo = in_plNo;
        m_Name = in_name;

        // 種類の代入
        m_Kind = in_kind;

        // パーティー招待の場合
        if (m_Kind == BarKind.Party)
        {
            m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_WINDOW_PARTY_TITLE);
            // The name is inserted through String.Format, so the table string must hold a {0}
            // placeholder; a stray brace in the table string throws FormatException.
            m_Label.text = String.Format(StringTable.GetStringTable(StringTable.TableData.ST_WINDOW_PARTY_LABEL), m_Name) + "\n"
                + StringTable.GetStringTable(StringTable.TableData.ST_WINDOW_PARTY_QUESTION);
        }
        // お友達申請の場合
        else if (m_Kind == BarKind.Friend)
        {
            m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_WINDOW_FRIEND_TITLE);
            m_Label.text = String.Format(StringTable.GetStringTable(StringTable.TableData.ST_WINDOW_FRIEND_LABEL), m_Name) + "\n"
                + StringTable.GetStringTable(StringTable.TableData.ST_WINDOW_FRIEND_QUESTION);
        }

        // 文章
        m_MessageLabel.text = CommonUtilBase.ReplaceInvalidChars(GlobalResources.GLOBAL_RESOURCES.wordNGChatData.changeString(in_message));
    }

    /// <summary>
    /// キャラクター吸収確認
    /// </summary>
    /// <param name="IsDelete"></param>
    /// <returns></returns>
    private IEnumerator CharDeleteCheck(Action<bool> IsDelete)
    {
        CommonUtilBase.CreateConnectDialog();

        // A job_no of zero or less is taken to mean the sender's character has been absorbed, so
        // the request can no longer be accepted.
        yield return CommonApi.GetCharacterProfileStart((in_prof) =>
        {
            //お友達が吸収されているか
            IsDelete(in_prof.job_no <= 0);

        }, m_PlayerNo);

        // The connect dialog is removed only after the profile call finishes; if the coroutine is
        // stopped early it stays on screen.
        CommonUtilBase.DeleteConnectDialog();

        yield break;
    }

    /// <summary>
    /// 子オブジェクトのクリック呼び出し
    /// </summary>
    /// <param name="component">クリックされたゲームオブジェクト</param>
    public override void OnChildClick(GameObject component)
    {
        // Each click starts its own coroutine with no guard, so fast repeated taps can run more
        // than one answer request.
        StartCoroutine(OnClickTask(component));
    }

    /// <summary>
    /// クリック処理
    /// </summary>
    /// <param name="component"></param>
    private IEnumerator OnClickTask(GameObject component)
    {
        // タップした名前が「控える」ならば
        if (component.name.Equals("ReserveButton"))
        {
            // 処理綴じる
            m_Result(GameConstants.WindowResult.Other);
            // DestroyImmediate is safe here because nothing else in this coroutine touches the
            // object afterwards.
            DestroyImmediate(gameObject);
            yield break;
        }

        // タップした名前が「受ける」なら
        if (component.name.Equals("YesButton"))
        {
            // キャラクター吸収確認
            bool isDel = false;
            // Accepting first checks that the sender still exists; declining skips this check.
            yield return CharDeleteCheck((del) => isDel = del);

            if (isDel)
            {
                // When the sender was absorbed, the caller is told No and the window closes
                // without any answer being sent to the server.
                OkWindowExec.Create((res) =>
                {
                    // 処理綴じる
                    m_Result(GameConstants.WindowResult.NO);
                    DestroyImmediate(gameObject);
                },
                StringTable.GetStringTable(StringTable.TableData.ST_WINDOW_FAILURE_APPLICATION),
                StringTable.GetStringTable(StringTable.TableData.ST_MSG_MEMBER_UNITE));
                yield break;
            }

            yield return PromptExec(true);
        }
        // タップした名前が「断る」なら
        else if (component.name.Equals("NoButton"))
        {
            yield return PromptExec(false);
        }
        // タップした名前が「プロフィール」なら
        else if (component.name.Equals("ProfileButton"))
        {
            // 一旦非表示
            gameObject.SetActive(false);

            // プロフィール拡張パネル作成
            FriendProfileExec.Create(
                            (res) =>
                            {
                                // The window is hidden, not destroyed, while the profile is open,
                                // and comes back in the profile's close callback whatever its
                                // result.
                                gameObject.SetActive(true);
                            },
                            m_PlayerNo);
        }

        yield break;

    }

    /// <summary>
    /// 戻るキー呼び出し
    /// </summary>
    public override void OnBackKey()
    {
        // 重複チェック
        if (OverlayUiPanelControl.isExist == true)
        {
            // Back is ignored while an overlay panel is open, so the overlay handles the key
            // instead.
            return;
        }

        // 戻るキー処理
        StartCoroutine(OnBackKeyTask());
    }

    /// <summary>
    /// 戻るキータスク処理
    /// </summary>
    private IEnumerator OnBackKeyTask()
    {
        // キャラクター吸収確認
        bool isDel = false;
        yield return CharDeleteCheck((del) => isDel = del);

        if (isDel)
        {
            OkWindowExec.Create((res) =>
            {
                // 処理綴じる
                m_Result(GameConstants.WindowResult.NO);
                DestroyImmediate(gameObject);
            },
            StringTable.GetStringTable(StringTable.TableData.ST_WINDOW_FAILURE_APPLICATION),
            StringTable.GetStringTable(StringTable.TableData.ST_MSG_MEMBER_UNITE));
            yield break;
        }

        // 処理綴じる
        m_Result(GameConstants.WindowResult.Other);
        DestroyImmediate(gameObject);
        yield break;
    }

    /// <summary>
    /// 承認拒否処理
    /// </summary>
    private IEnumerator PromptExec(bool YesOrNo)
    {
        ServerApiResult result = ServerApiResult.None;
        // NonFlag marks the case where the relationship already exists, so the server is never
        // asked to answer again.
        bool NonFlag = false;

        //結果
        string title = string.Empty;
        string message = string.Empty;

        switch (m_Kind)
        {
            case BarKind.Friend:
                {
                    int friendNum = 0;

                    yield return CommonApi.ListingFriend((infos) =>
                    {
                        //既にお友達なら処理しない
                        friendNum = infos.Length;
                        foreach (FriendInfo info in infos)
                        {
                            if (info.inCharaNo == m_PlayerNo)
                            {
                                // The loop keeps going after a match; only the flag matters, while
                                // friendNum counts every listed friend.
                                NonFlag = true;
                            }
                        }

                    }, false);

                    if (NonFlag)
                    {
                        title = StringTable.GetStringTable(StringTable.TableData.ST_WINDOW_FRIEND_TITLE);
                        message = String.Format(StringTable.GetStringTable(StringTable.TableData.ST_MSG_FRIEND_EXIST), m_Name);
                    }
                    //お友達の上限を超えているならば断る
                    else if (FriendManager.FRIEND_MEMBER_MAX <= friendNum && YesOrNo)
                    {
                        yield return CommonApi.AnswerApplicationFriend((obj) => result = obj, m_PlayerNo, false);

                        title = StringTable.GetStringTable(StringTable.TableData.ST_WINDOW_FRIEND_TITLE);
                        message = StringTable.GetStringTable(StringTable.TableData.ST_MSG_MEMBER_ERROR);
                    }
                    else
                    {
                        yield return CommonApi.AnswerApplicationFriend((obj) => result = obj, m_PlayerNo, YesOrNo);

                        // A successful decline shows no dialog, because title and message stay
                        // empty and the window closes at once.
                        if (result == ServerApiResult.GAMEAPIRESULT_OK)
                        {
                            if (YesOrNo)
                            {
                                Chat.AddSystemMessage(String.Format(StringTable.GetStringTable(StringTable.TableData.ST_FRIEND_REGISTRATION), m_Name));
                                //お友達登録
                                GameSystem.inst.friendDatas.AddFriend(m_PlayerNo);
                            }
                        }
                        else if (result == ServerApiResult.GAMEAPIRESULT_FRIEND_MAX)
                        {
                            title = StringTable.GetStringTable(StringTable.TableData.ST_WINDOW_FRIEND_ERROR_TITLE);
                            message = StringTable.GetStringTable(StringTable.TableData.ST_MSG_PARTNER_ERROR);
                        }
                        else
                        {
                            title = StringTable.GetStringTable(StringTable.TableData.ST_WINDOW_FRIEND_ERROR_TITLE);
                            message = StringTable.GetStringTable(StringTable.TableData.ST_MSG_FAILED_APPLICATION);
                        }
                    }
                }

                break;
            case BarKind.Party:
                {
                    bool ngpermission = YesOrNo;

                    // 既にパーティーメンバーか
                    NonFlag = PartyManager.inst.IsPartyMember(m_PlayerNo);

                    if (NonFlag)
                    {
                        title = StringTable.GetStringTable(StringTable.TableData.ST_WINDOW_PARTY_TITLE);
                        message = String.Format(StringTable.GetStringTable(StringTable.TableData.ST_MSG_PARTY_JOIN), m_Name);
                        // This break leaves the switch, not just the block, so the dialog below
                        // still shows.
                        break;
                    }

                    yield return CommonApi.AnswerPartyInviteStart((obj) => result = obj, m_PlayerNo, ngpermission);

                    // 通信に失敗した場合
                    if (result == ServerApiResult.None)
                    {
                        title = StringTable.GetStringTable(StringTable.TableData.ST_WINDOW_CONNECT_ERROR_TITLE);
                        message = StringTable.GetStringTable(StringTable.TableData.ST_MSG_CONNECT_ERROR);
                    }
                    else if (result == ServerApiResult.GAMEAPIRESULT_OK)
                    {
                        title = StringTable.GetStringTable(StringTable.TableData.ST_WINDOW_PARTY_TITLE);

                        if (ngpermission)
                        {
                            message = StringTable.GetStringTable(StringTable.TableData.ST_MSG_PARTY_ENTRY);

                            // After joining, the local party data is reset and then fetched again
                            // so it matches the server.
                            PartyManager.inst.PartyReset();
                            PartyManager.inst.GetPartyInfoExec();
                        }
                        else
                        {
                            message = StringTable.GetStringTable(StringTable.TableData.ST_MSG_PARTY_REJECTED);
                        }
                    }
                    else if (result == ServerApiResult.GAMEAPIRESULT_ALREADY_IN_PARTY_OR_GUILD)
                    {
                        title = StringTable.GetStringTable(StringTable.TableData.ST_WINDOW_PARTY_EXIST_TITLE);

                        // leaderInfo is nullable; the leader's name is used when known, and a
                        // generic message otherwise.
                        if (PartyManager.inst.leaderInfo.HasValue)
                        {
                            message = String.Format(StringTable.GetStringTable(StringTable.TableData.ST_MSG_PARTY_JOIN), PartyManager.inst.leaderInfo.Value.name);
                        }
                        else
                        {
                            message = StringTable.GetStringTable(StringTable.TableData.ST_MSG_PARTY_EXIST);
                        }
                    }
                    else
                    {
                        title = StringTable.GetStringTable(StringTable.TableData.ST_WINDOW_PARTY_ERROR_TITLE);
                        message = StringTable.GetStringTable(StringTable.TableData.ST_MSG_FAILED_APPLICATION);
                    }
                }

                break;
            default:
                break;
        }

        // A dialog is shown only when both strings were set; either way the caller always gets No,
        // even after a successful accept.
        if (title != string.Empty && message != string.Empty)
        {
            OkWindowExec.Create((res) =>
            {
                // 処理綴じる
                m_Result(GameConstants.WindowResult.NO);
                // Destroy, not DestroyImmediate, is used here because this runs from the dialog's
                // callback or at the end of the coroutine while the object may still be in use
                // this frame.
                Destroy(gameObject);
            }, title, message);
        }
        else
        {
            // 処理綴じる
            m_Result(GameConstants.WindowResult.NO);
            Destroy(gameObject);
        }
    }

    /// <summary>フォーカス処理</summary>
    protected void SetFocus()
    {
        if (m_FocusCom != null)
        {
            // Any earlier focus component is removed first, so only one focus handler is ever
            // bound to this window.
            Destroy(m_FocusCom.gameObject);
        }

        // フォーカス対象物リスト取得
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);
    }
    
    /// <summary>
    /// フォーカス対象物リスト取得
    /// </summary>
    /// <returns></returns>
    public virtual List<GameObject> GetFocusObjList()
    {
        // The order of this list sets the focus order: profile, yes, no, later. Subclasses may
        // override it to change the targets.
        List<GameObject> res = new List<GameObject>();

        // The profile button label is read here without the null check Awake uses, so a prefab
        // without it throws when focus is set up.
        res.Add(m_ProfileButtonLabel.transform.parent.gameObject);
        res.Add(m_YesButtonLabel.transform.parent.gameObject);
        res.Add(m_NoButtonLabel.transform.parent.gameObject);
        res.Add(m_ReserveButtonLabel.transform.parent.gameObject);

        return res;
    }

    #endregion
}
