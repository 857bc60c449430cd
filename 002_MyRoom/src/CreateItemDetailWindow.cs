/*
 * Shows the detail panel for one crafting recipe and drives its create flow. The panel lists the
 * products with their odds, the needed materials against how many the player holds, the cost, and
 * the player's money. SetInfo waits for CreateWindowManager to finish loading, then fills the
 * product and material arrays, rebuilds MaterialItemizes (the inventory items planned for each
 * material), and computes createMax. CreateCheckExec turns down a short recipe, may hand off to a
 * material selection window, or runs CreateSingle or CreateMultiple. Those ask for confirmation
 * and send a single or list creation request. Each server result passes through
 * RecvCreationMultiPacketNotifyTask, then the manager and shortcuts are refreshed and the select
 * window's back action runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// State here lives from one SetInfo call to the next and is read by the create coroutines.
/// MaterialItemizes, materials and the recipe's createMaterialInfos are all read with the same
/// index, so their order must stay aligned.
/// </summary>
public class CreateItemDetailWindow : UiPanelControl
{
    [SerializeField] UILabel TitleLabel = null;           //タイトルラベル
    [SerializeField] UILabel CostLabel = null;            //作成費用ラベル
    [SerializeField] UILabel CostTextLabel = null;        //作成費用テキストラベル
	[SerializeField] UILabel UnitLabel = null;												//作成単位ラベル
    [SerializeField] UILabel ProductItemLabel = null;     //作成アイテムラベル
    [SerializeField] UILabel ProbabilityLabel = null;     //確率ラベル
    [SerializeField] UILabel ProductItemTextLabel = null; //備考ラベル
    [SerializeField] UILabel ProbabilityTextLabel = null; //備考ラベル
    [SerializeField] UILabel ProductDetailLabel = null;   //作成品詳細ラベル
    /// <summary>
    /// Returned first by GetFocusObjList, together with MaterialDetailWindow and the parent of
    /// ProductDetailLabel.
    /// </summary>
    [SerializeField] GameObject ProductDetailWindow = null;	//作成品詳細ボタン	
    [SerializeField] UILabel NeedMaterialLabel = null;    //必要素材ラベル
    [SerializeField] UILabel NumMaterialLabel = null;     //必要素材個数ラベル
    [SerializeField] UILabel NeedMaterialTextLabel = null; //備考ラベル
    [SerializeField] UILabel NumMaterialTextLabel = null;  //備考ラベル
    [SerializeField] GameObject MaterialDetailWindow = null;
    [SerializeField] UILabel playerMoneyLabel = null;     //プレイヤーマネーラベル
    /// <summary>
    /// Refreshed from the local player's PlayerController on each full SetInfo pass.
    /// CalculateCreateMax and the money check in CreateCheckExec therefore use the money as of the
    /// last SetInfo, not the live value.
    /// </summary>
    int currentMoney = 0;  //プレイヤーの所持金
    [SerializeField] UILabel playerMoneyTextLabel = null;  //プレイヤーラベルテキストラベル
    [SerializeField] UILabel playerMoneyUnitLabel = null;  //プレイヤー単位ラベル
    /// <summary>
    /// Reset after the product rows are rebuilt so the scroll area matches the new text height.
    /// </summary>
    [SerializeField] UIDraggablePanel _productItemDragPanel = null;
    UIDraggablePanel productItemDragPanel { get => _productItemDragPanel; }
	[SerializeField] UIDraggablePanel _needMaterialDragPanel = null;
    UIDraggablePanel needMaterialDragPanel { get => _needMaterialDragPanel; }
    ClientRecipesElement m_recipe;  //情報を保存するためのもの
    ItemElement[] productItemElements;  //作成されるアイテム
    ItemElement[] materials;  //素材のアイテム
    CreateItemSelectWindow selectWindow; //選択画面ウィンドウ
    /// <summary>
    /// One entry per element of materials, at the same index. InfoInit empties it and
    /// SetMaterialLabels refills it with Add, so skipping InfoInit would leave the old recipe's
    /// entries in front and shift every index.
    /// </summary>
    List<MaterialItemize> MaterialItemizes;  //素材ごとの使用予定リスト
    /// <summary>
    /// Caps the count gathered for one stackable material in MaterialInfoGet. For example, stacks
    /// of 600 and 600 contribute 600 and then 399, for a total of 999.
    /// </summary>
    readonly int MATERIAL_MAX_NUM = 999;  //素材の最大数
    readonly float MATERIAL_LABEL_LENGTH_MAX = 300f;  //ラベルの横幅最大
    /// <summary>
    /// InfoInit sets this back to true, and SetMaterialLabels clears it when any material's
    /// gathered count is below its need. CreateCheckExec refuses to create while it is false.
    /// </summary>
    bool m_create_ok_Flag = true;    //作成できるか
    /// <summary>
    /// A value of -1 means not computed yet. CalculateCreateMax only lowers a non-negative value,
    /// so SetInfo resets this to -1 before each calculation. It is the upper bound of the count
    /// window, and a value of exactly 1 selects the single-create path.
    /// </summary>
    int createMax = -1;    //作成できる最大数
    /// <summary>
    /// Loaded once in Awake from constant data, and used as the final ceiling on createMax.
    /// </summary>
    int constCreateMax = -1;    //一度に作成できる上限

    /// <summary>
    /// Returns the live list rather than a copy. The material selection window receives this same
    /// list and sees any later changes to it.
    /// </summary>
    public List<MaterialItemize> GetMaterialItemizes(){
        return MaterialItemizes;
    }


    /// <summary>
    /// Pairs one inventory item's unique ID with how many of it are planned for one creation.
    /// isMaterialSelect may overwrite the first entry of a material with num 0 and ID 0.
    /// </summary>
    public struct MaterialInfo{
        public int num;  //アイテムの数
        public long uniqueID;   //アイテムのユニークID

        public MaterialInfo(int in_num, long in_uniqueID){
            num = in_num;
            uniqueID = in_uniqueID;
        }
    }

    /// <summary>
    /// 素材ひとつ分の使用予定をまとめるよ
    /// </summary>
    public class MaterialItemize
    {
        /// <summary>
        /// Summed item counts for stackable materials, capped at MATERIAL_MAX_NUM. For weapons and
        /// armor, MaterialInfoGet replaces the sum with the number of candidate items.
        /// </summary>
        public int allNum;  //使える素材の合計数
        public ItemElement materialItemElement;  //素材のアイテム
        public List<MaterialInfo> materialInfos = new List<MaterialInfo>();  //使う素材の情報

        /// <summary>
        /// 指定のユニークIDが使われているか
        /// </summary>
        public bool IsUsed(long in_uniqueID)
        {
            // A linear scan of the planned entries. IsUsedMaterialItem calls it on every itemize,
            // so an inventory item already planned for one material is not counted again for
            // another.
            foreach (MaterialInfo info in materialInfos)
            {
                if (info.uniqueID == in_uniqueID)
                    return true;
            }
            return false;
        }
    }

    /// <summary>
    /// ウィンドウを作るよ
    /// </summary>
    /// <param name="in_selectWindow">選択画面ウィンドウ</param>
    /// <returns></returns>
    public static CreateItemDetailWindow Create(CreateItemSelectWindow in_selectWindow)
    {
        // Instantiates the panel under the UI root and keeps the select window. The create flows
        // later hide and show that window alongside this one, and end through its OnBackKey or
        // CloseExec.
        CreateItemDetailWindow window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "PREFAB_NAME").GetComponent<CreateItemDetailWindow>();
        window.selectWindow = in_selectWindow;
        return window;
    }

    protected override void Awake()
    {
        base.Awake();
        // Captions that never change between recipes are set once here. Per-recipe texts are
        // written in SetInfo.
        ProductItemTextLabel.text = StringTable.GetStringTable(StringTable.TableData.INSTANCE2272);
        MaterialItemizes = new List<MaterialItemize>();
        CostTextLabel.text = StringTable.GetStringTable(StringTable.TableData.INSTANCE2252);
        ProductDetailLabel.text = StringTable.GetStringTable(StringTable.TableData.INSTANCE2275);
        playerMoneyTextLabel.text = StringTable.GetStringTable(StringTable.TableData.INSTANCE2298); //プレイヤーの言葉をの入れておくよ
        ProbabilityTextLabel.text = StringTable.GetStringTable(StringTable.TableData.INSTANCE2273);
        NeedMaterialTextLabel.text = StringTable.GetStringTable(StringTable.TableData.INSTANCE2250);
        NumMaterialTextLabel.text = StringTable.GetStringTable(StringTable.TableData.INSTANCE2251);

        //一度に作れる数の上限を取ってくるよ（なければ100）
        System.Nullable<int> maxCount = GlobalResources.GLOBAL_RESOURCES.constData.GetIntValueTry(GameConstants.MULTIPLE_CREATE_ITEM_MAX);
        constCreateMax = maxCount.HasValue ? maxCount.Value : 100;
    }

    /// <summary>
    /// 情報を上書きするよ
    /// </summary>
    /// <param name="in_recipeEle"></param>
    public void SetInfo(ClientRecipesElement in_recipeEle)
    {
		//読み込みが終わっていないなら
		if (!CreateWindowManager.m_inst.LoadEndFlag)
		{
			// While loading is still running, the material labels show a table string and an empty
			// count. A coroutine calls SetInfo again once LoadEndFlag turns true. Each call made
			// during loading starts its own coroutine, so each one reruns SetInfo after the load.
			NeedMaterialLabel.text = StringTable.GetStringTable(StringTable.TableData.INSTANCE1161);
			NumMaterialLabel.text = string.Empty;
			StartCoroutine(WaitLoadAndSetInfo(in_recipeEle));
			return;
		}
		
        // The recipe is stored first because every helper called below reads m_recipe rather than
        // the parameter.
        m_recipe = in_recipeEle;
        int length = 0;  //長さ
        ClientRecipesElement.CreateProductInfo[] infos = m_recipe.createProductInfos;  //作るアイテムの情報を取ってくる
        //作られたアイテムの数だけ回るよ
        for (int index = 0; index < infos.Length; index++)
        {
            ClientRecipesElement.CreateProductInfo info = infos[index];  //アイテムの情報を取ってくる
            //アイテムの数値がゼロより大きいなら
            if (info.item_no > 0)
            {
                length++;
            }
        }
        // The product array is sized by the number of products with a positive item number. For
        // example, item numbers {101, 0, 205} give a length of 2.
        productItemElements = new ItemElement[length];  //作るアイテムの情報の数だけする
        //作られるアイテムの数分回るよ
        for (int count = 0; count < length; count++)
        {
            productItemElements[count] = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_recipe.createProductInfos[count].item_no);
        }

        //長さを初期化するよ
        length = 0;  //長さ
        // A material counts only when both its item number and its need count are positive. For
        // example, need counts {2, 0, 3} on valid items give 2 materials.
        ClientRecipesElement.CreateMaterialInfo[] materialInfos = m_recipe.createMaterialInfos;
        //素材の情報の数だけ回るよ
        for (int count = 0; count < materialInfos.Length; count++)
        {
            ClientRecipesElement.CreateMaterialInfo info = materialInfos[count];  //素材の情報を取ってくる
            //アイテムの番号と必要数が0より大きいなら
            if (info.item_no > 0 && info.need_count > 0)
            {
                length++;
            }
        }

        materials = new ItemElement[length];  //素材のコストは配列
        //素材の数だけ回るよ
        for (int count = 0; count < materials.Length; count++)
        {
            materials[count] = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_recipe.createMaterialInfos[count].item_no);  //素材の情報を見つけてくるよ
        }

        TitleLabel.text = m_recipe.recipe_name;  //タイトルは上のレシピの名前になるよ
        // The cost is formatted by CommonUtil.GetTextOfMoneyAmount. UnitLabel below is set to a
        // fixed literal.
        CostLabel.text = CommonUtil.GetTextOfMoneyAmount(m_recipe.create_cost, false);  //作成の費用も上のレシピのお金になるよ
        UnitLabel.text = "個"; //単位はとりあえず個でいいよ

        // Both labels are emptied because SetProductLabels appends rows to them with +=.
        ProductItemLabel.text = string.Empty;  //ラベルにはなんもないよ
        ProbabilityLabel.text = string.Empty;  //確率ラベルも空っぽにしとくよ
        currentMoney = SceneManager.fieldPlayerManager.GetMyPlayer().GetComponent<PlayerController>().playerStatus.money; //プレイヤーのお金を最新にしておくよ
        //お金が足りないなら色を変えるよ
        if (m_recipe.create_cost > currentMoney)
        {
            playerMoneyLabel.text = "<color=#FF807B>" + CommonUtil.GetTextOfMoneyAmount(currentMoney, false);
            playerMoneyUnitLabel.text = "G</color>";
        }
        else
        {
            playerMoneyLabel.text = "<color=#FFFFFF>" + CommonUtil.GetTextOfMoneyAmount(currentMoney, false); //プレイヤーのお金にコンマが入った状態の数値を入れとくよ
            playerMoneyUnitLabel.text = "G</color>"; //プレイヤーの単位はGだよ
        }
        // Order matters here. InfoInit must empty the material labels, MaterialItemizes and the
        // create flag before SetMaterialLabels appends to them and clears the flag.
        // CalculateCreateMax runs last because it reads the freshly gathered allNum values.
        SetProductLabels();  //作成製品のラベルを作成
        InfoInit();  //情報を初期化するよ
        SetMaterialLabels();  //素材のラベルを作成する
        createMax = -1;
        CalculateCreateMax();  //作成できる数を計算するよ
    }

    /// <summary>
    /// 読み込みが終わるのを待ってから情報を上書きするよ
    /// </summary>
    private IEnumerator WaitLoadAndSetInfo(ClientRecipesElement in_recipeEle)
    {
        // WaitUntil checks the flag once per frame, then the whole SetInfo pass runs with the same
        // recipe.
        yield return new WaitUntil(() => CreateWindowManager.m_inst.LoadEndFlag);
        SetInfo(in_recipeEle);
    }

    /// <summary>
    /// 作られたアイテムのラベルを作る
    /// </summary>
    private void SetProductLabels()
    {
        //ループを回すよ
        for (int index = 0; index < productItemElements.Length; index++)
        {
            // The label height is measured before and after each row is appended. The growth gives
            // how many lines the product name took, and ProbabilityLabel gets lineCount minus 1
            // extra breaks so each probability stays on its product's row. For example, a height
            // of 2 before and 4 after gives lineCount 2, so one extra break is added.
            Vector2 viewPortSize = ProductItemLabel.relativeSize;  //アイテムラベルのビューポートを教えてもらうよ
            int count = Mathf.FloorToInt(viewPortSize.y);  //アイテムラベルの大きさを入れとくよ
            ClientRecipesElement.CreateProductInfo info = m_recipe.createProductInfos[index];  //上にアイテムの情報をもらうよ
            ItemElement ele = GlobalResources.GLOBAL_RESOURCES.itemData.find(info.item_no);  //アイテムの情報を集めるよ
            // Min 1 and max 3 show as "1~3", while min 2 and max 2 show as "2".
            string countText = info.min_num != info.max_num ? (info.min_num + "~" + info.max_num) : info.min_num.ToString();  //アイテムの個数は最大と最小が違うなら、両方表示で合うなら一つとのみ表示
            // Each row is the item name, a rank suffix for leveled kinds, a space, the count text,
            // and CRLF.
            ProductItemLabel.text += productItemElements[index].jpName + GetItemRankText(ele) + " " + countText + "\r\n";  //ラベルに作るアイテムにプラスで改行をしとくよ
            ProbabilityLabel.text += info.probability + "%" + "\r\n";  //アイテムの確率を入れて改行しておくよ

            //アイテム名が折り返した行数だけ確率ラベルも改行しておくよ
            int lineCount = Mathf.FloorToInt(ProductItemLabel.relativeSize.y) - count;
            for (int line = 0; line < lineCount - 1; line++)
            {
                ProbabilityLabel.text += "\r\n";
            }
        }
        // The scroll panel is reset after the text changes so it fits the new content.
        productItemDragPanel.ResetPosition();   //ドラッグできる範囲を元に戻すよ
    }

    /// <summary>
    /// 素材のラベルを作成するよ
    /// </summary>
    public void SetMaterialLabels()
    {
        //素材のコストを回すよ
        for (int index = 0; index < materials.Length; index++)
        {
            // An empty itemize is added before MaterialInfoGet fills it, so
            // MaterialItemizes[index] exists when that method indexes it. This relies on InfoInit
            // having emptied the list first.
            MaterialItemizes.Add(new MaterialItemize());  //素材入れを足しておくよ
            MaterialInfoGet(materials[index], index);  //素材情報を取ってくるよ

			// Compares the gathered total with this index's need count. For example, 3 held
			// against 5 needed makes isNumCheck false: the count is shown red, the name row uses
			// the tinted tag, and m_create_ok_Flag is cleared below.
			bool isNumCheck = MaterialItemizes[index].allNum >= m_recipe.createMaterialInfos[index].need_count; // 必要数のチェック
			NumMaterialLabel.text += isNumCheck ? "<color=#FFFFFF>" + MaterialItemizes[index].allNum.ToString() + "</color>" + "\r\n" : "<color=red>" + MaterialItemizes[index].allNum.ToString() + "</color>" + "\r\n";

            // This uses the same wrap alignment as SetProductLabels. The name label is measured
            // around the append, and NumMaterialLabel is padded with breaks so each count stays
            // level with its name.
            Vector2 viewPortSize = NeedMaterialLabel.relativeSize;  //ビューポートを素材ラベルの大きさを入れておくよ
            int count = Mathf.FloorToInt(viewPortSize.y);  //素材ラベルの大きさを入れとくよ

            NeedMaterialLabel.text += isNumCheck ? "<color=#E4FBFE>" + materials[index].jpName + GetItemLevelText(materials[index], m_recipe.createMaterialInfos[index].item_level) + GetItemRankText(materials[index]) + " " + m_recipe.createMaterialInfos[index].need_count + "</color>" + "\r\n" :
                                                    "<color=#FF807B>" + materials[index].jpName + GetItemLevelText(materials[index], m_recipe.createMaterialInfos[index].item_level) + GetItemRankText(materials[index]) + " " + m_recipe.createMaterialInfos[index].need_count + "</color>" + "\r\n"; //素材のラベルを入れとく

            //素材名が折り返した行数だけ個数ラベルも改行しておくよ
            int lineCount = Mathf.FloorToInt(NeedMaterialLabel.relativeSize.y) - count;
            for (int line = 0; line < lineCount - 1; line++)
            {
                NumMaterialLabel.text += "\r\n";
            }

			//作成できるかどうか
			if( !isNumCheck )
			{
				m_create_ok_Flag = false;
			}
        }
        // The scroll panel is reset once all material rows are written.
        needMaterialDragPanel.ResetPosition();   //ドラッグできる範囲を元に戻すよ
    }

    /// <summary>
    /// 素材などから作成できる個数を計算するよ
    /// </summary>
    private void CalculateCreateMax(){
        // Needs are summed per item number, so a recipe that lists one item twice needs the total
        // for each creation. For example, item 300 at 2 and again at 3 needs 5.
        Dictionary<int, int> hash = new Dictionary<int, int>(); // 素材ごとの必要な数
        for (int i = 0; i < m_recipe.createMaterialInfos.Length; i++){
            if (m_recipe.createMaterialInfos[i].item_no <= 0){
                continue;
            }
            if (!hash.ContainsKey(m_recipe.createMaterialInfos[i].item_no)){
                hash[m_recipe.createMaterialInfos[i].item_no] = m_recipe.createMaterialInfos[i].need_count;
            }
            else{
                hash[m_recipe.createMaterialInfos[i].item_no] += m_recipe.createMaterialInfos[i].need_count;
            }
        }
		int tempCnt = 0;
        // Each material allows allNum divided by its total need (integer division), and the
        // smallest such value wins. For example, 12 held with a need of 5 allows 2, and 7 held
        // with a need of 2 allows 3, so createMax becomes 2.
        for (int i = 0; i < MaterialItemizes.Count; ++i){
            tempCnt = MaterialItemizes[i].allNum / hash[MaterialItemizes[i].materialItemElement.itemNo];
            if (createMax < 0 || createMax > tempCnt){
                createMax = tempCnt;
            }
        }
        // Money bounds the count too: 1000 held at a cost of 300 allows 3. The step is skipped at
        // zero cost, which also avoids dividing by zero.
        if (m_recipe.create_cost > 0){ // お金が足りなくなる場合
			tempCnt = currentMoney / m_recipe.create_cost;
            if (createMax < 0 || createMax > tempCnt){
                createMax = tempCnt;
            }
        }
        // Finally the count is held to the per-request ceiling loaded in Awake. For example, 250
        // possible with a ceiling of 100 gives 100.
        if (constCreateMax < createMax){ // 最大数を超えていないか
            createMax = constCreateMax;
        }
    }

    /// <summary>
    /// 素材のレベルを取るよ
    /// </summary>
    /// <param name="material">素材</param>
    /// <param name="minLevel">最低レベルだよ</param>
    /// <returns></returns>
    private string GetItemLevelText(ItemElement material, int minLevel)
    {
        //最低ラインが0より大きいなら
        if (minLevel > 0)
        {
            //武器・防具・レベルのある種類なら
            if (material.itemKind == (int)ItemElementBase.NewItemKind.WEAPON || material.itemKind == (int)ItemElementBase.NewItemKind.ARMOR || material.itemsubKind == 4 || material.itemsubKind == 42)
            {
                // Gives "+3" for a required level of 3 on a weapon, on armor, or on the two tested
                // sub kinds. A level of 0, or any other kind, gives an empty string.
                return "+" + minLevel;  //文字列に"+"+minLevel
            }
        }
        return string.Empty;  //表示するものはないよ
    }

    /// <summary>
    /// アイテムのレベルの文字列を返すよ
    /// </summary>
    /// <param name="material">素材</param>
    /// <returns></returns>
    private string GetItemRankText(ItemElement material)
    {
        //武器・防具・レベルのある種類なら
        if (material.itemKind == (int)ItemElementBase.NewItemKind.WEAPON || material.itemKind == (int)ItemElementBase.NewItemKind.ARMOR || material.itemsubKind == 4 || material.itemsubKind == 42)
        {
            // Applies the same kind test as GetItemLevelText, returning a table string followed by
            // the item's own level.
            return StringTable.GetStringTable(StringTable.TableData.INSTANCE2296) + material.itemLv; //文字列にレベルをつけします
        }
        return string.Empty;  //文字列は空っぽ
    }


    /// <summary>
    /// 素材のステータス読み込み
    /// </summary>
    /// <param name="ele">素材</param>
    /// <param name="materialIndex">素材の番号</param>
    private void MaterialInfoGet(ItemElement ele, int materialIndex)
    {
        // This flag is false only when the manager's create type is SKILL, and it is passed
        // unchanged to GetMaterialItems.
        bool isArmorEquip = CreateWindowManager.m_inst.createType != CreateWindowManager.CreateType.SKILL;  // オーバースキルは強化しないのでfalse
        // Candidates are the inventory bags matching this material's item number and the recipe's
        // required level for this index.
        InventoryListResponsePacket.Bag[] materialItems = CreateWindowManager.m_inst.GetMaterialItems(ele.itemNo, m_recipe.createMaterialInfos[materialIndex].item_level, isArmorEquip, false);
        for (int materialIndedx = 0; materialIndedx < materialItems.Length; materialIndedx++)
        {
            // Skips bags already planned under any itemize, including entries added earlier for
            // this same material, so no bag is counted twice.
            if (IsUsedMaterialItem(materialItems[materialIndedx].itemUniqueNo))
                continue;

            bool isEquip = ele.itemKind == (int)ItemElementBase.NewItemKind.WEAPON || ele.itemKind == (int)ItemElementBase.NewItemKind.ARMOR;
            if (isEquip)
            {
                // For weapons and armor, the candidate is swapped for the lowest-upgrade usable
                // item that GetMinLevelItem finds among the same candidates.
                materialItems[materialIndedx] = GetMinLevelItem(ele.itemKind, materialItems[materialIndedx], materialItems);  //強化の値が一番小さい物を素材に使うよ
            }
            int num = materialItems[materialIndedx].itemCount;  //素材のアイテムの数

            // Clamps the total at MATERIAL_MAX_NUM. For example, with 950 gathered and a stack of
            // 80, num drops by 31 to 49, allNum reaches 999, and the loop stops below.
            if ((MaterialItemizes[materialIndex].allNum + num) > MATERIAL_MAX_NUM)  //素材の数が限界に
            {
                num -= (MaterialItemizes[materialIndex].allNum + num) - MATERIAL_MAX_NUM;  //素材の追加をやめるよ
            }

            MaterialInfo info = new MaterialInfo(num, materialItems[materialIndedx].itemUniqueNo);  //素材情報を保存しておくよ
            MaterialItemizes[materialIndex].materialInfos.Add(info);  //素材情報を素材入れに追加しておくよ
            MaterialItemizes[materialIndex].allNum += num;  //素材の数を足しておくよ

            //装備品は候補の数をそのまま素材の数にするよ
            if (isEquip)
            {
                // For equipment, only one MaterialInfo is recorded. allNum then becomes the length
                // of the whole candidate array, and the loop ends.
                MaterialItemizes[materialIndex].allNum = materialItems.Length;
                break;
            }

            if (MaterialItemizes[materialIndex].allNum >= MATERIAL_MAX_NUM)//素材の最大数を超えてたら
            {
                break;
            }
		}

        // Set after the loop, even when no candidate was found. CalculateCreateMax uses this
        // element's itemNo as its dictionary key.
        MaterialItemizes[materialIndex].materialItemElement = ele;  //素材情報にいれておくよ
	}

	/// <summary>
	/// 情報を初期化するよ
	/// </summary>
	private void InfoInit()
	{
		// Clears the material views and planning state before a recipe is rebuilt.
		NeedMaterialLabel.text = string.Empty;  //必要素材ラベルに空っぽを入れておくよ

		//素材を集めるリストの要素数だけ回るよ
		for (int index = 0; index < MaterialItemizes.Count; index++)
		{
			// Each info list is cleared and its slot nulled before the outer list is emptied, so
			// no itemize from the old recipe keeps its planned items.
			MaterialItemizes[index].materialInfos.Clear();  //素材の情報を消すよ
			MaterialItemizes[index] = null;  //素材入れはnullにしておくよ
		}
		MaterialItemizes.Clear(); //素材を集める項目は今までの項目を消しくれるよ
		NumMaterialLabel.text = string.Empty;  //素材の数のラベルには空っぽを入れておくよ
		// Starts each rebuild as creatable. SetMaterialLabels is the only step shown that turns
		// the flag off.
		m_create_ok_Flag = true;  //作成できるフラグはオンにしとくよ
	}

	/// <summary>
	/// 素材を選ぶ必要があるか確認するよ
	/// </summary>
	/// <returns>
	/// <c>true</c> 選ぶ必要がある<br />
	/// <c>false</c> 選ぶ必要がない
	/// </returns>
	private bool isMaterialSelect(out bool[] flags)
	{
		// Runs in two passes. The first pass picks, for each weapon or armor material, the
		// lowest-upgrade item not already picked for another index and records it in useIds. The
		// second pass counts, for each weapon, armor or jewel material, the candidates left
		// outside useIds. Any count above zero marks that index in flags, and the method returns
		// true when at least one index is marked.
		bool res = false; // 返すよ
		long[] useIds = new long[materials.Length]; // 使う予定の素材のIDの一時保存用だよ
		flags = new bool[materials.Length]; // 素材を選ぶかのフラグの配列だよ
		bool isArmorEquip = CreateWindowManager.m_inst.createType != CreateWindowManager.CreateType.SKILL;  // オーバースキルは強化しないのでfalse

		//素材の数だけ回すよ（武器・防具は強化が一番低いものを使う予定にするよ）
		for (int index = 0; index < materials.Length; index++)
		{
			//アイテムの種類が強化素材なら
			if (materials[index].isJewel)
				continue;  //次に行くよ

			if (!materials[index].isWeapon && !materials[index].isArmor)
				continue;

			// The uId stays 0 when there are no candidates. IsUsedItem ignores IDs of 0 or less,
			// so an empty slot never matches.
			long uId = 0;
			System.Nullable<int> lv = null;
			InventoryListResponsePacket.Bag[] materialItems = CreateWindowManager.m_inst.GetMaterialItems(materials[index].itemNo, m_recipe.createMaterialInfos[index].item_level, isArmorEquip, false);

			if (materials[index].itemKind == (int)ItemElementBase.NewItemKind.WEAPON)
			{
				ItemInfoWeaponResponsePacket[] weaponInfos = new ItemInfoWeaponResponsePacket[materialItems.Length];
				for (int cnt = 0; cnt < materialItems.Length; cnt++)
				{
					weaponInfos[cnt] = CreateWindowManager.m_inst.GetWeaponUniqueInfo(materialItems[cnt].itemUniqueNo);
				}
				foreach (ItemInfoWeaponResponsePacket info in weaponInfos)
				{
					// 使っているなら飛ばすよ
					if (IsUsedItem(useIds, info.inUniqueNo))
						continue;
					// The strict comparison keeps the first of several equal minimums. For
					// example, upgrade counts 2, 0, 0 pick the first item at 0.
					if (!lv.HasValue || lv.Value > info.inUpgradeCount)
					{
						uId = info.inUniqueNo;
						lv = info.inUpgradeCount;
					}
				}
			}
			else if (materials[index].itemKind == (int)ItemElementBase.NewItemKind.ARMOR)
			{
				ItemInfoClothingResponsePacket[] armorInfos = new ItemInfoClothingResponsePacket[materialItems.Length];
				for (int cnt = 0; cnt < materialItems.Length; cnt++)
				{
					armorInfos[cnt] = CreateWindowManager.m_inst.GetArmorUniqueInfo(materialItems[cnt].itemUniqueNo);
				}
				foreach (ItemInfoClothingResponsePacket info in armorInfos)
				{
					// 使っているなら飛ばすよ
					if (IsUsedItem(useIds, info.inUniqueNo))
						continue;
					// Armor uses the same lowest-upgrade choice as weapons, with clothing info in
					// place of weapon info.
					if (!lv.HasValue || lv.Value > info.inUpgradeCount)
					{
						uId = info.inUniqueNo;
						lv = info.inUpgradeCount;
					}
				}
			}

			useIds[index] = uId;  //使う予定の素材を覚えておくよ
		}

		//ほかに選べる素材があるか数えるよ
		for (int index = 0; index < materials.Length; index++)
		{
			// Jewels are skipped by the first pass but counted here, so a jewel material with any
			// candidate at all gets flagged.
			if (!materials[index].isWeapon && !materials[index].isArmor && !materials[index].isJewel)
				continue;

			int count = 0;
			foreach (InventoryListResponsePacket.Bag bag in CreateWindowManager.m_inst.GetMaterialItems(materials[index].itemNo, m_recipe.createMaterialInfos[index].item_level, isArmorEquip, false))
			{
				if (!IsUsedItem(useIds, bag.itemUniqueNo))
					count++;
			}

			// For example, a weapon with 3 candidates, one of them picked, leaves 2 and is
			// flagged. A single candidate that was picked leaves 0, and that material is not
			// flagged.
			if (0 < count)
			{
				// Overwrites the first planned entry with num 0 and ID 0. Indexing [0] requires
				// that itemize to hold at least one MaterialInfo.
				MaterialItemizes[index].materialInfos[0] = new MaterialInfo(0, 0L);
				flags[index] = true;
				res = true;
			}
		}
		return res;  //結果を返すよ
	}

	/// <summary>
	/// 使おうとしているアイテムが現在ほかの場所で使用されていないかどうかを検索する
	/// </summary>
	/// <param name="ids">現在の素材リスト</param>
	/// <param name="in_id">使用しようとしているアイテムのIndex</param>
	/// <returns>使用素材リストのに既に含まれている場合 true を返し 、そうでなければ false を返す</returns>
	private bool IsUsedItem(long[] ids, long in_id)
	{
        //使用IDのリスト分回すよ
		for (int index = 0; index < ids.Length; index++)
		{
			// IDs of 0 or less are skipped, so unfilled slots in useIds never count as used.
			long id = ids[index];  //引数のリストから取ってくる
			//ひょっとしてIDが０より大きい場合
			if (id > 0)
			{
				//引数のIDとループの中のIDが同じなら
				if (id == in_id)
				{
					return true;  //結果を返すでいいよ
				}
			}
		}
		return false;  //falseの結果返しておくよ
	}

	/// <summary>
	/// 条件にあったアイテムの状態リストから、武器・防具の評価で一番低いものを返すよ
	/// </summary>
	/// <param name="in_bag">基準となる状態データ</param>
	/// <returns>武器・防具ひとつ</returns>
	private InventoryListResponsePacket.Bag GetMinLevelItem(int itemKind, InventoryListResponsePacket.Bag in_bag, InventoryListResponsePacket.Bag[] bags)
	{
		// The result starts as the given bag and is returned unchanged when there is at most one
		// candidate. Otherwise the other bags are scanned, skipping the same ID, bags planned
		// elsewhere, and equipped items. A bag replaces the result when the result is equipped or
		// the bag has a lower upgrade count. For example, a base item at +3 with others at +1 and
		// +0 ends at +0.
		InventoryListResponsePacket.Bag res = in_bag; //基準のアイテムを入れておくよ
		//候補がひとつしかないならそのまま返すよ
		if (bags.Length <= 1)
		{
			return res;
		}
		CreateWindowManager manager = CreateWindowManager.m_inst;  //作成のマネージャーを取ってくる

		// Kinds other than weapon and armor leave both counts at 0, so for them only the equipped
		// rule can change the result.
		int upgradeCount = 0;  //基準のアイテムの強化回数
		if (itemKind == (int)ItemElementBase.NewItemKind.WEAPON)
		{
			upgradeCount = CreateWindowManager.m_inst.GetWeaponUniqueInfo(in_bag.itemUniqueNo).inUpgradeCount;
		}
		else if (itemKind == (int)ItemElementBase.NewItemKind.ARMOR)
		{
			upgradeCount = CreateWindowManager.m_inst.GetArmorUniqueInfo(in_bag.itemUniqueNo).inUpgradeCount;
		}

		//引数のリストにあるアイテムの数分回るよ
		for (int index = 0; index < bags.Length; index++)
		{
			InventoryListResponsePacket.Bag bag = bags[index];  //リストからアイテムを取ってくる
			//基準のアイテムなら飛ばすよ
			if (bag.itemUniqueNo == in_bag.itemUniqueNo)
				continue;
			//使われている素材なら飛ばすよ
			if (IsUsedMaterialItem(bag.itemUniqueNo))
				continue;
			//装備しているなら飛ばすよ
			if (manager.IsEquip(bag.itemUniqueNo))
				continue;

			int target = 0;  //取ってきたアイテムの強化回数
			if (itemKind == (int)ItemElementBase.NewItemKind.WEAPON)
			{
				target = CreateWindowManager.m_inst.GetWeaponUniqueInfo(bag.itemUniqueNo).inUpgradeCount;
			}
			else if (itemKind == (int)ItemElementBase.NewItemKind.ARMOR)
			{
				target = CreateWindowManager.m_inst.GetArmorUniqueInfo(bag.itemUniqueNo).inUpgradeCount;
			}

			//今の結果が装備中か、取ってきたアイテムの強化回数のほうが小さいなら
			if (manager.IsEquip(res.itemUniqueNo) || upgradeCount > target)
			{
				res = bag;  //取ってきたアイテムを結果に格納しておくよ
				upgradeCount = target;
			}
		}
		return res;  //結果を返すよ
	}


	/// <summary>
	/// 使おうとしているアイテムが素材としてすでに使われていないかどうかを検索する
	/// </summary>
	/// <param name="itemUniqueNo">使用しようとしているアイテムのユニークID</param>
	/// <returns>既に使われている場合 true を返し 、そうでなければ false を返す</returns>
	private bool IsUsedMaterialItem(long itemUniqueNo)
	{
        //素材のアイテムのコストの数だけ回るよ
        foreach (MaterialItemize material in MaterialItemizes)
        {
            // Checks every itemize, so an item planned for any material counts as used.
            if (material.IsUsed(itemUniqueNo))
                return true; //trueを返しておくよ
        }
        return false;  //falseの結果返しておくよ
    }

    /// <summary>
    /// これを作るよ
    /// </summary>
    /// <param name="result">結果を記録する関数</param>
    /// <returns></returns>
    public IEnumerator CreateCheckExec(Action<bool> result)
    {
        // Yielding null moves all the checks to the next frame.
        yield return null;

        //お金が足りないなら
        if (m_recipe.create_cost > currentMoney)
        {
            OkWindowExec.Create(new Action<bool>((res) =>
            {
                result.Invoke(false);
            }), StringTable.GetStringTable(StringTable.TableData.INSTANCE2254), StringTable.GetStringTable(StringTable.TableData.INSTANCE2357));
            yield break;
        }

		//素材が足りないなら
		if(!m_create_ok_Flag){
			OkWindowExec.Create(new Action<bool>((res) =>
			{
				result.Invoke(false);
			}), StringTable.GetStringTable(StringTable.TableData.INSTANCE2254), StringTable.GetStringTable(StringTable.TableData.INSTANCE2255));
			yield break;
		}

        //素材を回すよ
        foreach (MaterialItemize item in MaterialItemizes)
        {
            // Keeps only planned items that are not currently equipped, and replaces the list with
            // them. Later ID gathering and the selection window see only those items. An empty
            // result stops the flow only for equipment or avatar materials; other kinds pass
            // through with an empty list.
            List<MaterialInfo> use_bag = item.materialInfos.FindAll(arg => !(CreateWindowManager.m_inst.IsEquip(arg.uniqueID)));  //現在つけている装備じゃないものを入れておくよ
            //装備品・アバターで使えるものがないなら
            if (use_bag.Count == 0 && (item.materialItemElement.isEquipItem || item.materialItemElement.isAvatar))
            {
                OkWindowExec.Create(new Action<bool>((res) =>
                {
                    result.Invoke(false);
                }), StringTable.GetStringTable(StringTable.TableData.INSTANCE2254), StringTable.GetStringTable(StringTable.TableData.INSTANCE2294));
                yield break;
            }
            item.materialInfos = use_bag;  //使うアイテムは装備していないものだけにするよ
        }

        //素材を選ぶ必要があるなら
        if (isMaterialSelect(out bool[] flags))
        {
            CreateMaterialSelectWindow.Create(res =>
            {
                if (res == GameConstants.WindowResult.Cancel)
                {
                    this.gameObject.SetActive(true);
                    selectWindow.gameObject.SetActive(true);
                    SetInfo(m_recipe); // 情報を再読み込み
                }
                else if (res == GameConstants.WindowResult.NO)
                {
                    selectWindow.CloseExec(GameConstants.WindowResult.YES);
                }
                else
                {
                    this.gameObject.SetActive(true);
                    selectWindow.gameObject.SetActive(true); //選択画面を表示する
                    SetInfo(m_recipe); // 情報を再読み込み
                    StartCoroutine(CreateCheckExec(c_res =>
                    {
                        if (c_res)
                        {
                            selectWindow.gameObject.SetActive(false);    //選択画面のオブジェクトはfalseにする
                            this.gameObject.SetActive(false); //自分のオブジェクトはfalse
                        }
                    }));
                }
            }, m_recipe, MaterialItemizes, productItemElements, flags);

            result.Invoke(true);
            yield break;
        }

        //1つしか作れないなら
        if (createMax == 1)
        {
            yield return CreateSingle(result);
        }
        else
        {
            yield return CreateMultiple(result);
        }
    }

    /// <summary>
    /// アイテムの作成を1コしていくよ
    /// </summary>
    /// <returns></returns>
    IEnumerator CreateSingle(Action<bool> result)
    {
		// Both windows are moved out to x 10000 while the dialog is open and are restored
		// afterwards. result always gets false, whatever the choice was.
		bool isCreate = false;

        // 作成位置に移動
        Vector3 selectPos = selectWindow.transform.position;
        Vector3 createPos = transform.position;
        Vector3 orgPos = new Vector3(10000, 0);

        transform.position = orgPos; // 範囲外に移動
        selectWindow.transform.position = orgPos;

		YesNoWindow yesnoWindow = YesNoWindow.Create(new Action<bool>((res) =>
		{
			isCreate = res;  //アイテムを作ります
		}));
		yesnoWindow.SetText(StringTable.GetStringTable(StringTable.TableData.INSTANCE2256), string.Format(StringTable.GetStringTable(StringTable.TableData.INSTANCE2304), m_recipe.recipe_name) + "\n" + StringTable.GetStringTable(StringTable.TableData.INSTANCE2302));
		yesnoWindow.SetButtonText(StringTable.GetStringTable(StringTable.TableData.INSTANCE2300), StringTable.GetStringTable(StringTable.TableData.INSTANCE1));

		//確認ウィンドウが消えるまで待つよ
		while (yesnoWindow.gameObject.activeSelf)
		{
			yield return null;
		}
		Destroy(yesnoWindow.gameObject);

		if (isCreate)
		{
			// Creation runs only when the player confirmed. The windows are restored afterwards in
			// either case.
			yield return ItemCreateExec();
		}

		transform.position = createPos; // 元の位置へ
		selectWindow.transform.position = selectPos; // 元に戻す
		result.Invoke(false);
    }

    /// <summary>
    /// アイテムの作成を複数するよ
    /// </summary>
    /// <returns></returns>
    IEnumerator CreateMultiple(Action<bool> result)
    {
        int createCnt = 0;
        bool isCreate = false;

        // 作成位置に移動
        Vector3 selectPos = selectWindow.transform.position;
        Vector3 createPos = transform.position;
        Vector3 orgPos = new Vector3(10000, 0);

        transform.position = orgPos; // 範囲外に移動
        selectWindow.transform.position = orgPos;

        yield return CheckCreateCount((bool ret, int cnt) =>
        {
            createCnt = cnt; // 作成する数
            isCreate = ret;
        }, 1);

        // Both conditions are required: a chosen count above zero and a confirmed choice.
        if (createCnt > 0 & isCreate)
        {
            yield return MultipleItemCreateExec(createCnt);
        }

        transform.position = createPos; // 元の位置へ
        selectWindow.transform.position = selectPos; // 元の位置へ
        result.Invoke(false);
    }

    /// <summary>
    /// 個数を選択するよ
    /// </summary>
    /// <param name="callBack">選択時に実行する関数</param>
    /// <param name="defaultCount">最初に表示する個数</param>
    /// <returns></returns>
    IEnumerator CheckCreateCount(Action<bool, int> callBack, int defaultCount = 1)
    {
        // Builds a message listing each material's total use and the money spent, then opens a
        // count window ranging from 1 to createMax, starting at defaultCount. After a count is
        // chosen, a yes/no box confirms it. Answering no calls this method again, using the chosen
        // count as the new default.
        int createCnt = 0;  //作る数
        bool isCreate = false;  //作るかどうか
        string message = string.Empty;  //メッセージ
        Dictionary<int, int> materialItemDic = new Dictionary<int, int>();  //素材ごとの必要数

        //素材の必要数をまとめるよ
        foreach (ClientRecipesElement.CreateMaterialInfo info in m_recipe.createMaterialInfos)
        {
            if (info.item_no <= 0)
                continue;

            if (materialItemDic.ContainsKey(info.item_no))
            {
                materialItemDic[info.item_no] += info.need_count;
            }
            else
            {
                materialItemDic[info.item_no] = info.need_count;
            }
        }

        //選択した素材のアイテム数だけ回るよ
        foreach (KeyValuePair<int, int> item in materialItemDic)
        {
            ItemElement ele = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.Key);  //要素を探す
            //変数が空じゃないなら
            if (ele != null)
            {
                //メッセージにアイテムのjp名 + " " + アイテムの値 * 出来ている数
                message = string.Format("{0}\n{1} {2} 分作成します。", message, ele.jpName, item.Value * defaultCount);
            }
        }

        message += string.Format("資金が{0}G減ります", m_recipe.create_cost * defaultCount);
        CountWindow window = CountWindow.Create((bool res, int cnt) =>
        {
            createCnt = cnt;
            isCreate = res;
        }, StringTable.GetStringTable(StringTable.TableData.INSTANCE2256), string.Format(StringTable.GetStringTable(StringTable.TableData.INSTANCE2306), message), StringTable.GetStringTable(StringTable.TableData.INSTANCE2307), StringTable.GetStringTable(StringTable.TableData.INSTANCE2300), StringTable.GetStringTable(StringTable.TableData.INSTANCE1), 1, createMax, defaultCount);
        // Rebuilds the same message whenever the count changes, using the new count in place of
        // defaultCount.
        window.ChangeFunc = new Action<int>(cnt => {
            message = string.Empty;  //メッセージは空白
            //素材が終わるまで繰り返すよ
            foreach (KeyValuePair<int, int> kvp in materialItemDic)
            {
                ItemElement ele = GlobalResources.GLOBAL_RESOURCES.itemData.find(kvp.Key);  //上の素材のアイテムの番号から、素材になってるアイテムを見つけるよ

                //もし素材が見つかっているなら
                if (ele != null)
                {
                    //メッセージにアイテムの素材数*出来上がる数を文字列に書き込むよ
                    message = string.Format("{0}\n{1} {2} 分作成します。", message, ele.jpName, kvp.Value * cnt);
                }
            }
            //メッセージにお金　＊　1個のアイテムを何個作るかを書いとくよ
            message += string.Format("資金が{0}G減ります", m_recipe.create_cost * cnt);
            window.MessageLabel = string.Format(StringTable.GetStringTable(StringTable.TableData.INSTANCE2306), message);
        });

        // Waits until the count window hides itself, then destroys it and reads the captured
        // choice.
        yield return new WaitWhile(() => window.gameObject.activeSelf);
        Destroy(window.gameObject);

        //もし作ることがオッケーなら
        if (isCreate)
        {
            YesNoWindow yesnoWindow = YesNoWindow.Create(new Action<bool>((res) =>
            {
                isCreate = res;  //アイテムを作ります
            }));
            string confirmMessage = string.Format(StringTable.GetStringTable(StringTable.TableData.INSTANCE2301), m_recipe.recipe_name, createCnt) + "\n" + StringTable.GetStringTable(StringTable.TableData.INSTANCE2302);
            yesnoWindow.SetText(StringTable.GetStringTable(StringTable.TableData.INSTANCE2256), confirmMessage);  //確認ウィンドウを作るよ
            yesnoWindow.SetButtonText(StringTable.GetStringTable(StringTable.TableData.INSTANCE2300), StringTable.GetStringTable(StringTable.TableData.INSTANCE1));
			yield return new WaitWhile(() => yesnoWindow.gameObject.activeSelf);  //確認ウィンドウが消えるまで待つよ
            Destroy(yesnoWindow.gameObject);

            //やめたなら個数の選択に戻るよ
            if (!isCreate)
            {
                // The nested call writes its own answer into isCreate and createCnt, so the outer
                // call reports whatever the last round decided. Cancelling the nested count window
                // ends with isCreate false.
                yield return CheckCreateCount((bool create, int cnt) =>
                {
                    isCreate = create;
                    createCnt = cnt;
                }, createCnt);
            }
        }
        // The callback runs once per level of this method, and the outermost level reports the
        // final values to CreateMultiple.
        callBack.Invoke(isCreate, createCnt);  //選んだ結果を教えるよ
    }

    /// <summary>
    /// 今素材で使われているアイテムのユニークIDを配列に入れて返すよ
    /// </summary>
    /// <returns>作成の要求に渡す値だよ</returns>
    private long[] UsedMaterialID()
    {
        // Takes the planned IDs in order for each material index until their summed num reaches
        // that index's need. For example, a need of 5 with nums 3, 4, 2 takes the first two IDs.
        // All the IDs are flattened into one array for the single create request.
        List<long> ids = new List<long>();  //ユニークIDのリスト

        //素材を回すよ
        for (int i = 0; i < MaterialItemizes.Count; i++)
        {
            int allCount = 0;  //素材の数

            //素材の情報を回すよ
            foreach (MaterialInfo info in MaterialItemizes[i].materialInfos)
            {
                ids.Add(info.uniqueID);  //素材情報のユニークIDを追加しておくよ

                allCount += info.num;  //素材の数を足しとくよ

                //もし素材の数が必要数に届いていたら
                if (allCount >= m_recipe.createMaterialInfos[i].need_count)
                {
                    break; //アイテム集め終わったよ
                }
            }
        }
        return ids.ToArray();
    }

    /// <summary>
    /// アイテムをひとつ作成するよ
    /// </summary>
    /// <returns></returns>
    IEnumerator ItemCreateExec()
    {
        CreationResponsePacket resPacket = null;  //作成の結果
        bool isSuccess = false;  //作成に成功したか

        long[] ids = UsedMaterialID();  //今素材で使われているアイテムのユニークIDを配列に入れてもらうよ
        // The connect dialog surrounds the server call and is removed once the response callback
        // has stored resPacket.
        CommonUtilBase.CreateConnectDialog();  //ダイアログを作るよ
        //作成するよ
        yield return CommonApi.CreationStart((CreationResponsePacket res) =>
        {
            resPacket = res;
        }, m_recipe.recipe_no, ids, new int[0]);
        CommonUtilBase.DeleteConnectDialog();  //接続用のダイアログを削除

        // The recipe for the effects is looked up by the recipe number in the response.
        ClientRecipesElement recipe = GlobalResources.GLOBAL_RESOURCES.clientRecipesData.find(resPacket.recipe_no);  //レシピの番号からレシピを探すよ
        yield return RecvCreationMultiPacketNotifyTask(success =>
        {
            isSuccess = success;
            CreateWindowManager.m_inst.isCreateItem = success;  //作ったか入れてもらうよ
        }, recipe, resPacket.result, resPacket.item_no, resPacket.amount);

        // The manager and shortcuts are refreshed after the result is shown, whether or not
        // creation succeeded.
        yield return CreateWindowManager.m_inst.InitExec();  //作成のマネージャでInit開始だよ
        yield return ShortCutManager.m_inst.AllItemShortCutUpdate();  //ショートカットを最新にしておくよ

        //倉庫に送られたならお知らせするよ
        if (isSuccess && resPacket.created_in_garage)
        {
            ItemElement ele = GlobalResources.GLOBAL_RESOURCES.itemData.find(resPacket.item_no);
            string message = string.Format(StringTable.GetStringTable(StringTable.TableData.INSTANCE2303), ele.jpName, resPacket.amount);
            message = string.Format("{0}\n{1}", message, StringTable.GetStringTable(StringTable.TableData.INSTANCE2305));
            OkWindowExec.Create(res => selectWindow.OnBackKey(), StringTable.GetStringTable(StringTable.TableData.INSTANCE2256), message);
        }
        else
        {
            selectWindow.OnBackKey();  //選択ウィンドウの戻す機能を動かすよ
        }
    }

    /// <summary>
    /// 複数のアイテムを作成するよ
    /// </summary>
    /// <param name="createCnt">作成する数</param>
    /// <returns></returns>
    IEnumerator MultipleItemCreateExec(int createCnt)
    {
        // Each creation gets its own ID list, and each list becomes one entry in a single list
        // request. The results are then processed in order, and processing stops at the first
        // failure.
        List<List<long>> useMaterials = MultiCreateUsedMaterialID(createCnt);
        CreatinListRequest request = new CreatinListRequest(CreatinListRequest.CreationMode.Player, m_recipe.recipe_no);
        //作成する数だけ素材を登録するよ
        for (int index = 0; index < createCnt; index++)
        {
            request.Add(useMaterials[index].ToArray(), new MinimumItemInfo[0], false, new int[0]);
        }

        CreationListResponsePacket listRes = null;  //作成の結果
        int successCount = 0;  //成功した数

        CommonUtilBase.CreateConnectDialog();  // ダイアログを作る
        //作成するよ
        yield return CommonApi.CreationStart((CreationListResponsePacket res) =>
        {
            listRes = res;
        }, request);
        CommonUtilBase.DeleteConnectDialog();  //接続用のダイアログを削除

        string resultMessage = string.Empty;
        bool isGarage = false;  //倉庫に送られたか
        // One flag per returned entry. Entries after a failure stay false and are left out of the
        // totals below.
        bool[] success = new bool[listRes.list.Length];
        ClientRecipesElement recipe = GlobalResources.GLOBAL_RESOURCES.clientRecipesData.find(m_recipe.recipe_no);

        //作成結果の数だけ回るよ
        for (int i = 0; i < listRes.list.Length; i++)
        {
            CreationListResponsePacket.CreationList resPacket = listRes.list[i];  //リストの情報を取ってくるよ
            if (resPacket.created_in_garage)
            {
                isGarage = true;
            }

            yield return RecvCreationMultiPacketNotifyTask(result =>
            {
                // The nested coroutine finishes before the loop moves on, so i still names this
                // entry when the callback runs.
                success[i] = result;
                if (result)
                {
                    CreateWindowManager.m_inst.isCreateItem = true;
                    successCount++;
                }
            }, recipe, resPacket.result, resPacket.item_no, resPacket.amount);

            //失敗したらそこでやめるよ
            if (!success[i])
            {
                break;
            }
        }

        yield return CreateWindowManager.m_inst.InitExec();  //作成のマネージャでInit開始だよ
        yield return ShortCutManager.m_inst.AllItemShortCutUpdate();  //ショートカットを最新にしておくよ

        //成功したものがあるなら結果を出すよ
        if (successCount > 0)
        {
            List<int> amounts = new List<int>();  //作られたアイテムごとの数
            // Sums the amounts of successful entries for each product. For example, product 101
            // succeeding with amounts 2 and 3 shows 5. Products with a total of 0 are left out of
            // the message.
            for (int index = 0; index < m_recipe.createProductInfos.Length; index++)
            {
                amounts.Add(0);
                for (int listIndex = 0; listIndex < listRes.list.Length; listIndex++)
                {
                    if (m_recipe.createProductInfos[index].item_no == listRes.list[listIndex].item_no && success[listIndex])
                    {
                        amounts[index] += listRes.list[listIndex].amount;
                    }
                }

                if (amounts[index] > 0)
                {
                    ItemElement ele = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_recipe.createProductInfos[index].item_no);  //アイテムの番号から該当アイテムを探してくる
                    resultMessage += string.Format(StringTable.GetStringTable(StringTable.TableData.INSTANCE2303), ele.jpName, amounts[index]);
                    resultMessage += "\n";
                }
            }

            if (isGarage)
            {
                resultMessage = string.Format("{0}\n{1}", resultMessage, StringTable.GetStringTable(StringTable.TableData.INSTANCE2305));
            }
            // The OK window's button triggers the back action. With no successes, the back action
            // runs at once.
            OkWindowExec.Create(res => selectWindow.OnBackKey(), StringTable.GetStringTable(StringTable.TableData.INSTANCE2256), resultMessage);
        }
        else
        {
            selectWindow.OnBackKey();  //選択ウィンドウの戻す機能を動かすよ
        }
    }

    /// <summary>
    /// 作成ごとに使う素材のIDを振り分けるよ
    /// </summary>
    /// <param name="createCnt">作成する数</param>
    /// <returns></returns>
    private List<List<long>> MultiCreateUsedMaterialID(int createCnt)
    {
        //結果の配列は空っぽ
        List<List<long>> res = new List<List<long>>();

        //作成する数だけ回るよ
        for (int i = 0; i < createCnt; i++)
        {
            // One empty list is made per creation so each can be filled by index below.
            List<long> ids = new List<long>();  //リストを作るよ

            res.Add(ids);  //リストを追加しておくよ
        }

        // Needs are summed per item number, while materialIds keeps the order in which each item
        // first appears.
        Dictionary<int, int> totalNeedAmountMaterialDict = new Dictionary<int, int>();
        List<int> materialIds = new List<int>();

        //素材の数だけ回るよ
        for (int index = 0; index < m_recipe.createMaterialInfos.Length; index++)
        {
            ClientRecipesElement.CreateMaterialInfo info = m_recipe.createMaterialInfos[index];
            if (info.item_no <= 0)
                continue;

            //まだ入っていないなら
            if (!totalNeedAmountMaterialDict.ContainsKey(info.item_no))
            {
                totalNeedAmountMaterialDict[info.item_no] = info.need_count;
                materialIds.Add(info.item_no);  //アイテムとして素材を入れておくよ
            }
            else
            {
                totalNeedAmountMaterialDict[info.item_no] += info.need_count;  //アイテムの値に必要な数分を追加しておくよ
            }
        }

        //素材ごとに作成分を振り分けるよ
        foreach (int materialId in materialIds)
        {
            int needCount = totalNeedAmountMaterialDict[materialId];  //1回の作成に必要な数
            int itemCount = needCount;  //今の作成にあと必要な数
            // Bags are fetched with level 1 and fixed flags, not the recipe's item_level used
            // elsewhere.
            InventoryListResponsePacket.Bag[] bags = CreateWindowManager.m_inst.GetMaterialItems(materialId, 1, true, false);  //素材の番号から素材になるアイテムを取得する
            int bagIndex = 0;
            int resCnt = 0;

            // Walks the bags in order and fills one creation at a time, lowering itemCount on the
            // returned bags as it goes. For example, with a need of 5 and bags of 12 and 10,
            // creations 1 and 2 use the first bag, leaving 2. Creation 3 takes those 2 and moves
            // on, then takes 3 from the second bag, so its list holds both IDs.
            while (resCnt < createCnt && bagIndex < bags.Length)
            {
                //もう残っていないなら次に行くよ
                if (bags[bagIndex].itemCount <= 0)
                {
                    bagIndex++;
                    continue;
                }

                res[resCnt].Add(bags[bagIndex].itemUniqueNo);  //素材情報を記録しておくよ
                // A value above zero means an earlier bag left this creation short. Only that
                // remainder is taken from the current bag, and the full need is taken otherwise.
                int rest = itemCount != needCount ? itemCount : 0;  //前の素材で足りなかった分
                itemCount -= bags[bagIndex].itemCount;

                //この素材で足りたなら
                if (itemCount <= 0)
                {
                    bags[bagIndex].itemCount -= rest > 0 ? rest : needCount;  //使った分を減らしておくよ
                    itemCount = needCount;
                    resCnt++;
                }
                else
                {
                    bagIndex++;
                }
            }
        }
        // The loop ends when all creations are filled or the bags run out. Lists for unfilled
        // creations may be empty or short.
        return res;
    }

    /// <summary>
    /// 作成結果を受け取って演出を出すよ
    /// </summary>
    /// <param name="callBack">成功したかを返す関数</param>
    /// <param name="recipesElement">レシピ</param>
    /// <param name="result">サーバーの結果</param>
    /// <param name="itemNo">作られたアイテムの番号</param>
    /// <param name="amount">作られた数</param>
    /// <returns></returns>
    private IEnumerator RecvCreationMultiPacketNotifyTask(Action<bool> callBack, ClientRecipesElement recipesElement, ServerApiResult result, int itemNo, int amount)
    {
        // Both stack-overflow results show one notice and window, and low money shows another.
        // FAIL shows failure text and requests the failure effect. Every other result counts as
        // success: it requests the success effect and shows the gained-item window. The callback
        // receives true only on that last path.
        bool isSuccess = false;

        if (result == ServerApiResult.GAMEAPIRESULT_INVENTRY_STACK_OVERFLOW || result == ServerApiResult.GAMEAPIRESULT_INVENTRY_MAYBE_STACK_OVERFLOW)
        {
            UGUI.InformTextWindow.ShowText(StringTable.SystemUI13, true);
            yield return GuildManager.CreateOkWindowTask(StringTable.GetStringTable(StringTable.TableData.INSTANCE2254), StringTable.GetStringTable(StringTable.TableData.INSTANCE2271));
        }
        else if (result == ServerApiResult.GAMEAPIRESULT_TOO_LOW_MONEY)
        {
            UGUI.InformTextWindow.ShowText(StringTable.SystemUI13, false);
            yield return GuildManager.CreateOkWindowTask(StringTable.GetStringTable(StringTable.TableData.INSTANCE2254), StringTable.GetStringTable(StringTable.TableData.INSTANCE1164));
        }
        else if (result == ServerApiResult.GAMEAPIRESULT_FAIL)
        {
            //作成に失敗したよ
            UGUI.InformTextWindow.ShowText(StringTable.GetStringTable(StringTable.TableData.INSTANCE1166), false);
            if (recipesElement != null)
            {
                Vector3 position = PlayerController.inst.transform.position;
                // Each effect is requested as a skill command at the player's position, with the
                // effect ID formatted as a string. It is skipped when the recipe lookup returned
                // null.
                GameCommandApi.RequestDebugEvalSkillCommand(PlayerController.inst.seatId, position, string.Format("{0}", recipesElement.failue_effect_id));
            }
        }
        else
        {
            //作成に成功したよ
            Vector3 effectPosition = PlayerController.inst.transform.position;
            isSuccess = true;
            if (recipesElement != null)
            {
                GameCommandApi.RequestDebugEvalSkillCommand(PlayerController.inst.seatId, effectPosition, string.Format("{0}", recipesElement.success_effect_id));
            }
            ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemNo);
            if (item != null)
            {
                UGUI.InformTextWindow.ShowGainItemWindow(item, amount);
            }
        }

        callBack.Invoke(isSuccess);
    }

    /// <summary>
    /// 作成品詳細ラベルを押した時
    /// </summary>
    /// <param name="component"></param>
    public override void OnChildClick(GameObject component)
    {
        // Only a child named "CreateItemSelect" is handled. It opens the product detail window,
        // whose callback shows both panels again, and then hides both panels.
        string name = component.name;  //押されたオブジェクトの名前を入れておくよ
        //もし名前が空じゃないなら
        if (name != null)
        {
            //名前が"CreateItemSelect"なら
            if (name == "CreateItemSelect")
            {
                SkillProductItemDetailWindow.Create(res => { this.gameObject.SetActive(true); selectWindow.gameObject.SetActive(true); }, productItemElements, m_recipe.recipe_name);  //アイテムの詳細ウィンドウを作るよ
                //選択ウィンドウにfalse, 自分のオブジェクトにfalse
                selectWindow.gameObject.SetActive(false);
                gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 作られるアイテム詳細ウィンドウ用と素材選択画面用にあるパネルを返すよ
    /// </summary>
    /// <returns></returns>
    public List<GameObject> GetFocusObjList()
    {
        // Returns three objects in a fixed order: the product detail window, the material detail
        // window, and the parent of the product detail label.
        List<GameObject> allPanelList = new List<GameObject>();

        allPanelList.Add(ProductDetailWindow);  //作られるアイテム詳細ウィンドウ用を入れてっと
        allPanelList.Add(MaterialDetailWindow);  //素材選択画面用を入れておくよ
        allPanelList.Add(ProductDetailLabel.transform.parent.gameObject);  //ラベルの親オブジェクトを入れて

        return allPanelList;  //結果表示
    }
}
