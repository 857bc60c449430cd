/*
 * A Unity singleton that runs the evolution dungeon menus: it loads the player's dungeon points,
 * cleared dungeons, sub-bag contents and pet box capacity, then builds one main menu and four
 * hidden sub-menus. Start first asks the server for the try state and the clear list. If the sub
 * bag still holds items, it shows a notice and a bag window, then tears itself down without ever
 * building the menus. Otherwise the menus are created, and the Change methods swap which one is
 * active through m_NowWindow. Point recovery time comes from GetNowTryState and is counted down
 * locally by TimeUpdate, which resyncs with the server.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EvolutionDungeonMenuManager : MonoBehaviour
{
	/// <summary>
	/// Interval in seconds of remaining recovery time at which TimeUpdate asks the server for a
	/// fresh try state.
	/// </summary>
	private const float SYNC_TIME = 30f;

	private EvolutionDungeonMainMenu m_MainMenu;

	private EvolutionDungeonDetailMenu m_DetailMenu;

	private EvolutionDungeonRecruitMenu m_RecruitMenu;

	private EvolutionDungeonTryFailMenu m_TryFailMenu;

	private EvolutionDungeonItemSelectMenu m_RepairItemSelect;

	private TimeSpan m_RepairTime;

	/// <summary>
	/// Time.unscaledTime of the last successful try-state sync. TimeUpdate measures local elapsed
	/// time from this value.
	/// </summary>
	private float m_PrevSyncTime;

	private int m_TryNum;

	/// <summary>
	/// The one sub-menu currently shown. Each Change method hides it before activating another, so
	/// it must be set (by CreateWindow) before any of them is called.
	/// </summary>
	private GameObject m_NowWindow;

	private DateTime m_NowTime;

	/// <summary>
	/// Set while a GetNowTryState request is in flight, so TimeUpdate does not start an overlapping
	/// request.
	/// </summary>
	private bool m_UpdateInfoNow;

	private List<PvpRoomInfo> m_RecruitInfoList;

	private List<EvolutionDungeonElement> m_TryDungeonInfoList;

	private List<InventoryListResponsePacket.Bag> m_BagItemList;

	private List<DungeonClearInfo> m_ClearDungeonInfoList;

	private int m_MaxDP;

	private int m_DPRepairTime;

	private bool m_isDPRepairNow;

	private int m_pet_cur_amount;

	private int m_pet_max_amount;

	private static EvolutionDungeonMenuManager inst;

	public virtual NPCElement npcElement { get; set; }

	public int MaxDP
	{
		get
		{
			return this.m_MaxDP;
		}
	}

	public int DPRepairTime
	{
		get
		{
			return this.m_DPRepairTime;
		}
	}

	public List<DungeonClearInfo> ClearDungeonInfoList
	{
		get
		{
			return this.m_ClearDungeonInfoList;
		}
	}

	public List<PvpRoomInfo> RecruitInfoList
	{
		get
		{
			return this.m_RecruitInfoList;
		}
	}

	public List<EvolutionDungeonElement> TryDungeonInfoList
	{
		get
		{
			return this.m_TryDungeonInfoList;
		}
	}

	public List<InventoryListResponsePacket.Bag> BagItemList
	{
		get
		{
			return this.m_BagItemList;
		}
	}

	public int TryNum
	{
		get
		{
			return this.m_TryNum;
		}
	}

	public TimeSpan RepairTime
	{
		get
		{
			return this.m_RepairTime;
		}
	}

	public DateTime NowTime
	{
		get
		{
			return this.m_NowTime;
		}
	}

	public static EvolutionDungeonMenuManager Instance
	{
		get
		{
			return EvolutionDungeonMenuManager.inst;
		}
	}

	/// <summary>
	/// True when the current pet count is below the maximum, meaning at least one slot is free.
	/// Both values stay 0 until Start's pet box request returns, so it reads false before then.
	/// </summary>
	public bool isPetBoxEmpty
	{
		get
		{
			return this.m_pet_cur_amount < this.m_pet_max_amount;
		}
	}

	/// <summary>
	/// Registers the singleton and parses the first value of the DP_MAX and DP_REPAIR_TIME
	/// constants. int.Parse throws if either is not numeric. The lists are created here, so the
	/// list properties are non-null from Awake on.
	/// </summary>
	private void Awake()
	{
		EvolutionDungeonMenuManager.inst = this;
		SceneManager.invalidGamePlay = true;
		UIManager.MainUIVisible = false;
		this.m_PrevSyncTime = 0f;
		this.m_MaxDP = int.Parse(GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.DP_MAX).value[0]);
		this.m_RecruitInfoList = new List<PvpRoomInfo>();
		this.m_TryDungeonInfoList = new List<EvolutionDungeonElement>();
		this.m_BagItemList = new List<InventoryListResponsePacket.Bag>();
		this.m_ClearDungeonInfoList = new List<DungeonClearInfo>();
		this.m_DPRepairTime = int.Parse(GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.DP_REPAIR_TIME).value[0]);
	}

	private IEnumerator Start()
	{
		bool treasureRemain = false;
		CommonUtilBase.CreateConnectDialog();
		yield return this.GetNowTryState();
		// The clear list must be loaded before any dungeon filtering, because IsTryDungeon checks
		// key dungeons against it.
		yield return this.GetClearDungeonList();
		treasureRemain = false;
		yield return CommonApi.ListupSubBagStart(delegate(InventoryListResponsePacket.Bag[] in_bags, int cap)
		{
			treasureRemain = (in_bags.Length != 0);
		}, InventoryType.SubBag);
		yield return CommonApi.PetGetBoxAmountStart(delegate(int now, int max)
		{
			this.m_pet_cur_amount = now;
			this.m_pet_max_amount = max;
		});
		// Any item left in the sub bag blocks the menu: the player must deal with the bag window
		// first, and the menus are never created on this path.
		if (treasureRemain)
		{
			CommonUtilBase.DeleteConnectDialog();
			GameObject modalObj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "OKWindow");
			OKWindow modalWin = modalObj.AddComponent<OKWindow>();
			modalWin.SetButtonText(StringTable.GetStringTable(StringTable.TableData.Ok));
			modalWin.SetModal();
			modalWin.SetText(StringTable.GetStringTable(StringTable.TableData.Modal), StringTable.GetStringTable(StringTable.TableData.ModalPetBoxError));
			// Waits until the modal window deactivates itself, which happens on OK.
			while (modalObj.activeSelf)
			{
				yield return null;
			}
			UnityEngine.Object.DestroyImmediate(modalObj);
			GameObject bagWinObj = EvolutionBagWindow.Create(delegate(GameConstants.WindowResult res)
			{
			}).gameObject;
			// A destroyed Unity object compares as false, so this waits until the bag window is
			// closed and destroyed.
			while (bagWinObj)
			{
				yield return null;
			}
			// Same teardown as AllClose, minus the menu objects, which were never created on this
			// path.
			EvolutionDungeonMenuManager.inst = null;
			UnityEngine.Object.Destroy(base.gameObject);
			SceneManager.invalidGamePlay = false;
			UIManager.MainUIVisible = true;
		}
		else
		{
			yield return this.CreateWindow();
			CommonUtilBase.DeleteConnectDialog();
		}
		yield break;
	}

	/// <summary>
	/// The main menu is placed at the origin and its Init is awaited before the other menus are
	/// built. The detail, recruit, try-fail and item-select menus are created inactive at the
	/// origin and reused by the Change methods.
	/// </summary>
	private IEnumerator CreateWindow()
	{
		this.m_MainMenu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "EvolutionDungeon/EvolutionDungeonMainMenu").GetComponent<EvolutionDungeonMainMenu>();
		this.m_NowWindow = this.m_MainMenu.gameObject;
		this.m_MainMenu.gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
		yield return this.m_MainMenu.Init();
		this.m_DetailMenu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "EvolutionDungeon/EvolutionDungeonDetailMenu").GetComponent<EvolutionDungeonDetailMenu>();
		this.m_DetailMenu.gameObject.SetActive(false);
		this.m_DetailMenu.gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
		this.m_RecruitMenu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "EvolutionDungeon/EvolutionDungeonRecruitMenu").GetComponent<EvolutionDungeonRecruitMenu>();
		this.m_RecruitMenu.gameObject.SetActive(false);
		this.m_RecruitMenu.gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
		this.m_TryFailMenu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "EvolutionDungeon/EvolutionDungeonTryFailMenu").GetComponent<EvolutionDungeonTryFailMenu>();
		this.m_TryFailMenu.gameObject.SetActive(false);
		this.m_TryFailMenu.gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
		this.m_RepairItemSelect = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "EvolutionDungeon/EvolutionDungeonItemSelectMenu").GetComponent<EvolutionDungeonItemSelectMenu>();
		this.m_RepairItemSelect.gameObject.SetActive(false);
		this.m_RepairItemSelect.gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
		yield break;
	}

	public void ChangeMainWindow(bool isBack)
	{
		this.m_NowWindow.SetActive(false);
		this.m_NowWindow = this.m_MainMenu.gameObject;
		this.m_NowWindow.SetActive(true);
		// With isBack true, the main menu keeps its earlier state instead of re-running Init. The
		// repair button is refreshed either way.
		if (!isBack)
		{
			base.StartCoroutine(this.m_MainMenu.Init());
		}
		this.m_MainMenu.isRepairButton();
	}

	public void ChangeDetailWindow(EvolutionDungeonElement ele)
	{
		this.m_NowWindow.SetActive(false);
		this.m_DetailMenu.gameObject.SetActive(true);
		this.m_DetailMenu.Init(ele);
		this.m_NowWindow = this.m_DetailMenu.gameObject;
	}

	public void ChangeRecruitWindow(PvpRoomInfo room)
	{
		this.m_NowWindow.SetActive(false);
		this.m_RecruitMenu.gameObject.SetActive(true);
		this.m_RecruitMenu.Init(room);
		this.m_NowWindow = this.m_RecruitMenu.gameObject;
	}

	public void ChangeTryFailWindow(EvolutionDungeonItemBar bar, GameObject prevWindow, bool isFailInDP)
	{
		// Hides the caller-supplied window rather than m_NowWindow, since the failure dialog can
		// open over a window other than the tracked one.
		prevWindow.SetActive(false);
		// When arriving from the repair item selection, the earlier PreWindow is kept, so
		// ReturnFailWindow goes back past the selection screen.
		if (this.m_NowWindow != this.m_RepairItemSelect.gameObject)
		{
			this.m_TryFailMenu.PreWindow = prevWindow;
		}
		this.m_TryFailMenu.gameObject.SetActive(true);
		// A missing item bar is passed on as an empty Bag, so Init always gets a non-null item.
		if (bar == null)
		{
			InventoryListResponsePacket.Bag bag = new InventoryListResponsePacket.Bag();
			this.m_TryFailMenu.Init(bag, isFailInDP);
		}
		else
		{
			this.m_TryFailMenu.Init(bar.Item, isFailInDP);
		}
		this.m_NowWindow = this.m_TryFailMenu.gameObject;
	}

	public void ChangeDPRepairUseWindow(InventoryListResponsePacket.Bag bag)
	{
		this.m_NowWindow.SetActive(false);
		this.m_TryFailMenu.PreWindow = this.m_NowWindow;
		this.m_TryFailMenu.gameObject.SetActive(true);
		this.m_TryFailMenu.Init_UseItem(bag);
		this.m_NowWindow = this.m_TryFailMenu.gameObject;
	}

	/// <summary>
	/// Goes back to the window saved in PreWindow by ChangeTryFailWindow or
	/// ChangeDPRepairUseWindow. Calling it before either of them has run leaves PreWindow unset.
	/// </summary>
	public void ReturnFailWindow()
	{
		this.m_NowWindow.SetActive(false);
		this.m_TryFailMenu.PreWindow.SetActive(true);
		this.m_NowWindow = this.m_TryFailMenu.PreWindow;
	}

	public void ChangeRepairItemSelect(bool isMsg)
	{
		this.m_NowWindow.SetActive(false);
		this.m_NowWindow = this.m_RepairItemSelect.gameObject;
		this.m_NowWindow.SetActive(true);
		this.m_RepairItemSelect.Init(isMsg);
	}

	public void AllClose()
	{
		UnityEngine.Object.Destroy(this.m_MainMenu.gameObject);
		UnityEngine.Object.Destroy(this.m_DetailMenu.gameObject);
		UnityEngine.Object.Destroy(this.m_RecruitMenu.gameObject);
		UnityEngine.Object.Destroy(this.m_TryFailMenu.gameObject);
		UnityEngine.Object.Destroy(this.m_RepairItemSelect.gameObject);
		EvolutionDungeonMenuManager.inst = null;
		UnityEngine.Object.Destroy(base.gameObject);
		SceneManager.invalidGamePlay = false;
		UIManager.MainUIVisible = true;
	}

	/// <summary>
	/// Clears the list and starts both inventory and garage requests before waiting on either, so
	/// they run at the same time. The list ends up holding the inventory's inBag entries plus all
	/// garage entries, in the order the callbacks fire.
	/// </summary>
	public IEnumerator UpdateBagItem()
	{
		this.m_BagItemList.Clear();
		List<Coroutine> coroutines = new List<Coroutine>();
		coroutines.Add(CommonApi.GetInventoryItemListStart(delegate(InventoryListResponsePacket arg1)
		{
			this.m_BagItemList.AddRange(arg1.inBag);
		}));
		coroutines.Add(CommonApi.ListupGarageStart(delegate(InventoryListResponsePacket.Bag[] arg1, int arg2)
		{
			this.m_BagItemList.AddRange(arg1);
		}));
		for (int i = 0; i < coroutines.Count; i++)
		{
			yield return coroutines[i];
		}
		yield break;
	}

	/// <summary>
	/// Appends every dungeon that passes IsTryDungeon without clearing the list first. It needs
	/// m_ClearDungeonInfoList and m_NowTime to be loaded beforehand.
	/// </summary>
	public void UpdateTryDungeonList()
	{
		this.m_TryDungeonInfoList.AddRange(GlobalResources.GLOBAL_RESOURCES.evoDungeonData.findList((EvolutionDungeonElement check) => this.IsTryDungeon(check)));
	}

	private bool CheckShopNo(NPCElement npcElement, EvolutionDungeonElement dataElement)
	{
		// A value of 0 on either side, or no NPC at all, means no shop restriction. Otherwise the
		// NPC must list the dungeon's shop number.
		return npcElement == null || npcElement.shopNo == 0 || dataElement.shop_no == 0 || npcElement.ContainShopNo(dataElement.shop_no);
	}

	private bool IsTryDungeon(EvolutionDungeonElement ele)
	{
		if (!this.CheckShopNo(this.npcElement, ele))
		{
			return false;
		}
		if (!ele.isPermitLocale)
		{
			return false;
		}
		if (ele.hide == 1)
		{
			return false;
		}
		if (ele.OfflineOnly)
		{
			return false;
		}
		// Every non-zero key dungeon id must match a cleared mission_no. Zero entries are empty
		// slots. With an empty clear list, any non-zero key rejects the dungeon.
		foreach (int keyDungeonId in ele.key_dungeon_id)
		{
			if (keyDungeonId == 0)
			{
				continue;
			}
			bool isCleared = false;
			foreach (DungeonClearInfo dungeonClearInfo in this.m_ClearDungeonInfoList)
			{
				if (dungeonClearInfo.mission_no == keyDungeonId)
				{
					isCleared = true;
				}
			}
			if (!isCleared)
			{
				return false;
			}
		}
		if (ele.week != 0)
		{
			DateTime dateTime = new DateTime();
			DateTime dateTime2 = new DateTime();
			// DayOfWeek counts from Sunday = 0, so adding 1 maps Sunday to Week value 1. For
			// example, Wednesday (3) becomes 4.
			EvolutionDungeonElement.Week week = (EvolutionDungeonElement.Week)(this.m_NowTime.DayOfWeek + 1);
			// Today's date is joined with the "HH:mm" start and end times, so the window repeats
			// daily and only the weekday check limits it. ParseExact throws if either time string
			// is malformed.
			string arg = string.Format("{0:0000}/{1:00}/{2:00} {3}", this.m_NowTime.Year, this.m_NowTime.Month, this.m_NowTime.Day, ele.start_time_hm);
			dateTime = DateTime.ParseExact(arg, "yyyy/MM/dd HH:mm", System.Globalization.CultureInfo.InvariantCulture);
			string arg2 = string.Format("{0:0000}/{1:00}/{2:00} {3}", this.m_NowTime.Year, this.m_NowTime.Month, this.m_NowTime.Day, ele.end_time_hm);
			dateTime2 = DateTime.ParseExact(arg2, "yyyy/MM/dd HH:mm", System.Globalization.CultureInfo.InvariantCulture);
			// The window is inclusive at both ends. The reincarnation minimum is checked only in
			// this weekly branch.
			if (ele.week != week || dateTime > this.m_NowTime || dateTime2 < this.m_NowTime || PlayerController.inst.playerStatus.reincarnationCount < ele.limit_reincarnation_count_min)
			{
				return false;
			}
			return true;
		}
		else
		{
			bool hasDateRange = false;
			// Unset bounds default to DateTime's minimum value and DateTime.MaxValue. The date
			// alone parses as midnight of that day.
			DateTime dateTime3 = new DateTime();
			DateTime dateTime4 = DateTime.MaxValue;
			if (!string.IsNullOrEmpty(ele.start_time))
			{
				hasDateRange = true;
				if (!string.IsNullOrEmpty(ele.start_time_hm))
				{
					dateTime3 = DateTime.ParseExact(ele.start_time + " " + ele.start_time_hm, "yyyy/MM/dd HH:mm", System.Globalization.CultureInfo.InvariantCulture);
				}
				else
				{
					dateTime3 = DateTime.ParseExact(ele.start_time, "yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture);
				}
			}
			if (!string.IsNullOrEmpty(ele.end_time))
			{
				hasDateRange = true;
				if (!string.IsNullOrEmpty(ele.end_time_hm))
				{
					dateTime4 = DateTime.ParseExact(ele.end_time + " " + ele.end_time_hm, "yyyy/MM/dd HH:mm", System.Globalization.CultureInfo.InvariantCulture);
				}
				else
				{
					dateTime4 = DateTime.ParseExact(ele.end_time, "yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture);
				}
			}
			// A dated dungeon needs at least one of start_time and end_time set. A missing bound
			// is left open, so only the bounds that are present limit when the dungeon shows.
			return hasDateRange && (dateTime3 <= this.m_NowTime && dateTime4 >= this.m_NowTime);
		}
	}

	/// <summary>
	/// Sets the busy flag, then fetches character stats. The callback stores the points, recomputes
	/// the full-recovery time, stamps the sync time and clears the flag.
	/// </summary>
	public IEnumerator GetNowTryState()
	{
		this.m_UpdateInfoNow = true;
		yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>(delegate(ChrStatResponsePacket obj)
		{
			this.m_TryNum = obj.inAdventurePoint;
			// Adds DPRepairTime minutes for each point still missing beyond the next one. For
			// example, MaxDP 5, TryNum 2 and DPRepairTime 30 give (5-1-2)*30 = 60 minutes on top
			// of the server's heal time. At TryNum of MaxDP-1 or more it clamps to 0.
			int num = (this.MaxDP - 1 - this.m_TryNum) * this.DPRepairTime;
			if (num < 0)
			{
				num = 0;
			}
			this.m_RepairTime = obj.inAdventureHealTime + TimeSpan.FromMinutes((double)num);
			this.m_PrevSyncTime = Time.unscaledTime;
			this.m_UpdateInfoNow = false;
		}, new ChrStatRequestPacket());
		yield break;
	}

	/// <summary>
	/// Writes display strings through the ref parameters every call. When points are full, the
	/// countdown is not reduced and no sync is started.
	/// </summary>
	public void TimeUpdate(ref string cnt, ref string time)
	{
		TimeSpan timeSpan = this.m_RepairTime;
		float num = Time.unscaledTime - this.m_PrevSyncTime;
		if (this.m_TryNum < this.MaxDP)
		{
			if (timeSpan.TotalSeconds - (double)num >= 0.0)
			{
				// Elapsed seconds are truncated before subtracting. For example, 12.7 s removes 12
				// s, and the remaining time never goes below zero.
				timeSpan = timeSpan.Subtract(new TimeSpan(0, 0, 0, (int)num));
			}
			else
			{
				timeSpan = new TimeSpan();
			}
		}
		cnt = string.Format(StringTable.GetStringTable(StringTable.TableData.EvoDungeon_TryCnt), this.m_TryNum);
		// Shows only the Hours, Minutes and Seconds components, so a span of a day or more does
		// not show its days.
		time = string.Format(StringTable.GetStringTable(StringTable.TableData.EvoDungeon_TryTime) + "{0:00}時間{1:00}分{2:00}秒", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
		if (this.m_TryNum >= this.MaxDP)
		{
			return;
		}
		if (this.m_UpdateInfoNow)
		{
			return;
		}
		// Skips resyncing within half a second of the last sync, since right after a sync the
		// countdown equals RepairTime and could already be a multiple of 30.
		if (num < 0.5)
		{
			return;
		}
		// Resyncs on each 30-second mark of remaining time or once it reaches zero. For example,
		// 600 s minus 30 elapsed leaves 570, and 570 % 30 is 0.
		if (timeSpan.TotalSeconds % SYNC_TIME == 0.0 || timeSpan.TotalSeconds <= 0.0)
		{
			base.StartCoroutine(this.GetNowTryState());
		}
	}

	/// <summary>
	/// Opens the dungeon select menu for the same NPC, then destroys all menus and this manager.
	/// Unlike AllClose, it leaves invalidGamePlay and MainUIVisible as they are.
	/// </summary>
	public void BackDungeonSelect()
	{
		GameObject gameObject = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "DungeonSelectMenu");
		DungeonSelectMenu component = gameObject.GetComponent<DungeonSelectMenu>();
		component.npcElement = this.npcElement;
		UnityEngine.Object.Destroy(this.m_MainMenu.gameObject);
		UnityEngine.Object.Destroy(this.m_DetailMenu.gameObject);
		UnityEngine.Object.Destroy(this.m_RecruitMenu.gameObject);
		UnityEngine.Object.Destroy(this.m_TryFailMenu.gameObject);
		UnityEngine.Object.Destroy(this.m_RepairItemSelect.gameObject);
		EvolutionDungeonMenuManager.inst = null;
		UnityEngine.Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// Reports through res whether the dungeon can be entered with respect to its key item. The bag
	/// list read here comes from UpdateBagItem, so it must have run first.
	/// </summary>
	public IEnumerator CheckHaveKeyItem(Action<bool> res, EvolutionDungeonElement dungeonInfo, bool isRecruit)
	{
		bool flag = false;
		// A key item number of 0 means no key is needed. A creator-consumed key is not required
		// when recruiting.
		if (dungeonInfo.key_item_no == 0 || (dungeonInfo.consumeType == EvolutionDungeonElement.ConsumeType.CREATOR && isRecruit))
		{
			res(true);
			yield break;
		}
		ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(dungeonInfo.key_item_no);
		bool isHave = false;
		List<InventoryListResponsePacket.Bag> bagItemList = EvolutionDungeonMenuManager.Instance.BagItemList;
		for (int i = 0; i < bagItemList.Count; i++)
		{
			InventoryListResponsePacket.Bag bag = bagItemList[i];
			if (bag.itemNo == dungeonInfo.key_item_no)
			{
				isHave = true;
			}
		}
		if (!isHave)
		{
			res(false);
			yield break;
		}
		// For a creator-consumed key, the player only gets a notice and the result is always true.
		// Otherwise the Yes/No answer becomes the result.
		if (dungeonInfo.consumeType == EvolutionDungeonElement.ConsumeType.CREATOR)
		{
			OkWindowExec okWindow = OkWindowExec.Create(delegate(bool arg1)
			{
			}, StringTable.GetStringTable(StringTable.TableData.EvoDungeon_Key_Title),
			string.Format(StringTable.GetStringTable(StringTable.TableData.EvoDungeon_Key_Element), item.jpName));
			// Loops until the notice window is destroyed, using Unity's null comparison for
			// destroyed objects.
			while (okWindow != null)
			{
				yield return null;
			}
			res(true);
		}
		else
		{
			YesNoExec yesNoWindow = YesNoExec.Create(delegate(bool arg1)
			{
				flag = arg1;
			}, StringTable.GetStringTable(StringTable.TableData.EvoDungeon_Key_Title2),
			string.Format(StringTable.GetStringTable(StringTable.TableData.EvoDungeon_Key_Element2), item.jpName));
			while (yesNoWindow)
			{
				yield return null;
			}
			res(flag);
		}
		yield break;
	}

	/// <summary>
	/// Collects the item numbers in the first value of every DUNGEON_POINT_REPAIR_ITEM constant,
	/// then returns true as soon as any bag item matches one. Empty constants or an empty bag give
	/// false.
	/// </summary>
	public bool IsHaveRepairItem()
	{
		List<int> repairItemNos = new List<int>();
		List<ConstElement> repairConsts = GlobalResources.GLOBAL_RESOURCES.constData.FindList(GameConstants.DUNGEON_POINT_REPAIR_ITEM);
		if (repairConsts != null)
		{
			for (int i = 0; i < repairConsts.Count; i++)
			{
				if (repairConsts[i].value[0] != null)
				{
					repairItemNos.Add(int.Parse(repairConsts[i].value[0]));
				}
			}
		}
		foreach (InventoryListResponsePacket.Bag item in this.BagItemList)
		{
			foreach (int repairItemNo in repairItemNos)
			{
				if (repairItemNo == item.itemNo)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// m_NowTime keeps its default value until this completes, and IsTryDungeon compares against
	/// it.
	/// </summary>
	public IEnumerator GetNowTime()
	{
		yield return CommonApi.GetServerTime(delegate(DateTime arg1)
		{
			this.m_NowTime = OfficialPvMenuManager.GetServerTime(arg1);
		});
		yield break;
	}

	/// <summary>
	/// Appends the server's cleared dungeons without clearing the list first.
	/// </summary>
	public IEnumerator GetClearDungeonList()
	{
		yield return CommonApi.DungeonGetClearListStart(delegate(DungeonClearInfo[] arg1)
		{
			foreach (DungeonClearInfo dungeonClearInfo in arg1)
			{
				this.m_ClearDungeonInfoList.Add(dungeonClearInfo);
			}
		});
		yield break;
	}
}
