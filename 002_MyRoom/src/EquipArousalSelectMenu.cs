/*
 * Builds a panel that lists five equipment slots (weapon, accessory, three rings) as scroll bars
 * and lets the player pick one, then check it for arousal or read its material requirements, or
 * open the shop. Awake fills the labels and routes button clicks to OnChildClick, and Start builds
 * the bars, selects the weapon bar and sets up focus. The arousal and info buttons run
 * GetSelectItem, a coroutine that finds the item equipped in the selected slot and its weapon or
 * clothing packet. CheckWindowTask then either approves the item or shows a message.
 * m_EquipSiteBarTable and m_SelectBar are the state these steps share, and m_Results reports the
 * outcome to the caller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EquipArousalSelectMenu : UiPanelControl
{
    /// <summary>
    /// OnChildClick matches clicked objects by name strings, not by these values.
    /// </summary>
    public enum ActionType
    {
        ArousalButton,          // 限界突破ボタン
        MaterialInfoButton,     // 必要素材情報ボタン
        CloseButton,            // 閉じる
        ShopButton,             // ショップ

        ENUM_COUNT
    }

    [SerializeField]
    private UILabel m_LeftTitleLabel;
    [SerializeField]
    private UILabel m_RightTitleLabel;
    [SerializeField]
    private UILabel m_ShopButtonLabel;
    [SerializeField]
    private UILabel m_CloseButtonLabel;

    [SerializeField]
    private UILabel m_MaterialInfoButtonLabel;
    [SerializeField]
    private UILabel m_ArousalButtonLabel;

    [SerializeField]
    private UILabel m_ScrollMessageLabel;
    [SerializeField]
    private UILabel m_MessageLabel;

    [SerializeField]
    private ItemDescPanel m_ItemDescPanel;              // アイテム詳細

    [SerializeField]
    private ScrollBarPanel_lambda m_ScrollBarPanel;            // バーインスタンス（スクロール中）表示用

    /// <summary>
    /// Maps each bar object to its slot. Clicks use it to recognise bars, GetSelectItem uses it to
    /// find the selected slot, and it supplies the bars for the focus list.
    /// </summary>
    private CompactDictionary<GameObject, EquipSite> m_EquipSiteBarTable = new CompactDictionary<GameObject, EquipSite>();

    /// <summary>
    /// Null until a bar is clicked. GetSelectItem reads its gameObject, so CreateBarList selects
    /// the weapon bar up front.
    /// </summary>
    private ItemBarBase m_SelectBar;

    private List<ItemBarBase> m_BarList;
    private List<InventoryListResponsePacket.Bag> m_EquipUpgradeItemInfo = new List<InventoryListResponsePacket.Bag>();

    /// <summary>
    /// Starts as an empty lambda so Invoke has a target. It gets three nulls on close, and the item
    /// with its packets when the arousal check passes.
    /// </summary>
    public Action<InventoryListResponsePacket.Bag?, ItemInfoWeaponResponsePacket, ItemInfoClothingResponsePacket> m_Results = (item, wep, cloth) => { };

    /// <summary>
    /// Holds the panel from the most recent Create call.
    /// </summary>
    private static EquipArousalSelectMenu m_Instance;
    private UIFocusableComponent m_FocusCom;    // フォーカス制御コンポーネント

    public static EquipArousalSelectMenu Create()
    {
        GameObject item = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "EquipArousalSelectMenu");
        m_Instance = item.GetComponent<EquipArousalSelectMenu>();

        return m_Instance;
    }

    protected override void Awake()
    {
        base.Awake();

        m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_EQUIP_EVO3);
        m_RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_EQUIP_EVO1);

        m_MessageLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_EQUIP_EVO2);
        m_ScrollMessageLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_EQUIP_EVO6);

        m_MaterialInfoButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_EQUIP_EVO4);
        m_ArousalButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_EQUIP_EVO5);
        m_ShopButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_ARENA_SHOP);
        m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CO_CLOSE);

        // Each button's parent object gets a UiComponentControl pointing back here so its clicks
        // reach OnChildClick. OnChildClick compares those parents' names with "CloseButton",
        // "ShopButton", "InfoButton" and "ArousalButton".
        m_CloseButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        m_ShopButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        m_MaterialInfoButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        m_ArousalButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
    }

    private void Start()
    {
        CreateBarList();
    }

    private void CreateBarList()
    {
        // The bars and the table are cleared before rebuilding, so calling this again does not add
        // duplicate slots.
        m_ScrollBarPanel.AllBarDestroy();
        m_ScrollBarPanel.BarRoot.sorted = true;

        m_EquipSiteBarTable.Clear();

        // Each call asks for exactly one bar, and the slot order here sets the bar order.
        CreateBar(EquipSite.Weapon, StringTable.GetStringTable(StringTable.TableData.UI_EQUIP_WEAPON));
        CreateBar(EquipSite.Accessory, StringTable.GetStringTable(StringTable.TableData.UI_EQUIP_ACCOMEND));
        CreateBar(EquipSite.RING1, StringTable.GetStringTable(StringTable.TableData.UI_EQUIP_RING1));
        CreateBar(EquipSite.RING2, StringTable.GetStringTable(StringTable.TableData.UI_EQUIP_RING2));
        CreateBar(EquipSite.RING3, StringTable.GetStringTable(StringTable.TableData.UI_EQUIP_RING3));

        m_ScrollBarPanel.ScrollReset(false);
        m_ScrollBarPanel.BarRoot.Reposition();

        // OnChildClick on the weapon bar selects and highlights the weapon slot. The bar is found
        // by its slot in m_EquipSiteBarTable.
        foreach (var pair in m_EquipSiteBarTable.GetEnumerable())
        {
            if (pair.Value == EquipSite.Weapon)
            {
                OnChildClick(pair.Key);
            }
        }
        // Focus is built after the bars so GetFocusObjList can include them.
        SetFocus();
    }

    private void CreateBar(EquipSite equipSite, string text)
    {
        // The first callback sets up each bar, and the second stores the list, so m_BarList ends
        // up with the list from the most recent call.
        m_ScrollBarPanel.CreateAndSetBar<ItemBarBase>(
            (bar, idx) =>
            {
                var pos = bar.transform.localPosition;
                // z is pushed to -1 to change the draw order.
                bar.transform.localPosition = new Vector3(pos.x, pos.y, -1.0f);    // 描画順調整
                // The suffix is the table count before this bar is added, so the bars are named
                // "_0" through "_4" in creation order. Because these names differ from the button
                // names, a click on a bar falls through to the table branch of OnChildClick.
                bar.gameObject.name = bar.gameObject.name + "_" + m_EquipSiteBarTable.Count;

                m_EquipSiteBarTable.Add(bar.gameObject, equipSite);
                bar.NameLabel.text = text;

                bar.SetItemIconEnable(false);
            },
            (list) =>
            {
                m_BarList = list;
            },
            1,
            ItemBarBase.ResPath,
            this);
    }

    /// <summary>
    /// Button names are checked first. Any other object is treated as a bar only if the table
    /// contains it, and anything else is ignored.
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        string actionName = component.name;

        if (actionName == "InfoButton")
        {
            ShowMaterialInfo();
        }
        else if (actionName == "ArousalButton")
        {
            ArousalButtonTask();
        }
        else if (actionName == "CloseButton")
        {
            CloseTask();
        }
        else if (actionName == "ShopButton")
        {
            StartCoroutine(ClickShopButton());
        }
        else if (m_EquipSiteBarTable.ContainsKey(component))
        {
            // Resets the previous highlight before the new bar takes the selected colour. It is
            // null only on the first selection.
            if (m_SelectBar != null)
            {
                m_SelectBar.ChangeNormalColor();
            }
            m_SelectBar = component.GetComponent<ItemBarBase>();
            m_SelectBar.ChangeSelectColor();
        }
    }

    /// <summary>
    /// The back key behaves like the close button.
    /// </summary>
    public override void OnBackKey()
    {
        CloseTask();
    }

    private void ArousalButtonTask()
    {
        // m_Results is invoked only when CheckWindowTask reports true. When it reports false, the
        // player has already seen a message window.
        StartCoroutine(GetSelectItem((res, wep, cloth) =>
        {
            CheckWindowTask(dst =>
            {
                if (dst)
                {
                    m_Results.Invoke(res, wep, cloth);
                }

            }, res, wep, cloth);
        }));
    }

    private void CloseTask()
    {
        // Three nulls tell the subscriber the menu was closed without a choice.
        m_Results.Invoke(null, null, null);
    }

    void ShowMaterialInfo()
    {
        StartCoroutine(GetSelectItem((res, wep, cloth) =>
        {
            CheckWindowTask(dst =>
            {
                if (dst)
                {
                    // The panel is hidden while the scroll window is open and shown again from
                    // that window's callback. The material text is shown only for an item that
                    // passes the arousal check.
                    gameObject.SetActive(false);
                    OkWindowExec.CreateLabelScrollMenu((Resolution) => 
                    { 
                        gameObject.SetActive(true);
                    }, StringTable.GetStringTable(StringTable.TableData.UI_EQUIP_EVO9), GetMaterialInfoText(res));
                }
            }, res, wep, cloth);
        }));
    }

    private void CheckWindowTask(Action<bool> dst, InventoryListResponsePacket.Bag? item, ItemInfoWeaponResponsePacket wepPacket, ItemInfoClothingResponsePacket clothPacket)
    {
        // No bag entry was found for the selected slot, so a message is shown and the callback
        // gets false.
        if (item == null)
        {
            gameObject.SetActive(false);
            OkWindowExec.Create(ok =>
            {
                gameObject.SetActive(true);
            }, StringTable.GetStringTable(StringTable.TableData.UI_EQUIP_EVO1), StringTable.GetStringTable(StringTable.TableData.UI_EQUIP_EVO8));

            dst(false);
            return;
        }

        InventoryListResponsePacket.Bag selItem = item.Value;

        int arousalCount = 0;
        // A missing arousal count counts as 0.
        if (selItem.arousal_count != null)
        {
            arousalCount = selItem.arousal_count.Value;
        }

        ItemElement selItemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(selItem.itemNo);

        // The weapon packet takes priority, then the clothing packet. With neither packet, the
        // value stays 0 and the upgrade condition fails unless upgMaxLv is 0 or less.
        int useUpgCount = 0;
        // 消費強化値
        if (wepPacket != null)
        {
            useUpgCount = wepPacket.inUpgradeCount;
        }
        else if (clothPacket != null)
        {
            useUpgCount = clothPacket.inUpgradeCount;
        }

        var itemEvoGroupDef = item.Value;

        bool exist_same_group = ItemEvolutionGroupDefList.IsExistSameGroup(itemEvoGroupDef.itemNo, EquipArousalManager.m_Instance.EvolutionGroupDefList);

        // 進化可能エリア
        if (exist_same_group
         && arousalCount < EquipArousalManager.m_Instance.arousalMaxCount
         && selItemElement.upgMaxLv <= useUpgCount
         && (selItemElement.itemLv >= (6 + arousalCount)))
        {
            // All four conditions hold here. For example, with arousalCount 1, maximum 3 and
            // upgMaxLv 10, the item passes with useUpgCount 10 and itemLv 7, but itemLv 6 fails
            // the level rule (6 + 1).
            dst(true);
            return;
        }

        // The panel is hidden behind whichever message applies, and each window's callback
        // reactivates it. Only the first failing condition is reported, in this order: group,
        // arousal count, upgrade value, item level.
        gameObject.SetActive(false);

        // 類似進化経験済にメッセージ ///////////////////////////////////////////
        if (!exist_same_group)
        {
            OkWindowExec.Create(res =>
            {
                gameObject.SetActive(true);
            }, StringTable.GetStringTable(StringTable.TableData.UI_EQUIP_EVO7), StringTable.GetStringTable(StringTable.TableData.UI_EQUIP_EVO11));
            // This branch returns after its window without invoking dst, unlike the branches
            // below.
            return;
        }
        // 進化済にメッセージ ///////////////////////////////////////////
        else if (arousalCount >= EquipArousalManager.m_Instance.arousalMaxCount)
        {
            OkWindowExec.Create(ok =>
            {
                gameObject.SetActive(true);
            }, StringTable.GetStringTable(StringTable.TableData.UI_EQUIP_EVO1), StringTable.GetStringTable(StringTable.TableData.UI_EQUIP_EVO_MAX_COUNT));
        }
        // 素材強化値不足にメッセージ ///////////////////////////////////////////
        else if (useUpgCount < selItemElement.upgMaxLv)
        {
            OkWindowExec.Create(res =>
            {
                gameObject.SetActive(true);
            }, StringTable.GetStringTable(StringTable.TableData.UI_EQUIP_EVO7), StringTable.GetStringTable(StringTable.TableData.UI_EQUIP_EVO10));
        }
        // 素材レベル不足にメッセージ ///////////////////////////////////////////
        else
        {
            OkWindowExec.Create(ok =>
            {
                // The required level shown is 6 + arousalCount, the same threshold the check uses.
                gameObject.SetActive(true);
            }, StringTable.GetStringTable(StringTable.TableData.UI_EQUIP_EVO1), string.Format(StringTable.GetStringTable(StringTable.TableData.UI_EQUIP_EVO_ITEM_LV), 6 + arousalCount));
        }

        // Reached only after one of the last three messages.
        dst(false);
    }
    /// <summary>
    /// 選択したアイテム情報取得
    /// </summary>
    /// <returns></returns>
    private IEnumerator GetSelectItem(Action<InventoryListResponsePacket.Bag?, ItemInfoWeaponResponsePacket, ItemInfoClothingResponsePacket> res)
    {
        InventoryListResponsePacket.Bag? itemData = null;

        // The slot comes from the selected bar. Its numeric EquipSite value is used as the index
        // into inEquipItemList.
        var site = m_EquipSiteBarTable[m_SelectBar.gameObject];

        // Stays 0 if the equip-list callback never assigns it.
        long equip = 0;

        yield return CommonApi.GetEquipInfoListStart((obj) =>
        {
            equip = obj.inEquipItemList[(int)site];
        });

        itemData = EquipArousalManager.m_Instance.FindBagItem(equip);

        // The result is forwarded only from this callback, once the item info request completes.
        yield return EquipArousalManager.m_Instance.GetItemInfo((wep, cloth) =>
        {
            res(itemData, wep, cloth);
        }, itemData);
    }

    private string GetMaterialInfoText(InventoryListResponsePacket.Bag? item)
    {
        ItemElement selItemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.Value.itemNo);

        int arousalCount = 0;
        if (item != null)
        {
            var itemEvoGroupDef = item.Value;

            if (itemEvoGroupDef.arousal_count != null)
            {
                // アイテムは限界突破で現在アタッチされているアイテム数
                arousalCount = itemEvoGroupDef.arousal_count.Value;
            }
        }

        int needUpgCount = 0;

        // This finds the first stone level at or above the item's equipLv. If none qualifies it
        // falls back to the first entry, and to 0 if the list is empty. For example, [10, 20, 30]
        // with equipLv 15 gives 20, and with equipLv 40 gives 10.
        var stoneLvArray = EquipArousalManager.m_Instance.STONE_LEVEL_LIST;

        if (stoneLvArray.Count > 0)
        {
            needUpgCount = stoneLvArray[0];
        }

        foreach (int lv in stoneLvArray)
        {
            if (lv >= selItemElement.equipLv)
            {
                needUpgCount = lv;
                break;
            }
        }

        // This uses the same 6 + arousal count level rule as CheckWindowTask.
        int nextArousalCount = 6 + arousalCount;

        // Joins a header and three formatted lines with newlines into the text for the scroll
        // window.
        return      StringTable.GetStringTable(StringTable.TableData.UI_EQUIP_EVO3)
            + "\n" + string.Format(StringTable.GetStringTable(StringTable.TableData.UI_EQUIP_EVO13), selItemElement.jpName , nextArousalCount)
            + "\n" + string.Format(StringTable.GetStringTable(StringTable.TableData.UI_EQUIP_EVO12), needUpgCount, 1)
            + "\n" + string.Format(StringTable.GetStringTable(StringTable.TableData.UI_EQUIP_EVO14), nextArousalCount, 1);
    }

    /// <summary>
    /// ショップボタン押下
    /// </summary>
    /// <returns></returns>
    private IEnumerator ClickShopButton()
    {
        // When the platform flag is set, the coroutine ends without opening the shop.
        if(TorrelixSetting.Instance.GetDataOnPlatform().IgnoreACShop == true)
        {
            // 課金導線を無効化するチェック
            // Gpで審査を通すためのフラグ
        }
        else
        // 全AVABELアプリ共通で課金導線を無効にするか判定するチェック
        if (AcShopManager.ignore_ac_shop == false)
        {
            var pos = gameObject.transform.localPosition;

            // The panel is moved 5000 units along x to move it aside while the shop is open, and
            // the original position is kept for restoring.
            var pos2 = pos;
            pos2.x += 5000;

            gameObject.transform.localPosition = pos2;

            var nextDlg = AcShopManager.Create(res =>
            {
            }, AcShopTopWindow.AcShopCategory.ITEM_GACHA_ID, TorrelixSetting.Instance.GetDataOnPlatform().ACShopGachaIdEquipUpgrade).gameObject;

            while (true)
            {
                yield return null;
                // Polled once per frame. When the shop object is destroyed, the Unity null check
                // becomes true, and the panel returns to its place.
                if (nextDlg == null)
                {
                    gameObject.transform.localPosition = pos;

                    // The main UI is set hidden once the shop has closed.
                    UIManager.MainUIVisible = false;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// フォーカスセットアップ
    /// </summary>
    private void SetFocus()
    {
        // フォーカス制御の作成と初期化
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.VERTICAL, gameObject);

        // キャンセルアクションを追加
        m_FocusCom.onCancelKeyAction = () =>
        {
            // 閉じるボタンにフォーカス
            m_FocusCom.SelectObject(m_CloseButtonLabel.transform.parent.gameObject, false);
        };
    }
    /// <summary>
    /// フォーカスオブジェクトリスト取得
    /// </summary>
    public List<GameObject> GetFocusObjList()
    {
        // The focus order is the bars in table enumeration order, then the shop, close, info and
        // arousal buttons. SetFocus hands this order to vertical navigation.
        List<GameObject> list = new List<GameObject>();

        foreach (var pair in m_EquipSiteBarTable.GetEnumerable())
        {
            list.Add(pair.Key);
        }

        list.Add(m_ShopButtonLabel.transform.parent.gameObject);
        list.Add(m_CloseButtonLabel.transform.parent.gameObject);
        list.Add(m_MaterialInfoButtonLabel.transform.parent.gameObject);
        list.Add(m_ArousalButtonLabel.transform.parent.gameObject);

        return list;
    }
}
