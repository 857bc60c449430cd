/*
 * Draws one target-item slot used when accepting a quest and reports clicks to a caller-chosen
 * object and method. InfoUpdate stores its arguments and may pick and lock the slot. It then fills
 * the name, effect, element icon, item icon and frame from the entry whose UniqueID matches
 * SelectUniqueID. Callers set SelectUniqueID and SelectCount and call SelectUpdate, which replays
 * InfoUpdate with the stored arguments, so InfoUpdate must have run first. Once NoSelect locks the
 * bar, SelectExec no longer changes its tint and its collider stays disabled.
 */
using UnityEngine;

//クエスト受注につかう対象アイテム用のバー
public class QuestTargetItemSelectBar : MonoBehaviour
{
    [SerializeField] UILabel m_itemNameLabel;
    [SerializeField] UILabel m_itemEffectLabel;
    [SerializeField] UISlicedSprite m_backSprite;
    [SerializeField] UISprite m_itemSprite;
    [SerializeField] UISprite m_frameSprite;
    [SerializeField] UISprite m_elementIcon;
    [SerializeField] UIGrid m_rankRoot;
    [SerializeField] UILabel m_slashLabel;

    /// <summary>
    /// Opaque grey that NoSelect applies to the back, item and frame sprites and both labels.
    /// </summary>
    readonly Color32 OFF_COLOR = new Color32(121, 121, 121, 255);
    string m_eventName = string.Empty;

    GameObject m_eventObj;
    int m_idx;
    QuestUtilInfo.FinishItemMultiSlotInfo m_finishItemInfo;
    QuestTargetInfo m_targetItem;
    QuestElement m_questElement;

    protected ItemBarCommonParts CommonParts = new ItemBarCommonParts();

    /// <summary>
    /// Set only by NoSelect and never cleared in this class, so a locked bar stays locked even when
    /// InfoUpdate runs again.
    /// </summary>
    bool m_noChange;                    //アイテム変更禁止とかのタイミングでtrue

    /// <summary>
    /// Zero means nothing is selected; InfoUpdate then shows the no-change text instead of an item
    /// entry.
    /// </summary>
    long m_selectUniqueID = 0;          //選択してるユニークID
    int m_selectCount = 0;              //選択してるユニークIDの数量

    bool m_isGarage = false;            //ガレージから使われてるかどうか

    /// <summary>
    /// 選択しているユニークID
    /// </summary>
    public long SelectUniqueID
    {
        get { return m_selectUniqueID; }
        set { m_selectUniqueID = value; }
    }

    /// <summary>
    /// 選択しているユニークIDの数量
    /// </summary>
    public int SelectCount
    {
        get { return m_selectCount; }
        set { m_selectCount = value; }
    }

    /// <summary>
    /// ガレージから使われているかどうか
    /// </summary>
    public bool isGarage
    {
        get { return m_isGarage; }
        set { m_isGarage = value; }
    }

    //代入したインデックスを外部から参照されるようにしただけ
    public int TargetIndex { get { return m_idx; } }

    //終了するアイテムの情報の複合情報
    public QuestUtilInfo.FinishItemMultiSlotInfo FinishItemMultiSlotInfo
    {
        get { return m_finishItemInfo; }
    }

    //********************************************************
    //関数名	：Awake()
    //処理内容	：Hierarchy上に初めてアクティブ化されるときに呼ばれる処理
    //作成日	：2016/3/4
    //備考		：
    //********************************************************
    void Awake()
    {
        //ランク用の情報を設定する
        CommonParts.GetRankIcon(m_rankRoot, m_slashLabel);
    }

