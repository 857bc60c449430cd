/*
 * Builds the WvW status screen, whose left menu switches among three panels: force info,
 * occupation map and recent log. Create picks one of two prefabs from a platform setting and wires
 * the menu and occupation-panel events in Init. It then starts a coroutine that fills the log
 * text, waits behind a connection dialog for the occupation and force data to arrive, and finally
 * shows the force panel. SetWindowType alone decides which panels and the left menu are active.
 * Closing restores the main UI and destroys the whole object.
 */
using System.Collections;
using System;
using UnityEngine;

///! WvW 戦況
public class WvWCircumstancesWindow : MonoBehaviour
{
    /// リソースパス
    private const string RESOURCE_PATH = "ui/WvW/WvWCircumstancesWindow";
    /// <summary>
    /// Create uses this path when the platform flag is set, so both prefabs must carry this
    /// component with the same serialized references.
    /// </summary>
    private const string RESOURCE_PATH2 = "ui/WvW/WvWCircumstancesWindow2";
    /// ウィンドウ表示状況
    public enum WindowType
    {
        Hidden,
        ForceInfo,
        Occupation,
        RecentLog,
    }

    // 変数
    [SerializeField]
    private UISprite m_BackGroundSprite;
    [SerializeField]
    private WvWLeftMenuWindow m_LeftMenuWindow;
    [SerializeField]
    private WvWForceWindow m_ForceWindow;
    [SerializeField]
    private WvWOccupationWindow m_OccupationWindow;
    [SerializeField]
    private WvWInformationWindow m_RecentLogWindow;
    /// <summary>
    /// The controllers are created with the component and hold the data OpenWindowTask receives,
    /// which the panels then read.
    /// </summary>
    private WvWForceInfoControler m_Force = new WvWForceInfoControler();
    private WvWOccupationControler m_Occupation = new WvWOccupationControler();
    /// <summary>
    /// SetFocus creates this only once, so later SetFocus calls reuse it and just reset the
    /// selection.
    /// </summary>
    private UIFocusableComponent m_FocusCom;

    // プロパティ
    public WvWLeftMenuWindow LeftMenuWindow { get { return m_LeftMenuWindow; } }
    public WvWForceWindow ForceWindow { get { return m_ForceWindow; } }
    public WvWOccupationWindow OccupationWindow { get { return m_OccupationWindow; } }
    public WvWInformationWindow RecentLogWindow { get { return m_RecentLogWindow; } }
    public WvWForceInfoControler Force { get { return m_Force; } }

    /// 生成
    public static WvWCircumstancesWindow Create()
    {
        GameObject obj ;
        
        if( TorrelixSetting.Instance.GetDataOnPlatform().IsNewVerWvWCircumstancesWindow)
        {
            //2018/1　WvW　仕様変更 用のウィンドウ 
            obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, RESOURCE_PATH2);
        }
        
