/*
 * Builds a ranking menu window from a prefab, fills its labels from the string table and lets the
 * user open one of two ranking views or close. Create instantiates the UI and stores the element
 * and callback, which Start later reads to pick the title by tournament type. Opening a ranking
 * hides this window, and the ranking window's callback shows it again. Closing, or the back key,
 * reports OK through the callback and destroys the window.
 */
using UnityEngine;
using System.Collections.Generic;

public class OfficialPvEndMenuWindow : UiPanelControl
{
    [SerializeField]
    private UILabel TitleLabel;
    [SerializeField]
    private UILabel PreliminaryRankButtonLabel;
    [SerializeField]
    private UILabel FinalRankButtonLabel;
    [SerializeField]
    private UILabel CloseButtonLabel;
    [SerializeField]
    private UILabel TextLabel;

    protected OfficialPvElement PvInSessionEle;

    private UIFocusableComponent m_FocusCom;

    private System.Action<GameConstants.WindowResult> result;
    public static OfficialPvEndMenuWindow Create(System.Action<GameConstants.WindowResult> res, OfficialPvElement ele)
    {
        var obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "OfficialPvEndMenuUI");
        var component = obj.GetComponent<OfficialPvEndMenuWindow>();
        // Start reads this element, so the title switch happens in Start rather than in Awake.
        component.PvInSessionEle = ele;
        component.result = res;
        return component;
    }

    protected override void Awake()
    {
        base.Awake();
        // StringTableから取得
        TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIAL_PV_MENU_2_RANKING_TITLE);
        PreliminaryRankButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIAL_PV_MENU_3_BUTTON);
        FinalRankButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIAL_PV_MENU_4_BUTTON);
        CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.MISC_0001_CLOSE);
        TextLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIAL_PV_MENU_2_RANKING_POLISHED_TIMES);

        SetFocus();
    }

    void Start()
    {
        if (PvInSessionEle != null)
        {
            if (PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.Pvp)
            {  // 予選通過回数
                // A qualifying-only type swaps in a different title; a tournament sets the same
                // title Awake already used, and any other type or a null element keeps it.
                TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIAL_PV_MENU_4_2_RANKING_TITLE);
            } else if (PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.TPvP)
            { // 決勝進出回数
                TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIAL_PV_MENU_2_RANKING_TITLE);
            }
        }
    }

    public override void OnChildClick(GameObject component)
    {
        var name = component.name;
        if (name != null)
        {
            // 予選戦績ボタン表示
            if (name == "PreliminaryRanking")
            {
                // The window is hidden rather than destroyed, so the ranking window's callback can
                // reactivate this same instance. The final-ranking branch differs only in passing
                // false instead of true as the first flag.
                gameObject.SetActive(false);
                var result = OfficialPvRankingWindow.Create((res) =>
                {
                    this.gameObject.SetActive(true);
                }, PvInSessionEle, true, false, 0);

            // 決勝戦績ボタン表示
            } else if (name == "FinalRanking")
            {
                gameObject.SetActive(false);
                var result = OfficialPvRankingWindow.Create((res) =>
                {
                    this.gameObject.SetActive(true);
                }, PvInSessionEle, false, false, 0);

            // 閉じるボタン表示
            } else if(name =="closeBtn"){
                // The callback runs before Destroy, so the caller gets the result while this
                // object still exists.
                this.result(GameConstants.WindowResult.OK);
                Destroy(this.gameObject);
            }
        }
    }

    public override void OnBackKey()
    {
        // The back key is ignored while an overlay panel exists, so it does not close this window
        // underneath the overlay.
        if (OverlayUiPanelControl.isExist)
        {
            return;
        }
        result(GameConstants.WindowResult.OK);
        Destroy(this.gameObject);
    }

    /* フォーカス制御に関する関数 */
    private void SetFocus()
    {
        // Vertical focus moves in list order: preliminary, then final, then close.
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.VERTICAL, gameObject);
    }

    /// <summary>
    /// フォーカス可能なオブジェクトを取得
    /// </summary>
    public List<GameObject> GetFocusObjList()
    {
        var result = new List<GameObject>();

        // The focus targets are the labels' parent objects, so moving a label elsewhere in the
        // hierarchy changes what gets focus.
        result.Add(PreliminaryRankButtonLabel.transform.parent.gameObject);
        result.Add(FinalRankButtonLabel.transform.parent.gameObject);
        result.Add(CloseButtonLabel.transform.parent.gameObject);

        return result;
    }
}
