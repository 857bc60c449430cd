/*
 * Runs a guild style selection window. On start it hides itself and a companion detail panel,
 * shows a connect dialog, and fetches guild info and then the style list from the server. It then
 * builds one bar for each enabled style element from the global resource data. Selecting a bar
 * sets every bar's selected state and sends the chosen bar to GuildStyleDetailExec, which shares
 * focus navigation with this panel. The close button or back key reopens the guild NPC menu and
 * destroys both panels.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuildStyleMenuExec : UiPanelControl
{
    /*======================================================== 変数 */

    //タイトルラベルの参照
    [SerializeField]
    private UILabel m_titleLabel;
    //閉じるボタンラベルの参照
    [SerializeField]
    private UILabel m_closeBtnLabel;
    //スタイル情報バーパネルの参照
    [SerializeField]
    private UIDraggablePanel m_styleBarPanel;
    //スタイル情報バーグリッドの参照
    [SerializeField]
    private UIGrid m_styleBarGrid;
    //貢献値ラベルの参照
    [SerializeField]
    private UILabel m_pointLabel;

    //スタイル情報バーリストの参照
    private List<GuildStyleBar> m_styleBarList;
    //スタイル情報バーのプレハブ
    private GameObject m_barPrefab;
    //ギルド情報
    private GuildInfo m_guildInfo;
    //使用可能スタイル情報
    private GuildStyleEnableInfo[] m_styleEnableInfo;
    //スタイルステータス情報
    private GuildStyleStatusInfo[] m_styleStatusInfo;
    //戻るキーのスキップ
    private bool m_backEventSkip = false;

    //GuildStyleMenuExecの参照
    static private GuildStyleMenuExec s_instance = null;
    //GuildStyleMenuExec参照の取得
    static public GuildStyleMenuExec instance { get { return s_instance; } }
    //スタイル使用割合
    public int StyleUseCnt { get { return (m_styleEnableInfo == null) ? 0 : m_styleEnableInfo.Length; } }
    //ギルドのランク
    public int GuildLevel { get { return m_guildInfo.lv; } }
    //選択時に呼ばれるメソッド名
    private readonly string SELECT_METHOD_NAME = "OnPopupResult";

    /// <summary>
    /// Created in Awake, before any bar exists, so at first it only covers the close button and the
    /// detail panel's items. InitInfo hands it the full list once bars are built.
    /// </summary>
    private UIFocusableComponent m_FocusCom = null;

    //============================================================ メソッド

    /*-------------------------------------------------------------
	 *  @fn Awake()
	 * 
	 *  @brief GuildStyleMenuExec.Awake関数
	 *  
	 *  @param[in] None
	 *  
	 *  @return void
	 *  
	-------------------------------------------------------------*/
    protected override void Awake()
    {
        base.Awake();		//UiPanelControlのAwakeを呼び出す(必須)

        // The static reference is set here and nowhere else in this class. It is overwritten by
        // each new window and not reset when this object is destroyed.
        s_instance = this;

        //スタイル情報バーリストを作成
        m_styleBarList = new List<GuildStyleBar>();
        //スタイル情報バーのプレハブリソースの読み込み
        m_barPrefab = Resources.Load("Window/GuildMenu/Prefab/GuildStyleBarPrefab") as GameObject;
        //文字列情報を設定
        m_titleLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_DETERMINE_STYLE);
        m_closeBtnLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_CLOSE);

        // m_styleBarList is already created at this point, so GetFocusObjList can iterate it,
        // though it is still empty.
        SetFocus();
    }

    private void Start()
    {
        // The first load passes true so it skips the one-second delay used on reloads.
        StartCoroutine(InitInfo(true));
    }

    /*-------------------------------------------------------------
	 *  @fn InitInfo()
	 * 
	 *  @brief GuildStyleMenuExec.InitInfo関数
	 *  情報を取得し、スタイル情報を表示を更新する
	 *  
	 *  @param[in] true:設定開始時に呼ばれる false:ポップアップから戻ったときやリロード時に呼ばれる
	 *  
	 *  @return void
	 *  
	-------------------------------------------------------------*/
    public IEnumerator InitInfo(bool _wait_skip)
    {
        // Both panels stay hidden until both server requests finish. They are shown again after
        // the connect dialog is removed.
        CommonUtilBase.SetChildActiveRecursively(gameObject, false);
        CommonUtilBase.SetChildActiveRecursively(GuildStyleDetailExec.instance.gameObject, false);

        //ローディング開始
        CommonUtilBase.CreateConnectDialog();
        //削除
        DeleteBar();
        // The detail panel is reset and the back key is re-enabled, undoing any earlier WindowOFF
        // before the reload.
        GuildStyleDetailExec.instance.ResetInfo();
        m_backEventSkip = false;

        if (!_wait_skip)
        {
            // On reloads only (false), waits one second before sending requests.
            yield return new WaitForSeconds(1.0f);
        }

        // The requests run one after the other. Their callbacks fill the fields that the bar loop
        // and point label below read.
        yield return CommonApi.GetGuildInfoStart((GuildInfo _info, GuildMemberInfo[] _menbers) =>
            {
                m_guildInfo = _info;
            }, 0, false);

        yield return CommonApi.GuildStyleListStart((GuildStyleListResponse _obj) =>
        {
            m_styleEnableInfo = _obj.infoS;
            m_styleStatusInfo = _obj.status_infoS;
        });

        CommonUtilBase.DeleteConnectDialog();

        CommonUtilBase.SetChildActiveRecursively(gameObject, true);
        CommonUtilBase.SetChildActiveRecursively(GuildStyleDetailExec.instance.gameObject, true);

        //構えスタイルの要素数文回す
        foreach (GuildStyleElement element in GlobalResources.GLOBAL_RESOURCES.guildStyleData.elements)
        {
            // Only elements accepted by isEnableGuildStyle get a bar. The enable info passed along
            // is null when no entry matches the element's style_no.
            if (GuildUtil.isEnableGuildStyle(element, m_styleStatusInfo))
            {
                //スタイル情報バーの作成
                CreateBar(element, GetGuildStyleEnableInfo(element.style_no), GuildUtil.GetGuildStyleStatusInfo(m_styleStatusInfo, element));
            }
        }

        //任意でスタイル情報バーを並び替える
        m_styleBarGrid.Reposition();

        // Shows the guild's deliveryPoint value in the point label.
        m_pointLabel.text = m_guildInfo.deliveryPoint.ToString();

        //選択してるように見せたいラジオボタンの情報のみ設定して選択処理を走らせる
        if (m_styleBarList.Count > 0)
        {
            // The first bar is selected so the detail panel has content. With no bars, the detail
            // panel keeps its reset state.
            SelectExec(m_styleBarList[0]);
        }
        // Refreshes focus parts now that the bars exist.
        m_FocusCom.SetParts(GetFocusObjList(), true);
    }

    //ウィンドウを閉じる
    public void WindowOFF()
    {
        // While hidden, the flag makes OnBackKey do nothing until InitInfo clears it.
        m_backEventSkip = true;
        CommonUtilBase.SetChildActiveRecursively(gameObject, false);
    }

    //GuildStyleEnableInfoの取得
    private GuildStyleEnableInfo? GetGuildStyleEnableInfo(int _style_no)
    {
        // Linear search that returns the first entry whose style_no matches, or null. For example,
        // asking for 3 with entries for styles 1 and 3 returns the second entry.
        GuildStyleEnableInfo? val = null;
        //使用可能スタイル情報が作成さている場合
        if (m_styleEnableInfo != null)
        {
            //使用可能スタイル情報の配列を出す
            foreach (var data in m_styleEnableInfo)
            {
                //スタイル番号が同じなら
                if (data.style_no == _style_no)
                {
                    val = data;
                    break;
                }
            }
        }

        return val;
    }

    //スタイル情報バーの作成
    //_element   :構えスタイル情報
    //_enableInfo:使用可能スタイル情報
    private void CreateBar(GuildStyleElement _element, GuildStyleEnableInfo? _enableInfo, GuildStyleStatusInfo? _statusInfo)
    {
        //プレハブが設定されている場合
        if (m_barPrefab != null)
        {
            GameObject barObj;
            GuildStyleBar bar;

            // The bar is instantiated under the grid. The added drag contents make dragging a bar
            // scroll m_styleBarPanel.
            barObj = CommonApiBase.CreatePreUI(m_barPrefab, m_styleBarGrid.transform);
            if (barObj != null)
            {
                UIDragPanelContents dragPanelContents = barObj.AddComponent<UIDragPanelContents>();
                dragPanelContents.draggablePanel = m_styleBarPanel;
            }

            bar = barObj.GetComponent<GuildStyleBar>();
            //データの更新関数の呼び出し
            //先に呼ばないと地味にバグる
            bar.InfoUpdate(gameObject, SELECT_METHOD_NAME, _element, _enableInfo, _statusInfo);
            // The list order here is the order later used for focus and for picking the first bar.
            m_styleBarList.Add(bar);
        }
    }

    //スタイル情報バーの削除
    private void DeleteBar()
    {
        int i = 0;

        if (m_styleBarList != null)
        {
            for (; i < m_styleBarList.Count; i++)
            {
                // Immediate destruction removes old bars from the grid before new ones are added
                // and Reposition runs. A deferred Destroy would leave them there until the end of
                // the frame.
                GameObject.DestroyImmediate(m_styleBarList[i].gameObject);
            }

            m_styleBarList.Clear();
        }
    }

    //ラジオボタンの選択処理
    //_select_bar:選択したトグル情報
    private void SelectExec(GuildStyleBar _select_bar)
    {
        foreach (GuildStyleBar bar in m_styleBarList)
        {
            // Only the bar equal to _select_bar receives true. If it is not in the list, every bar
            // is deselected.
            bar.SelectExec(_select_bar == bar);
        }

        //スタイル情報の更新
        GuildStyleDetailExec.instance.InfoUpdate(_select_bar);
    }

    //ウィンドウ終了時の処理
    void WindowClose()
    {
        // The NPC menu is shown again, then both this window and the detail panel are destroyed.
        GuildManager.m_inst.guildNpcMenu.WindowDisp();
        Destroy(gameObject);
        Destroy(GuildStyleDetailExec.instance.gameObject);
    }

    //クリック
    public override void OnChildClick(GameObject component)
    {
        StartCoroutine(OnClickTask(component));
    }

    private IEnumerator OnClickTask(GameObject component)
    {
        // Only "GuildCloseButton" acts; any other child click just yields once and ends.
        string name = component.name;

        //閉じるボタンが押された時
        if (name == "GuildCloseButton")
        {
            WindowClose();
        }

        yield return null;
    }

    public override void OnBackKey()
    {
        //戻るキー無効
        if (m_backEventSkip == true)
        {
            // Ignored while the window is hidden by WindowOFF.
            return;
        }

        //閉じるボタンが押されたときと同じ処理を行う
        WindowClose();
    }

    private void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.VERTICAL, gameObject);
        // Submitting on focus objects named "up" or "down" forwards to the detail panel's ClickUp
        // or ClickDown. Other names and null are ignored.
        m_FocusCom.onSubmitKeyAction = (GameObject obj) =>
        {
            if (obj != null)
            {
                string name = null;
                name = obj.name;

                if (name == "up")
                {
                    if (GuildStyleDetailExec.instance != null)
                    {
                        GuildStyleDetailExec.instance.ClickUp();
                    }
                }
                else if (name == "down")
                {
                    if (GuildStyleDetailExec.instance != null)
                    {
                        GuildStyleDetailExec.instance.ClickDown();
                    }
                }
            }
        };
    }

    private List<GameObject> GetFocusObjList()
    {
        // Order matters for vertical navigation: style bars first, then the close button (the
        // label's parent), then the detail panel's own focus objects.
        List<GameObject> ret = new List<GameObject>();

        foreach (var bar in m_styleBarList)
        {
            ret.Add(bar.gameObject);
        }

        ret.Add(m_closeBtnLabel.transform.parent.gameObject);

        if (GuildStyleDetailExec.instance != null)
        {
            ret.AddRange(GuildStyleDetailExec.instance.GetFocusObjList());
        }

        return ret;
    }
}