        else
        {
            obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, RESOURCE_PATH);
        }

        // GetComponent assumes the prefab root carries this component; without it windowScript is
        // null and Init throws.
        var windowScript = obj.GetComponent<WvWCircumstancesWindow>();
        windowScript.Init();
        windowScript.SetFocus();

        // Hidden comes first so every panel and the menu stay off while data loads; OpenWindowTask
        // shows the force panel once both receives finish.
        windowScript.HiddenWindow();
        windowScript.OpenWindow();

        return windowScript;
    }
    /// 初期化
    public void Init()
    {
        // The main UI stays hidden for as long as this window lives; CloseWindow sets it back to
        // true.
        UIManager.MainUIVisible = false;

        m_ForceWindow.Init();
        m_OccupationWindow.Init();
        m_LeftMenuWindow.Init();
        m_LeftMenuWindow.TitleText = StringTable.GetStringTable(StringTable.TableData.p_00163);
        m_LeftMenuWindow.Button1Text = StringTable.GetStringTable(StringTable.TableData.p_00040);
        m_LeftMenuWindow.Button2Text = StringTable.GetStringTable(StringTable.TableData.p_00136);
        m_LeftMenuWindow.Button3Text = StringTable.GetStringTable(StringTable.TableData.p_00137);

        m_RecentLogWindow.Init();
        m_RecentLogWindow.TitleText = StringTable.GetStringTable(StringTable.TableData.p_00137);

        // Menu buttons 1 to 3 map to force, occupation and recent log in that order, matching the
        // labels set above; button 3 and the log title use the same string entry.
        LeftMenuWindow.SetAction(WvWLeftMenuWindow.UIEventType.Button1Click, ShowForceWindow);
        LeftMenuWindow.SetAction(WvWLeftMenuWindow.UIEventType.Button2Click, ShowOccupationWindow);
        LeftMenuWindow.SetAction(WvWLeftMenuWindow.UIEventType.Button3Click, ShowRecentLogWindow);
        LeftMenuWindow.SetAction(WvWLeftMenuWindow.UIEventType.CloseButtonClick, CloseWindow);

        // The back key on the left menu closes the whole window, while the back key on the
        // occupation panel returns to the force panel instead.
        LeftMenuWindow.SetAction(WvWLeftMenuWindow.UIEventType.BackKey, CloseWindow);
        OccupationWindow.SetAction(WvWOccupationWindow.UIEventType.CloseButtonClick, CloseWindow);
        OccupationWindow.SetAction(WvWOccupationWindow.UIEventType.BackKey, ShowForceWindow);
        OccupationWindow.SetAction(WvWOccupationWindow.UIEventType.OccupationMapIcon, OccupationMapIcon);
    }
    /// ウィンドウ開く
    private void OpenWindow()
    {
        StartCoroutine( OpenWindowTask() );
    }
    /// ウィンドウ非表示
    private void HiddenWindow()
    {
        SetWindowType(WindowType.Hidden);

    }
    /// ■戦力表示
    private void ShowForceWindow()
    {
        SetWindowType(WindowType.ForceInfo);
    }
    /// ■制圧状況表示
    private void ShowOccupationWindow()
    {
        SetWindowType(WindowType.Occupation);
    }
    /// ■近日戦況
    private void ShowRecentLogWindow()
    {
        SetWindowType(WindowType.RecentLog);
    }
    /// ウィンドウを閉じる
    private void CloseWindow()
    {
        // Besides restoring the main UI hidden in Init, this clears SceneManager.invalidGamePlay
        // before destroying the object, which also removes every child panel.
        UIManager.MainUIVisible = true;
        SceneManager.invalidGamePlay = false;
        Destroy(gameObject);
    }

    /// 制圧状況の地図情報：マップアイコンから
    private void OccupationMapIcon()
    {
        // Uses the map icon index the occupation window last selected; an icon with no area data
        // (fewer areas than icons) changes nothing.
        var wvwField = m_Occupation.GetWvWField(m_OccupationWindow.SelectMapIconObjectIndex);
        if (wvwField == null)
        {
            return;
        }
        // AreaInfo.Value is read without a HasValue check, whereas FieldInfo and ObjInfo are
        // checked below.
        m_OccupationWindow.SetForce(wvwField.AreaInfo.Value.force_no);
        var fieldData = GlobalResources.GLOBAL_RESOURCES.fieldData.find(wvwField.AreaInfo.Value.field_no);

        var wvwObject = wvwField.ObjInfo;

        if (wvwField.FieldInfo.HasValue)
        {
            var wvwFieldInfo = wvwField.FieldInfo.Value;
            var pcNumLength = wvwFieldInfo.force_pc_num.Length;

            int pcNumNow = 0;
            // force_no and force_pc_num are parallel arrays: the position of force 1, 2 or 3 in
            // force_no picks the player count at the same position in force_pc_num. Example:
            // force_no {3,1} with force_pc_num {5,8} gives now 8, old 0, unav 5. A force missing
            // from force_no, or whose index runs past the end of force_pc_num, counts as 0.
            var indexNow = Array.FindIndex(wvwFieldInfo.force_no, forceNo => forceNo == 1);
            var hasNowForce = indexNow >= 0 && indexNow < pcNumLength;
            if (hasNowForce)
            {
                pcNumNow = wvwFieldInfo.force_pc_num[indexNow];
            }
            int pcNumOld = 0;
            var indexOld = Array.FindIndex(wvwFieldInfo.force_no, forceNo => forceNo == 2);
            var hasOldForce = indexOld >= 0 && indexOld < pcNumLength;
            if (hasOldForce)
            {
                pcNumOld = wvwFieldInfo.force_pc_num[indexOld];
            }
            int pcNumUnav = 0;
            var indexUnav = Array.FindIndex(wvwFieldInfo.force_no, forceNo => forceNo == 3);
            var hasUnavForce = indexUnav >= 0 && indexUnav < pcNumLength;
            if (hasUnavForce)
            {
                pcNumUnav = wvwFieldInfo.force_pc_num[indexUnav];
            }
            m_OccupationWindow.SetForceNum(pcNumNow, pcNumOld, pcNumUnav);
        }
        else
        {
            // Without field info, all three counts are shown as zero.
            m_OccupationWindow.SetForceNum(0, 0, 0);
        }

        // When the field master data is not found, the map name label keeps the previously set
        // text.
        if (fieldData != null)
        {
            m_OccupationWindow.SetMapName(fieldData.field_jname);
        }

        var obeliskData = GlobalResources.GLOBAL_RESOURCES.wvwObjectData.FindObeliskByFieldID(wvwField.AreaInfo.Value.field_no);
        // The object shown is the monster registered for the invasion side of the field's obelisk;
        // if there is no obelisk or no monster, the name is empty and HP is 0.
        var monsterData = obeliskData == null ? null : GlobalResources.GLOBAL_RESOURCES.monsterData.find(obeliskData.mobNos[WvWForceType.INVASION]);

        if (monsterData == null)
        {
            m_OccupationWindow.SetOccupationObjectName("");
            m_OccupationWindow.SetHP(0);
        }
        else
        {
            m_OccupationWindow.SetOccupationObjectName(monsterData.monster_jname);

            // HP
            if (wvwObject == null)
            {
                m_OccupationWindow.SetHP(monsterData.status_mhp);
            }
            else
            {
                int HP;
                // Displayed HP is max HP minus damage, and a non-positive mhp falls back to the
                // monster's status_mhp. Example: mhp 0, status_mhp 1000, damege 300 gives 700; mhp
                // 500 with the same damage gives 200.
                if (wvwObject.Value.mhp <= 0)
                {
                    HP = monsterData.status_mhp;
                }
                else
                {
                    HP = wvwObject.Value.mhp;
                }
                m_OccupationWindow.SetHP(HP - wvwObject.Value.damege);
            }
        }
    }

    // コルーチン
    /// ウィンドウを開く
    private IEnumerator  OpenWindowTask()
    {
        // Without the serialized force panel the coroutine stops before the connect dialog, so
        // everything stays hidden.
        if (m_ForceWindow == null)
        {
            yield break;
        }

        // The text is cleared first because the loop below appends to it with +=; each log entry
        // gets a trailing newline.
        m_RecentLogWindow.InfoText = string.Empty;
        // The dialog stays up while both receives below run and is removed only after the second
        // one finishes.
        CommonUtilBase.CreateConnectDialog();

        {
            // 近日戦況
            if (WvWLog.Instance != null && WvWLog.Instance.Log.Count > 0)
            {
                foreach (string log in WvWLog.Instance.Log)
                {
                    m_RecentLogWindow.InfoText += log + "\n";
                }
            }
            else
            {
                m_RecentLogWindow.InfoText = StringTable.GetStringTable(StringTable.TableData.p_00162);
            }
        }

        {
            // ★制圧状況★
            // 受信を完了まち
            yield return m_Occupation.UpdateInfo();
            // Occupation data is received before force data, and each panel is filled only after
            // its UpdateInfo enumerator has completed.
            m_OccupationWindow.SetFieldInfo(m_Occupation);
        }

        {
            // 制圧戦
            // 受信を完了まち
            yield return m_Force.UpdateForceInfo();

            // 表示データを更新
            int teamType = (int)NetManager.inst.mainPlayer.teamType;
            // The local main player's team type is passed as an int along with the received force
            // data.
            m_ForceWindow.SetForceInfo(m_Force, teamType);
        }

        // The dialog is removed before switching to the force panel, which becomes the first
        // visible state after Create hid everything.
        CommonUtilBase.DeleteConnectDialog();

        // 戦力情報のウィンドウ表示
        ShowForceWindow();
    }
    /// ウィンドウの状態セット
    private void SetWindowType(WindowType windowType)
    {
        // Each case sets all three panels explicitly, so at most one is active. Occupation also
        // takes focus, starts scrolling to the player's map icon and hides the left menu, while
        // the force and log panels keep the menu visible.
        switch (windowType)
        {
            case WindowType.Hidden:
                m_ForceWindow.gameObject.SetActive(false);
                m_OccupationWindow.gameObject.SetActive(false);
                m_RecentLogWindow.gameObject.SetActive(false);
                SetLeftMenuActive(false);
                break;
            case WindowType.ForceInfo:
                m_ForceWindow.gameObject.SetActive(true);
                m_OccupationWindow.gameObject.SetActive(false);
                m_RecentLogWindow.gameObject.SetActive(false);
                SetLeftMenuActive(true);
                break;
            case WindowType.Occupation:
                m_ForceWindow.gameObject.SetActive(false);
                m_OccupationWindow.gameObject.SetActive(true);
                m_RecentLogWindow.gameObject.SetActive(false);
                m_OccupationWindow.SetFocus();
                StartCoroutine(m_OccupationWindow.SelectScrollMyMapIcon());
                SetLeftMenuActive(false);
                break;
            case WindowType.RecentLog:
                m_ForceWindow.gameObject.SetActive(false);
                m_OccupationWindow.gameObject.SetActive(false);
                m_RecentLogWindow.gameObject.SetActive(true);
                SetLeftMenuActive(true);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The background sprite is tied to the left menu, so both appear and disappear together.
    /// </summary>
    private void SetLeftMenuActive(bool isActive)
    {
        m_LeftMenuWindow.gameObject.SetActive(isActive);
        m_BackGroundSprite.gameObject.SetActive(isActive);
    }

    /// フォーカスの取得
    public void SetFocus()
    {
        if (m_FocusCom == null) {
            // Focus navigation covers only the left menu buttons, and cancel moves the selection
            // to the close button instead of closing directly.
            m_FocusCom = UIFocusableComponent.CreateAndSetFocus(
                    m_LeftMenuWindow.GetButtons().ToArray(),
                    UIFocusableComponent.OperationMode.NORMAL,
                    gameObject);
            m_FocusCom.onCancelKeyAction = () =>
            {
                m_FocusCom.SelectObject(m_LeftMenuWindow.CloseButtonObject, false);
            };
        }

        // The reset runs on every call, including the first, so each call starts the selection
        // over.
        m_FocusCom.SelectReset();
    }
}
