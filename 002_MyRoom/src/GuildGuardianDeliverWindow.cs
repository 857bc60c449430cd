/*
 * Shows a window for delivering materials either to a guild guardian or to a guild facility; which
 * one depends on the Create overload used. Start fetches the inventory, the equip list and the
 * garage, counts the usable copies of each wanted item with AddHaveAmounts, and builds one scroll
 * bar per item. On the guardian path it first loads earlier deliveries, so each bar is capped by
 * what is still needed. Clicks stay blocked by m_IsClickDisable until the bars and focus links
 * exist. OK sends the bar amounts through ClickOKFacilities or ClickOKEmploy, shows the result in
 * a message box and destroys the window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class GuildGuardianDeliverWindow : UiPanelControl {
    /// <summary>
    /// Working record behind one bar. item_no names the material and amount_have is summed by
    /// AddHaveAmounts. amount_max and amount_delive are filled only on the guardian path, from the
    /// guardian's requirement and from earlier deliveries.
    /// </summary>
    public class ItemInfo {
        public int item_no;
        public int amount_delive;
        public int amount_max;
        public int amount_have;
        public ItemInfo() {
            item_no = 0;
            amount_delive = 0;
            amount_max = 0;
            amount_have = 0;
        }
    }

    [SerializeField]
    private UILabel m_TitleLabel;
    [SerializeField]
    private UILabel m_DescLabel;
    [SerializeField]
    private UILabel m_CloseButtonLabel;
    [SerializeField]
    private UILabel m_OKButtonLabel;
    [SerializeField]
    private GameObject m_Employ;
    [SerializeField]
    private UILabel m_EmployLabel;
    [SerializeField]
    private GameObject m_Facilities;
    [SerializeField]
    private UILabel m_FacilitiesLabel;
    [SerializeField]
    private UILabel m_FacilitiesExpLabel;
    [SerializeField]
    private UILabel m_FacilitiesExpNumLabel;
    [SerializeField]
    private ScrollBarPanel_lambda m_BarScrollPanel;

    /// <summary>
    /// Bars made by the scroll panel, in the same order as the item list they were built from.
    /// SetFocus, Update and both OK handlers read item numbers and amounts from here.
    /// </summary>
    private List<GuildGuardianDeliverBar> m_BarList;
    /// <summary>
    /// Makes OnBackKey and OnChildClick return at once while data is loading or a click is being
    /// handled.
    /// </summary>
    private bool m_IsClickDisable;
    /// <summary>
    /// Picks the facility path in Start, Update and OnClickTask; only the Create overloads set it.
    /// </summary>
    private bool m_IsFacilities;

    private GuildGuardianElement m_GuardianElem;
    private List<GuardianDeliveData> m_DeliveDataList;

    private GuildGuardianFacilityElement m_FacilitiesElem;
    /// <summary>
    /// Facility exp passed to Create. Update and ClickOKFacilities add the pending exp to it and
    /// compare the sum with m_FacilitiesElem.exp_long.
    /// </summary>
    private long m_FacilitiesExpLong;
    /// <summary>
    /// Exp that the current bar amounts would add; Update recomputes it every frame.
    /// </summary>
    private int m_FacilitiesAddExp;
    private List<GuildGuardianFacilityExpElement> m_FacilityExpList;

    private UIFocusableComponent m_FocusCom;

    public GuildGuardianDeliverWindow() {}

    /// <summary>
    /// Start reads the fields set here; Unity runs Start later, before the component's first
    /// update, so these values are in place by then.
    /// </summary>
    public static GuildGuardianDeliverWindow Create(GuildGuardianFacilityElement facilitiesElem, long facilitiesExp) {
        GuildGuardianDeliverWindow window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "GuildGuardianDeliverWindow").GetComponent<GuildGuardianDeliverWindow>();
        window.m_FacilitiesElem = facilitiesElem;
        window.m_FacilitiesExpLong = facilitiesExp;
        window.m_IsFacilities = true;
        return window;   
    }

    public static GuildGuardianDeliverWindow Create(GuildGuardianElement guardianElem) {
        GuildGuardianDeliverWindow window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "GuildGuardianDeliverWindow").GetComponent<GuildGuardianDeliverWindow>();
        window.m_GuardianElem = guardianElem;
        window.m_IsFacilities = false;
        return window;
    }

    protected override void Awake() {
        base.Awake();
        m_TitleLabel.text = StringTable.GetStringTable(4278);
        m_DescLabel.text = StringTable.GetStringTable(4279);
        m_CloseButtonLabel.text = StringTable.GetStringTable(2);
        m_OKButtonLabel.text = StringTable.GetStringTable(4282);
        m_EmployLabel.text = StringTable.GetStringTable(4281);
        m_FacilitiesLabel.text = StringTable.GetStringTable(4281);
        m_FacilitiesExpLabel.text = StringTable.GetStringTable(4280);
        m_BarList = new List<GuildGuardianDeliverBar>();
        m_DeliveDataList = new List<GuardianDeliveData>();
        m_FacilityExpList = new List<GuildGuardianFacilityExpElement>();
        // Stays true until Start has built the bars and the focus links.
        m_IsClickDisable = true;
    }

    private void Delete() {
        Destroy(gameObject);
    }

    /// <summary>
    /// Unity runs an IEnumerator Start as a coroutine. The three fetches run one after another
    /// under a single connect dialog. Their callbacks store the results in locals, which are then
    /// passed together to AddHaveAmounts.
    /// </summary>
    private IEnumerator Start() {
        CommonUtilBase.CreateConnectDialog();
        InventoryListResponsePacket inventoryPacket = null;
        yield return CommonApi.GetInventoryItemListStart((InventoryListResponsePacket obj) => { inventoryPacket = obj; });

        EquipListResponsePacket equipListPacket = null;
        yield return NetManager.inst.ExchangePacket<EquipListResponsePacket>((EquipListResponsePacket obj) => { equipListPacket = obj; }, new EquipListRequestPacket());

        // Starts empty, so the garage loop in AddHaveAmounts sees zero entries unless the callback
        // replaces the array.
        InventoryListResponsePacket.Bag[] garageItems = new InventoryListResponsePacket.Bag[]{};
        yield return CommonApi.ListupGarageStart((InventoryListResponsePacket.Bag[] obj, int cap) => { garageItems = obj; });
        CommonUtilBase.DeleteConnectDialog();

        if (m_IsFacilities) {
            // Only exp entries with a nonzero item_no become bars. On this path amount_max and
            // amount_delive stay 0, so each bar is given the full usable count.
            m_FacilityExpList = GlobalResources.GLOBAL_RESOURCES.guildGuardianFacilityExpData.find(m_FacilitiesElem.type);
            List<ItemInfo> itemDeliveList = new List<ItemInfo>();
            m_Employ.SetActive(false);
            m_Facilities.SetActive(true);
            m_FacilitiesExpNumLabel.text = string.Empty;
            foreach (GuildGuardianFacilityExpElement exp in m_FacilityExpList) {
                if (exp.item_no != 0) {
                    ItemInfo item = new ItemInfo();
                    item.item_no = exp.item_no;
                    item.amount_delive = 0;
                    itemDeliveList.Add(item);
                }
            }
            AddHaveAmounts(itemDeliveList, inventoryPacket, equipListPacket, garageItems);
            m_BarScrollPanel.CreateAndSetBar<GuildGuardianDeliverBar>((GuildGuardianDeliverBar bar, int idx) => {
                bar.name = "ScrollbarUnallocatedMaterials";
                int amount = itemDeliveList[idx].amount_have;
                bar.SetParameter(itemDeliveList[idx].item_no, amount);
            }, (List<GuildGuardianDeliverBar> list) => { m_BarList = list; }, itemDeliveList.Count, GuildGuardianDeliverBar.ResPath, this);
            m_IsClickDisable = false;
            SetFocus();
        } else {
            // With no guardian element, no bars or focus are set up and m_IsClickDisable stays
            // true.
            if (m_GuardianElem != null) {
                m_DeliveDataList.Clear();
                CommonUtilBase.CreateConnectDialog();
                // Keeps only the delivery records whose guardian matches this element's id.
                yield return CommonApi.GuildGuardianGetDelive((GuardianDeliveData[] data) => {
                    for (int i=0; i<data.Length; i++) {
                        if (data[i].guardian != m_GuardianElem.id) {
                            continue;
                        }
                        m_DeliveDataList.Add(data[i]);
                    }
                });
                CommonUtilBase.DeleteConnectDialog();
                List<ItemInfo> itemDeliveList = new List<ItemInfo>();
                // Slots with item no 0 are skipped. For every other slot, amount_delive takes the
                // amout of the first matching record; any later record for the same item is
                // ignored.
                for (int i = 0; i < m_GuardianElem.items.Length; i++) {
                    if (m_GuardianElem.items[i].no == 0) {
                        continue;
                    }
                    ItemInfo item = new ItemInfo();
                    item.item_no = m_GuardianElem.items[i].no;
                    item.amount_max = m_GuardianElem.items[i].amount;
                    foreach (GuardianDeliveData data in m_DeliveDataList) {
                        if (data.item_no != m_GuardianElem.items[i].no) {
                            continue;
                        }
                        item.amount_delive = data.amout;
                        break;
                    }
                    itemDeliveList.Add(item);
                }
                AddHaveAmounts(itemDeliveList, inventoryPacket, equipListPacket, garageItems);
                if(m_BarList.Count != 0){
                    m_BarList.Clear();
                }
                
                m_BarScrollPanel.CreateAndSetBar<GuildGuardianDeliverBar>((GuildGuardianDeliverBar bar, int idx) => {
                    bar.name = "ScrollbarUnallocatedMaterials";
                    // The value passed to the bar is capped by both stock and remaining need.
                    // Example: have 10, max 8, already delivered 5 gives Min(10, 3) = 3.
                    int amount = Mathf.Min(itemDeliveList[idx].amount_have, itemDeliveList[idx].amount_max - itemDeliveList[idx].amount_delive);
                    bar.SetParameter(itemDeliveList[idx].item_no, amount);
                }, (List<GuildGuardianDeliverBar> list) => { m_BarList = list; }, itemDeliveList.Count, GuildGuardianDeliverBar.ResPath, this);
                m_IsClickDisable = false;
                SetFocus();
            }
        }

        // Added to the button objects (the labels' parents) and linked to this panel; OnClickTask
        // tells the two buttons apart by object name.
        m_OKButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        m_CloseButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
    }

    /// <summary>
    /// Fills amount_have for each entry by summing unlocked bag stacks that are not equipped, plus
    /// unlocked garage stacks. Example: item 5 has bag stacks of 3 (locked) and 4, and a garage
    /// stack of 2, which gives 6.
    /// </summary>
    private void AddHaveAmounts(List<ItemInfo> itemDeliveList, InventoryListResponsePacket inventoryPacket, EquipListResponsePacket equipListPacket, InventoryListResponsePacket.Bag[] garageItems) {
        for (int i = 0; i < inventoryPacket.inBagItemCount; i++) {
            if (inventoryPacket.inBag[i].locked) {
                continue;
            }
            bool equipped = false;
            for (int j = 0; j < equipListPacket.inEquipItemList.Length; j++) {
                // A bag stack counts as equipped when its itemUniqueNo appears in the equip list;
                // equipped stacks are not counted.
                if (equipListPacket.inEquipItemList[j] != inventoryPacket.inBag[i].itemUniqueNo) {
                    continue;
                }
                equipped = true;
                break;
            }
            if (equipped) {
                continue;
            }
            foreach (ItemInfo item in itemDeliveList) {
                if (item.item_no != inventoryPacket.inBag[i].itemNo) {
                    continue;
                }
                // Only the first entry with this item number is credited, so a duplicate entry
                // keeps 0.
                item.amount_have += inventoryPacket.inBag[i].itemCount;
                break;
            }
        }
        // Garage stacks are filtered by the lock flag only; they get no equip check.
        for (int i = 0; i < garageItems.Length; i++) {
            if (garageItems[i].locked) {
                continue;
            }
            foreach (ItemInfo item in itemDeliveList) {
                if (item.item_no != garageItems[i].itemNo) {
                    continue;
                }
                item.amount_have += garageItems[i].itemCount;
                break;
            }
        }
    }

    public override void OnBackKey() {
        if (m_IsClickDisable) {
            return;
        }
        Delete();
    }

    public override void OnChildClick(GameObject component) {
        if (m_IsClickDisable) {
            return;
        }
        // Started through CommonUtilBase rather than on this component. Coroutines owned by this
        // object would stop when OnClickTask deactivates gameObject.
        CommonUtilBase.StartCoroutine(OnClickTask(component));
    }

    private IEnumerator OnClickTask(GameObject component) {
        // Set before anything else, so a second click during the server exchange is ignored.
        m_IsClickDisable = true;
        string name = component.name;
        if (name == "ButtonDeliveryOk") {
            // Hides the window while the request and the message box run, then shows it again just
            // before destroying it.
            gameObject.SetActive(false);
            if (m_IsFacilities == true) {
                yield return CommonUtilBase.StartCoroutine(ClickOKFacilities());
            } else {
                yield return CommonUtilBase.StartCoroutine(ClickOKEmploy());
            }
            gameObject.SetActive(true);
            Delete();
        } else if (name == "ButtonClose") {
            Delete();
        }
        m_IsClickDisable = false;
    }

    /// <summary>
    /// Recomputes the pending exp every frame, so the label follows bar changes. Each bar adds
    /// GetExp(type) times its amount for every exp entry with the same item number.
    /// </summary>
    private void Update() {
        if (m_IsFacilities) {
            if (m_BarList != null && m_FacilityExpList.Count > 0) {
                m_FacilitiesAddExp = 0;
                foreach (GuildGuardianDeliverBar bar in m_BarList) {
                    foreach (GuildGuardianFacilityExpElement expElem in m_FacilityExpList) {
                        if (bar.ItemNo == expElem.item_no) {
                            m_FacilitiesAddExp += expElem.GetExp(m_FacilitiesElem.type) * bar.ItemAmount;
                        }
                    }
                }
                // This is the exp still needed after this delivery, floored at 0. Example:
                // exp_long 1000, current 600, pending 250 gives 150; pending 500 gives -100, which
                // becomes 0.
                long addExp = m_FacilitiesElem.exp_long - (m_FacilitiesExpLong + m_FacilitiesAddExp);
                if (addExp < 0) {
                    addExp = 0;
                }
                m_FacilitiesExpNumLabel.text = m_FacilitiesAddExp.ToString() + " / " + string.Format(StringTable.GetStringTable(4320), addExp) + StringTable.SystemUI1;
            }
        }
    }

    /// <summary>
    /// Builds three parallel arrays with one entry per bar whose amount is positive; the facility
    /// type is repeated in each entry. If no bar has an amount, nothing is sent and no message
    /// appears.
    /// </summary>
    private IEnumerator ClickOKFacilities() {
        List<int> itemList = new List<int>();
        List<int> itemAmount = new List<int>();
        List<int> facitityType = new List<int>();
        foreach (GuildGuardianDeliverBar bar in m_BarList) {
            if (bar.ItemAmount > 0) {
                itemList.Add(bar.ItemNo);
                itemAmount.Add(bar.ItemAmount);
                facitityType.Add(m_FacilitiesElem.type);
            }
        }
        if (itemList.Count > 0) {
            string title = string.Empty;
            string desc = string.Empty;
            ServerApiResult result = (ServerApiResult)1;
            CommonUtilBase.CreateConnectDialog();
            yield return CommonApi.GuildGuardianFacilityUp((ServerApiResult res) => { result = res; }, itemList.ToArray(), itemAmount.ToArray(), facitityType.ToArray());
            CommonUtilBase.DeleteConnectDialog();
            // On this result the message names the facility. It gains a second line when the
            // current exp plus the pending exp reaches exp_long.
            if (result == (ServerApiResult)16) {
                desc = string.Format(StringTable.GetStringTable(4290), m_FacilitiesElem.name);
                if (m_FacilitiesExpLong + m_FacilitiesAddExp >= m_FacilitiesElem.exp_long) {
                    desc += StringTable.SystemUI1;
                    desc += StringTable.GetStringTable(4291);
                }
            } else {
                desc = StringTable.GetStringTable(4292);
                // Every other result gets the same text; the title is left empty only for result
                // 417.
                if (result != (ServerApiResult)417) {
                    title = StringTable.GetStringTable(4289);
                }
                desc += StringTable.SystemUI1;
                desc += StringTable.GetStringTable(4319);
            }
            yield return CommonApiBase.MessageBoxStart(() => { }, title, desc, true);
        }
    }

    /// <summary>
    /// Delivers every bar with an amount to the guardian being employed, one request a material;
    /// the first failure stops the rest and shows the delivery failure message.
    /// </summary>
    private IEnumerator ClickOKEmploy() {
        // Starts as OK, so when no bar has an amount no request is made and no message is shown.
        ServerApiResult result = ServerApiResult.GAMEAPIRESULT_OK;
        CommonUtilBase.CreateConnectDialog();
        foreach (GuildGuardianDeliverBar bar in m_BarList) {
            if (bar.ItemAmount <= 0) {
                continue;
            }
            yield return CommonApi.GuildGuardianDelive((ServerApiResult res) => { result = res; }, bar.ItemNo, bar.ItemAmount, m_GuardianElem.id);
            if (result != ServerApiResult.GAMEAPIRESULT_OK) {
                break;
            }
        }
        CommonUtilBase.DeleteConnectDialog();
        if (result != ServerApiResult.GAMEAPIRESULT_OK) {
            string desc = StringTable.GetStringTable(4292) + StringTable.SystemUI1 + StringTable.GetStringTable(4319);
            yield return CommonApiBase.MessageBoxStart(() => { }, StringTable.GetStringTable(4289), desc, true);
        }
    }

    /// <summary>
    /// Must run after m_BarList is filled: it indexes bar 0 both for the link table and for the
    /// first selection. The cancel key moves the selection to the Close button instead of closing.
    /// </summary>
    private void SetFocus() {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.VERTICAL, gameObject);
        m_FocusCom.enableDisabledColMove = true;
        m_FocusCom.onCancelKeyAction = delegate () {
            m_FocusCom.SelectObject(m_CloseButtonLabel.transform.parent.gameObject, false);
        };
        SetFocusLink();
        m_FocusCom.SelectObject(m_BarList[0].GetUpArrow, false);
    }

    /// <summary>
    /// Order is each bar's up arrow then its down arrow, followed by OK and then Close.
    /// </summary>
    private List<GameObject> GetFocusObjList() {
        List<GameObject> list = new List<GameObject>();
        for (int i = 0; i < m_BarList.Count; i++) {
            list.Add(m_BarList[i].GetUpArrow);
            list.Add(m_BarList[i].GetDownArrow);
        }
        list.Add(m_OKButtonLabel.transform.parent.gameObject);
        list.Add(m_CloseButtonLabel.transform.parent.gameObject);
        return list;
    }

    /// <summary>
    /// Each arrow links to the same arrow on the previous and next bars and to the other arrow of
    /// its own bar. The up-arrow column wraps through Close and the down-arrow column wraps through
    /// OK.
    /// </summary>
    private void SetFocusLink() {
        GameObject retObj = m_CloseButtonLabel.transform.parent.gameObject;
        GameObject okObj = m_OKButtonLabel.transform.parent.gameObject;
        int lastNum = m_BarList.Count - 1;
        // With one bar, lastNum is 0, so both of that bar's column neighbours are Close (up arrow)
        // or OK (down arrow).
        if (m_BarList.Count <= 1) {
            m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_BarList[lastNum].GetUpArrow, retObj, retObj, m_BarList[lastNum].GetDownArrow, m_BarList[lastNum].GetDownArrow));
            m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_BarList[lastNum].GetDownArrow, okObj, okObj, m_BarList[lastNum].GetUpArrow, m_BarList[lastNum].GetUpArrow));
        } else {
            m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_BarList[0].GetUpArrow, retObj, m_BarList[1].GetUpArrow, m_BarList[0].GetDownArrow, m_BarList[0].GetDownArrow));
            m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_BarList[0].GetDownArrow, okObj, m_BarList[1].GetDownArrow, m_BarList[0].GetUpArrow, m_BarList[0].GetUpArrow));

            // Inner bars link to barCnt - 1 and barCnt + 1; the first and last bars are handled
            // outside this loop.
            int barCnt = 1;
            while (barCnt < m_BarList.Count - 1) {
                m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_BarList[barCnt].GetUpArrow, m_BarList[barCnt - 1].GetUpArrow, m_BarList[barCnt + 1].GetUpArrow, m_BarList[barCnt].GetDownArrow, m_BarList[barCnt].GetDownArrow));
                m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_BarList[barCnt].GetDownArrow, m_BarList[barCnt - 1].GetDownArrow, m_BarList[barCnt + 1].GetDownArrow, m_BarList[barCnt].GetUpArrow, m_BarList[barCnt].GetUpArrow));
                barCnt++;
            }

            m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_BarList[lastNum].GetUpArrow, m_BarList[lastNum - 1].GetUpArrow, retObj, m_BarList[lastNum].GetDownArrow, m_BarList[lastNum].GetDownArrow));
            m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_BarList[lastNum].GetDownArrow, m_BarList[lastNum - 1].GetDownArrow, okObj, m_BarList[lastNum].GetUpArrow, m_BarList[lastNum].GetUpArrow));
        }
        // Close and OK close the loops: each links to the last bar's and the first bar's arrow in
        // its column, and sideways to each other.
        m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(retObj, m_BarList[lastNum].GetUpArrow, m_BarList[0].GetUpArrow, okObj, okObj));
        m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(okObj, m_BarList[lastNum].GetDownArrow, m_BarList[0].GetDownArrow, retObj, retObj));
    }
}
