/*
 * Shows the pending alliance applications in the siege screen and lets the player accept or reject
 * one. The start coroutine fetches the applying guilds and builds one bar per guild, then selects
 * the first bar, which loads that guild's members. Member lists are fetched once per guild, cached
 * by guild number, and paged through ten reused bars. The Enter button asks a yes/no question and
 * sends the answer. The result dialog, the Back button and the back key each pass a result to the
 * caller's callback and then destroy the window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class SiegeAllianceGuildApplyWindow : UiPanelControl
{
    [SerializeField]
    UILabel m_LeftTitleLabel;

    [SerializeField]
    UILabel m_RightTitleLabel;
    
    [SerializeField]
    UILabel m_EnterButtonLabel;
    
    [SerializeField]
    UILabel m_BackButtonLabel;

    [SerializeField]
    UILabel m_TextLabel;

    [SerializeField]
    ScrollBarPanel_lambda m_GuildScrollBarPanel;
    private List<SiegeAllianceGuildBar> m_GuildBarList;
    private GameObject m_GuildBarPrefab;
    private SiegeAllianceGuildBar m_SelectBar;


    [SerializeField]
    ScrollBarPanel_lambda m_MemberScrollBarPanel;
    [SerializeField]
    private BarPageControl m_BarPageCtrl;
    private List<SiegeAllianceGuildMemberBar> m_MemberBarList;
    private GameObject m_MemberBarPrefab;



    /// <summary>
    /// Serves both as the page size and as the number of member bar objects. For example, 23
    /// members make 3 pages, and page 3 shows entries 20–22 and hides the other 7 bars.
    /// </summary>
    private readonly int MAX_BAR_COUNT  = 10;

    private AllianceData[] m_AllianceData;
    /// <summary>
    /// Stays null until a guild bar's data is matched. The Enter button does nothing without a
    /// value, and the answer request reads its guild_no.
    /// </summary>
    private AllianceData? m_SelectAllianceData;
    /// <summary>
    /// The member array now shown. It refers to the same array that is stored in the cache below.
    /// </summary>
    private GuildMemberInfo[] m_SelectGuildMemInfo;

    /// <summary>
    /// Caches member arrays keyed by guild_no, so selecting a guild again skips the server request.
    /// </summary>
    private CompactDictionary<int, GuildMemberInfo[]> m_SelectedGuildMemInfos;

    private SpringPosition m_SpringPos;

    /// <summary>
    /// Called with EXECUTION or Back right before the window destroys itself.
    /// </summary>
    private System.Action<GameConstants.WindowResult> m_Result;

    //フォーカスコンポーネント
    private UIFocusableComponent m_FocusCom = null;


    public SiegeAllianceGuildApplyWindow()
    {

    }

    /// <summary>
    /// The callback is stored on the component after it is created. Only the click, answer and
    /// back-key handlers read it, and those run later.
    /// </summary>
    public static SiegeAllianceGuildApplyWindow Create(System.Action<GameConstants.WindowResult> res)
    {
        var window = CommonApiBase.CreateUi("prefabs/Siege/SiegeAllianceGuildApplyUI", "[SiegeAllianceGuildApplyUI]").GetComponent<SiegeAllianceGuildApplyWindow>();

        window.m_Result = res;

        return window;
    }


    protected override void Awake()
    {
        // Member bars are built here, before any data arrives, so paging only toggles and refills
        // them.
        base.Awake();
        //ギルドリストバー作成
        m_GuildBarPrefab = (GameObject)Resources.Load("Prefabs/DialogUi/CreateClanUi/ClanBar");
        m_GuildBarList   = new List<SiegeAllianceGuildBar>();
        //ギルドメンバーバー作成
        m_MemberBarPrefab = (GameObject)Resources.Load("Prefabs/Siege/SiegeAllianceGuildMemberBarUI");
        m_MemberBarList   = new List<SiegeAllianceGuildMemberBar>();
        // Needs m_MemberBarList and the prefab, which are set just above.
        CreateMemberBar();
        //取得済みギルドメンバー辞書初期化
        m_SelectedGuildMemInfos = new CompactDictionary<int, GuildMemberInfo[]>();
        //テキストセット
        m_LeftTitleLabel.text  = StringTable.GetStringTable(StringTable.TableData.ST_010_document_42_0003);
        m_EnterButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_000_common_0003);
        m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_000_common_0001);
        m_TextLabel.text       = StringTable.GetStringTable(StringTable.TableData.ST_010_document_42_0004);
        // Each page change redraws the ten member bars from m_SelectGuildMemInfo.
        m_BarPageCtrl.UpdateFunc = (int page) =>
        {
            //バーのアップデート
            UpdateMemberBar();
        };
        //バーの初期化
        m_GuildScrollBarPanel.BarClickFunc = (GameObject bar) =>
        {
            ClickGuildBar(bar);
        };

        // At this point the guild bar list is still empty. InfoUpdate sets the full focus list
        // after the bars exist.
        SetFocus();
    }

    /// <summary>
    /// Unity runs an IEnumerator Start as a coroutine, so loading the list happens after Awake
    /// without blocking it.
    /// </summary>
    private IEnumerator Start()
    {
        //ギルド情報取得
        yield return InfoUpdate();
    }

    //ギルド情報取得処理
    private IEnumerator InfoUpdate()
    {
        // The connect dialog stays up until the list request completes.
        CommonUtilBase.CreateConnectDialog();
        //選択をリセット
        m_SelectAllianceData = null;

        //ギルドの所属申請リスト取得
        yield return CommonApi.SiegeGetAppList(
            (AllianceData[] result) =>
                {
                    m_AllianceData = result;
                }
        );

        CommonUtilBase.DeleteConnectDialog();

        GameObject bar;
        SiegeAllianceGuildBar allianceBar;
        UIDragPanelContents dragContents;

        //ギルドリストバー作成
        for (int i = 0; i < m_AllianceData.Length; i++)
        {
            // Skipped bars leave m_GuildBarList shorter than m_AllianceData. The loop still goes
            // on to the next entry.
            bar          = CommonApiBase.CreateUi(m_GuildScrollBarPanel.BarRoot.gameObject, m_GuildBarPrefab, true);
            if (bar == null)
            {
                continue;
            }
            allianceBar  = bar.GetComponent<SiegeAllianceGuildBar>();
            m_GuildBarList.Add(allianceBar);
            dragContents = bar.gameObject.AddComponent<UIDragPanelContents>();
            dragContents.draggablePanel = m_GuildScrollBarPanel.draggablePanel;
            // Sets the local Z to 0 so the new bar lies in the panel's plane.
            allianceBar.gameObject.transform.SetLocalPosZ(0f);


            //情報を保持
            allianceBar.SetInfo(m_AllianceData[i]);
            //人数は分からないので表示しない
            allianceBar.MemberNum = string.Empty;

            //バー追加
            m_GuildScrollBarPanel.AddBar(bar);

            //まだ選択していないなら
            if (m_SelectAllianceData == null)
            {
                //バーをクリックしたことにする
                ClickGuildBar(bar);
            }
        }
        // Scrolls back to the top after all guild bars have been added.
        m_GuildScrollBarPanel.ScrollReset();

        //フォーカスリストセット
        m_FocusCom.SetParts(GetFocusObjList(), true);
    }

    //メンバーバーを作成
    private void CreateMemberBar()
    {
        SiegeAllianceGuildMemberBar memberBar;
        UIDragPanelContents dragContents;
        // Every bar starts hidden and is shown only when a page has an entry for it.
        for (int i = 0; i < MAX_BAR_COUNT; i++)
        {
            //クランメンバーバー
            memberBar = CommonApiBase.CreateUi(m_MemberScrollBarPanel.BarRoot.gameObject, m_MemberBarPrefab, true).GetComponent<SiegeAllianceGuildMemberBar>();
            dragContents = memberBar.gameObject.AddComponent<UIDragPanelContents>();
            dragContents.draggablePanel = m_MemberScrollBarPanel.draggablePanel;
            memberBar.gameObject.transform.SetLocalPosZ(0f);
            m_MemberBarList.Add(memberBar);
            m_MemberScrollBarPanel.AddBar(memberBar.gameObject);
            memberBar.gameObject.SetActive(false);
        }
        // Lays out the bars once, after all of them exist.
        m_MemberScrollBarPanel.BarRoot.Reposition();
    }

    //メンバーバーのアップデート処理
    private void UpdateMemberBar()
    {
        //現在のページの先頭要素
        int index = (m_BarPageCtrl.NowPage - 1) * MAX_BAR_COUNT;

        // The start index is (page − 1) × 10. For page 2 that is 10, so bar i shows entry 10 + i,
        // and bars past the end of the list are hidden.
        for (int i = 0; i < MAX_BAR_COUNT; i++)
        {
            //要素の特定
            int listIndex = index + i;
            if (listIndex < m_SelectGuildMemInfo.Length)
            {
                m_MemberBarList[i].gameObject.SetActive(true);
                m_MemberBarList[i].MemberInfo = m_SelectGuildMemInfo[listIndex];
            }
            else
            {
                //非アクティブ
                m_MemberBarList[i].gameObject.SetActive(false);
            }
        }
        // Scrolls back to the top so each new page begins at its first bar.
        m_MemberScrollBarPanel.ScrollReset();
    }


    private void ClickGuildBar(GameObject obj)
    {
        SiegeAllianceGuildBar bar;
        if(obj == null)
        {
            return;
        }

        // Only objects that carry a SiegeAllianceGuildBar count. Other clicks leave the current
        // highlight and selection unchanged.
        bar = obj.GetComponent<SiegeAllianceGuildBar>();

        if (bar == null)
        {
            //終了
            return;
        }

        //nullではないなら
        if (m_SelectBar != null)
        {
            //戻す
            m_SelectBar.ChangeColor(false);
        }
        //選択する
        bar.ChangeColor(true);
        //選択中のバーを変更
        m_SelectBar = bar;


        //通信処理
        StartCoroutine(SelectExecTask(bar));
    }

    /// <summary>
    /// 選択したギルドのメンバー情報を表示する
    /// </summary>
    /// <param name="bar"></param>
    private IEnumerator SelectExecTask(SiegeAllianceGuildBar bar)
    {
        //ギルド番号が一致するデータを探す
        for (int i = 0; i < m_AllianceData.Length; i++)
        {
            // Runs synchronously when StartCoroutine is called. So in InfoUpdate's loop, the first
            // matched bar sets m_SelectAllianceData before the next bar is checked. If nothing
            // matches, the previous selection stays in place.
            if (m_AllianceData[i].guild_no == bar.GuildNo)
            {
                m_SelectAllianceData = m_AllianceData[i];
                break;
            }
        }

        // Stops only when no guild has been selected at all.
        if (m_SelectAllianceData == null)
        {
            yield break;
        }

        //名前をセット
        m_RightTitleLabel.text = m_SelectAllianceData.Value.guild_name;

        //存在していたら
        if(m_SelectedGuildMemInfos.ContainsKey(m_SelectAllianceData.Value.guild_no))
        {
            // A cached guild is shown at once, without a request or a connect dialog.
            m_SelectGuildMemInfo = m_SelectedGuildMemInfos[m_SelectAllianceData.Value.guild_no];
        }
        //存在していないなら取得
        else
        {
            CommonUtilBase.CreateConnectDialog();

            yield return CommonApi.GetGuildInfoStart(
                (a, b) =>
                {
                    m_SelectGuildMemInfo = b;
                    // Stores the array under the guild selected when the callback runs. If that
                    // guild is already cached, Add can fail on the duplicate key.
                    m_SelectedGuildMemInfos.Add(m_SelectAllianceData.Value.guild_no, b);
                }
                , m_SelectAllianceData.Value.guild_no
            , true, false, false);

            CommonUtilBase.DeleteConnectDialog();
        }

        // For example, 23 members with 10 per page gives 3 pages. The view always starts again at
        // page 1.
        m_BarPageCtrl.CalcMaxPage(m_SelectGuildMemInfo.Length, MAX_BAR_COUNT);
        //ページを１に
        m_BarPageCtrl.NowPage = 1;
        //更新
        UpdateMemberBar();

        yield break;
    }

    /// <summary>
    /// 同盟申請への回答
    /// </summary>
    private IEnumerator AllianceApplyAnswerTask(bool answer)
    {
        int iFlag;
        string text = string.Empty, clan_name = string.Empty;

        //結果
        ServerApiResult result = ServerApiResult.GAMEAPIRESULT_FAIL;

        //フラグ
        iFlag = (answer) ? 1 : -1;

        CommonUtilBase.CreateConnectDialog();

        // Sends 1 to accept or −1 to reject, with the selected guild_no. The result starts as
        // FAIL, so if the callback never sets it, the code takes the failure branch.
        yield return CommonApi.SiegeAnsAppRes(res => { result = res; }, iFlag, m_SelectAllianceData.Value.guild_no);

        CommonUtilBase.DeleteConnectDialog();

        // The window is only hidden here. Each dialog callback below reports a result and then
        // destroys it.
        gameObject.SetActive(false);

        // Only this branch reports EXECUTION. The text depends on whether the answer was accept or
        // reject.
        if(result == ServerApiResult.GAMEAPIRESULT_OK)
        {
            if (answer)
            {
                text = StringTable.GetStringTable(StringTable.TableData.ST_010_document_42_0013);
                clan_name = string.Format(StringTable.GetStringTable(StringTable.TableData.ST_010_document_42_0014), m_SelectAllianceData.Value.guild_name);
            }
            else
            {
                text = StringTable.GetStringTable(StringTable.TableData.ST_010_document_42_0018);
                clan_name = string.Format(StringTable.GetStringTable(StringTable.TableData.ST_010_document_42_0019), m_SelectAllianceData.Value.guild_name);
            }
            OkWindowExec.Create((bool res) =>
            {
                //正しく終了した
                m_Result(GameConstants.WindowResult.EXECUTION);
                //削除
                DestroyImmediate(gameObject);
            }, text, clan_name);
        }
        else if(result == ServerApiResult.GAMEAPIRESULT_ALLIANCE_NOT_DUPLICATED)
        {
            text = StringTable.GetStringTable(StringTable.TableData.ST_010_document_42_0015);
            clan_name = string.Format(StringTable.GetStringTable(StringTable.TableData.ST_010_document_42_0016), m_SelectAllianceData.Value.guild_name);
            OkWindowExec.Create((bool res) =>
            {
                //戻る
                m_Result(GameConstants.WindowResult.Back);
                DestroyImmediate(gameObject);
            }, text, clan_name);
        }
        else
        {
            //失敗した
            OkWindowExec.Create((bool res) =>
            {
                m_Result(GameConstants.WindowResult.Back);
                DestroyImmediate(gameObject);
            }, StringTable.GetStringTable(StringTable.TableData.ST_010_document_42_0015), StringTable.GetStringTable(StringTable.TableData.ST_010_document_42_0017));
        }


        yield break;
    }

    //子のクリック
    public override void OnChildClick(GameObject component)
    {
        //コルーチン起動
        StartCoroutine(OnClickTask(component));
    }

    /// <summary>
    /// Buttons are identified by their GameObject names. A null component gives a null name, which
    /// matches neither case.
    /// </summary>
    private IEnumerator OnClickTask(GameObject component)
    {
        string objName = null;

        if (component != null)
        {
            objName = component.name;
        }

        if (objName == "EnterButton")
        {
            // With no guild selected, Enter does nothing.
            if (m_SelectAllianceData.HasValue)
            {
                string question, clan_name;
                //確認窓
                question = StringTable.GetStringTable(StringTable.TableData.ST_010_document_42_0005);
                clan_name = string.Format(StringTable.GetStringTable(StringTable.TableData.ST_010_document_42_0008), m_SelectAllianceData.Value.guild_name);

                YesNoExec.Create((bool res) =>
                {
                    // Both answers go to the server. "No" sends a rejection (−1) and does not
                    // cancel.
                    StartCoroutine(AllianceApplyAnswerTask(res));
                }, question, clan_name);
            }
        }
        else if (objName == "BackButton")
        {
            //戻る
            m_Result(GameConstants.WindowResult.Back);
            DestroyImmediate(gameObject);
        }

        yield break;
    }

    /// <summary>
    /// While an overlay such as the confirmation or result dialog is open, the back key is ignored,
    /// so the window is not destroyed underneath it.
    /// </summary>
    public override void OnBackKey()
    {
        //窓が出ているなら何もしない
        if (OverlayUiPanelControl.isExist)
        {
            return;
        }

        m_Result(GameConstants.WindowResult.Back);
        DestroyImmediate(gameObject);
    }

    /// <summary>
    /// フォーカスコントローラーのセット
    /// </summary>
    private void SetFocus()
    {
        //フォーカスを生成してセット
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.HORIZONTAL, gameObject);
        //キャンセルキーで戻るボタンを選択
        m_FocusCom.onCancelKeyAction = () =>
        {
            // The cancel key only moves focus to the Back button. The player must then press it to
            // close the window.
            m_FocusCom.SelectObject(m_BackButtonLabel.transform.parent.gameObject, false);
        };
    }

    /// <summary>
    /// フォーカス設定する物をリストにして返す
    /// </summary>
    /// <returns></returns>
    private List<GameObject> GetFocusObjList()
    {
        // Focus order is guild bars, Enter, Back, member bars, then page buttons. Hidden member
        // bars are included too.
        List<GameObject> objList = new List<GameObject>();

        //ギルドバー
        foreach (var bar in m_GuildBarList)
        {
            objList.Add( bar.gameObject);
        }

        //メニューボタン
        objList.Add(m_EnterButtonLabel.transform.parent.gameObject );
        objList.Add(m_BackButtonLabel.transform.parent.gameObject );

        //メンバーバー
        foreach (var bar in m_MemberBarList)
        {
            objList.Add(bar.gameObject);
        }

        //変更用ボタン
        objList.AddRange(m_BarPageCtrl.GetFocusObjList());

        return objList;
    }
}
