/*
 * Shows the details of one skill-crafting recipe: its products, with quantity ranges and success
 * rates, and its required materials against what the player holds, with shortfalls marked in
 * yellow. Create builds the panel and stores the parent select window. The SetInfo coroutine fills
 * the product labels at once, waits for CreateWindowManager to finish loading, then resets and
 * rebuilds the per-material holdings in MaterialItemizes. CreateCheckExec reads that state and
 * m_create_ok_Flag, so it gives meaningful answers only after SetInfo has run to completion.
 * Depending on the state it shows a warning dialog, a material picker or a confirmation window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// スキルの作成詳細ウィンドウ
/// </summary>
public class CreateSkillItemDetailWindow : UiPanelControl
{
    // タイトル
    [SerializeField] UILabel TitleLabel;
    // 製品
    [SerializeField] UILabel ProductItemLabel;
    // 確率
    [SerializeField] UILabel ProbabilityLabel;
    // 製品セット
    [SerializeField] UILabel ProductItemTextLabel;
    // 確率テキスト
    [SerializeField] UILabel ProbabilityTextLabel;
    // 製品説明
    [SerializeField] UILabel ProductDetailLabel;
    // 製品説明窓
    [SerializeField] GameObject ProductDetailWindow;
    // 必要素材
    [SerializeField] UILabel NeedMaterialLabel;
    // 所持している数
    [SerializeField] UILabel NumMaterialLabel;
    // 必要素材セット
    [SerializeField] UILabel NeedMaterialTextLabel;
    // 所持している数セット
    [SerializeField] UILabel NumMaterialTextLabel;
    // 素材説明窓
    [SerializeField] GameObject MaterialDetailWindow;

    /// <summary>
    /// Set by SetInfo; every helper below reads its createProductInfos and createMaterialInfos by
    /// the same index as the element arrays.
    /// </summary>
    ClientRecipesElement m_recipe;             // レシピ情報
    /// <summary>
    /// Item data for the products, one per counted product entry, matched to createProductInfos by
    /// index.
    /// </summary>
    ItemElement[] productItemElements;         // 作成したアイテム情報
    /// <summary>
    /// Item data for the required materials; materials[i] pairs with createMaterialInfos[i] and
    /// MaterialItemizes[i].
    /// </summary>
    ItemElement[] materials;                   // 使用するアイテム情報
    /// <summary>
    /// Per-material holdings built by SetMaterialLabels; entry i records which inventory items and
    /// how many count toward materials[i].
    /// </summary>
    List<CreateItemDetailWindow.MaterialItemize> MaterialItemizes;    // 所持している素材情報
    /// <summary>
    /// Set by Create; hidden, re-shown or closed by the callbacks of the windows this panel opens.
    /// </summary>
    CreateItemSelectWindow selectWindow;       // （親）選択ウィンドウ
    /// <summary>
    /// Upper limit on the counted total per material in MaterialInfoGet.
    /// </summary>
    readonly int MATERIAL_MAX_NUM = 999;       // 素材最大数
    readonly float MATERIAL_LABEL_LENGTH_MAX = 300f;    // 素材テキスト長最大息
    /// <summary>
    /// Stays true after InfoInit and is cleared by SetMaterialLabels when any material is short;
    /// CreateCheckExec refuses to continue while it is false.
    /// </summary>
    bool m_create_ok_Flag = true;     // 作成するか

    // レベル・ランク表示対象のアイテムサブ種類
    const int ITEM_SUBKIND_LEVEL_A = 4;
    /// <summary>
    /// Items of either sub kind, like weapons and armor, get a level and rank suffix in the labels.
    /// </summary>
    const int ITEM_SUBKIND_LEVEL_B = 42;

    /// <summary>
    /// 起動
    /// </summary>
    protected override void Awake()
    {
        // Base setup runs before the labels are touched.
        base.Awake();

        // Fixed captions are set once here; only the value labels change per recipe.
        ProductItemTextLabel.text = StringTable.GetStringTable(StringTable.TableData.MAKE_ITEM_PRODUCT);
        ProbabilityTextLabel.text = StringTable.GetStringTable(StringTable.TableData.MAKE_ITEM_PROBABILITY);
        NeedMaterialTextLabel.text = StringTable.GetStringTable(StringTable.TableData.MAKE_ITEM_NEED_MATERIAL);
        NumMaterialTextLabel.text = StringTable.GetStringTable(StringTable.TableData.MAKE_ITEM_MATERIAL);
        ProductDetailLabel.text = StringTable.GetStringTable(StringTable.TableData.MAKE_ITEM_PRODUCT_DETAIL);
        // Created here so InfoInit and SetMaterialLabels always have a list to clear and fill.
        MaterialItemizes = new List<CreateItemDetailWindow.MaterialItemize>();
    }

    /// <summary>
    /// ウィンドウ生成
    /// </summary>
    /// <param name="in_selectWindow">選択ウィンドウ</param>
    /// <returns></returns>
    public static CreateSkillItemDetailWindow Create(CreateItemSelectWindow in_selectWindow)
    {   // 生成
        // Instantiates the panel prefab under the UI root by this class's name and takes its
        // component.
        CreateSkillItemDetailWindow ret_window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, nameof(CreateSkillItemDetailWindow)).GetComponent<CreateSkillItemDetailWindow>();

        // 値取得・代入
        ret_window.selectWindow = in_selectWindow;

        // The caller is expected to run SetInfo on the returned window before using it.
        return ret_window;
    }

    /// <summary>
    /// 情報セット
    /// </summary>
    public IEnumerator SetInfo( ClientRecipesElement in_recipeEle )
    {
        // 読み込み中の場合
        if (!CreateWindowManager.m_inst.LoadEndFlag)
        {
            // Placeholder shown only while data is still loading; InfoInit clears it after the
            // wait below.
            NeedMaterialLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_NOW_LOADING);
            // Emptied so stale counts from a previous recipe do not stay next to the loading text.
            NumMaterialLabel.text = string.Empty;
        }

        // Stored first because SetProductLabels, SetMaterialLabels and MaterialInfoGet all read
        // the recipe.
        m_recipe = in_recipeEle;

        // タイトル
        TitleLabel.text = m_recipe.recipe_name;

        // ラベル初期化
        ProductItemLabel.text = string.Empty;
        // Both labels must start empty because SetProductLabels appends to them with +=.
        ProbabilityLabel.text = string.Empty;

        // 製品数
        int productNum = 0;

        // 製品UNO数
        foreach (var v in m_recipe.createProductInfos)
        {
            // 製品のUNOが-1でない場合
            if (v.item_no > 0)
                productNum++;
        }

        // 製品数代入
        productItemElements = new ItemElement[productNum];

        // アイテム情報代入
        for (int i = 0; i < productItemElements.Length; i++)
            productItemElements[i] = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_recipe.createProductInfos[i].item_no);

        // マテリアル数
        int materialNum = 0;

        // マテリアルUNO数
        foreach (var v in m_recipe.createMaterialInfos)
        {
            // マテリアルのUNOまたは必要数が無効な場合は終了
            if (v.item_no <= 0 || v.need_count <= 0)
                break;

            // Counting stops at the first entry with no item or a zero need, so later entries are
            // ignored; for item numbers 10, 20, 0, 30 the count is 2.
            materialNum++;
        }

        // マテリアル数代入
        materials = new ItemElement[materialNum];

        // アイテム情報代入
        for (int i = 0; i < materials.Length; i++)
            materials[i] = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_recipe.createMaterialInfos[i].item_no);

        // ステータスセット
        SetProductLabels();

        // 情報待ち
        for (; !CreateWindowManager.m_inst.LoadEndFlag; )
            yield return null;

        // 情報初期化
        InfoInit();

        // マテリアルセット
        SetMaterialLabels();
    }

    // 情報初期化
    private void InfoInit()
    {
        // ラベル初期化
        NeedMaterialLabel.text = string.Empty;
        // Each entry's own materialInfos list is emptied before the entry is dropped, so any other
        // holder of the same MaterialItemize object sees no leftover infos.
        for (int i = 0; i < MaterialItemizes.Count; i++)
        {
            MaterialItemizes[i].materialInfos.Clear();     // 素材情報
            MaterialItemizes[i] = null;                // 素材詳細情報
        }
        // Cleared together with NeedMaterialLabel because SetMaterialLabels appends to both.
        NumMaterialLabel.text = string.Empty;

        // 作成フラグ
        m_create_ok_Flag = true;

        // Emptying the list keeps index i of MaterialItemizes aligned with materials[i] when
        // SetMaterialLabels adds new entries.
        MaterialItemizes.Clear();
    }

    // ステータスセット
    private void SetProductLabels()
    {
        // ラベルの上の値
        int top = 0;

        // ラベルの行数
        int height = 0;

        // 製品ステータス取得
        for (int i = 0; i < productItemElements.Length; i++)
        {
            // 追加前のラベルサイズ
            Vector2 _vector = ProductItemLabel.relativeSize;

            // 追加前の行数
            top = Mathf.FloorToInt(_vector.y);

            // 製品情報
            ClientRecipesElement.CreateProductInfo createProductInfo = m_recipe.createProductInfos[i];

            // 製品情報
            ItemElement _element = GlobalResources.GLOBAL_RESOURCES.itemData.find(createProductInfo.item_no);

            // 最小値と最大値が同じの場合
            string num = createProductInfo.min_num == createProductInfo.max_num ? 
                               createProductInfo.min_num.ToString() :
                               createProductInfo.min_num + "～" + createProductInfo.max_num;

            // 製品名合成
            ProductItemLabel.text = ProductItemLabel.text + productItemElements[i].jpName + GetItemRankText(_element) + StringTable.GetStringTable(StringTable.TableData.MAKE_ITEM_BLANK_WORD) + "×" + num + "\n";

            // 作成確率
            ProbabilityLabel.text += createProductInfo.probability + "%\n";

            // 追加後のラベルサイズ
            _vector = ProductItemLabel.relativeSize;

            // 追加した行数
            height = (Mathf.FloorToInt(_vector.y) - top);

            // 製品名が複数行になる場合は確率の行を合わせる
            if (height >= 2)
            {
                // Pads the probability column by one newline per extra wrapped line; a name that
                // grows the label from 2 to 5 lines gives height 3 and adds 2 newlines, so the
                // next percentage lines up with the next product.
                for (int j = 0; j < height - 1; j++)
                    ProbabilityLabel.text += "\n";
            }
        }

        // 文字数確認
        Vector2 size = ProductItemLabel.relativeSize;

        // テキスト長さ
        float textLength = size.y * ProductItemLabel.transform.localScale.y;

        // テキスト長さが窓を超える場合はコライダーを有効にする
        if (textLength > ProductDetailWindow.transform.localScale.y - 10)
            ProductDetailWindow.GetComponent<Collider>().enabled = true;
        else
            ProductDetailWindow.GetComponent<Collider>().enabled = false;
    }

    /// <summary>
    /// 素材ステータスセット
    /// </summary>
    public void SetMaterialLabels()
    {
        // ラベルの上の値
        int top = 0;

        // ラベルの行数
        int height = 0;

        // 素材ステータス取得
        for (int i = 0; i < materials.Length; i++)
        {
            // 追加前のラベルサイズ
            Vector2  _vector = NeedMaterialLabel.relativeSize;

            // 追加前の行数
            top = Mathf.FloorToInt(_vector.y);

            // 素材をアイテム情報の中から探し出す
            MaterialItemizes.Add(new CreateItemDetailWindow.MaterialItemize());
            // Fills the entry just added at index i; the inventory helpers also consult entries 0
            // to i-1, so an item already counted for an earlier material is not counted again
            // here.
            MaterialInfoGet(materials[i], i);

            // 所持している素材が規定量より大きい場合
            bool isMaterorialInfo = MaterialItemizes[i].allNum >= m_recipe.createMaterialInfos[i].need_count;

            // 必要素材
            NeedMaterialLabel.text += isMaterorialInfo ? 
                                      StringTable.GetStringTable(StringTable.TableData.MAKE_ITEM_BLANK_WORD) +  materials[i].jpName + GetItemLevelText(materials[i], m_recipe.createMaterialInfos[i].item_level) + GetItemRankText(materials[i]) + StringTable.GetStringTable(StringTable.TableData.MAKE_ITEM_BLANK_WORD) + m_recipe.createMaterialInfos[i].need_count + "\n" :
                                       "<color=#ffff00>" + StringTable.GetStringTable(StringTable.TableData.MAKE_ITEM_BLANK_WORD) + materials[i].jpName + GetItemLevelText(materials[i], m_recipe.createMaterialInfos[i].item_level) + GetItemRankText(materials[i]) + StringTable.GetStringTable(StringTable.TableData.MAKE_ITEM_BLANK_WORD) + m_recipe.createMaterialInfos[i].need_count + "</color>\n";

            // 必要数代入
            NumMaterialLabel.text += isMaterorialInfo ? 
                                     StringTable.GetStringTable(StringTable.TableData.MAKE_ITEM_NUM) + MaterialItemizes[i].allNum + "\n" :
                                     "<color=#ffff00>" + StringTable.GetStringTable(StringTable.TableData.MAKE_SKILL_ITEM_NUM) + MaterialItemizes[i].allNum + "</color>\n";

            // 追加後のラベルサイズ
            _vector = NeedMaterialLabel.relativeSize;

            // 追加した行数
            height = (Mathf.FloorToInt(_vector.y) - top);

            // 素材名が複数行になる場合は所持数の行を合わせる
            if (height >= 2)
            {
                // Same alignment as the product column: the owned-count column gets one newline
                // for each extra line the material name wrapped onto.
                for (int j = 0; j < height - 1; j++)
                    NumMaterialLabel.text += "\n";
            }

            // 所持数が足りない場合
            if (!isMaterorialInfo)
                m_create_ok_Flag = false;
        }

        // 文字数確認
        Vector2 size = NeedMaterialLabel.relativeSize;

        // テキスト長さ
        float textLength = size.y * NeedMaterialLabel.transform.localScale.y;

        // テキスト長さが窓を超える場合はコライダーを有効にする
        if (textLength > MaterialDetailWindow.transform.localScale.y - 10)
            MaterialDetailWindow.GetComponent<Collider>().enabled = true;
        else
            MaterialDetailWindow.GetComponent<Collider>().enabled = false;
    }

    // アイテム詳細情報取得
    private string GetItemLevelText(ItemElement material,int minLevel)
    {
        // Only weapons, armor and the two listed sub kinds show a level, and only when the recipe
        // asks for a positive one; a level of 5 gives "Lv.5".
        if (minLevel > 0 &&( material.itemKind == (int)ItemElementBase.NewItemKind.WEAPON || material.itemKind == (int)ItemElementBase.NewItemKind.ARMOR || material.itemsubKind == ITEM_SUBKIND_LEVEL_A || material.itemsubKind == ITEM_SUBKIND_LEVEL_B ))
        {
            return "Lv."+minLevel;
        }

        // Other kinds, or a required level of 0 or below, add nothing to the label.
        return string.Empty;
    }

    // アイテムのランク情報取得
    private string GetItemRankText(ItemElement material)
    {
        // Remains empty for every kind outside the weapon, armor and listed sub kind set.
        string rankText = string.Empty;
        // 熟練度以外の場合
        if (material.itemKind == (int)ItemElementBase.NewItemKind.WEAPON || material.itemKind == (int)ItemElementBase.NewItemKind.ARMOR || material.itemsubKind == ITEM_SUBKIND_LEVEL_A || material.itemsubKind == ITEM_SUBKIND_LEVEL_B)
        {
            // Rank label text followed by the item's itemLv.
            return StringTable.GetStringTable(StringTable.TableData.MAKE_ITEM_RANK) + material.itemLv;
        }

        return rankText;
    }

    // 素材情報取得
    private void MaterialInfoGet(ItemElement ele,int materialIndex)
    {
        // Inventory stacks of this material that meet the recipe's required level.
        InventoryListResponsePacket.Bag[] _bag = 
            CreateWindowManager.m_inst.GetMaterialItems(ele.itemNo, m_recipe.createMaterialInfos[materialIndex].item_level, false, true);

        // Walks the stacks and adds each one's count to entry materialIndex until the 999 cap is
        // reached.
        for (int i = 0; i < _bag.Length; i++)
        {
            // 素材数999以上の場合
            if (MaterialItemizes[materialIndex].allNum >= MATERIAL_MAX_NUM)
                break; // 抜け出し

            // 武器・防具の場合
            if (ele.itemKind == (int)ItemElementBase.NewItemKind.WEAPON || ele.itemKind == (int)ItemElementBase.NewItemKind.ARMOR)
            {
                // 作成用アイテムの場合
                if (IsUsedMaterialItem(_bag[i].itemUniqueNo))
                    continue; // 次のを確認する

                // 同じアイテムの強化数が低いもの
                _bag[i] = GetMinLevelItem(ele.itemKind, _bag[i], _bag);
            }

            // 取得数
            int num = _bag[i].itemCount;

            // 取得数が999以上の場合
            if (MaterialItemizes[materialIndex].allNum + num > MATERIAL_MAX_NUM)
                num -= (MaterialItemizes[materialIndex].allNum + num) - MATERIAL_MAX_NUM;

            // アイテム情報
            CreateItemDetailWindow.MaterialInfo info = new CreateItemDetailWindow.MaterialInfo(num, _bag[i].itemUniqueNo);

            // 情報代入
            MaterialItemizes[materialIndex].materialInfos.Add(info);

            // 全情報代入
            MaterialItemizes[materialIndex].allNum += num;

            // 武器・防具の場合は所持しているアイテム数
            if (ele.itemKind == (int)ItemElementBase.NewItemKind.WEAPON || ele.itemKind == (int)ItemElementBase.NewItemKind.ARMOR)
                MaterialItemizes[materialIndex].allNum = _bag.Length;
        }

        // アイテム代入
        MaterialItemizes[materialIndex].materialItemElement = ele;
    }
    
    /// <summary>
    /// ウィンドウオンオフ
    /// </summary>
    /// <param name="enable"></param>
    private void WindowOnOff(bool enable)
    {
        // Toggles each child and its descendants; this object's own active state is left
        // unchanged.
        for (int i = 0; i < transform.childCount; i++)
            CommonUtilBase.SetActiveRecursively(transform.GetChild(i).gameObject, enable);
    }

    /// <summary>
    /// 素材の選択が必要か確認
    /// </summary>
    /// <param name="flags">フラグ格納用</param>
    /// <returns></returns>
    private bool isMaterialSelect(out bool[] flags)
    {
        // One flag per material; CreateCheckExec passes them to the picker window.
        flags = new bool[materials.Length];

        // 選択が必要かのフラグ
        bool checkFlag = false;

        // 作成種類が違う場合
        bool typeCheck = !(CreateWindowManager.m_inst.createType == CreateWindowManager.CreateType.SKILL);

        // 自動で使用するアイテムのユニーク番号
        long[] m_ids = new long[materials.Length];

        // 素材ごとに強化数の一番低いアイテムを選ぶ
        for (int index = 0; index < materials.Length; index++)
        {
            // 0 means no automatic pick, and it is never stored, so IsUsedItem ignores that slot.
            long m_id = 0;

            // 素材情報
            InventoryListResponsePacket.Bag[] ma = CreateWindowManager.m_inst.GetMaterialItems(materials[index].itemNo, m_recipe.createMaterialInfos[index].item_level, typeCheck, false);

            // Only weapons and armor get an automatic pick; every other kind leaves m_id at 0.
            if (materials[index].itemKind == (int)ItemElementBase.NewItemKind.WEAPON)
            {   // 武器
                // Per-unique data is fetched so upgrade counts can be compared.
                ItemInfoWeaponResponsePacket[] w_data = new ItemInfoWeaponResponsePacket[ma.Length];

                // アイテム情報取得
                for (int i = 0; i < w_data.Length; i++)
                    w_data[i] = CreateWindowManager.m_inst.GetWeaponUniqueInfo(ma[i].itemUniqueNo);

                // アップグレード値
                System.Nullable<int> up1 = null;

                // 武器情報取得
                foreach (var v in w_data)
                {
                    // 他の素材で使用している場合
                    if (IsUsedItem(m_ids, v.inUniqueNo))
                        continue;

                    // 強化数が低くない場合
                    if (up1 != null && up1.Value <= v.inUpgradeCount)
                        continue;

                    // Keeps the lowest upgrade count so far; on a tie the first item seen wins
                    // because equal counts are skipped above.
                    up1 = v.inUpgradeCount;
                    // Items already picked for earlier materials were skipped, so one item is
                    // never auto-picked for two materials.
                    m_id = v.inUniqueNo;
                }
            }
            else if (materials[index].itemKind == (int)ItemElementBase.NewItemKind.ARMOR)
            {   // 防具
                // Same lowest-upgrade pick as for weapons, using armor data.
                ItemInfoClothingResponsePacket[] c_data = new ItemInfoClothingResponsePacket[ma.Length];

                // アイテム情報取得
                for (int i = 0; i < c_data.Length; i++)
                    c_data[i] = CreateWindowManager.m_inst.GetArmorUniqueInfo(ma[i].itemUniqueNo);

                // アップグレード値
                System.Nullable<int> up1 = null;

                // 防具情報取得
                foreach (var v in c_data)
                {
                    // 他の素材で使用している場合
                    if (IsUsedItem(m_ids, v.inUniqueNo))
                        continue;

                    // 強化数が低くない場合
                    if (up1 != null && up1.Value <= v.inUpgradeCount)
                        continue;

                    // Ties again keep the first armor seen.
                    up1 = v.inUpgradeCount;
                    m_id = v.inUniqueNo;
                }
            }

            // 使用するアイテム設定
            if (m_id > 0)
                m_ids[index] = m_id;
        }

        // 他に選べるアイテムがあるか確認
        for ( int i = 0;i < materials.Length;i++)
        {
            // 武器・防具以外の場合
            if (materials[i].itemKind != (int)ItemElementBase.NewItemKind.WEAPON && materials[i].itemKind != (int)ItemElementBase.NewItemKind.ARMOR)
                continue;

            // 選べるアイテム数
            int selectableCount = 0;

            // 変数取得
            InventoryListResponsePacket.Bag[] data  = CreateWindowManager.m_inst.GetMaterialItems(
                materials[i].itemNo, m_recipe.createMaterialInfos[i].item_level, typeCheck, false);

            // Counts stacks not auto-picked for any material, the one picked for this material
            // included; with three swords and one picked, the count is 2.
            foreach(var data1 in data)
            {
                // 使用確認
                if (!IsUsedItem(m_ids, data1.itemUniqueNo))
                    selectableCount++;
            }

            // 選べるアイテムがある場合
            if (0 < selectableCount)
            {
                // Marks this material as needing a choice from the player.
                flags[i] = true;
                checkFlag = true;
                // Replaces the first recorded info with a zero count and unique number 0; index 0
                // must already exist in materialInfos.
                MaterialItemizes[i].materialInfos[0] = new CreateItemDetailWindow.MaterialInfo(0, 0);
            }
        }

        // True when at least one weapon or armor material has an alternative to its automatic
        // pick.
        return checkFlag;
    }

    // ユニークIDが素材で使うものか確かめる
    private bool IsUsedItem( long[] ids , long in_id )
    {
        // Linear scan; the array is as long as materials.
        foreach(var v in ids)
        {
            // Unfilled slots hold 0, so they never match a real unique number.
            if (v <= 0)
                continue;

            if (v == in_id)
                return true;
        }

        // No positive entry matched.
        return false;
    }

    /// <summary>
    /// 指定したバッグと同じアイテムで強化数の低いものを探す
    /// </summary>
    /// <param name="itemKind">アイテム種類</param>
    /// <param name="in_bag">データ</param>
    /// <param name="bags">調べるバッグ</param>
    /// <returns></returns>
    private InventoryListResponsePacket.Bag GetMinLevelItem(int itemKind, InventoryListResponsePacket.Bag in_bag, InventoryListResponsePacket.Bag[] bags)
    {
        // 返却用変数
        InventoryListResponsePacket.Bag ret = in_bag;

        // 強化数
        int count;

        // Cached because it may be queried for each bag below.
        CreateWindowManager  windowManager = CreateWindowManager.m_inst;

        // 最初の武器強化数を格納
        count = 0;

        // Baseline upgrade count of the given item; for kinds other than weapon or armor it stays
        // 0.
        if (itemKind == (int)ItemElementBase.NewItemKind.WEAPON)
        {
            // 最初の武器強化数を格納
            count = windowManager.GetWeaponUniqueInfo(in_bag.itemUniqueNo).inUpgradeCount;
        }
        else if (itemKind == (int)ItemElementBase.NewItemKind.ARMOR)
        {
            // 最初の防具強化数を格納
            count = windowManager.GetArmorUniqueInfo(in_bag.itemUniqueNo).inUpgradeCount;
        }

        // 要素数が1以下だと指定された素材を返す
        if (bags.Length <= 1)
        {
            // A single stack has nothing to compare against.
            return ret;
        }

        // 同じの物を検索
        foreach (var bag2 in bags)
        {
            // 指定されたバッグと同じ場合
            if (bag2.itemUniqueNo == in_bag.itemUniqueNo)
                continue; // 次を検索

            // 素材で使用している場合
            if (IsUsedMaterialItem(bag2.itemUniqueNo))
                continue; // 次を検索

            // 強化数
            int upgradeCount = 0;

            // Same lookup as the baseline, for the candidate.
            if (itemKind == (int)ItemElementBase.NewItemKind.WEAPON)
                upgradeCount = windowManager.GetWeaponUniqueInfo(bag2.itemUniqueNo).inUpgradeCount;
            else if (itemKind == (int)ItemElementBase.NewItemKind.ARMOR)
                upgradeCount = windowManager.GetArmorUniqueInfo(bag2.itemUniqueNo).inUpgradeCount;

            // 強化数が低くない場合は、装備中のものを未装備のものに置き換える場合だけ選ぶ
            if (count <= upgradeCount)
            {
                // A candidate that is not lower is taken only when it swaps an equipped pick for
                // an unequipped one; a +3 equipped pick is replaced by a +5 unequipped candidate,
                // and the count then becomes 5.
                if (!windowManager.IsEquip(ret.itemUniqueNo) || windowManager.IsEquip(bag2.itemUniqueNo))
                    continue; // 次を検索する
            }

            // 強化数を代入
            count = upgradeCount;

            // 情報代入
            ret = bag2;
        }

        // Returns the given bag itself when no candidate replaced it.
        return ret;
    }

    /// <summary>
    /// 素材で使用するインベントリのアイテムか
    /// </summary>
    /// <param name="itemUniqueNo">ユニーク番号</param>
    /// <returns></returns>
    private bool IsUsedMaterialItem(long itemUniqueNo)
    {
        // Checks every material's recorded infos, including the entry still being filled by
        // MaterialInfoGet.
        foreach (var v in MaterialItemizes)
        {
            // True on the first entry that reports this unique number as used.
            if (v.IsUsed(itemUniqueNo))
                return true;
        }

        return false;
    }

    /// <summary>
    /// 実施の結果待ち
    /// </summary>
    /// <param name="result">結果受け取り</param>
    public IEnumerator CreateCheckExec(System.Action<bool> result)
    {
        // 必要素材が足りているか
        if (!m_create_ok_Flag)
        {
            // The callback reports false only when this dialog is closed.
            OkWindowExec.Create((res) => { result(false); }, StringTable.GetStringTable(StringTable.TableData.MAKE_ITEM_CHECK), StringTable.GetStringTable(StringTable.TableData.MAKE_ITEM_MATERIAL_NG));

            // Nothing else runs when a material is short.
            yield break;
        }

        // 警告フラグ
        bool warningFlag = false;

        // 素材の種類が武器か防具の場合
        foreach (var v in MaterialItemizes)
        {
            // 装備している物を使っているか
            bool isEquipFlag = v.materialInfos.Find((arg) => 
            {
                // A match counts only when the found entry's uniqueID is non-zero.
                return CreateWindowManager.m_inst.IsEquip(arg.uniqueID);
            }).uniqueID != 0;

            // 装備している素材ならば
            if (v.materialItemElement.isEquipItem && isEquipFlag)
                warningFlag = true;
        }

        // 警告フラグが立っていたら確認画面を出す
        if (warningFlag)
        {
            // Equipped items among the recorded materials stop the flow with a caution dialog
            // instead of proceeding.
            OkWindowExec.Create((res) => 
            {
                // As in the shortage case, false is reported when the dialog closes.
                result(false);

            }, StringTable.GetStringTable(StringTable.TableData.MAKE_ITEM_CHECK), StringTable.GetStringTable(StringTable.TableData.MAKE_ITEM_MATERIAL_MAY));

            yield break;
        }

        // Filled by isMaterialSelect, one flag per material.
        bool[] flags;

        // 素材の選択が必要かチェック
        if (isMaterialSelect(out flags))
        {
            // ウィンドウ生成
            CreateSkillMaterialSelectWindow.Create((res) => 
            {
                // Cancel brings this panel and the parent back.
                if (res == GameConstants.WindowResult.Cancel)
                {
                    gameObject.SetActive(true);
                    selectWindow.gameObject.SetActive(true);
                }
                else // それ以外
                {
                    // Any other result closes the parent with OK.
                    selectWindow.CloseExec(GameConstants.WindowResult.OK);
                }
            
            }, m_recipe, MaterialItemizes, productItemElements,flags);
        }
        else
        {
            // No choice is needed, so the confirmation window gets the holdings exactly as
            // SetMaterialLabels built them.
            CreateSkillCheckWindow.Create((res) =>
            {
                if (res == GameConstants.WindowResult.Cancel)
                {
                    gameObject.SetActive(true);
                    selectWindow.gameObject.SetActive(true);
                }
                else // それ以外
                {
                    selectWindow.CloseExec(GameConstants.WindowResult.OK);
                }

            }, MaterialItemizes, m_recipe, productItemElements);
        }

        // Reported right after the next window opens, before the player answers it.
        result(true);

        yield break;

    }

    /// <summary>
    /// 入力監視
    /// </summary>
    /// <param name="component"></param>
    public override void OnChildClick(GameObject component)
    {
        // ゲームオブジェクト名取得
        string name = component.name;

        // ボタンで製品詳細を表示
        if (name == StringTable.GetStringTable(StringTable.TableData.COMMON_CANCEL))
        {
            // 非表示にする
            selectWindow.gameObject.SetActive(false);
            // Both panels are hidden while the product detail window is open.
            gameObject.SetActive(false);

            // The close callback re-shows both panels whatever the result.
            SkillProductItemDetailWindow.Create((res) =>
            {
                // ウィンドウを再表示
                gameObject.SetActive(true);
                selectWindow.gameObject.SetActive(true);

            }, productItemElements, m_recipe.recipe_name);
        }
    }

    /// <summary>
    /// フォーカス取得進行のオブジェクトリスト
    /// </summary>
    public List<GameObject> GetFocusObjList()
    {
        // Three entries in a fixed order: the product window, the parent of the product
        // description label, then the material window.
        List<GameObject> ret = new List<GameObject>();

        ret.Add(ProductDetailWindow);
        ret.Add(ProductDetailLabel.transform.parent.gameObject);
        ret.Add(MaterialDetailWindow);

        return ret;
    }
}
