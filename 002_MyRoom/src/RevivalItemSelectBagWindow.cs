/*
 * Shows a scrollable panel of revival item bags as bars, lets the player pick one, shows that
 * item's details, and reports the choice through a callback. Create instantiates the panel and
 * stores the callback, the item list and any preselection. Awake loads the bar prefab and sets up
 * focus, and Start builds one bar per bag and applies the initial selection. Decide passes the
 * current selection to the callback and Cancel or the back key pass null; each of these destroys
 * the panel. In Revival mode the panel also destroys itself once its dialog reference becomes
 * null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>リバイバル用アイテム選択画面</summary>
public class RevivalItemSelectBagWindow : UiPanelControl
{
	public enum Mode
	{
		Normal,
		Revival
	}

	[SerializeField]
	private UILabel BagTitleLabel;

	[SerializeField]
	private UILabel CloseButtonLabel;

	[SerializeField]
	private UIGrid m_Grid;

	[SerializeField]
	private UIDraggablePanel m_ParentDraggablePanel;

	[SerializeField]
	private UILabel DetailTitleLabel;

	[SerializeField]
	private UILabel EnterButtonLabel;

	[SerializeField]
	private UILabel ItemDetailLabel;

	[SerializeField]
	private UILabel ItemNameLabel;

	[SerializeField]
	private UISprite ItemTexture;

	[SerializeField]
	private UIPanel DetailParentPanel;

	[SerializeField]
	private GameObject DetailWindowObj;

	[SerializeField]
	private UISprite FrameTexture;

	private List<RevivalItemBar> barList;

	private GameObject barPrefab;

	private InventoryListResponsePacket.Bag[] revivalItems;

	private InventoryListResponsePacket.Bag? selectItem;

	private RevivalItemUseDialog dialog;

	private Action<InventoryListResponsePacket.Bag?> result;

	private UIFocusableComponent m_FocusCom;

	private Mode numMode;

	private readonly string SELECT_METHOD_NAME = "SelectExec";

	private readonly Vector3 DEFAULT_PANEL_POS = new Vector3(-12.5f, -55f, 0f);

	private readonly Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4(0f, 0f, 450f, 320f);

	/// <summary>リバイバル用アイテム選択画面を生成</summary>
	public static RevivalItemSelectBagWindow Create(Action<InventoryListResponsePacket.Bag?> res, InventoryListResponsePacket.Bag[] in_revivalItems, InventoryListResponsePacket.Bag? in_selectItem, RevivalItemUseDialog in_dialog, Mode mode)
	{
		RevivalItemSelectBagWindow revivalItemSelectBagWindow = CommonApiBase.CreateUi(GameConstants.STATIC_UI_ROOT_PATH + "Service/RevivalItem/", "RevivalItemSelectBagPanel").GetComponent<RevivalItemSelectBagWindow>();
		// Start, which builds the bars from these values, runs after Create returns, so it also
		// sees numMode and dialog set below.
		revivalItemSelectBagWindow.Init(res, in_revivalItems, in_selectItem);
		revivalItemSelectBagWindow.numMode = mode;
		revivalItemSelectBagWindow.dialog = in_dialog;
		return revivalItemSelectBagWindow;
	}

	private void Init(Action<InventoryListResponsePacket.Bag?> res, InventoryListResponsePacket.Bag[] in_revivalItems, InventoryListResponsePacket.Bag? in_selectItem)
	{
		result = res;
		revivalItems = in_revivalItems;
		selectItem = in_selectItem;
		BagTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.SRITEM_SELECT_BAG);
		CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SRITEM_CLOSE);
		DetailTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.SRITEM_ITEM_DETAIL);
		EnterButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SRITEM_DECIDE_BUTTON);
	}

	protected override void Awake()
	{
		base.Awake();
		barPrefab = Resources.Load("Prefabs/UI/Service/RevivalItem/RevivalItemBarPrefab") as GameObject;
		barList = new List<RevivalItemBar>();
		// barList is still empty here, so the first focus list holds only the two buttons; Start
		// later resets the parts with the bars included.
		SetFocus();
	}

	private void Start()
	{
		if (barPrefab != null)
		{
			InventoryListResponsePacket.Bag[] array = revivalItems;
			int i = 0;
			InventoryListResponsePacket.Bag bag;
			for (; i < array.Length; i++)
			{
				bag = array[i];
				GameObject obj = CommonApiBase.CreatePreUI(barPrefab, m_Grid.transform);
				if (obj != null)
				{
					obj.AddComponent<UIDragPanelContents>().draggablePanel = m_ParentDraggablePanel;
					RevivalItemBar component = obj.GetComponent<RevivalItemBar>();
					// The bar gets this object and the method name so it can call SelectExec by
					// name when it is chosen.
					component.SetInfo(base.gameObject, SELECT_METHOD_NAME, bag);
					barList.Add(component);
					// With no preselection the first bag is selected, and selectItem then has a
					// value, so later bags skip this branch. If a preselected unique number
					// matches no bag, nothing is highlighted and no details are shown.
					if (!selectItem.HasValue)
					{
						SelectExec(bag);
					}
					if (selectItem.HasValue)
					{
						InventoryListResponsePacket.Bag value = selectItem.Value;
						if (value.itemUniqueNo == bag.itemUniqueNo)
						{
							SelectExec(bag);
						}
					}
				}
			}
			m_Grid.Reposition();
		}
		m_FocusCom.SetParts(GetFocusObjList(), true);
	}

	private void Update()
	{
		// In Revival mode the panel lives only as long as its dialog; Unity's == also treats a
		// destroyed dialog as null.
		if (numMode == Mode.Revival)
		{
			if (dialog == null)
			{
				UnityEngine.Object.Destroy(base.gameObject);
			}
		}
	}

	private void SelectExec(InventoryListResponsePacket.Bag inBag)
	{
		selectItem = inBag;
		foreach (RevivalItemBar bar in barList)
		{
			// Each bar compares the given unique number with its own to set its highlight.
			bar.BackColorCheck(inBag.itemUniqueNo);
		}
		SetDetailInfo();
	}

	private void SetDetailInfo()
	{
		// This needs selectItem to have a value; Value throws on null.
		ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(selectItem.Value.itemNo);
		ItemNameLabel.text = itemElement.jpName;
		AtlasResources.inst.SetItemSpriteAtlas(ItemTexture, itemElement.iconPath);
		FrameTexture.atlas = ItemTexture.atlas;
		string detailText = string.Empty;
		string description = itemElement.jpDescription;
		// A non-empty description is wrapped in "[" and "[-]", and another "[-]" is always
		// appended before the status text.
		if (description != string.Empty)
		{
			detailText = "[" + description + "[-]";
		}
		else
		{
			detailText = description;
		}
		detailText = detailText + "[-]" + ItemBagUIManager.ItemStatusText(itemElement, null, null, null, null);
		ItemDetailLabel.text = detailText;
		// Resetting position and clip range scrolls the detail text back to the top for each new
		// item.
		DetailParentPanel.transform.localPosition = DEFAULT_PANEL_POS;
		DetailParentPanel.clipRange = DEFAULT_PANEL_CLIPRANGE;
		float labelHeight = ItemDetailLabel.relativeSize.y * ItemDetailLabel.transform.localScale.y;
		// The collider, which lets the text be dragged, is enabled only when the text overflows
		// the window. For example, with a window scale of 300 and a label height of 295, 295 > 290
		// enables it.
		if (labelHeight > DetailWindowObj.transform.localScale.y - 10f)
		{
			DetailWindowObj.GetComponent<Collider>().enabled = true;
		}
		else
		{
			DetailWindowObj.GetComponent<Collider>().enabled = false;
		}
	}

	/// <summary>
	/// OnClickイベント
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		string name = component.name;
		if (name != null)
		{
			// Decide may pass null if the list was empty and nothing was ever selected; clicks on
			// other names are ignored.
			if (!(name == "CancelButton"))
			{
				if (name == "DecideButton")
				{
					result(selectItem);
					UnityEngine.Object.Destroy(base.gameObject);
				}
			}
			else
			{
				result(null);
				UnityEngine.Object.Destroy(base.gameObject);
			}
		}
	}

	/// <summary>
	/// OnBackKeyイベント
	/// </summary>
	public override void OnBackKey()
	{
		// The back key behaves like Cancel.
		result(null);
		UnityEngine.Object.Destroy(base.gameObject);
	}

	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NONE, base.gameObject);
	}

	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		foreach (RevivalItemBar bar in barList)
		{
			list.Add(bar.gameObject);
		}
		// The parents of the labels are the focusable button objects.
		list.Add(CloseButtonLabel.transform.parent.gameObject);
		list.Add(EnterButtonLabel.transform.parent.gameObject);
		return list;
	}
}
