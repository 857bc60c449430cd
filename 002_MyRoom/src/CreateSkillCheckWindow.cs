/*
 * Shows a crafting confirmation panel for one recipe: product names with quantity ranges and
 * probabilities, one material bar per chosen material, and a separate detail window for the
 * selected material. Create instantiates the panel, stores the result callback and calls SetInfo,
 * which clears old bars, fills the labels, builds the bars, selects material 0 and rebuilds focus.
 * One button asks a yes/no question and, on yes, runs ItemCreateExec against the server. The other
 * button and the back key cancel. Every closing path invokes the callback and then destroys both
 * the panel and the detail window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class CreateSkillCheckWindow : UiPanelControl
{
	[SerializeField]
	private UILabel TitleLabel;

	[SerializeField]
	private UILabel YesLabel;

	[SerializeField]
	private UILabel NoLabel;

	[SerializeField]
	private UILabel NeedMaterialTextLabel;

	[SerializeField]
	private UIGrid Grid;

	[SerializeField]
	private UIDraggablePanel parentDraggablePanel;

	[SerializeField]
	private UILabel ProductItemLabel;

	[SerializeField]
	private UILabel ProbabilityLabel;

	[SerializeField]
	private UILabel ProductItemTextLabel;

	[SerializeField]
	private UILabel ProbabilityTextLabel;

	[SerializeField]
	private GameObject ProductDetailWindow;

	/// <summary>
	/// Bars in material-index order. Filled by CreateMaterialBar and emptied by DeleteBar.
	/// </summary>
	private List<CreateMaterialBar> barList;

	private GameObject MaterialBarPrefab;

	private ClientRecipesElement m_recipe;

	private ItemElement[] productItemElements;

	/// <summary>
	/// Passed to every bar, together with this panel's GameObject, in CreateMaterialBar.
	/// </summary>
	private readonly string SELECT_METHOD_NAME = Module.gxm<string>(3875827315u);

	private readonly float WINDOW_HALF_SIZE = 200f;

	/// <summary>
	/// True while ItemCreateExec runs, so OnBackKey cannot close the panel mid-request.
	/// </summary>
	private bool isBackKey;

	private UIFocusableComponent m_FocusCom;

	private List<CreateItemDetailWindow.MaterialItemize> MaterialItemizeList;

	private CreateSelectedItemDetailWindow detailWindow;

	/// <summary>
	/// Invoked with YES after a confirmed creation attempt, or with Cancel, just before the panel
	/// destroys itself.
	/// </summary>
	private Action<GameConstants.WindowResult> result;

	public static CreateSkillCheckWindow Create(Action<GameConstants.WindowResult> res, List<CreateItemDetailWindow.MaterialItemize> materialItemize, ClientRecipesElement in_recipeEle, ItemElement[] productItems)
	{
		// The callback is stored before SetInfo. SetInfo relies on barList, MaterialBarPrefab and
		// detailWindow, which Awake creates.
		CreateSkillCheckWindow component = CommonApiBase.CreateUi(Module.gxo<string>(3310789000u), Module.gxm<string>(4023027040u)).GetComponent<CreateSkillCheckWindow>();
		component.result = res;
		component.SetInfo(materialItemize, in_recipeEle, productItems);
		return component;
	}

	protected override void Awake()
	{
		base.Awake();
		TitleLabel.text = StringTable.GetStringTable((StringTable.TableData)2256);
		YesLabel.text = StringTable.GetStringTable((StringTable.TableData)2257);
		NoLabel.text = StringTable.GetStringTable((StringTable.TableData)2258);
		ProductItemTextLabel.text = StringTable.GetStringTable((StringTable.TableData)2272);
		ProbabilityTextLabel.text = StringTable.GetStringTable((StringTable.TableData)2273);
		NeedMaterialTextLabel.text = StringTable.GetStringTable((StringTable.TableData)2250);
		MaterialBarPrefab = (GameObject)Resources.Load(Module.gxn<string>(2475231371u));
		barList = new List<CreateMaterialBar>();
		detailWindow = CreateSelectedItemDetailWindow.Create();
	}

	public void SetInfo(List<CreateItemDetailWindow.MaterialItemize> materialItemize, ClientRecipesElement in_recipe, ItemElement[] in_productItems)
	{
		// Clearing first keeps repeated SetInfo calls from stacking bars.
		DeleteBar();
		MaterialItemizeList = materialItemize;
		m_recipe = in_recipe;
		productItemElements = in_productItems;
		// SetProductLabels appends to both labels, so they must start empty.
		ProductItemLabel.text = string.Empty;
		ProbabilityLabel.text = string.Empty;
		SetProductLabels();
		// Index i is both the bar index and the index into the recipe's createMaterialInfos, so
		// the list order must match the recipe's material order.
		for (int i = 0; i < materialItemize.Count; i++)
		{
			CreateMaterialBar(MaterialItemizeList[i].materialItemElement, MaterialItemizeList[i].allNum, i);
		}
		Grid.Reposition();
		// Needs at least one material; an empty list makes index 0 out of range.
		SelectExec(0);
		SetFocus();
	}

	private void SetProductLabels()
	{
		// Product i reads m_recipe.createProductInfos[i], so the recipe needs at least as many
		// product infos as there are product items.
		for (int i = 0; i < productItemElements.Length; i++)
		{
			Vector2 sizeBefore = ProductItemLabel.relativeSize;
			// relativeSize.y is floored and treated as a line count, so the growth in lines can be
			// measured after each append.
			int linesBefore = Mathf.FloorToInt(sizeBefore.y);
			ClientRecipesElement.CreateProductInfo createProductInfo = m_recipe.createProductInfos[i];
			string numText;
			// Equal bounds show one number, for example 3. Otherwise the text is min, a separator
			// and max, for example 1, separator, 3.
			if (createProductInfo.min_num == createProductInfo.max_num)
			{
				numText = createProductInfo.min_num.ToString();
			}
			else
			{
				numText = string.Concat(createProductInfo.min_num, Module.gxl<string>(3022343878u), createProductInfo.max_num);
			}
			ProductItemLabel.text = ProductItemLabel.text + productItemElements[i].jpName + Module.gxo<string>(2046783507u) + numText + Module.gxm<string>(2072520009u);
			ProbabilityLabel.text = ProbabilityLabel.text + createProductInfo.probability + Module.gxp<string>(1198599635u);
			Vector2 sizeAfter = ProductItemLabel.relativeSize;
			int addedLines = Mathf.FloorToInt(sizeAfter.y) - linesBefore;
			// A product that adds 3 lines (2 before, 5 after) appends the padding string 2 times
			// to ProbabilityLabel. One added line appends nothing.
			if (addedLines >= 2)
			{
				for (int j = 0; j < addedLines - 1; j++)
				{
					ProbabilityLabel.text = ProbabilityLabel.text + Module.gxo<string>(913527427u);
				}
			}
		}
		Vector2 vector = ProductItemLabel.relativeSize;
		// Compares the label's scaled height with the window's y scale minus 10. For example, 6 ×
		// 20 = 120 against 100 − 10 = 90 enables the collider.
		if (vector.y * ProductItemLabel.transform.localScale.y > ProductDetailWindow.transform.localScale.y - 10f)
		{
			ProductDetailWindow.GetComponent<Collider>().enabled = true;
		}
		else
		{
			ProductDetailWindow.GetComponent<Collider>().enabled = false;
		}
	}

	private void CreateMaterialBar(ItemElement ele, int haveItemNum, int index)
	{
		GameObject barObject = CommonApiBase.CreatePreUI(MaterialBarPrefab, Grid.transform);
		// When no bar object is created, this material gets no bar and nothing is added to
		// barList.
		if (barObject == null)
		{
			return;
		}
		UIDragPanelContents uIDragPanelContents = barObject.AddComponent<UIDragPanelContents>();
		uIDragPanelContents.draggablePanel = parentDraggablePanel;
		CreateMaterialBar createMaterialBar = barObject.GetComponent<CreateMaterialBar>();
		int materialNeedCount = GetMaterialNeedCount(index);
		// Only the first stack's uniqueID is looked up, so materialInfos must not be empty.
		InventoryListResponsePacket.Bag? bag = CreateWindowManager.m_inst.GetItemInfo(MaterialItemizeList[index].materialInfos[0].uniqueID);
		bool isEnhanced;
		// No inventory entry gives false. A non-empty unlock character name gives true. Otherwise
		// the item-type check decides.
		if (!bag.HasValue)
		{
			isEnhanced = false;
		}
		else if (CommonUtil.GetUnlockEquipLvItemCharaName(bag.Value) != string.Empty)
		{
			isEnhanced = true;
		}
		else
		{
			isEnhanced = CommonUtil.GetItemTypeEnhanced(bag.Value);
		}
		createMaterialBar.SetInfo(gameObject, SELECT_METHOD_NAME, ele, index, materialNeedCount, haveItemNum, WINDOW_HALF_SIZE, isEnhanced);
		// Kinds 2 and 3 read bag.Value, so for these kinds the inventory lookup above must have
		// found the item.
		if (ele.itemKind == 2)
		{
			CreateMaterialSelectWindow.WeaponItemInfo weaponItemInfo = new CreateMaterialSelectWindow.WeaponItemInfo();
			weaponItemInfo.bag = bag.Value;
			weaponItemInfo.effect = CreateWindowManager.m_inst.GetWeaponUniqueInfo(MaterialItemizeList[index].materialInfos[0].uniqueID);
			createMaterialBar.SetWeaponInfo(weaponItemInfo, ele, MaterialItemizeList[index].materialInfos.Count);
		}
		else if (ele.itemKind == 3)
		{
			CreateMaterialSelectWindow.ArmorItemInfo armorItemInfo = new CreateMaterialSelectWindow.ArmorItemInfo();
			armorItemInfo.bag = bag.Value;
			armorItemInfo.effect = CreateWindowManager.m_inst.GetArmorUniqueInfo(MaterialItemizeList[index].materialInfos[0].uniqueID);
			createMaterialBar.SetArmorInfo(armorItemInfo, ele, MaterialItemizeList[index].materialInfos.Count);
		}
		barList.Add(createMaterialBar);
	}

	private void DeleteBar()
	{
		if (barList != null)
		{
			for (int i = 0; i < barList.Count; i++)
			{
				// DestroyImmediate removes the bars at once, so the Grid.Reposition later in
				// SetInfo no longer counts them. A deferred Destroy would leave them until the
				// frame ends.
				UnityEngine.Object.DestroyImmediate(barList[i].gameObject);
			}
			barList.Clear();
		}
	}

	private int GetMaterialNeedCount(int index)
	{
		return m_recipe.createMaterialInfos[index].need_count;
	}

	/// <summary>
	/// Detail window content comes from stack 0. Kinds 2 and 3 also pass its uniqueID for
	/// instance-specific details. Every bar then updates its highlight against in_no.
	/// </summary>
	public void SelectExec(int in_no)
	{
		ItemElement itemElement = MaterialItemizeList[in_no].materialItemElement;
		if (itemElement.itemKind == 2 || itemElement.itemKind == 3)
		{
			detailWindow.SetInfo(itemElement, MaterialItemizeList[in_no].materialInfos[0].uniqueID);
		}
		else
		{
			detailWindow.SetInfo(itemElement);
		}
		foreach (CreateMaterialBar bar in barList)
		{
			bar.BackColorCheck(in_no);
		}
	}

	/// <summary>
	/// For each material, stacks are taken in order until their summed num reaches need_count. The
	/// check comes before adding, so need 5 with stacks of 3, 4 and 2 sends the first two IDs (3,
	/// then 7). A need of 0 sends none.
	/// </summary>
	private long[] UsedMaterialID()
	{
		List<long> list = new List<long>();
		for (int i = 0; i < MaterialItemizeList.Count; i++)
		{
			int count = 0;
			foreach (CreateItemDetailWindow.MaterialInfo materialInfo in MaterialItemizeList[i].materialInfos)
			{
				if (count >= m_recipe.createMaterialInfos[i].need_count)
				{
					break;
				}
				count += materialInfo.num;
				list.Add(materialInfo.uniqueID);
			}
		}
		return list.ToArray();
	}

	private IEnumerator ItemCreateExec()
	{
		isBackKey = true;
		CreationResponsePacket resPacket = null;
		long[] usedIds = UsedMaterialID();
		// Waits on the server call. resPacket is read right after, so it relies on the callback
		// having run.
		yield return CommonApi.CreationStart(delegate(CreationResponsePacket res)
		{
			resPacket = res;
		}, false, m_recipe.recipe_no, usedIds);
		ServerApiResult apiResult = resPacket.result;
		// Results 12 and 22 show the same dialog. 35 closes the connect dialog before its own
		// message. Any other unlisted result shows a generic dialog.
		if (apiResult == (ServerApiResult)12)
		{
			yield return GuildManager.CreateOkWindowTask(StringTable.GetStringTable((StringTable.TableData)2254), StringTable.GetStringTable((StringTable.TableData)2271));
		}
		else if (apiResult == (ServerApiResult)16)
		{
			// Only result 16 reads item_no. A missing item still posts a fallback chat message.
			ItemElement createdItem = GlobalResources.GLOBAL_RESOURCES.itemData.find(resPacket.item_no);
			if (createdItem != null)
			{
				Chat.AddSystemMessage(string.Format(StringTable.GetStringTable((StringTable.TableData)2269), createdItem.jpName));
			}
			else
			{
				Chat.AddSystemMessage(StringTable.GetStringTable((StringTable.TableData)1164));
			}
			List<long> shortCutIds = new List<long>();
			// Collects every stack of materials flagged isShortCut == 1, not only the IDs sent in
			// usedIds. The shortcut update is skipped when none are found.
			foreach (CreateItemDetailWindow.MaterialItemize materialItemize in MaterialItemizeList)
			{
				if (materialItemize.materialItemElement.isShortCut != 1)
				{
					continue;
				}
				foreach (CreateItemDetailWindow.MaterialInfo materialInfo in materialItemize.materialInfos)
				{
					shortCutIds.Add(materialInfo.uniqueID);
				}
			}
			if (shortCutIds.Count > 0)
			{
				yield return ShortCutManager.m_inst.ItemShortCutUpdate(shortCutIds.ToArray());
			}
		}
		else if (apiResult == (ServerApiResult)22)
		{
			yield return GuildManager.CreateOkWindowTask(StringTable.GetStringTable((StringTable.TableData)2254), StringTable.GetStringTable((StringTable.TableData)2271));
		}
		else if (apiResult == (ServerApiResult)35)
		{
			CommonUtilBase.DeleteConnectDialog();
			yield return GuildManager.CreateOkWindowTask(StringTable.GetStringTable((StringTable.TableData)2254), StringTable.GetStringTable((StringTable.TableData)2308));
		}
		else
		{
			yield return GuildManager.CreateOkWindowTask(StringTable.GetStringTable((StringTable.TableData)2254), StringTable.GetStringTable((StringTable.TableData)1164));
		}
		// Reset only after whichever dialog or update above has finished.
		isBackKey = false;
	}

	private void WindowOnOff(bool enable)
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			GameObject child = transform.GetChild(i).gameObject;
			CommonUtilBase.SetActiveRecursively(child, enable);
		}
	}

	public override void OnChildClick(GameObject component)
	{
		// Runs as a coroutine so dialogs and the server call can be awaited in order.
		StartCoroutine(OnClickTask(component));
	}

	private IEnumerator OnClickTask(GameObject component)
	{
		string name = component.name;
		if (name == Module.gxp<string>(414390228u))
		{
			bool yes_no_Flag = false;
			string message = StringTable.GetStringTable((StringTable.TableData)2265);
			// Only the first product is checked. If it is equipment, the alternate confirmation
			// text replaces the default.
			if (m_recipe.createProductInfos.Length > 0)
			{
				ItemElement productItem = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_recipe.createProductInfos[0].item_no);
				if (productItem != null && productItem.isEquipItem)
				{
					message = StringTable.GetStringTable((StringTable.TableData)2297);
				}
			}
			yield return GuildManager.CreateYesNoWindowTask(delegate(bool flag)
			{
				yes_no_Flag = flag;
			}, StringTable.GetStringTable((StringTable.TableData)2256), message);
			// Answering no leaves the panel open. Answering yes invokes YES after the request,
			// whatever the server returned.
			if (yes_no_Flag)
			{
				yield return ItemCreateExec();
				result.Invoke(GameConstants.WindowResult.YES);
				UnityEngine.Object.Destroy(detailWindow.gameObject);
				UnityEngine.Object.Destroy(gameObject);
			}
		}
		else if (name == Module.gxp<string>(2941136568u))
		{
			result.Invoke(GameConstants.WindowResult.Cancel);
			UnityEngine.Object.Destroy(detailWindow.gameObject);
			UnityEngine.Object.Destroy(gameObject);
		}
	}

	public override void OnBackKey()
	{
		// Back is ignored while an overlay panel exists or a creation request is running.
		// Otherwise it behaves like the cancel button.
		if (OverlayUiPanelControl.isExist)
		{
			return;
		}
		if (isBackKey)
		{
			return;
		}
		result.Invoke(GameConstants.WindowResult.Cancel);
		UnityEngine.Object.Destroy(detailWindow.gameObject);
		UnityEngine.Object.Destroy(gameObject);
	}

	private void SetFocus()
	{
		// Focus order is the product window, the bars in grid order, Yes, No, then the detail
		// window's objects. SetInfo calls this after building the bars so they are included.
		List<GameObject> list = new List<GameObject>();
		list.AddRange(GetFocusObjList());
		list.AddRange(detailWindow.GetFocusObjList());
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(list.ToArray(), UIFocusableComponent.OperationMode.VERTICAL, gameObject);
		// The cancel key moves focus to the No button rather than closing the panel.
		m_FocusCom.onCancelKeyAction = delegate
		{
			m_FocusCom.SelectObject(NoLabel.transform.parent.gameObject, false);
		};
	}

	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.Add(ProductDetailWindow);
		foreach (CreateMaterialBar createMaterialBar in barList)
		{
			list.Add(createMaterialBar.gameObject);
		}
		list.Add(YesLabel.transform.parent.gameObject);
		list.Add(NoLabel.transform.parent.gameObject);
		return list;
	}
}
