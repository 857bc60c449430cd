/*
 * Shows a scrollable list with one bar per bag entry of the item chosen on a
 * QuestTargetItemSelectBar, and opens a follow-up menu when one bar is picked. Awake loads the bar
 * prefab and creates the bar list, so InitInfo must come after it. InitInfo clears the old bars,
 * builds new ones from the select bar's FinishItemMultiSlotInfo and hands each the select bar's
 * SelectUniqueID. Each bar gets this panel's GameObject and the SelectExec name. SelectExec hides
 * the QuestTargetItemSelectMenu and opens either the world/event-collect count menu or the normal
 * item detail menu. Only the count menu receives the stored quest element and accept info.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuestTargetItemListMenu : UiPanelControl
{
    /// <summary>
    /// nameof yields the text of SelectExec's name, so the string handed to each bar follows the
    /// method if it is renamed.
    /// </summary>
    readonly string SELECT_METHOD_NAME = nameof(SelectExec);

    [SerializeField] UILabel m_titleLabel;
    [SerializeField] UILabel m_infoLabel;
    [SerializeField] UIDraggablePanel m_targetItemListBarPanel;
    [SerializeField] UIGrid m_targetItemListBarGrid;

    /// <summary>
    /// Kept from the last InitInfo call so SelectExec can forward them to the count menu; both are
    /// null until InitInfo runs.
    /// </summary>
    QuestElement m_questElement = null;
    QuestAcceptInfo? m_acceptQuestInfo = null;

    /// <summary>
    /// Bars now under the grid, in creation order; DeleteBar empties it before each rebuild, and
    /// GetFocusObjList sorts only a copy.
    /// </summary>
    List<QuestTargetItemListBar> m_targetItemListBarList;
    GameObject m_barPrefab;

    //========================================================
    //	作成系
    //========================================================
    protected override void Awake()
    {
        base.Awake();

        m_targetItemListBarList = new List<QuestTargetItemListBar>();
        // Loaded once; if the load returns null, CreateBar does nothing and every later list stays
        // empty.
        m_barPrefab = (GameObject)Resources.Load(GameConstants.UI_PREFAB_PATH + "PreQuest/PreQuestTargetItemListBar");
        m_titleLabel.text = StringTable.GetStringTable(StringTable.TableData.CommonSystemScreenName);
        m_infoLabel.text = StringTable.GetStringTable(StringTable.TableData.CommonSystemUsageDescription);
    }

    //ターゲットの説明用情報を作る
    public void InitInfo(QuestTargetItemSelectBar _selectBar, QuestElement _questElement, QuestAcceptInfo? _acceptQuestInfo)
    {
        m_questElement = _questElement;
        m_acceptQuestInfo = _acceptQuestInfo;
        // Rebuilding from scratch stops repeated calls from stacking bars: two InitInfo calls with
        // three entries each still leave three bars, not six.
        DeleteBar();

        var itemInfoList = _selectBar.FinishItemMultiSlotInfo.BagUniqueInfoList;
        foreach (var itemInfo in itemInfoList)
        {
            CreateBar(
                _selectBar.FinishItemMultiSlotInfo.ItemElement,
                itemInfo,
                m_questElement,
                m_acceptQuestInfo);
        }

        // Runs only after every bar exists, and every bar receives the same SelectUniqueID from
        // the select bar.
        foreach (var itemInfo in m_targetItemListBarList)
        {
            itemInfo.ChangeColor(_selectBar.SelectUniqueID);
        }

        // Scroll reset and grid layout come last, so they cover the complete set of new bars.
        m_targetItemListBarPanel.ResetPosition();
        m_targetItemListBarGrid.Reposition();
    }

    //********************************************************
    //関数名	：CreateBar()
    //処理内容	：バーを作成
    //作成日	：2020/4/5
    //備考		：
    //********************************************************
    void CreateBar(
        ItemElement _itemElement, 
        QuestUtilInfo.FinishItemMultiSlotInfo.BagUniqueInfo _uniqueInfo,
        QuestElement _questElement,
        QuestAcceptInfo? _acceptQuestInfo)
    {
        if (m_barPrefab != null)
        {
            GameObject barObj = CommonApiBase.CreatePreUI(m_barPrefab, m_targetItemListBarGrid.transform);
            if (barObj != null)
            {
                // The drag contents link the bar to the list's draggable panel, so a drag that
                // starts on a bar scrolls the list.
                UIDragPanelContents parentDragPanel = barObj.AddComponent<UIDragPanelContents>();
                parentDragPanel.draggablePanel = m_targetItemListBarPanel;

                var bar = barObj.GetComponent<QuestTargetItemListBar>();
                // The bar receives this panel's GameObject and SELECT_METHOD_NAME as its selection
                // target, plus the item, bag entry and quest data.
                bar.InfoUpdate(this.gameObject, SELECT_METHOD_NAME, _itemElement, _uniqueInfo, _questElement, _acceptQuestInfo);
                m_targetItemListBarList.Add(bar);
            }
        }
    }

    //********************************************************
    //関数名	：DeleteBar()
    //処理内容	：バーを削除
    //作成日	：2020/4/5
    //備考		：
    //********************************************************
    void DeleteBar()
    {
        if (m_targetItemListBarList != null)
        {
            for (int i = 0; i < m_targetItemListBarList.Count; i++)
            {
                // DestroyImmediate removes the bars at once instead of at frame end, so the grid
                // Reposition later in InitInfo no longer counts them as children.
                Object.DestroyImmediate(m_targetItemListBarList[i].gameObject);
            }
            m_targetItemListBarList.Clear();
        }
    }

    //ウィンドウをオフにする
    public void WindowOFF()
    {
        // No bars are deleted here, so the same bars are still present when WindowON runs again.
        CommonUtilBase.SetChildActiveRecursively(this.gameObject, false);
    }

    //ウィンドウをオンにする
    public void WindowON()
    {
        CommonUtilBase.SetChildActiveRecursively(this.gameObject, true);
    }

    //********************************************************
    //関数名	：SelectExec()
    //処理内容	：バーを選択
    //作成日	：2020/4/5
    //備考		：
    //********************************************************
    void SelectExec(QuestTargetItemListBar _bar)
    {
        //クエスト一覧を消す
        QuestTargetItemSelectMenu.instance.WindowOFF();

        //クエストアイテム詳細メニュー生成して表示。
        if (_bar.isWorldQuest || _bar.isEventColQuest)
        {
            //ワールドクエストかイベントコレクトクエストだった
            GameObject selectMenuObj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, GameConstants.UI_PREFAB_PATH + "Quest/MainComponent/QuestWindow2020/WorldQuestItemCountMenu");
            // World and event-collect quests use this count menu, which also gets the quest
            // element and accept info stored by InitInfo.
            QuestWorldItemCountMenu selectMenu = selectMenuObj.GetComponent<QuestWorldItemCountMenu>();
            selectMenu.InfoUpdate(_bar.ItemElement, _bar.BagUniqueInfo, m_questElement, m_acceptQuestInfo);
        }
        else
        {
            //通常クエストだった
            GameObject generateObj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, GameConstants.UI_PREFAB_PATH + "Quest/MainComponent/QuestWindow2020/QuestTargetItemDetailMenu");
            // Normal quests get the detail menu with only the bar's item and bag entry. In both
            // cases the select menu was already hidden.
            QuestTargetItemDetailMenu _targetItemDetailMenu = generateObj.GetComponent<QuestTargetItemDetailMenu>();
            _targetItemDetailMenu.InfoUpdate(_bar.ItemElement, _bar.BagUniqueInfo);
        }
    }

    #region Utility Method

    //フォーカスする対象のリストを取得。
    public List<GameObject> GetFocusObjList()
    {
        // The sort applies only to this copy and orders by GameObject name with string.Compare. It
        // is a text comparison, so "Bar10" comes before "Bar2".
        List<QuestTargetItemListBar> tempMissionBarList = new List<QuestTargetItemListBar>();
        tempMissionBarList.AddRange(m_targetItemListBarList);
        tempMissionBarList.Sort((a, b) => string.Compare(a.name, b.name));
        List<GameObject> focusList = new List<GameObject>();
        foreach (var item in tempMissionBarList)
        {
            focusList.Add(item.gameObject);
        }
        return focusList;
    }

    #endregion
}
