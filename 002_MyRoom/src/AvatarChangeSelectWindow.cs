/*
 * Shows the owned avatar items for one body part in a recycled scroll list, and turns a tap on a
 * row into an equip or remove preview request on the controller. ChangePartsCategory sets the
 * current part and sizes the list from the controller's item dictionary. It then either fills the
 * rows or adds a single placeholder row when nothing is owned; scrolling refills the rows through
 * UpdateAvatarBar. A row is marked when its item is worn, and a worn top outfit that covers the
 * head, under or accessory parts counts as the worn item for those parts. Composite armor tapped
 * under one of those parts is equipped or removed as the top.
 */
using UnityEngine;
using System.Collections.Generic;

public class AvatarChangeSelectWindow : UiPanelControl
{

    [SerializeField]
    private UILabel m_TitleLabel;
    [SerializeField]
    private ScrollBarPanelInfo scrollBarPanel;
    /// <summary>
    /// Pool of reusable rows. There are fewer rows than items, and each scroll rewrites their data
    /// from a new start index.
    /// </summary>
    ScrollBarList<AvatarChangeBar> barList;
    readonly string AVATR_CHANGE_BAR_PREFAB_PATH = "Avatar/AvatarChangeBar";
    /// <summary>
    /// Awake sets this to RIGHT and ChangePartsCategory replaces it. Every dictionary lookup and
    /// UID slot in this class is keyed on it.
    /// </summary>
    EquipListResponsePacket.AvatarParts currentSelectParts;
    /// <summary>
    /// At most one placeholder exists. CreateNotExistBar makes it and ChangePartsCategory destroys
    /// it.
    /// </summary>
    AvatarChangeBar notExsitBar;

    
    public EquipSetAvatarPartsController ctrl { get; set; }

