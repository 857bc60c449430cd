/*
 * Shows a menu for opening either the crystal case screen or the element case screen, built for an
 * NPC (npcNo above 0) or for the main menu (npcNo 0 plus a callback). A recognised click sets
 * m_isClick, hides the menu's children and creates the chosen case screen, whose GameObject is
 * kept in m_caseMenuObj. While a click is pending, Update destroys this menu as soon as that
 * object is gone, so closing the case screen also closes this menu. OnDestroy removes any
 * remaining case screen and then runs the main-menu callback. The help book button is shown only
 * when enabled help data exists.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 입장 케이스 선택 메뉴
/// </summary>
public class CaseSelectMenu : UiPanelControl
{
    #region SerializeField
    [SerializeField]
    private UILabel m_titleLabel;

    [SerializeField]
    private UILabel m_crystaCaseButtonLabel;

    [SerializeField]
    private UILabel m_elementCaseButtonLabel;

    [SerializeField]
    private UILabel m_closeButtonLabel;

    [SerializeField]
    private GameObject m_helpBookButton;
    #endregion

    /// <summary>
    /// 이중 클릭 판정
    /// </summary>
    private bool m_isClick = false;

    /// <summary>
    /// NPCNo
    /// </summary>
    private int m_npcNo = 0;

    /// <summary>
    /// 메뉴 하위 오브젝트
    /// </summary>
    private GameObject m_caseMenuObj = null;

    /// <summary>
    /// 결과
    /// </summary>
    private System.Action m_result = null;

    /// <summary>
    /// help
    /// </summary>
    private HelpBookElement helpBookElement;

    /// <summary>
    /// BackKey 유효
    /// </summary>
    private bool m_backKeyEnable = true;

    #region Initialize
    /// <summary>
    /// NPCの入場ケース選択メニュー作成
    /// </summary>
    /// <param name="npcNo">NPCNo</param>
    public static CaseSelectMenu CreateNPC(int npcNo)
    {
        var result = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "CaseMenu").GetComponent<CaseSelectMenu>();

        // A value above 0 makes both case buttons open the NPC variants, and no callback is
        // stored, so closing runs nothing.
        result.m_npcNo = npcNo;

        return result;
    }

    /// <summary>
    /// メインメニューの入場ケース選択メニュー作成
    /// </summary>
    /// <param name="dst">終了時コールバック</param>
    public static CaseSelectMenu CreateMainMenu(System.Action dst)
    {
        var result = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "CaseMenu").GetComponent<CaseSelectMenu>();

        // Zero selects the CreateMainMenu variants in ClickCrystaCase and ClickElementCase.
        result.m_npcNo = 0;

        result.m_result = dst;

        return result;
    }

    protected override void Awake()
    {
        base.Awake();

        this.m_titleLabel.text = StringTable.GetStringTable(StringTable.TableData.TitleCaseMenu);

        this.m_crystaCaseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SelectCase);

        this.m_elementCaseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.TitleElementCase);

        this.m_closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.MenuWinClose);

        this.m_isClick = false;

        // 입장 케이스 선택 메뉴 하위 툴
        this.m_caseMenuObj = null;

        var helpBookElement = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.CaseSelectMenu);
        // The help element stays null when the entry is missing or disabled, which hides the
        // button below and makes OnClickHelpBook do nothing.
        if (helpBookElement.HasValue)
        {
            if (helpBookElement.Value.isEnable)
            {
                this.helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(helpBookElement.Value.help_book_id);
            }
        }
        if (this.helpBookElement == null)
        {
            m_helpBookButton.SetActive(false);
        }

        this.SetFocus();
    }
    #endregion

    #region OnClick
    /// <summary>
    /// クリック検知
    /// </summary>
    /// <param name="component">Object</param>
    public override void OnChildClick(GameObject component)
    {
        if(m_isClick == true)
        {
            return;
        }

        var name = component.name;

        // Set before dispatch so further clicks are ignored until the menu closes or help returns;
        // names not listed below clear it again.
        this.m_isClick = true;

        if(name == "CrystalCaseButton")
        {
            this.ClickCrystaCase();
        }
        else if (name == "ElementCaseButton")
        {
            this.ClickElementCase();
        }
        else if (name == "CloseButton")
        {
            this.ClickClose();
        }
        else if(name == "HelpBookButton")
        {
            this.OnClickHelpBook();
        }
        else
        {
            this.m_isClick = false;
        }
    }

    void OnClickHelpBook()
    {
        if (helpBookElement != null)
        {
            // While the object is inactive, Update does not run, so the pending click flag with a
            // null m_caseMenuObj cannot close the menu during help; the callback clears the flag
            // before reactivating.
            gameObject.SetActive(false);
            var help = HelpContentExec.Create((res) => { this.m_isClick = false; gameObject.SetActive(true); }, helpBookElement);
        }
    }
    # endregion

    #region Unity
    private void Update()
    {
        // Unity's overloaded null check is true once the case screen is destroyed, so leaving that
        // screen destroys this menu too.
        if(m_isClick == true && m_caseMenuObj == null)
        {
            this.ClickClose();
        }
    }

    private void OnDestroy()
    {
        if(this.m_caseMenuObj != null)
        {
            Destroy(this.m_caseMenuObj);
        }

        if(this.m_result != null)
        {
            // Only CreateMainMenu sets this, so NPC menus report nothing on close.
            this.m_result();
        }
    }
    #endregion

    /// <summary>
    /// BackKey
    /// </summary>
    public override void OnBackKey()
    {
        if(this.m_backKeyEnable == true)
        {
            this.ClickClose();
        }
    }

    /// <summary>
    /// クリスタケース入場
    /// </summary>
    private void ClickCrystaCase()
    {
        // Only the children are hidden; the root stays active so Update keeps watching
        // m_caseMenuObj.
        CommonUtilBase.SetChildActiveRecursively(this.gameObject, false);

        if (this.m_npcNo > 0)
        {
            var crystalMenuObj = CrystalCaseManager.CreateNPC(this.m_npcNo);

            this.m_caseMenuObj = crystalMenuObj.gameObject;
        }
        else
        {
            var crystalMenuObj = CrystalCaseManager.CreateMainMenu();

            this.m_caseMenuObj = crystalMenuObj.gameObject;
        }
        // From here on the back key no longer closes this menu, leaving it to the open case
        // screen.
        this.m_backKeyEnable = false;
    }

    /// <summary>
    /// エレメントケース入場
    /// </summary>
    private void ClickElementCase()
    {
        CommonUtilBase.SetChildActiveRecursively(this.gameObject, false);

        if (this.m_npcNo > 0)
        {
            var elementCaseManger = ElementCaseManager.CreateNPC(this.m_npcNo);

            this.m_caseMenuObj = elementCaseManger.gameObject;
        }
        else
        {
            var elementCaseManger = ElementCaseManager.CreateMainMenu();

            this.m_caseMenuObj = elementCaseManger.gameObject;
        }
        this.m_backKeyEnable = false;
    }

    /// <summary>
    /// 메뉴 종료
    /// </summary>
    private void ClickClose()
    {
        Destroy(this.gameObject);
    }

    #region FocusManager
    /// <summary>
    /// FocusObj
    /// </summary>
    private void SetFocus()
    {
        var objAry = this.GetFocusObjList().ToArray();
        UIFocusableComponent.CreateAndSetFocus(objAry, UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
    }

    /// <summary>
    /// FocusObjList取得
    /// </summary>
    private List<GameObject> GetFocusObjList()
    {
        var list = new List<GameObject>();

        // The focus targets are the labels' parent objects, i.e. the buttons; the help book button
        // is not included.
        list.Add(this.m_crystaCaseButtonLabel.transform.parent.gameObject);
        list.Add(this.m_elementCaseButtonLabel.transform.parent.gameObject);
        list.Add(this.m_closeButtonLabel.transform.parent.gameObject);

        return list;
    }
    #endregion
}
