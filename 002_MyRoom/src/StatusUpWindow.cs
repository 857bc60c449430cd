/*
 * Runs the status allocation window, where the player spreads a pool of status points over five
 * stat bars (STR, INT, VIT, MEN, DEX) and then confirms or cancels. Awake links each bar back to
 * this window and builds the controller focus grid. SetMane has to run before Start and SetStatus,
 * because both read the manager's text dictionary and status packet. Start fills the labels and
 * sets the inherited STATUS_CAP. Update compares the remaining points with the starting pool to
 * show or hide the OK button and to place a tutorial finger. OK passes the original stats, the
 * bars' allocations and the remaining points to the manager's ChangeSimulate, while Cancel
 * restores the pool and returns to the main view.
 */
using System.Collections.Generic;
using UnityEngine;

/**
 * @file StatusUpWindow.cs
 */
public class StatusUpWindow : StatusUpWindowBase
{
    #region serialize field
    [SerializeField]
    private StatusUpBar m_STRBar;    // 腕力
    [SerializeField]
    private StatusUpBar m_VITBar;    // 体力
    [SerializeField]
    private StatusUpBar m_INTBar;    // 知能
    [SerializeField]
    private StatusUpBar m_MENBar;    // 精神力
    [SerializeField]
    private StatusUpBar m_DEXBar;    // 技巧
    [SerializeField]
    private GameObject m_OKButton;
    [SerializeField]
    private GameObject m_descObj;
    #endregion

    // 子オブジェクトの名前
    private static class ObjectName
    {
        /// <summary>
        /// Name of the child whose UILabel shows the remaining points; Awake looks it up with
        /// transform.Find, and its parent is the panel hidden while the description is open.
        /// </summary>
        public const string STATUS_PT = "StatusPt";
    }

    // 押されたボタンの名前と、チュートリアルの誘導の PlayerPrefs のキー(後ろにプレイヤー番号)
    private static class ControlKeys
    {
        /// <summary>
        /// OnChildClick matches these against the clicked object's name, so renaming a button in
        /// the scene silently breaks its handler.
        /// </summary>
        public const string OK_BUTTON = "OKButton";
        public const string DESC_ICON = "DescIcon";
        public const string CLOSE_BUTTON = "CloseButton";
        /// <summary>
        /// The two PlayerPrefs prefixes get the main player's number appended. OK deletes the key
        /// built from the first prefix, and Cancel deletes the key built from the second.
        /// </summary>
        public const string PLAYER_PREFS_STATUSS_TUT = "StatusUpTutorial_";
        public const string PLAYER_PREFS_STATUSS_OLD_TUT = "StatusUpTutorialOld_";
    }

    // テキスト辞書のキー
    private const int TEXT_STATUS_PT = 0;
    private const int TEXT_TITLE = 1;
    private const int TEXT_CANCEL = 5;
    private const int TEXT_MESSAGE = 8;
    private const int TEXT_OK = 9;

    // ステータス上限の初期値
    private const int DEFAULT_STATUS_CAP = 150;

    private StatusWindowManager     m_Mane;
    private GameObject              m_StatusPtObj;
    /// <summary>
    /// Point pool as handed to SetStatusPt. It is the baseline for OK-button visibility in Update,
    /// and ClickCancel restores currentStatusPt to it.
    /// </summary>
    private short                   m_OriginStatusPt;
    /// <summary>
    /// Stats before any allocation, kept so ClickOK can pass them to ChangeSimulate next to the new
    /// allocation.
    /// </summary>
    private StatusMainWindow.StatusValue   m_Status;
    /// <summary>
    /// Tutorial tap guide, created lazily and parented to this window; ClickOK and ClickCancel
    /// destroy it.
    /// </summary>
    private GameObject guideFingerObj;
    private UIFocusableComponent    m_FocusCom;

    #region serialize field
    [SerializeField]
    private UILabel m_TitleLabel;
    [SerializeField]
    private UILabel m_MsgLabel;
    [SerializeField]
    private UILabel m_OKLabel;
    [SerializeField]
    private UILabel m_CancelLabel;
    [SerializeField]
    private UILabel m_StatusPtLabel;
    [SerializeField]
    private UILabel m_STRLabel;
    [SerializeField]
    private UILabel m_VITLabel;
    [SerializeField]
    private UILabel m_INTLabel;
    [SerializeField]
    private UILabel m_MENLabel;
    [SerializeField]
    private UILabel m_DEXLabel;
    [SerializeField]
    private UILabel m_descSTRLabel;
    [SerializeField]
    private UILabel m_descVITLabel;
    [SerializeField]
    private UILabel m_descINTLabel;
    [SerializeField]
    private UILabel m_descMENLabel;
    [SerializeField]
    private UILabel m_descDEXLabel;
    #endregion