    /// <summary>
    /// Assumes the pool has at least one row.
    /// </summary>
    public GameObject TopObject { get { return barList.list[0].gameObject; } }
    public ScrollBarList<AvatarChangeBar> avatarBarList { get { return barList; } }
    protected override void Awake()
    {
        base.Awake();
        barList = new ScrollBarList<AvatarChangeBar>();
        barList.Initialize(scrollBarPanel);
        // The scroll panel passes the new top data index, so the pooled rows are refilled starting
        // at that item.
        scrollBarPanel.BarScrollFunc = UpdateAvatarBar;
        barList.BarClickFunc = ChangeEquipWindow;
        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.AVATAR_CHANGE_WINDOW_TITLE);
        currentSelectParts = EquipListResponsePacket.AvatarParts.RIGHT;
    }

    //---------------------------------
    // アバター情報のアップデート
    //---------------------------------
    void UpdateAvatarBar(int startIndex)
    {
        // The controller's dictionary must hold an entry for the current part, or this lookup
        // throws.
        List<InventoryListResponsePacket.Bag> avatarList = ctrl.AvatarItemDic[currentSelectParts];

        //在庫がない場合はなにもしない
        if (avatarList.Count <= 0)
        {
            return;
        }

        //選択中のUIDを取得
        long equipUID = GetEquipUIDSelectedCategory(currentSelectParts);

        //スクロールバーの中身を全更新
        foreach (AvatarChangeBar bar in barList.list)
        {
            // Row i shows item startIndex + i. For example, a start of 5 with 4 pooled rows shows
            // items 5 to 8.
            InventoryListResponsePacket.Bag equipData = avatarList[startIndex];
            ItemElement equipItemData = GlobalResources.GLOBAL_RESOURCES.itemData.find(equipData.itemNo);

            CommonUtilBase.SetActiveRecursively(bar.gameObject, true);
            AtlasResources.inst.SetItemSpriteAtlas(bar.Icon, equipItemData.iconPath);

            //Barの中の情報更新
            bar.UID = equipData.itemUniqueNo;
            bar.Item = equipItemData;

            //表示パーツ名の変更
            bar.Label.text = equipItemData.jpName;

            //装着中のアイテムにマークを付ける
            if (equipUID != 0 && equipData.itemUniqueNo == equipUID)
            {
                bar.EMark.enabled = true;
            }
            else
            {
                bar.EMark.enabled = false;
            }

            bar.ChnageEquipMode(true);
            bool isEquipable = ctrl.IsEquipableAccessory(equipItemData, currentSelectParts);
            // The mode left on the row is the controller's answer for this item in the current
            // part.
            bar.ChnageEquipMode(isEquipable);

            ++startIndex;
        }
    }


    //---------------------------------
    // 現在選択中のUIDを取得
    //---------------------------------
    long GetEquipUIDSelectedCategory(EquipListResponsePacket.AvatarParts kind)
    {
        long[] selectedAvatarList = ctrl.Mane.CurrentSelectedAvatarList;
        // The selection array is indexed by the part's enum value, and slot 0 holds the top.
        long uid = selectedAvatarList[(int)currentSelectParts];
        long chestUid;

        switch (kind)
        {
            case EquipListResponsePacket.AvatarParts.UNDER:
            case EquipListResponsePacket.AvatarParts.HEAD:
            case EquipListResponsePacket.AvatarParts.ACCESSARY1:
            case EquipListResponsePacket.AvatarParts.ACCESSARY2:
            case EquipListResponsePacket.AvatarParts.ACCESSARY3:
            case EquipListResponsePacket.AvatarParts.ACCESSARY4:
                // Slot 0 holds the top item, which may be a composite outfit covering these
                // parts.
                chestUid = selectedAvatarList[0];
                break;
            default:
                return uid;
        }

        // No top item equipped, so nothing can cover this part.
        if (chestUid == 0)
        {
            return uid;
        }

        // Searches the owned tops for the worn top's UID so its item data can be read. For
        // example, if top 42 is a composite that includes the head and HEAD is queried, the method
        // returns 42 instead of the head slot's UID.
        foreach (InventoryListResponsePacket.Bag element in ctrl.AvatarItemDic[EquipListResponsePacket.AvatarParts.TOP])
        {
            if (element.itemUniqueNo != chestUid)
            {
                continue;
            }

            ItemElement equipItemData = GlobalResources.GLOBAL_RESOURCES.itemData.find(element.itemNo);
            if (equipItemData == null)
            {
                continue;
            }

            // If the equipped top outfit covers this part, the top UID counts as the equipped
            // item, so that outfit's bar gets the mark. Head and Under use their own composite
            // checks; the other four need a full composite.
            if (kind == EquipListResponsePacket.AvatarParts.HEAD
                && ctrl.IsCompositeEquipIncludingHeadEquip(equipItemData.itemsubKind)) {
                uid = selectedAvatarList[0];
            } else if (kind == EquipListResponsePacket.AvatarParts.UNDER
                && ctrl.IsCompositeEquipIncludingUnderEquip(equipItemData.itemsubKind)) {
                uid = selectedAvatarList[0];
            } else if ((kind == EquipListResponsePacket.AvatarParts.ACCESSARY1
                || kind == EquipListResponsePacket.AvatarParts.ACCESSARY2
                || kind == EquipListResponsePacket.AvatarParts.ACCESSARY3
                || kind == EquipListResponsePacket.AvatarParts.ACCESSARY4)
                && equipItemData.isCompositeALL) {
                uid = selectedAvatarList[0];
            }
            // The matching top entry was found, so stop whatever the result.
            break;
        }

        return uid;
    }


    //---------------------------------
    // 所持していないときのバーを置く
    //--------------------------------- 
    void CreateNotExistBar()
    {
        // The null check keeps a second placeholder from being added when the category is already
        // empty.
        if (notExsitBar == null)
        {
            notExsitBar = CommonApiBase.CreateUi(scrollBarPanel.BarRoot.name, AVATR_CHANGE_BAR_PREFAB_PATH, true).GetComponent<AvatarChangeBar>();
            notExsitBar.NotExist(StringTable.GetStringTable(StringTable.TableData.AVATAR_CHANGE_BAR_STATUS_NON_ITEM));
            barList.AddBar(notExsitBar);
            // The scroll is reset after adding the row so the placeholder is shown from the start
            // of the list.
            barList.ScrollReset();
        }
    }


    //---------------------------------
    // タッチ時処理
    //--------------------------------- 
    public override void OnChildClick(GameObject component)
    {
        string objectName = component.name;
        if(objectName != null && objectName == Module.gxo<string>(2747618938u))
        {
            ChangeEquipWindow(component);
        }
    }

    //---------------------------------
    // 様タップ時外す着けるの画面に変更するためのパラメータを取得する
    //--------------------------------- 
    void ChangeEquipWindow(GameObject go)
    {
        // The tapped object must carry an AvatarChangeBar, or the next line throws.
        AvatarChangeBar bar = go.GetComponent<AvatarChangeBar>();

        //アイテムがないか装着できない場合はなにもしない
        if (bar.UID == 0 || !bar.IsEquip)
        {
            return;
        }

        long[] anotherAvatarUidList = ctrl.Mane.CurrentSelectedAvatarList;

        //現在選択しているパーツの種類を取得する
        EquipListResponsePacket.AvatarParts selectedParts = this.currentSelectParts;

        switch (selectedParts)
        {
            case EquipListResponsePacket.AvatarParts.UNDER:
            case EquipListResponsePacket.AvatarParts.HEAD:
            case EquipListResponsePacket.AvatarParts.ACCESSARY1:
            case EquipListResponsePacket.AvatarParts.ACCESSARY2:
            case EquipListResponsePacket.AvatarParts.ACCESSARY3:
            case EquipListResponsePacket.AvatarParts.ACCESSARY4:
                // A composite armor listed under a body part is really worn in the top slot, so
                // it is equipped or removed as the top.
                if (bar.Item.isCompositeArmor)
                {
                    long selectedUid = anotherAvatarUidList[0];

                    //装着中の物と違うならたてがみとして着ける
                    if (selectedUid == 0 || selectedUid != bar.UID)
                    {
                        ctrl.SwitchAvatarPreview(AvatarChangeEquipWindow.WindowMode.Equip, bar.Item, bar.UID, EquipListResponsePacket.AvatarParts.TOP);
                        return;
                    }

                    //装着中の物なら外す
                    foreach(InventoryListResponsePacket.Bag element in ctrl.AvatarItemDic[EquipListResponsePacket.AvatarParts.TOP])
                    {
                        if (element.itemUniqueNo == selectedUid)
                        {
                            ItemElement equipData = GlobalResources.GLOBAL_RESOURCES.itemData.find(element.itemNo);
                            if (equipData != null)
                            {
                                // Tapping the worn composite removes the top item; if its item
                                // data is missing, fall through to the normal equip/remove below.
                                ctrl.SwitchAvatarPreview(AvatarChangeEquipWindow.WindowMode.Remove, equipData, selectedUid, EquipListResponsePacket.AvatarParts.TOP);
                                return;
                            }
                            // The worn top was found but has no item data, so the search stops and
                            // the generic path below handles the tap.
                            break;
                        }
                    }
                }
                break;
        }
        
        //装着中なら外す、そうでなければ着ける
        AvatarChangeEquipWindow.WindowMode windowMode = bar.EMark.enabled ? AvatarChangeEquipWindow.WindowMode.Remove : AvatarChangeEquipWindow.WindowMode.Equip;
        ctrl.SwitchAvatarPreview(windowMode, bar.Item, bar.UID, currentSelectParts);
    }


    public override void OnBackKey()
    {

    }

    //---------------------------------
    // 外部カテゴリ指定
    //--------------------------------- 
    public void ChangePartsCategory(EquipListResponsePacket.AvatarParts kind)
    {
        // The old placeholder is destroyed before resizing so it is not left beside the new
        // category's rows.
        if(notExsitBar != null)
        {
            barList.DestroyBar(notExsitBar);
            notExsitBar = null;
        }

        currentSelectParts = kind;
        var list = ctrl.AvatarItemDic[currentSelectParts];
        // The pool is sized to the item count. An empty list gets the placeholder instead of a
        // refill.
        barList.SetBarSpaceSize(AVATR_CHANGE_BAR_PREFAB_PATH, list.Count);
        if(list.Count <= 0)
        {
            CreateNotExistBar();
        }
        else
        {
            // The refill starts from the panel's current top index instead of from zero.
            UpdateAvatarBar(scrollBarPanel.BarRoot.topIndex);
        }
    }

    public List<GameObject> GetFocusObjList()
    {
        return barList.GetFocusList();
    }

    public void SetFocusLink(UIFocusableComponent focusCom,GameObject left,GameObject right)
    {
         // Every pooled row is linked to the same two objects passed in by the caller.
         foreach (AvatarChangeBar bar in barList.list)
         {
            focusCom.AddItemLinkElem(new UIFocusableItemLinkElem(bar.gameObject,null,null,right,left));
         }
    }
}
