/*
 * A popup panel that claims the reward items for a fort's continuous-defense rank and reports the
 * outcome. Start drives the flow: GetDefenseRank reads the rank from the server, capped at 5, and
 * may set the state to Acquired or Error. Otherwise GetItemTask runs with isBag false, and if that
 * ends in BagOver it runs again with isBag true. UpdateLabel then builds the text from the shared
 * m_state and m_itemNoArray. The OK button and the back key destroy the panel, and the help button
 * hides it while help content is shown.
 */
using System.Collections;
using UnityEngine;

public class OccupiedTowerItemBox : UiPanelControl
{
    [SerializeField]
    UILabel m_titleLabel;

    [SerializeField]
    UILabel m_messageLabel;

    [SerializeField]
    UILabel m_stateMessageLabel;

    [SerializeField]
    UILabel m_bagMessageLabel;

    [SerializeField]
    UILabel m_okButtonLabel;

    [SerializeField]
    GameObject m_helpBookButton;

    /// <summary>
    /// Outcome that UpdateLabel renders; Non is the starting value and has no case of its own in
    /// UpdateLabel.
    /// </summary>
    enum ItemGetStatus
    {
        ItemGet = 0,
        BagOver = 1,
        ItemOver = 2,
        Acquired = 3,
        Error = 4,
        Non = 5
    }

    private ItemGetStatus m_state;
    private int[] m_itemNoArray;
    private int m_defenseRank;
    private HelpBookElement m_helpBookElement;
    const int DEFENSE_RANK_MAX = 5;
    static OccupiedTowerItemBox m_instance = null;

    public OccupiedTowerItemBox() : base()
    {
    }

    public static OccupiedTowerItemBox Create(params int[] shopNo)
    {
        // Loads the prefab and stores its component in the static reference, replacing any earlier
        // panel's reference.
        m_instance = CommonApiBase.CreateUi("Prefab/Common/UI/OccupiedTowerItemBox", "OccupiedTowerItemBox_UIPanel").GetComponent<OccupiedTowerItemBox>();
        return m_instance;
    }