    /**
   * ステータスUp画面のOpenFunction
   */
    protected override void Awake()
    {
        base.Awake();

        // Throws if the StatusPt child is missing, because gameObject is read from the Find result
        // directly.
        m_StatusPtObj = transform.Find(ObjectName.STATUS_PT).gameObject;

        // Each bar needs this back-reference before the player can press its buttons.
        m_STRBar.StUpWindow = this;
        m_INTBar.StUpWindow = this;
        m_VITBar.StUpWindow = this;
        m_MENBar.StUpWindow = this;
        m_DEXBar.StUpWindow = this;

        // バーのリストを作る
        m_BarList = new List<StatusUpBar>();
        // The inherited m_BarList gets the bars in STR, INT, VIT, MEN, DEX order, the same
        // top-to-bottom order as the focus grid; it is used to switch bar fonts off and on
        // together.
        m_BarList.Add(m_STRBar);
        m_BarList.Add(m_INTBar);
        m_BarList.Add(m_VITBar);
        m_BarList.Add(m_MENBar);
        m_BarList.Add(m_DEXBar);
        SetFocus();
    }

    /**
  * ステータス反映画面でのラベルのテキストをセットする
  */

    private void SetLabelText()
    {
        // Reads m_Mane, so this throws if SetMane has not been called before Start.
        m_TitleLabel.text = m_Mane.m_TextDict[TEXT_TITLE];
        // Each description is the BATTLE string with the stat's own description string appended
        // after it.
        m_descSTRLabel.text = StringTable.GetStringTable(StringTable.TableData.BATTLE) + StringTable.GetStringTable(StringTable.TableData.DESC_STR);
        m_descINTLabel.text = StringTable.GetStringTable(StringTable.TableData.BATTLE) + StringTable.GetStringTable(StringTable.TableData.DESC_INT);
        m_descMENLabel.text = StringTable.GetStringTable(StringTable.TableData.BATTLE) + StringTable.GetStringTable(StringTable.TableData.DESC_MEN);
        m_descVITLabel.text = StringTable.GetStringTable(StringTable.TableData.BATTLE) + StringTable.GetStringTable(StringTable.TableData.DESC_VIT);
        m_descDEXLabel.text = StringTable.GetStringTable(StringTable.TableData.BATTLE) + StringTable.GetStringTable(StringTable.TableData.DESC_DEX);
        m_MsgLabel.text = m_Mane.m_TextDict[TEXT_MESSAGE];
        m_OKLabel.text = m_Mane.m_TextDict[TEXT_OK];
        m_CancelLabel.text = m_Mane.m_TextDict[TEXT_CANCEL];
        m_StatusPtLabel.text = m_Mane.m_TextDict[TEXT_STATUS_PT];
        m_STRLabel.text = StringTable.GetStringTable(StringTable.TableData.PARAM_STR);
        m_VITLabel.text = StringTable.GetStringTable(StringTable.TableData.PARAM_VIT);
        m_INTLabel.text = StringTable.GetStringTable(StringTable.TableData.PARAM_INT);
        m_MENLabel.text = StringTable.GetStringTable(StringTable.TableData.PARAM_MEN);
        m_DEXLabel.text = StringTable.GetStringTable(StringTable.TableData.PARAM_DEX);
    }

    private void Start()
    {
        SetLabelText();
        // Later sources override earlier ones: a const entry replaces 150, and a reincarnation
        // entry replaces both. For example, a const value of "200" plus a matching bonus entry of
        // 250 gives 250, and with neither entry the cap stays 150.
        int capValue = DEFAULT_STATUS_CAP;
        ConstElement constElem = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.STATUS_PARAM_CAP);
        if (constElem != null)
        {
            // int.Parse throws if the first value of the const entry is not an integer.
            capValue = int.Parse(constElem.value[0]);
        }
        // Looked up by the player's reincarnation count; a null result leaves the earlier value in
        // place.
        ReincarnationBonusElement reincarnationElem = GlobalResources.GLOBAL_RESOURCES.reincarnationBonusData.find(PlayerController.inst.playerStatus.reincarnationCount);
        if (reincarnationElem != null)
        {
            capValue = reincarnationElem.status_add_point_max;
        }