    //********************************************************
    //関数名	：InfoUpdate()
    //処理内容	：情報更新する
    //作成日	：2016/3/4
    //備考		：
    //********************************************************
    public void InfoUpdate(GameObject _eventObj, string _eventName, int _idx, QuestUtilInfo.FinishItemMultiSlotInfo _finishItemInfo, QuestTargetInfo _targetItem, QuestElement _questElement)
    {
        m_eventObj = _eventObj;
        m_eventName = _eventName;
        m_idx = _idx;
        m_finishItemInfo = _finishItemInfo;
        m_targetItem = _targetItem;
        m_questElement = _questElement;

        //通常クエストで候補が一つだけなら、それを選択して変更禁止にする
        if (!m_questElement.isWorldQuest && !m_questElement.isEventColQuest && m_finishItemInfo.BagUniqueInfoList.Count == 1)
        {
            // With a single bag entry of UniqueID 5, SelectUniqueID becomes 5 before NoSelect, so
            // the code below shows that entry's name rather than the no-change text.
            SelectUniqueID = m_finishItemInfo.BagUniqueInfoList[0].UniqueID;
            NoSelect();
        }
        //何も発注できない状態がきたと判断
        else if ((m_questElement.isWorldQuest || m_questElement.isEventColQuest) && m_finishItemInfo.BagUniqueInfoList.Count == 0)
        {
            // World and event-collect quests with no candidates lock instead. SelectUniqueID then
            // stays 0 unless a caller set it. A normal quest with zero or several candidates, or a
            // world quest with any candidate, stays selectable.
            NoSelect();
        }

        //選択してるやつが存在してないなら
        if (m_selectUniqueID == 0)
        {
            // The no-selection layout puts the label at y 0; the selected layout below uses y 27.
            m_itemNameLabel.transform.localPosition = new Vector3(-110, 0, -1);
            m_itemNameLabel.text = StringTable.GetStringTable(StringTable.TableData.CommonSystemNoChange);
            m_elementIcon.enabled = false;
        }
        else
        {
            m_itemNameLabel.transform.localPosition = new Vector3(-120, 27, -1);
            // Both labels are cleared first, so if no entry matches, for example SelectUniqueID 9
            // against entries 3 and 4, they stay empty.
            m_itemNameLabel.text = string.Empty;
            m_itemEffectLabel.text = string.Empty;

            foreach (var bagUniqueInfo in m_finishItemInfo.BagUniqueInfoList)
            {
                //選択してるユニークIDと、今回の一つのユニークとを比較する
                if (bagUniqueInfo.UniqueID == m_selectUniqueID)
                {
                    m_itemNameLabel.text = QuestUtil.ConvertTargetItemName(m_finishItemInfo.ItemElement, bagUniqueInfo);

                    // World and event-collect quests show the chosen SelectCount; normal quests
                    // show the effect measured against the quest's target info.
                    if (m_questElement.isWorldQuest || m_questElement.isEventColQuest)
                    {
                        //ワールドクエストとイベントコレクトクエストは選択した数を表示
                        m_itemEffectLabel.text = QuestUtil.ConvertWorldTargetItemEffect(bagUniqueInfo, m_selectCount);
                    }
                    else
                    {
                        m_itemEffectLabel.text = QuestUtil.ConvertTargetItemEffect(m_finishItemInfo.ItemElement, bagUniqueInfo, m_targetItem);
                    }

                    //エレメントのアイコン表示
                    m_elementIcon.spriteName = bagUniqueInfo.ElementIconPath;
                    // The icon is hidden when the matching entry's element icon path is an empty
                    // string.
                    m_elementIcon.enabled = bagUniqueInfo.ElementIconPath != string.Empty;

                    //現在カウント表示
                    CommonParts.SetInfoEx(bagUniqueInfo);
                }
            }
        }

        // Item icon and frame are set in both branches, from the slot's own info rather than from
        // a chosen entry.
        AtlasResources.inst.SetItemSpriteAtlas(
                m_itemSprite,
                _finishItemInfo.IconPath);


        // The frame sprite depends only on the slot's isAvatar flag.
        if ( _finishItemInfo.isAvatar )
        {
            m_frameSprite.spriteName = "com_parts_frame11_178";
        }
        else
        {
            m_frameSprite.spriteName = "com_parts_frame14_178";
        }

    }

    //********************************************************
    //関数名	：SelectUpdate()
    //処理内容	：選択アイテムを更新する
    //作成日	：2016/4/11
    //備考		：
    //********************************************************
    public void SelectUpdate()
    {
        //ユニークIDの情報更新
        InfoUpdate(
            m_eventObj, 
            m_eventName,
            m_idx,
            m_finishItemInfo, 
            m_targetItem, 
            m_questElement);
    }

    //********************************************************
    //関数名	：SelectExec()
    //処理内容	：選択
    //作成日	：2016/4/11
    //備考		：
    //********************************************************
    public void SelectExec(bool _select)
    {
        //ロック中等で変更禁止の時
        if (m_noChange == true)
        {
            // A locked bar keeps the grey tint from NoSelect instead of taking the selection
            // colour.
            return;
        }

        QuestUtil.ChangeBarSpriteColor(_select, m_backSprite);
    }

    //********************************************************
    //関数名	：NoSelect()
    //処理内容	：未選択
    //作成日	：2016/4/11
    //備考		：
    //********************************************************
    void NoSelect()
    {
        m_noChange = true;
        // With the collider disabled the bar stops taking clicks, so OnClick no longer sends its
        // event.
        gameObject.GetComponent<Collider>().enabled = false;
        m_backSprite.spriteName = "com_parts_bar57";
        m_itemNameLabel.color = OFF_COLOR;
        m_itemEffectLabel.color = OFF_COLOR;
        m_backSprite.color = OFF_COLOR;
        m_itemSprite.color = OFF_COLOR;
        m_frameSprite.color = OFF_COLOR;
     }

    //********************************************************
    //関数名	：OnClick()
    //処理内容	：クリック
    //作成日	：2016/3/4
    //備考		：
    //********************************************************
    void OnClick()
    {
        if (m_eventObj != null)
        {
            // Passes this bar to the method named m_eventName on m_eventObj. DontRequireReceiver
            // makes a missing method a no-op, and nothing is sent before InfoUpdate sets
            // m_eventObj.
            m_eventObj.SendMessage(m_eventName, this, SendMessageOptions.DontRequireReceiver);
        }
    }

}
