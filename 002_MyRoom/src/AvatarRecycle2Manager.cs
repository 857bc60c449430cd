/*
 * Runs a three-step avatar recycle flow: pick a base avatar, pick material avatars, confirm, then
 * send the recycle request to the server. Start first loads candidate avatar items from the garage
 * and the bag into m_possessed_items, then shows the base-selection panel. Each Change method
 * reads the current choice back from its panel into m_select_base_item or m_select_material_items
 * and switches which of the three panels is active. The base must be chosen before materials, the
 * confirmation step checks the choices against avatarRecycle2Data, and DoRecycle relies on the
 * selections stored by those earlier steps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// AvatarRecycle2Manager
/// </summary>
public class AvatarRecycle2Manager : WindowManager
{
    /// <summary>
    /// Where a candidate item came from; GetItems assigns eWAREHOUSE to garage items and eBAG to
    /// bag items, and never assigns eALL_ONLY.
    /// </summary>
    public enum ListBoxFilter : int
    {
        eALL_ONLY,
        eWAREHOUSE,
        eBAG,
    }

    /// <summary>
    /// MaterialItemInfo
    /// </summary>
    public class MaterialItemInfo
    {
        /// <summary>
        /// GetItems creates every entry with id 0; the id used as the avatarRecycle2Data key later
        /// is whatever the selection panels return.
        /// </summary>
        public int id;
        public long item_uid;
        public int item_no;
        public ListBoxFilter filter;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MaterialItemInfo() {}

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="id"></param>
        /// <param name="item_uid"></param>
        /// <param name="item_no"></param>
        /// <param name="filter"></param>
        public MaterialItemInfo( int id, long item_uid, int item_no, ListBoxFilter filter )
        {
            this.id       = id;
            this.item_uid = item_uid;
            this.item_no  = item_no;
            this.filter   = filter;
        }
    };

    [SerializeField] private AvatarRecycle2BaseAvatarSelect       m_base_avatar_select;
    [SerializeField] private AvatarRecycle2MaterialAvatarSelect   m_material_avatar_select;
    [SerializeField] private AvatarRecycle2MaterialAvatarConfirmation m_material_avatar_confirmation;

    private MaterialItemInfo    m_select_base_item = null;
    /// <summary>
    /// GetItems only appends to this list and never clears it, so calling it again would add
    /// duplicates; possessed_items hands out an array copy, not the list.
    /// </summary>
    private List<MaterialItemInfo>     m_possessed_items = new List<MaterialItemInfo>();
    /// <summary>
    /// Starts as an empty array rather than null, so Length checks work before any materials are
    /// chosen.
    /// </summary>
    private MaterialItemInfo[]  m_select_material_items = new MaterialItemInfo[0];

    /// <summary> 再生成ベースアバター候補獲得 </summary>
    public AvatarRecycle2BaseAvatarSelect base_avatar_select { get { return m_base_avatar_select; } }

    /// <summary> 素材アバター候補獲得 </summary>
    public AvatarRecycle2MaterialAvatarSelect material_avatar_select { get { return m_material_avatar_select; } }

    /// <summary> 所持アバターアイテム取得 </summary>
    public MaterialItemInfo[] possessed_items { get { return m_possessed_items.ToArray(); } }

    /// <summary> 再生成ベースアバター選択取得設定 </summary>
    public MaterialItemInfo select_base_item 
    { 
        get { return this.m_select_base_item; }
        set { this.m_select_base_item = value; }
    }

    /// <summary> 選択素材アバター取得設定 </summary>
    public MaterialItemInfo[] select_material_items
    {
        get { return this.m_select_material_items; }
        set { this.m_select_material_items = value; }
    }

    /// <summary>
    /// 開始処理
    /// </summary>
    /// <returns></returns>
    private IEnumerator Start()
    {
        //ボード初期化
        yield return StartCoroutine(GetItems());

        // The base panel is activated only after both the garage and the bag listings have
        // finished loading.
        m_base_avatar_select.gameObject.SetActive(true);
    }

    /// <summary>
    /// ガレージから再生成アバターアイテム候補リストアップ
    /// </summary>
    private IEnumerator GetItems()
    {
        // 通信中フキダシ表示
        CommonUtilBase.CreateConnectDialog();

        //自身の装備リストを取得
        EquipListResponsePacket equip_items = new EquipListResponsePacket();
        // The equip list is awaited first because the bag pass below reads
        // equip_items.avatarItemList to drop equipped avatars.
        yield return NetManager.inst.ExchangePacket<EquipListResponsePacket>((echo) => { equip_items = echo; }, new EquipListRequestPacket());

        // Garage items skip only locked and non-avatar entries; unlike the bag pass, they are not
        // checked against the equip list.
        yield return CommonApi.ListupGarageStart((dst, num) =>
        {
            for (int i = 0; i < dst.Length; i++)
            {
                var item = dst[i];
                if (item.locked)
                {
                    continue;
                }

                //アバター以外のアイテムは除外
                ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);
                if (!element.isAvatar)
                {
                    continue;
                }

                MaterialItemInfo info = new MaterialItemInfo(0, item.itemUniqueNo, item.itemNo, ListBoxFilter.eWAREHOUSE);
                this.m_possessed_items.Add(info);
            }
        });

        yield return CommonApi.GetInventoryItemListStart((dst) => 
        {
            for (int i = 0; i < dst.inBag.Length; i++)
            {
                var items = dst.inBag[i];
                if (items.locked)
                {
                    continue;
                }

                //アバター以外のアイテムは除外
                ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(items.itemNo);
                if (!item.isAvatar)
                {
                    continue;
                }

                //装備中のアイテムは除外
                bool exist = true;
                long[] equip_item_list = equip_items.avatarItemList;
                for (int q = 0; q < equip_item_list.Length; q++)
                {
                    long uid = equip_item_list[q];
                    if (uid == items.itemUniqueNo)
                    {
                        exist = false;
                        break;
                    }
                }
                if (!exist)
                {
                    continue;
                }

                MaterialItemInfo info = new MaterialItemInfo(0, items.itemUniqueNo, items.itemNo, ListBoxFilter.eBAG);
                this.m_possessed_items.Add(info);
            }
        });

        // 通信中フキダシ削除
        CommonUtilBase.DeleteConnectDialog();
    }

    /// <summary>
    /// 再生成ベースアバター選択へ遷移
    /// </summary>
    public void ChangeBaseAvatarSelect()
    {
        m_base_avatar_select.gameObject.SetActive(true);
        m_base_avatar_select.Init();
        m_material_avatar_select.gameObject.SetActive(false);
        m_material_avatar_confirmation.gameObject.SetActive(false);
        // Re-reads the base choice after Init so the stored selection matches the panel's reset
        // state.
        m_select_base_item = m_base_avatar_select.GetBaseItem();
    }

    /// <summary>
    /// 素材アバター選択へ遷移
    /// </summary>
    public void ChangeMaterialAvatarSelect()
    {
        // Takes the latest base choice; with nothing chosen it returns and the base panel stays
        // visible.
        m_select_base_item = m_base_avatar_select.GetBaseItem();

        if (this.m_select_base_item == null)
        {
            return;
        }

        m_material_avatar_select.Init(this.m_select_base_item.id);

        m_base_avatar_select.gameObject.SetActive(false);
        m_material_avatar_select.gameObject.SetActive(true);
        m_material_avatar_confirmation.gameObject.SetActive(false);

        // Captures the material panel's initial selection right after Init.
        m_select_material_items = m_material_avatar_select.GetMaterialItems();
    }

    /// <summary>
    /// 再生成確認へ遷移
    /// </summary>
    public void ChangeMaterialAvatarConfirmation()
    {
        // Every check below returns silently, leaving the material panel on screen when the
        // selection is not valid.
        m_select_material_items = m_material_avatar_select.GetMaterialItems();

        if (m_select_base_item == null)
        {
            return;
        }
        if (m_select_material_items == null)
        {
            return;
        }

        //ベースが決められているアイテムでなければ抜ける
        AvatarRecycle2Element recycle_element = GlobalResources.GLOBAL_RESOURCES.avatarRecycle2Data.find(m_select_base_item.id, AvatarRecycle2Data.SearchType.BaseItem);
        if (m_select_base_item.item_no != recycle_element.base_item)
        {
            return;
        }

        //必要な材料と合致しなければ抜ける
        MaterialItemInfo[] material_items = m_select_material_items;
        // Every material must match the recipe's item kind and subkind; a single null entry or
        // mismatch aborts the transition.
        for (int i = 0; i < material_items.Length; i++) 
        {
            MaterialItemInfo material = material_items[i];
            if (material == null)
            {
                return;
            }

            ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(material.item_no);
            if (element.itemKind != recycle_element.material_category)
            {
                return;
            }

            if (element.itemsubKind != recycle_element.material_sub_category)
            {
                return;
            }
        }

        // The count must be exact: with cost_amount 3, choosing 2 or 4 materials returns here.
        if (m_select_material_items.Length != recycle_element.cost_amount)
        {
            return;
        }

        m_base_avatar_select.gameObject.SetActive(false);
        m_material_avatar_select.gameObject.SetActive(false);
        m_material_avatar_confirmation.gameObject.SetActive(true);
        m_material_avatar_confirmation.Init(this.m_select_base_item, m_select_material_items);
    }

    /// <summary>
    /// 再生成実行
    /// </summary>
    public void DoRecycle()
    {
        // Starts the request without waiting; it uses the base and materials stored by
        // ChangeMaterialAvatarConfirmation.
        StartCoroutine(RecycleTask());
    }

    /// <summary>
    /// 再生成実行
    /// </summary>
    /// <returns></returns>
    private IEnumerator RecycleTask()
    {
        // 通信中フキダシ表示
        CommonUtilBase.CreateConnectDialog();

        AvatarRecycle2Element element = GlobalResources.GLOBAL_RESOURCES.avatarRecycle2Data.find(this.m_select_base_item.id, AvatarRecycle2Data.SearchType.BaseItem);

        // Only the unique numbers of the materials are sent, in the order they were selected.
        long[] materials = new long[this.m_select_material_items.Length];

        for (int i = 0; i < this.m_select_material_items.Length; i++) 
        {
            materials[i] = this.m_select_material_items[i].item_uid;
        }

        CreationResponsePacket res = null;

        string result = string.Empty;

        // The connect dialog stays up until the server reply arrives and res is filled by the
        // callback.
        yield return CommonApi.RecycleSecondStart((dst) => { res = dst; }, this.m_select_base_item.id, this.m_select_base_item.item_uid, materials);

        // 通信中フキダシ削除
        CommonUtilBase.DeleteConnectDialog();

        // Picks the message text: the too-many case inserts the name of the recipe's create_item,
        // overflow has its own string, and any other result, success included, uses string 1164.
        switch (res.result)
        {
            case ServerApiResult.GAMEAPIRESULT_INVENTRY_STACK_TOO_MANY:
                {
                    ItemElement create_item = GlobalResources.GLOBAL_RESOURCES.itemData.find(element.create_item);
                    {
                        result = StringTable.GetStringTable(2329);
                        result = string.Format(result, create_item.jpName);
                    }
                }
                break;

            case ServerApiResult.GAMEAPIRESULT_INVENTRY_STACK_OVERFLOW:
                {
                    result = StringTable.GetStringTable(2271);
                }
                break;

            default:
                {
                    result = StringTable.GetStringTable(1164);
                }
                break;
        }

        // Whichever message is shown, pressing OK closes the whole UI.
        ShowOKWindow(m_material_avatar_confirmation.gameObject, StringTable.GetStringTable(2323), result, () => { CloseUI(); });
    }
}
