/*
 * Runs the confirmation step of an equipment upgrade: it shows the target item bar, the selected
 * materials with their counts, the experience to be gained, and the cost next to the player's
 * money, then sends the upgrade request once the player confirms. Shared state lives in the
 * EQUpgradeWindowManager singleton, which supplies texts, money, the material list and the target
 * item, and performs every window switch. Start fills the fixed texts, while Init must be called
 * with the price and experience to fill the figures. The OK button runs ClickOK, which may warn
 * about valuable materials before BuildupItem2Start calls the server and routes to the result
 * window or back to selection.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 강화윈도우 강화 확인 윈도우
/// </summary>
public partial class EQUpgradeCheckWindow : UiPanelControl
{
	private const int DISP_NOTICE_ITEM_RANK = 6;
	private const string FILL_SLOT_ICON = "Jewel_yellow";
	private const string EMPTY_SLOT_ICON = "Jewel_space";

	private readonly string RED_COLOR = "[ff0000]";
	private readonly string WHITE_COLOR = "[000000]";

	/// <summary>
	/// Snapshot of an equipment item's stats and slot data; ToFullItem turns it into a
	/// FullItemInfo.
	/// </summary>
	public struct EQItemInfo
	{
		public string name;
		public int itemNo;
		public long itemUID;
		public int minATK;
		public int maxATK;
		public int minMATK;
		public int maxMATK;
		public int DEF;
		public int MDEF;
		public int upgCnt;
		public int exp;
		public int slotCap;		//拡張スロットの数.
		public int slotCnt;		//解放されているスロットの数.
		public int[] slotItemNo;//拡張スロットに削り出しているアイテムNoリスト.
		public int attr;		//属性(  0:無 1:炎 2:氷 3:雷 4:土 5:風 6:光 7:闇).

		public byte? arousal_count;
		public InventoryListResponsePacket.AdditionalStatus_New[] additional_status_array; // 追加效果 (発動中. 有効なものがsを持つ) 一時保存

		public byte raceType;

		public string elementIconPath;

		/// <summary>
		/// Copies only the identity, slot, arousal and additional-status fields; the attack,
		/// defence, upgrade and attribute values are not carried over. Build level is fixed at 1
		/// with 0 experience and amount 1, and because arrays are reference types, the result
		/// shares the same slot and status arrays.
		/// </summary>
		public FullItemInfo ToFullItem()
		{
			FullItemInfo item = new FullItemInfo();
			item.item_no = itemNo;
			item.item_uid = itemUID;
			item.build_lv = 1;
			item.build_exp = 0;
			item.item_amount = 1;
			item.locked = false;
			item.slot_capcity = slotCap;
			item.slot_amount = slotCnt;
			item.extend_item_noS = slotItemNo;
			item.element_item_no = 0;
			item.uneven_reduce = 0;
			item.arousal_count = arousal_count; // 発動可能な数
			item.additional_status_array = additional_status_array; // 追加効果
			item.released_character_no = 0; // 特定キャラ＋命値強化補正（+装備アイテムの命力成長補正値）をつける専用キャラクターNo。（0だったら無効）
			return item;
		}
	}

	private enum CheckUpgradeResult
	{
		OK = 1,
		NO_MONEY,
		NO_COUNT,
	}

	[SerializeField]
	private UILabel m_CostLabel;
	[SerializeField]
	private UILabel m_UpgItemLabel;

	[SerializeField]
	private UILabel m_TitleLabel;
	[SerializeField]
	private UILabel m_UpgEquipLabel;
	[SerializeField]
	private UILabel m_UpgItemNameLabel;
	[SerializeField]
	private UILabel m_UpgCostNameLabel;
	[SerializeField]
	private UILabel m_upgradeExpNameLabel;
	[SerializeField]
	private UILabel m_upgradeExpLabel;
	[SerializeField]
	private UILabel m_MsgLabel;
	[SerializeField]
	private UILabel m_OKButtonLabel;
	[SerializeField]
	private UILabel m_CancelButtonLabel;
	[SerializeField]
	private UILabel m_WarningLabel;
	[SerializeField]
	private UILabel m_MyMoneyLabel;
	[SerializeField]
	private UILabel m_MyMoneyNameLabel;
	[SerializeField]
	private UIScrollBar m_scrollBar;
	[SerializeField]
	private UIDragPanelContents m_DragPanelObj;

	[SerializeField]
	private EQUpgradeDispItemBar m_DispBar;     // 強化中のアイテムの情報表示部分

	bool m_isBackKey; // BackKeyでの挙動を制限するフラグ. これがtrueの時だけEQUpgradeCheckWindow.OnBackKeyが実行される.

	protected ItemBarCommonParts	CommonParts;

	/// <summary>
	/// Enables back-key handling before focus is registered, so the back key works as soon as the
	/// window exists.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		m_isBackKey = true;
		SetFocus();
	}

	/// <summary>
	/// テキストを設定します.
	/// </summary>
	private void SetText()
	{
		EQUpgradeWindowManager manager = EQUpgradeWindowManager.inst;

		m_TitleLabel.text = manager.GetText(EQUpgradeWindowManager.TEXT_KEY.CONF_TITLE);
		m_UpgItemNameLabel.text = manager.GetText(EQUpgradeWindowManager.TEXT_KEY.CONF_UPG_ITEM);
		m_UpgEquipLabel.text = manager.GetText(EQUpgradeWindowManager.TEXT_KEY.CONF_UPG_EQ);
		m_upgradeExpNameLabel.text = manager.GetText(EQUpgradeWindowManager.TEXT_KEY.MAT_EXP_NAME);
		m_MsgLabel.text = manager.GetText(EQUpgradeWindowManager.TEXT_KEY.CONF_MSG);
		m_UpgCostNameLabel.text = manager.GetText(EQUpgradeWindowManager.TEXT_KEY.CONF_UPG_COST);
		m_MyMoneyNameLabel.text = manager.GetText(EQUpgradeWindowManager.TEXT_KEY.MAT_HAVE_MONEY);
		m_OKButtonLabel.text = manager.GetText(EQUpgradeWindowManager.TEXT_KEY.CONF_UPGRADE);
		m_CancelButtonLabel.text = manager.GetText(EQUpgradeWindowManager.TEXT_KEY.CONF_CANCEL);
		m_WarningLabel.text = StringTable.GetStringTable(StringTable.TableData.EQUPGRADE_CAUTION_STR);
	}

	void Start()
	{
		SetText();
	}

	/// <summary>
	/// 初期化を行います.
	/// </summary>
	/// <param name="price">Price.</param>
	/// <param name="exp">Exp.</param>
	public void Init(int price, int exp)
	{
		// Fills the experience label, the item bar and the cost; after that, SetUpgItem rebuilds
		// the material list.
		EQUpgradeWindowManager manager = EQUpgradeWindowManager.inst;

		m_upgradeExpLabel.text = CommonUtil.GetTextOfMoneyAmount(exp, false) + "Ep";

		SetDispBar(exp);
		m_CostLabel.text = WHITE_COLOR + CommonUtil.GetTextOfMoneyAmount(price, false) + "[-]G";
		// The money is only coloured here: with price 1000 and HaveMoney 800 the money text turns
		// red. Nothing in this class checks money before the server call.
		if (price <= manager.HaveMoney)
		{
			m_MyMoneyLabel.text = WHITE_COLOR + CommonUtil.GetTextOfMoneyAmount(manager.HaveMoney, false) + "[-]G";
		}
		else
		{
			m_MyMoneyLabel.text = RED_COLOR + CommonUtil.GetTextOfMoneyAmount(manager.HaveMoney, false) + "[-]G";
		}

		SetUpgItem();
	}

	/// <summary>
	/// 表示バーを初期化
	/// </summary>
	private void SetDispBar(int upGradeExp)
	{
		EQUpgradeWindowManager manager = EQUpgradeWindowManager.inst;

		// The manager draws the target item into m_DispBar, using the experience that this upgrade
		// would add.
		manager.SetUpgradeItemInfoDispBar(m_DispBar, upGradeExp);
	}


	/// <summary>
	/// 素材アイテムの表示
	/// </summary>
	private void SetUpgItem()
	{
		EQUpgradeWindowManager manager = EQUpgradeWindowManager.inst;
		// The label is cleared first, so each material is added exactly once as a "name×count"
		// line.
		m_UpgItemLabel.text = "";
		foreach (var item in manager.ItemSelectWindow.MaterialList)
		{
			InventoryListResponsePacket.Bag material = item;
			ItemElement _item = GlobalResources.GLOBAL_RESOURCES.itemData.find(material.itemNo);
			m_UpgItemLabel.text += string.Format("{0}×{1}\n", _item.jpName, material.itemCount);
		}
		// Scrolls back to the top after the list text changes.
		m_scrollBar.scrollValue = 0;
	}

	public override void OnChildClick(GameObject component)
	{
		// Buttons are identified by GameObject name, and clicks from any other child are ignored.
		switch (component.name)
		{
			case "OKButton":
				StartCoroutine(ClickOK());
				break;
			case "CancelButton":
				BackWindow();
				break;
		}
	}

	/// <summary>
	/// バックキー実行時のメソッドを定義します.
	/// </summary>
	public override void OnBackKey()
	{
		if (m_isBackKey)
		{
			BackWindow();
		}
	}

	/// <summary>
	/// ベースとなるアイテム選択ウインドウに戻ります.
	/// </summary>
	private void BackWindow()
	{
		EQUpgradeWindowManager manager = EQUpgradeWindowManager.inst;

		// Returns to item selection; outside bulk upgrade, the upgrade select window is also
		// reopened.
		manager.ChangeItemSelectWindow(false);

		if (!manager.isBulkUpgrade)
		{
			EQUpgradeWindowManager.inst.ChangeUpgradeSelectWindow(true, true);
		}
	}

	/// <summary>
	/// 強化を行います.
	/// </summary>
	private IEnumerator ClickOK()
	{
		EQUpgradeWindowManager manager = EQUpgradeWindowManager.inst;
		List<InventoryListResponsePacket.Bag> upgMatList = manager.ItemSelectWindow.MaterialList;

		List<long> matID = new List<long>();
		List<int> matCnt = new List<int>();
		FullItemInfo[] items = null;
		int i;
		bool isGodBlessing = false;
		InventoryListResponsePacket.Bag tempBag = new InventoryListResponsePacket.Bag();
		// Builds parallel lists in material order, so matID[k] and matCnt[k] describe the same
		// material; the server call relies on this pairing.
		for (i = 0; i < upgMatList.Count; i++)
		{
			InventoryListResponsePacket.Bag item = upgMatList[i];
			tempBag.itemUniqueNo = item.itemUniqueNo;
			matID.Add(tempBag.itemUniqueNo);
			ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);
			// The flag becomes true if any material is an equipment item of item level 6 or
			// higher, and once set it stays set.
			isGodBlessing |= (itemElement == null) == false && itemElement.isEquipItem && 6 <= itemElement.itemLv;
			tempBag.itemNo = item.itemNo;
			tempBag.itemCount = item.itemCount;
			matCnt.Add(tempBag.itemCount);
		}

		if (isGodBlessing)
		{
			//神装が混ざっている場合は確認させる
			CommonUtilBase.CreateConnectDialog();
			// The connect dialog stays up while the unique IDs are resolved into full item data
			// from the bag.
			yield return CommonUtil.ConvertUniqueIdsToFullItemInfos(matID.ToArray(), InventoryType.BAG, (result) =>
			 {
				 ItemFinderDirector director;
				 ItemFinder finder;
				 director = new ItemFinderDirector();
				 finder = director.Create(
					new ValuableItemFinderBuilder());
				 // Each resolved entry receives the count at the same index, so the finder sees
				 // the quantity being used up rather than the stored amount.
				 for (i = result.Length - 1; 0 <= i; i--)
				 {
					 result[i].item_amount = (short)matCnt[i];
				 }
				 items = finder.FindItems(result);
			 });
			CommonUtilBase.DeleteConnectDialog();
		}
		else
		{
			items = new FullItemInfo[0];
		}
		// When no valuable items are found, including every case where the flag was false, the
		// plain yes/no dialog is used instead.
		if (items.Length > 0)
		{
			// This coroutine ends right after the window opens. The upgrade, or the return to item
			// selection on cancel, happens later in the callback.
			CommonUtil.CreateValuableItemConfirmationWindow((result) =>
			{
				if (result == ValuableItemConfirmationResult.kConfirmationOK)
				{
					StartCoroutine(BuildupItem2Start(matID, matCnt));
				}
				else
				{
					EQUpgradeWindowManager.inst.ChangeItemSelectWindow(false);
				}
			}, StringTable.GetStringTable(StringTable.TableData.EQUIP_BUILD_17), StringTable.GetStringTable(StringTable.TableData.EQUIP_BUILD_18), StringTable.GetStringTable(StringTable.TableData.EQUIP_BUILD_19), StringTable.GetStringTable(StringTable.TableData.COMMON_GODBRESSING_1), items, this.gameObject);
		}
		else
		{
			bool? isOK = null;
			// The callback only records the answer, and the loop below polls once per frame until
			// it arrives.
			YesNoExec.Create((res) =>
			{
				isOK = res;
			}, StringTable.GetStringTable(StringTable.TableData.EQUIP_BUILD_0), StringTable.GetStringTable(StringTable.TableData.EQUIP_BUILD_1));
			while (!isOK.HasValue)
			{
				yield return null;
			}

			// If the player declines, nothing changes and this window stays open.
			if (!isOK.Value)
			{
				yield break;
			}
			StartCoroutine(BuildupItem2Start(matID, matCnt));
		}
	}

	IEnumerator BuildupItem2Start(List<long> matID, List<int> matCnt)
	{
		EQUpgradeWindowManager manager = EQUpgradeWindowManager.inst;
		// The connect dialog covers the request and is removed on both outcomes before the next
		// window appears.
		CommonUtilBase.CreateConnectDialog();
		ItemBuildup2Respons.SUCCESS_CODE successCode = ItemBuildup2Respons.SUCCESS_CODE.SUCCESS_CODE_NOMAL;
		ServerApiResult result = ServerApiResult.None;
		yield return CommonApi.BuildupItem2Start((arg1, arg2, code) =>
		{
			result = arg1;
			successCode = code;
		}, manager.upgradeTargetItem.itemUniqueNo, matID.ToArray(), matCnt.ToArray());

		if (GameSystemBase.EnableDebugLog)
		{
			DebugUtil.Log("Result:" + result.ToString().Replace(",", "\n"));
		}
		yield return null;

		//アイテムの強化
		// Any result other than OK, and a total failure, count as a failed upgrade.
		if (result == ServerApiResult.GAMEAPIRESULT_OK
			&& successCode != ItemBuildup2Respons.SUCCESS_CODE.SUCCESS_CODE_TOTAL_FAILUR)
		{
			// A great success is passed on so the result window can show it differently.
			CommonUtilBase.DeleteConnectDialog();
			manager.ChangeUpgradeResultWindow(successCode == ItemBuildup2Respons.SUCCESS_CODE.SUCCESS_CODE_GREAT);
		}
		else
		{
			CommonUtilBase.DeleteConnectDialog();
			// The failure message blocks until it is closed; only then does the flow return to
			// upgrade selection.
			yield return StartCoroutine(CreateOKWindow(StringTable.GetStringTable(StringTable.TableData.EQUIP_BUILD_3)));
			// 失敗しても素材は変わりうるので、所持品を読み直して素材選択へ戻る
			manager.ChangeUpgradeSelectWindow(true, false);
		}
	}

	/// <summary>
	/// 失敗するとOKだけの場合のウィンドウを表示する.
	/// </summary>
	/// <param name="message">Message.</param>
	IEnumerator CreateOKWindow( string message )
	{
		EQUpgradeWindowManager manager = EQUpgradeWindowManager.inst;
		OkWindowExec okWindow = OkWindowExec.Create((res) => { }, manager.GetText(EQUpgradeWindowManager.TEXT_KEY.FAIL_TITLE), message);

		// Waits one frame before polling, so the new window is active when the loop first checks
		// it.
		yield return null;

		// Unity's overloaded null test also treats a destroyed window as null, so the wait ends
		// whether the window is hidden or destroyed.
		while (okWindow != null && okWindow.gameObject.activeSelf)
		{
			yield return null;
		}

		// A window that was only hidden is destroyed here so it does not remain in the scene.
		if (okWindow != null)
		{
			Object.DestroyImmediate(okWindow.gameObject);
		}
	}

	private void SetFocus()
	{
		// The drag panel and the parents of the OK and Cancel labels, which are the button
		// objects, become the focusable targets of this window.
		List<GameObject> components = new List<GameObject>();
		components.Add(m_DragPanelObj.gameObject);
		components.Add(m_OKButtonLabel.transform.parent.gameObject);
		components.Add(m_CancelButtonLabel.transform.parent.gameObject);

		UIFocusableComponent.CreateAndSetFocus(
			components.ToArray(),
			UIFocusableComponent.OperationMode.NORMAL,
			gameObject);
	}
}