        STATUS_CAP = capValue;
    }


    /**
   * 毎フレームの動作
   */
    private void Update()
    {
        // The OK button appears as soon as any point is spent (current below origin), and it hides
        // again once every point is taken back (current equal to origin).
        if (!m_OKButton.activeSelf)
        {
            if (currentStatusPt < m_OriginStatusPt)
            {
                CommonUtilBase.SetActiveRecursively(m_OKButton, true);
            }
        }

        if (m_OKButton.activeSelf)
        {
            if (currentStatusPt == m_OriginStatusPt)
            {
                CommonUtilBase.SetActiveRecursively(m_OKButton, false);
            }
        }

        // チュートリアル
        if (m_Mane.tutorialState == StatusWindowManager.TUTORIAL_STATE.CONFIRMATION)
        {
            // Runs every frame while the tutorial waits for confirmation and no points remain;
            // CreateTutorialGuideFinger only builds the finger once.
            if (currentStatusPt <= 0)
            {
                CreateTutorialGuideFinger();
            }
        }
    }

    /**
   * チュートリアルの誘導の作成
   */
    private void CreateTutorialGuideFinger()
    {
        if (guideFingerObj == null)
        {
            // Placed at a fixed local offset and tied to m_OKButton, so it points at the OK
            // button.
            guideFingerObj = TutorialGuideCreate.CreateTapGuide(new Vector3(120.0f, -48.0f, -100.0f), 1.0f, 0.8f, 0.0f, null, m_OKButton);
            guideFingerObj.transform.parent = transform;
        }
    }

    /**
   * パーツがクリックされたときの反応
   * 
   * @param[in] component クリックされたパーツ
   */
    public override void OnChildClick(GameObject component)
    {
        string name = component.name;
        if (name == ControlKeys.OK_BUTTON)
        {
            ClickOK();
        }
        else if (name == ControlKeys.DESC_ICON)
        {
            ClickDescIcon();
        }
        else if (name == ControlKeys.CLOSE_BUTTON)
        {
            ClickCancel();
        }
        else if (name == "Desc")
        {
            // The description panel is matched by a literal name rather than a ControlKeys
            // constant. A name that matches none of the branches is ignored.
            ClickDescObj();
        }
        
    }

    /**
   * バックキー処理
   */
    public override void OnBackKey()
    {
        // Back closes the description panel first when it is open, so only a second press cancels
        // the window.
        if (m_descObj.activeSelf)
        {
            ClickDescObj();
        }
        else
        {
            ClickCancel();
        }
    }


    /**
   * OKボタンが押されたときのActionFunction
   */
     private void ClickOK()
    {
        StatusMainWindow.StatusValue statusValue = new StatusMainWindow.StatusValue();

        // Each field takes the bar's m_statusPtValue, the amount allocated in this window, while
        // m_Status still holds the original stats.
        statusValue.STR = m_STRBar.m_statusPtValue;
        statusValue.VIT = m_VITBar.m_statusPtValue;
        statusValue.INT = m_INTBar.m_statusPtValue;
        statusValue.MEN = m_MENBar.m_statusPtValue;
        statusValue.DEX = m_DEXBar.m_statusPtValue;
        m_Mane.ChangeSimulate(m_Status, statusValue, currentStatusPt);

        // レベルアップアニメはなりを潜める
        MenuIconExec.DeleteIcon(MenuIconDatas.IconKind.LevelUp);

        // チュートリアル
        if (m_Mane.tutorialState == StatusWindowManager.TUTORIAL_STATE.CONFIRMATION)
        {
            // Moves the tutorial from CONFIRMATION to REFLECTION. Any other tutorial state is left
            // unchanged.
            m_Mane.tutorialState = StatusWindowManager.TUTORIAL_STATE.REFLECTION;

            // チュートリアルの誘導を消す
            if (guideFingerObj)
            {
                Destroy(guideFingerObj);
            } 
        }


        // チュートリアル用のPlayerPrefsを削除
        var tutKey = ControlKeys.PLAYER_PREFS_STATUSS_TUT + NetManager.inst.mainPlayer.playerNo.ToString();
        if(PlayerPrefs.HasKey(tutKey))
        {
            PlayerPrefs.DeleteKey(tutKey);
        }
    }

    /**
   * キャンセルボタンが押されたときのActionFunction
   */
    private void ClickCancel()
    {
        // チュートリアルの誘導を消す
        if (guideFingerObj)
        {
            Destroy(guideFingerObj);
        } 

        // チュートリアル用のPlayerPrefsを削除
        var tutKey = ControlKeys.PLAYER_PREFS_STATUSS_OLD_TUT + NetManager.inst.mainPlayer.playerNo.ToString();
        if(PlayerPrefs.HasKey(tutKey))
        {
            PlayerPrefs.DeleteKey(tutKey);
        }

        // Restores the full pool so leftover allocations are not counted as spent. The bars
        // themselves are not reset in this method.
        currentStatusPt = m_OriginStatusPt;

        // レベルアップアニメはなりを潜める
        MenuIconExec.DeleteIcon(MenuIconDatas.IconKind.LevelUp);

        // チュートリアル
        if (m_Mane.tutorialState == StatusWindowManager.TUTORIAL_STATE.CONFIRMATION)
        {
            // Sends the tutorial back to STATUS_UP so the player is guided through allocation
            // again.
            m_Mane.tutorialState = StatusWindowManager.TUTORIAL_STATE.STATUS_UP;
        }

        m_Mane.ChangeMain();
    }

    /**
   * ステータスアイコンが押されたときのActionFunction
   */
    private void ClickDescIcon()
    {
        // Hides the panel holding the point count and shows the description, then turns the bars'
        // fonts off; ClickDescObj undoes these three steps.
        m_StatusPtObj.transform.parent.gameObject.SetActive(false);
        m_descObj.SetActive(true);

        for (int ii = 0; ii < m_BarList.Count; ii++)
        {
            m_BarList[ii].FontOff();
        }
    }

    /**
   * ステータスアイコンの説明ウインドウが押されたときのActionFunction
   */
    private void ClickDescObj()
    {
        m_StatusPtObj.transform.parent.gameObject.SetActive(true);
        m_descObj.SetActive(false);

        for (int ii = 0; ii < m_BarList.Count; ii++)
        {
            m_BarList[ii].FontOn();
        }
    }

    /**
   * ステータスポイント設定
   * 
   * @param[in] inStPt ステータスポイント
   */
    public void SetStatusPt(short in_StPt)
    {
        // Setting both to the same value keeps the OK button hidden until the player spends a
        // point.
        currentStatusPt = m_OriginStatusPt = in_StPt;
        UILabel stPtLabel = m_StatusPtObj.GetComponent<UILabel>();
        stPtLabel.text = currentStatusPt.ToString();
    }

    /**
   * StatusWindowManager設定
   * 
   * @param[in] in_Mane 親
   */
    public void SetMane(StatusWindowManager in_Mane)
    {
        m_Mane = in_Mane;
    }

    /**
   * ステータス設定
   * 
   * @param[in] in_Status 設定するステータス
   */
    public void SetStatus(StatusMainWindow.StatusValue in_Status)
    {
        m_Status = in_Status;
        // Each bar gets its current stat, zero as the second argument, and the matching revision
        // value from the manager's status packet. This throws if SetMane has not run first.
        m_STRBar.SetValue(m_Status.STR, 0, m_Mane.m_StatusPacket.inRevisionSTR);
        m_VITBar.SetValue(m_Status.VIT, 0, m_Mane.m_StatusPacket.inRevisionVIT);
        m_INTBar.SetValue(m_Status.INT, 0, m_Mane.m_StatusPacket.inRevisionINT);
        m_MENBar.SetValue(m_Status.MEN, 0, m_Mane.m_StatusPacket.inRevisionMEN);
        m_DEXBar.SetValue(m_Status.DEX, 0, m_Mane.m_StatusPacket.inRevisionDEX);
    }

    /**
   * 変更可能ポイントの更新
   */
    public override void UpdateStatusPt()
    {
        UILabel stPtLabel = m_StatusPtObj.GetComponent<UILabel>();
        stPtLabel.text = currentStatusPt.ToString();

        // When the pool reaches zero every plus button is disabled; any nonzero value enables them
        // all again.
        if (currentStatusPt == 0)
        {
            AllOffPlusButton();
        }
        else
        {
            AllOnPlusButton();
        }
    }

    private void OnEnable()
    {
        // Each time the window is enabled the OK button and description start hidden, and Update
        // shows the button again if points are already spent.
        CommonUtilBase.SetActiveRecursively(m_OKButton, false);
        m_descObj.SetActive(false);
    }

    private void SetFocus()
    {
        // Focusable items come from GetFocusObjList. Default movement is turned off, so only the
        // links added below decide where focus goes.
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);
        m_FocusCom.disableDefaultMove = true;
        m_FocusCom.enableDisabledColMove = true;
        // The cancel button is the grandparent of m_CancelLabel, the same object used as cancelObj
        // and in GetFocusObjList.
        m_FocusCom.SetCancelButtonChange(m_CancelLabel.transform.parent.parent.gameObject);

        // OKボタン
        GameObject okButtonObj = m_OKButton;
        GameObject strPlusObj = m_STRBar.PlusButtonObj;
        GameObject strMinusObj = m_STRBar.MinusButtonObj;
        GameObject vitPlusObj = m_VITBar.PlusButtonObj;
        GameObject vitMinusObj = m_VITBar.MinusButtonObj;
        GameObject intPlusObj = m_INTBar.PlusButtonObj;
        GameObject intMinusObj = m_INTBar.MinusButtonObj;
        GameObject menPlusObj = m_MENBar.PlusButtonObj;
        GameObject menMinusObj = m_MENBar.MinusButtonObj;
        GameObject dexPlusObj = m_DEXBar.PlusButtonObj;
        GameObject dexMinusObj = m_DEXBar.MinusButtonObj;
        // キャンセルボタン
        GameObject cancelObj = m_CancelLabel.transform.parent.parent.gameObject;

        // (上下方向)
        // [ STRプラス ] [ STRマイナス ]
        //  ↕
        // [ INTプラス ] [ INTマイナス ]
        //  ↕
        // [ VITプラス ] [ VITマイナス ]
        //  ↕
        // [ MENプラス ] [ MENマイナス ]
        //  ↕
        // [ DEXプラス ] [ DEXマイナス ]
        //  ↕
        // [ キャンセル ] [ OKボタン ]
        //  ↕
        // (STRへ戻る)
        // (左右方向はプラスとマイナス、キャンセルとOKボタンを行き来する)
        m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(strPlusObj, cancelObj, intPlusObj, strMinusObj, strMinusObj)); 
        // Arguments follow the diagram: item, up, down, then the same partner for both horizontal
        // directions. Up from the STR row wraps to Cancel/OK, and down from Cancel/OK wraps to
        // STR.
        m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(strMinusObj, okButtonObj, intMinusObj, strPlusObj, strPlusObj)); 
        m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(intPlusObj, strPlusObj, vitPlusObj, intMinusObj, intMinusObj)); 
        m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(intMinusObj, strMinusObj, vitMinusObj, intPlusObj, intPlusObj)); 
        m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(vitPlusObj, intPlusObj, menPlusObj, vitMinusObj, vitMinusObj)); 
        m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(vitMinusObj, intMinusObj, menMinusObj, vitPlusObj, vitPlusObj)); 
        m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(menPlusObj, vitPlusObj, dexPlusObj, menMinusObj, menMinusObj)); 
        m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(menMinusObj, vitMinusObj, dexMinusObj, menPlusObj, menPlusObj)); 
        m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(dexPlusObj, menPlusObj, cancelObj, dexMinusObj, dexMinusObj)); 
        m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(dexMinusObj, menMinusObj, okButtonObj, dexPlusObj, dexPlusObj)); 
        // OK sits under the minus column and Cancel under the plus column, so vertical moves keep
        // the column.
        m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(okButtonObj, dexMinusObj, strMinusObj, cancelObj, cancelObj)); 
        m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(cancelObj, dexPlusObj, strPlusObj, okButtonObj, okButtonObj)); 
    }

    /**
     * フォーカスできるオブジェクトの一覧を返す
     * @return フォーカスできるオブジェクトの一覧
     */
    private List<GameObject> GetFocusObjList()
    {
        // Order is the bars' plus and minus buttons from STR to DEX, then OK, then Cancel. Every
        // object linked in SetFocus must be in this list.
        List<GameObject> ret = new List<GameObject>();
        // バーのプラス・マイナスボタン
        ret.Add(m_STRBar.PlusButtonObj);
        ret.Add(m_STRBar.MinusButtonObj);
        ret.Add(m_INTBar.PlusButtonObj);
        ret.Add(m_INTBar.MinusButtonObj);
        ret.Add(m_VITBar.PlusButtonObj);
        ret.Add(m_VITBar.MinusButtonObj);
        ret.Add(m_MENBar.PlusButtonObj);
        ret.Add(m_MENBar.MinusButtonObj);
        ret.Add(m_DEXBar.PlusButtonObj);
        ret.Add(m_DEXBar.MinusButtonObj);

        // OKボタン
        ret.Add(m_OKButton);
        GameObject cancelButton = m_CancelLabel.transform.parent.parent.gameObject;
        ret.Add(cancelButton);

        return ret;
    }
}