    protected override void Awake()
    {
        base.Awake();

        // Resets the shared state before the coroutine Start runs, so a panel that never reaches a
        // server result still shows as Non.
        m_state = ItemGetStatus.Non;
        m_itemNoArray = new int[0];
        m_defenseRank = 0;

        SetFocus();

        m_okButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.okButton);
        // Until the rank arrives, the title is filled with rank 0, which GetRnakString renders as
        // "0".
        m_titleLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.OccupiedTowerItemBoxTitle), GetRnakString(0));
        m_stateMessageLabel.text = string.Empty;
        m_bagMessageLabel.text = string.Empty;

        SetHelpBookElement();
    }

    void SetHelpBookElement()
    {
        var inviteElement = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.OccupiedTowerItemBox);
        // The help button stays visible only when the invite entry exists, is enabled, and points
        // to a help book that can be found.
        if (inviteElement != null && inviteElement.Value.isEnable)
        {
            m_helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(inviteElement.Value.help_book_id);
        }
        if (m_helpBookElement == null)
        {
            m_helpBookButton.SetActive(false);
        }
    }

    private IEnumerator Start()
    {
        // The connect dialog covers the whole server exchange and is removed only after the labels
        // are updated.
        CommonUtilBase.CreateConnectDialog();

        yield return GetDefenseRank();

        // Acquired and Error skip the item request, so UpdateLabel shows only that state's
        // message.
        if (m_state != ItemGetStatus.Acquired && m_state != ItemGetStatus.Error)
        {
            yield return GetItemTask(m_defenseRank, false);

            if (m_state == ItemGetStatus.BagOver)
            {
                yield return GetItemTask(m_defenseRank, true);
            }
        }

        UpdateLabel();

        CommonUtilBase.DeleteConnectDialog();
    }

    public override void OnChildClick(GameObject component)
    {
        var name = component.name;

        if (name == null)
        {
            return;
        }
        else if (name == "okButton")
        {
            ExitTask();
        }
        else if (name == "helpBookButton")
        {
            OnClickHelpBook();
        }
    }

    public override void OnBackKey()
    {
        ExitTask();
    }

    private IEnumerator GetItemTask(int defenseRank, bool isBag)
    {
        // A rank outside 1..5 sends no request and leaves m_state unchanged. For example, a
        // defense count of 0 on a fort that still has an item leaves Non, so only the title and
        // main message are filled in.
        if (defenseRank <= 0 || defenseRank > DEFENSE_RANK_MAX)
        {
            yield break;
        }

        // result starts as OK and changes only when the callback runs; the callback also replaces
        // m_itemNoArray on every call.
        ServerApiResult result = ServerApiResult.GAMEAPIRESULT_OK;
        int[] item_amounts = null;

        yield return CommonApi.FortGainItemStart(
            (ServerApiResult res, MinimumItemInfo[] info) =>
            {
                m_itemNoArray = new int[info.Length];
                item_amounts = new int[info.Length];

                for (int i = 0; i < info.Length; i++)
                {
                    var data = info[i];
                    m_itemNoArray[i] = data.item_no;
                    item_amounts[i] = data.item_amount;
                }
                result = res;
            },
            !isBag
        );

        // With isBag false, OK maps to BagOver, which makes Start try again with isBag true. With
        // isBag true, OK maps to ItemGet. A weight or stack overflow maps to ItemOver on the first
        // call and BagOver on the second.
        if (result == ServerApiResult.GAMEAPIRESULT_OK)
        {
            m_state = isBag ? ItemGetStatus.ItemGet : ItemGetStatus.BagOver;
        }
        else if (result == ServerApiResult.GAMEAPIRESULT_INVENTRY_WEIGHT_OVER || result == ServerApiResult.GAMEAPIRESULT_INVENTRY_STACK_OVERFLOW)
        {
            m_state = isBag ? ItemGetStatus.BagOver : ItemGetStatus.ItemOver;
        }
        else
        {
            m_state = ItemGetStatus.Error;
        }

        // Only a successful ItemGet is recorded for quest progress. Each item number is paired
        // with the amount at the same index.
        if (m_state != ItemGetStatus.ItemGet)
        {
            yield break;
        }

        for (int i = 0; i < m_itemNoArray.Length; i++)
        {
            SceneManager.questProgressManager.SetTargetItemInfo(m_itemNoArray[i], item_amounts[i]);
        }
    }

    private IEnumerator GetDefenseRank()
    {
        yield return CommonApi.FortInfoDetailStart(
            (SiegeFortDetailInfo? siegeInfo) =>
            {
                if (siegeInfo != null)
                {
                    SiegeFortDetailInfo data = (SiegeFortDetailInfo)siegeInfo;
                    m_defenseRank = data.continiou_deffence_count;
                    // Caps the rank, so a continuous count of 7 becomes 5, which the title shows
                    // as the max text.
                    if (m_defenseRank > DEFENSE_RANK_MAX)
                    {
                        m_defenseRank = DEFENSE_RANK_MAX;
                    }
                    // The rank is still set here, but no item to take marks the box as already
                    // acquired.
                    if (!data.exist_item)
                    {
                        m_state = ItemGetStatus.Acquired;
                    }
                }
                else
                {
                    // A null detail marks Error, and Start then skips the item request.
                    m_state = ItemGetStatus.Error;
                }
            }
        );
    }

    private void UpdateLabel()
    {
        string msg1 = string.Empty;
        string msg2 = string.Empty;

        m_okButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.okButton);
        m_titleLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.OccupiedTowerItemBoxTitle), GetRnakString(m_defenseRank));
        m_messageLabel.text = StringTable.GetStringTable(StringTable.TableData.OccupiedTowerItemBoxMessage);
        m_bagMessageLabel.text = string.Empty;

        // ItemGet and BagOver both list the item names; BagOver also adds the bag note. Non has no
        // case here, so the state message keeps the empty text set in Awake.
        switch (m_state)
        {
            case ItemGetStatus.ItemGet:
                foreach (var itemNo in m_itemNoArray)
                {
                    // For each item, the table prefix is appended with the name in double quotes;
                    // an item number of 0 or an unknown item adds a prefix with empty quotes.
                    msg1 = msg1 + string.Format(StringTable.GetStringTable(StringTable.TableData.OccupiedTowerItemBoxItemMessage) + @"""{0}""", GetItemName(itemNo));
                }
                m_stateMessageLabel.text = msg1;
                break;
            case ItemGetStatus.BagOver:
                foreach (var itemNo in m_itemNoArray)
                {
                    msg2 = msg2 + string.Format(StringTable.GetStringTable(StringTable.TableData.OccupiedTowerItemBoxItemMessage) + @"""{0}""", GetItemName(itemNo));
                }
                m_stateMessageLabel.text = msg2;
                m_bagMessageLabel.text = StringTable.GetStringTable(StringTable.TableData.OccupiedTowerItemBoxBagMessage);
                break;
            case ItemGetStatus.ItemOver:
                m_stateMessageLabel.text = StringTable.GetStringTable(StringTable.TableData.OccupiedTowerItemBoxMessageError);
                m_bagMessageLabel.text = StringTable.GetStringTable(StringTable.TableData.OccupiedTowerItemBoxMessageBagOver);
                break;
            case ItemGetStatus.Acquired:
                m_stateMessageLabel.text = StringTable.GetStringTable(StringTable.TableData.OccupiedTowerItemBoxMessageAcquired);
                break;
            case ItemGetStatus.Error:
                m_stateMessageLabel.text = StringTable.GetStringTable(StringTable.TableData.OccupiedTowerItemBoxMessageError);
                break;
        }
    }

    private void ExitTask()
    {
        // Destroys the panel at once and then clears the static reference.
        DestroyImmediate(gameObject);
        m_instance = null;
    }

    private void OnClickHelpBook()
    {
        if (m_helpBookElement == null)
        {
            return;
        }

        // The panel is hidden while help is open, and the help callback turns it back on whatever
        // result it passes.
        this.gameObject.SetActive(false);

        HelpContentExec.Create(res => this.gameObject.SetActive(true), m_helpBookElement);
    }

    private string GetRnakString(int rank)
    {
        // Rank 5 or more shows the max text; for example, 3 gives "3".
        if (rank >= DEFENSE_RANK_MAX)
        {
            return StringTable.GetStringTable(StringTable.TableData.OccupiedTowerItemBoxTitleMax);
        }
        return rank.ToString();
    }

    private string GetItemName(int itemNo)
    {
        // Item number 0 gives an empty name without a table lookup; a missing entry or empty name
        // also gives an empty string.
        if (itemNo == 0)
        {
            return string.Empty;
        }

        var itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemNo);
        if (itemElement != null)
        {
            if (string.IsNullOrEmpty(itemElement.jpName))
            {
                return string.Empty;
            }
            else
            {
                return itemElement.jpName;
            }
        }

        return string.Empty;
    }

    private void SetFocus()
    {
        // Only the OK button's parent object is registered for focus, in vertical mode.
        UIFocusableComponent.CreateAndSetFocus(
            new GameObject[] {m_okButtonLabel.transform.parent.gameObject},
            UIFocusableComponent.OperationMode.VERTICAL, gameObject);
    }
}
