/*
 * Builds a scrollable column of QuestBar rows from quest data, lets the player pick one, and
 * passes the pick to a detail menu created alongside the panel. Each public Init entry first turns
 * its input into QuestListMenuItem rows. Initialize then runs InitInfoCore, InitBars and
 * InitInfoLayout in that order and binds one of the four click callbacks set up in Awake. Genre
 * mode groups quests into genreListMenuItems and shows one bar per group; clicking a group
 * rebuilds the list from that group's quests. Bars are reused across rebuilds and trimmed by
 * DeleteBar, and the selection index and tutorial finger are kept across rebuilds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;


using Game.UI.QuestMenu;



public class QuestListMenu : UiPanelControl
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it points at the most recently awakened panel.
	/// </summary>
	public static QuestListMenu instance { get; private set; }

	[SerializeField]
	private UILabel m_titleLabel = null;

	[SerializeField]
	private UIDraggablePanel m_questBarPanel;

	[SerializeField]
	private UIGrid m_questBarGrid = null;

	[SerializeField]
	private UIPanel m_Panel;

	protected override void Awake()
	{
		base.Awake();
		instance = this;
		// -1 means nothing is selected: InitInfoLayout then snaps the scroll to the top, and
		// ResetTutorialGuideFinger does nothing.
		LastSelectedQuestIndex = -1;
		m_titleLabel.text = StringTable.GetStringTable(StringTable.TableData.QUEST_USER_DATA);
		m_barPrefab = (GameObject)Resources.Load("Prefabs/UI/Prefabs/QuestBar");
		// The detail menu is a separate object under the UI root, not a child of this panel, so
		// WindowClose destroys it on its own; it stays hidden until a selection flow shows it.
		m_questDetailObj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "QuestDetailMenu");
		m_questDetailMenu = m_questDetailObj.GetComponent<QuestDetailMenu>();
		CommonUtilBase.SetActiveRecursively(m_questDetailObj, false);

		// Normal and map-quest clicks run at once; genre and report clicks start coroutines
		// because they first wait for the achievement request.
		onSelectQuestCallback = SelectExec;

		onSelectGenreCallback = (questBar) =>
		{
			StartCoroutine(SelectGenreExec(questBar));
		};

		onSelectMapQuestCallback = SelectMapQuestExec;

		onSelectReportQuestCallback = (questBar) =>
		{
			StartCoroutine(SelectReportExec(questBar));
		};

		// Creates the focus component here; InitInfoLayout later replaces its parts with the
		// current bars.
		SetFocus();
	}

	void OnDestroy()
	{
		instance = null;
	}

	private void CreateTutorialGuideFinger(GameObject parent, QuestListMenuItem listMenuItem)
	{
		if (IsTutorialQuestListMenuItem(listMenuItem))
		{
			// The finger is parented to the bar at a fixed local offset, so it moves with that bar
			// while scrolling.
			tutorialGuideFingerObject = QuestTutorialGuideCreate.CreateQuestTapGuide(new Vector3(144f, -48f, -100f), parent);
		}
	}

	/// <summary>
	/// CLEAR_ORDER rows compare their own quest, NPC_REPORT_ORDER rows never match, and other rows
	/// match on their own quest or, when they hold children (genre rows), on any child.
	/// </summary>
	private bool IsTutorialQuestListMenuItem(QuestListMenuItem listMenuItem)
	{
		if (m_category == QuestUtilInfo.OrderCategory.CLEAR_ORDER)
		{
			return listMenuItem.QuestElement != null && listMenuItem.QuestElement.quest_id == QuestOrderCategoryMenu.instance.TutorialQuestId;
		}

		if (m_category != QuestUtilInfo.OrderCategory.NPC_REPORT_ORDER)
		{
			if (listMenuItem.Children == null)
			{
				return listMenuItem.QuestElement != null && listMenuItem.QuestElement.quest_id == QuestOrderCategoryMenu.instance.TutorialQuestId;
			}

			return listMenuItem.Children.Exists((item) =>
			{
				return item.QuestElement != null && item.QuestElement.quest_id == QuestOrderCategoryMenu.instance.TutorialQuestId;
			});
		}

		return false;
	}

	private void DestroyTutorialGuideFinger()
	{
		if (tutorialGuideFingerObject)
		{
			Destroy(tutorialGuideFingerObject);

			tutorialGuideFingerObject = null;
		}
	}


	private void ResetTutorialGuideFinger()
	{
		if (tutorialGuideFingerObject && LastSelectedQuestIndex >= 0)
		{
			// Hides the finger when the last selected bar is the tutorial quest and shows it
			// otherwise; LastSelectedQuestIndex must still index into m_questBarList.
			tutorialGuideFingerObject.SetActive(m_questBarList[LastSelectedQuestIndex].QuestElement.quest_id != QuestOrderCategoryMenu.instance.TutorialQuestId);
		}
	}

	/// <summary>情報を初期化</summary>
	public void InitInfo(List<QuestElement> questElementList, QuestUtilInfo.OrderCategory category, List<QuestAcceptInfo> questAcceptInfoList, int[] achieve)
	{
		// Unlike the other entries, this keeps LastSelectedQuestIndex, so InitInfoLayout keeps the
		// scroll position instead of resetting it.
		var listMenuItems = this.ConvertNormalQuestList(category, questElementList, questAcceptInfoList);
		this.Initialize(category, listMenuItems, this.onSelectQuestCallback);
	}

	/// <summary>情報を初期化</summary>
	public void InitInfoMapQuest(List<PvpRoomInfo> mapQuestEnterList)
	{
		LastSelectedQuestIndex = -1;
		var category = QuestUtilInfo.OrderCategory.MAP_QUEST_JOIN;
		var listMenuItems = this.ConvertMapQuestList(category, mapQuestEnterList);
		this.Initialize(category, listMenuItems, this.onSelectMapQuestCallback);
	}

	/// <summary>ジャンル情報を初期化</summary>
	public void InitGenreInfo(List<QuestElement> questElementList, QuestUtilInfo.OrderCategory category, List<QuestAcceptInfo> questAcceptInfoList)
	{
		LastSelectedQuestIndex = -1;
		this.CreateGenreList(questElementList, category, questAcceptInfoList);
		var listMenuItems = this.ConvertGenreList(category, genreListMenuItems);
		this.Initialize(category, listMenuItems, this.onSelectGenreCallback);
	}

	/// <summary>ジャンル毎に並び変える</summary>
	public void CreateGenreList(List<QuestElement> questElementList, QuestUtilInfo.OrderCategory category, List<QuestAcceptInfo> questAcceptInfoList)
	{
		m_category = category;
		ClearGenreList();
		// ジャンル順に並び変える
		List<QuestListMenuItem> listMenuItems = ConvertNormalQuestList(category, questElementList, questAcceptInfoList);
		// The loop below searches every existing group by genre, so items need not be adjacent;
		// group order follows first appearance in sorted order. Example: sorted genres A, B, A
		// give groups [A, A] and [B].
		listMenuItems.Sort(Comparer<QuestListMenuItem>.Default);

		foreach (var item in listMenuItems)
		{
			// The bound is inclusive so that, when no group matches, the pass at i == Count
			// appends an empty list and the item always lands there.
			for (int i = 0; i <= genreListMenuItems.Count; i++)
			{
				if (genreListMenuItems.Count <= i)
				{
					genreListMenuItems.Add(new List<QuestListMenuItem>());
				}

				var menuItems = genreListMenuItems[i];

				if (menuItems.Count == 0 || menuItems[0].QuestElement.genre == item.QuestElement.genre)
				{
					menuItems.Add(item);
					break;
				}
			}
		}
	}

	private void ClearGenreList()
	{
		// Empties every inner list before dropping the outer one, so the rebuild starts from zero
		// groups.
		foreach (var menuItems in genreListMenuItems)
		{
			menuItems.Clear();
		}

		genreListMenuItems.Clear();
	}

	/// <summary>レポート情報を初期化</summary>
	public void InitInfoReport(List<QuestElement> questElementList, QuestUtilInfo.OrderCategory category, List<QuestAcceptInfo> questAcceptInfoList, int[] achieve)
	{
		LastSelectedQuestIndex = -1;
		var listMenuItems = this.ConvertNormalQuestList(category, questElementList, questAcceptInfoList);
		this.Initialize(category, listMenuItems, this.onSelectReportQuestCallback);
	}

	private List<QuestListMenuItem> ConvertNormalQuestList(QuestUtilInfo.OrderCategory category, List<QuestElement> questElementList, List<QuestAcceptInfo> questAcceptInfoList)
	{
		var listMenuItems = new List<QuestListMenuItem>(questElementList.Count);
		foreach (var element in questElementList)
		{
			var currentCampaign = RoutineCampaignUtil.FindActiveCampaign(element);
			// acceptInfo is null for quests not yet accepted; GetQuestProgress handles that case.
			var acceptInfo = QuestUtil.GetAcceptQuestInfo(questAcceptInfoList, element.quest_id);
			var progress = this.GetQuestProgress(category, element, acceptInfo);
			var item = QuestListMenuItem.CreateForNormalQuest(category, element, currentCampaign, acceptInfo, progress);
			listMenuItems.Add(item);
		}

		return listMenuItems;
	}

	private List<QuestListMenuItem> ConvertMapQuestList(QuestUtilInfo.OrderCategory category, List<PvpRoomInfo> mapQuestEnterList)
	{
		var listMenuItems = new List<QuestListMenuItem>(mapQuestEnterList.Count);

		foreach (var element in mapQuestEnterList)
		{
			// Map rooms carry only a mission number, so the quest definition is looked up in the
			// global quest data.
			var questElement = GlobalResources.GLOBAL_RESOURCES.questData.find(element.mission_no);

			var currentCampaign = RoutineCampaignUtil.FindActiveCampaign(questElement);
			var item = QuestListMenuItem.CreateForMapQuest(category, questElement, currentCampaign, element);
			listMenuItems.Add(item);
		}

		return listMenuItems;
	}

	private List<QuestListMenuItem> ConvertGenreList(QuestUtilInfo.OrderCategory category, List<List<QuestListMenuItem>> genreListMenuItems)
	{
		var menuItemList = new List<QuestListMenuItem>(genreListMenuItems.Count);
		for (int i = 0; i < genreListMenuItems.Count; i++)
		{
			// One row per genre group, carrying the whole group so a click can rebuild the list
			// from it.
			var item = QuestListMenuItem.CreateForGenre(category, genreListMenuItems[i]);
			menuItemList.Add(item);
		}

		return menuItemList;
	}

	private int? GetQuestProgress(QuestUtilInfo.OrderCategory category, QuestElement questElement, QuestAcceptInfo? questAcceptInfo)
	{
		int? progress;

		// Accepted quests get progress computed from the category menu's bag, equipment and
		// achievements. Unaccepted quests get null, except in CLEAR_ORDER where they show 100.
		if (questAcceptInfo != null)
		{
			var categoryMenu = QuestOrderCategoryMenu.instance;
			progress = QuestUtil.GetQuestProgress(questElement, questAcceptInfo, categoryMenu.Bag, categoryMenu.EqInfo, categoryMenu.Achieve);
		}
		else
		{
			progress = null;

			if (category == QuestUtilInfo.OrderCategory.CLEAR_ORDER)
			{
				progress = 100;
			}
		}

		return progress;
	}

	private void Initialize(QuestUtilInfo.OrderCategory category, List<QuestListMenuItem> listMenuItems, Action<QuestBar> onClickCallback)
	{
		// Order matters: InitBars reads the listMenuItems field stored by InitInfoCore, and the
		// layout step must see the final bars to reposition them and set focus.
		this.InitInfoCore(category, listMenuItems);
		this.InitBars(category, onClickCallback);
		this.InitInfoLayout();
	}

	private void InitInfoCore(QuestUtilInfo.OrderCategory category, List<QuestListMenuItem> listMenuItems)
	{
		m_category = category;
		this.listMenuItems = listMenuItems;
		m_titleLabel.text = StringTable.GetStringTable(StringTable.TableData.QUEST_USER_DATA) + " " + QuestUtil.GetOrderCategoryName(category) + "一覧";
	}

	private void InitBars(QuestUtilInfo.OrderCategory category, Action<QuestBar> onClickCallback)
	{
		// 個数合わせる
		this.DeleteBar(listMenuItems.Count);

		// After DeleteBar trims the list, this adds the missing bars. Example: 5 bars and 3 items
		// destroy 2; 3 bars and 5 items create 2. Either way the counts end equal, so the index
		// loop below stays in range.
		for (int i = m_questBarList.Count; i < listMenuItems.Count; i++)
		{
			var bar = this.CreateBarCore(true);
			m_questBarList.Add(bar);
		}

		for (int index = 0; index < m_questBarList.Count; index++)
		{
			var listMenuItem = listMenuItems[index];
			var bar = m_questBarList[index];

			bar.Initialize(listMenuItem, onClickCallback);
			CreateTutorialGuideFinger(bar.gameObject, listMenuItem);
		}

		// An empty list gets a single placeholder bar with no click callback.
		if (m_questBarList.Count == 0)
		{
			this.CreateDummyBar(category);
		}
	}

	private void InitInfoLayout()
	{
		m_questBarGrid.Reposition();

		// With a previous selection the scrollbars are only refreshed, keeping the position;
		// otherwise the panel snaps back to the start.
		if (LastSelectedQuestIndex >= 0)
		{
			m_questBarPanel.UpdateScrollbars(true);
		}
		else
		{
			m_questBarPanel.ResetPosition();
		}

		m_FocusCom.SetParts(GetFocusObjList(), true);
	}

	public void WindowON()
	{
		// Showing the panel clears every NEW flag and re-evaluates the tutorial finger.
		CommonUtilBase.SetChildActiveRecursively(gameObject, (true));
		this.NewLabelOFF();
		this.ResetTutorialGuideFinger();
	}

	public void WindowOFF()
	{
		CommonUtilBase.SetChildActiveRecursively(gameObject, (false));
		this.NewLabelOFF();
	}

	Vector3 m_pos_save = Vector3.zero;
	public void WindowFrameOut()
	{
		// Saves the position for WindowFrameIn and moves the panel 1000 units up to take it out of
		// view.
		m_pos_save = transform.localPosition;

		transform.localPosition = transform.localPosition + new Vector3(0, 1000f, 0);
	}

	public void WindowFrameIn()
	{
		transform.localPosition = m_pos_save;
	}

	public void WindowClose()
	{
		// Destroys all bars and the finger before the panel; the detail object needs its own
		// Destroy because it lives under the UI root.
		DeleteBar(0);

		Destroy(gameObject);
		Destroy(m_questDetailObj);
	}

	/// <summary>
	/// The two panel positions: one used beside the category menu, and QuestDetailPos set after a
	/// selection flow opens the detail menu.
	/// </summary>
	readonly Vector3 OrderCategoryPos = new Vector3(202.5f, 0, 0);
	readonly Vector3 QuestDetailPos = new Vector3(-253.5f, 0, 0);
	public void MoveOrderCategoryPos()
	{
		transform.localPosition = OrderCategoryPos;
	}

	private void CreateDummyBar(QuestUtilInfo.OrderCategory category)
	{
		if (m_questBarList.Count == 0)
		{
			var listMenuItem = QuestListMenuItem.CreateForEmpty(category);
			var bar = this.CreateBarCore(false);
			bar.Initialize(listMenuItem, null);

			m_questBarList.Add(bar);
			hasEmptyBar = true;
		}
	}

	private QuestBar CreateBarCore(bool canDrag)
	{
		// Bars are parented to the grid so Reposition lays them out. Draggable bars get
		// UIDragPanelContents tied to the scroll panel so dragging a bar scrolls the list; the
		// placeholder gets none.
		var barInstance = CommonApiBase.CreatePreUI(m_barPrefab, m_questBarGrid.transform);
		var bar = barInstance.GetComponent<QuestBar>();

		if (canDrag)
		{
			var dragContents = barInstance.AddComponent<UIDragPanelContents>();
			dragContents.draggablePanel = m_questBarPanel;
		}

		return bar;
	}

	private void DeleteBar(int newCount = 0)
	{
		// The finger is always destroyed here; InitBars recreates it for whichever bar needs it.
		DestroyTutorialGuideFinger();

		// While the placeholder is present, newCount is ignored and every bar is removed, so
		// InitBars rebuilds the needed bars from scratch.
		if (hasEmptyBar)
		{
			hasEmptyBar = false;
			DeleteBar(0);
			return;
		}

		for (int i = newCount; i < m_questBarList.Count; i++)
		{
			// DestroyImmediate removes the bars from the grid right away, so the same-frame
			// Reposition does not lay them out.
			GameObject.DestroyImmediate(m_questBarList[i].gameObject);
		}

		// Nothing to remove when the list is already at or below newCount; this also keeps
		// RemoveRange from getting a negative count.
		if (newCount >= m_questBarList.Count)
		{
			return;
		}

		m_questBarList.RemoveRange(newCount, m_questBarList.Count - newCount);
	}

	void SelectExec(QuestBar _select_bar)
	{
		// Fills the detail menu, highlights only the clicked bar, then records its index, which
		// ResetTutorialGuideFinger and later rebuilds read.
		m_questDetailMenu.InitInfo(_select_bar, this.QuestClearInfo);

		foreach (var bar in m_questBarList)
		{
			//選択状態初期化
			bar.ChangeColor(bar == _select_bar);
		}

		LastSelectedQuestIndex = m_questBarList.IndexOf(_select_bar);

		ResetTutorialGuideFinger();
	}

	private void SelectMapQuestExec(QuestBar _select_bar)
	{
		// Map quests replace both the category menu and this list with the detail menu rather than
		// showing them side by side.
		CommonUtilBase.SetActiveRecursively(QuestOrderCategoryMenu.instance.gameObject, false);
		CommonUtilBase.SetActiveRecursively(gameObject, false);

		CommonUtilBase.SetActiveRecursively(m_questDetailObj, true);
		m_questDetailMenu.InitInfo(_select_bar, this.QuestClearInfo);
	}

	IEnumerator SelectGenreExec(QuestBar _select_bar)
	{
		return SelectGenre(_select_bar.ListMenuItem.Children);
	}

	public IEnumerator SelectGenre(string genreName)
	{
		// Requires a group for genreName to exist in genreListMenuItems, since the found list is
		// indexed at 0.
		return SelectGenre(genreListMenuItems.Find(list => list[0].QuestElement.genre == genreName));
	}

	IEnumerator SelectGenre(List<QuestListMenuItem> listMenuItems)
	{
		var firstItem = listMenuItems[0];
		// Stores the genre name of the group being opened, which callers can read back through
		// LastSelectedGenreName.
		LastSelectedGenreName = firstItem.QuestElement.genre;

		CommonUtilBase.SetActiveRecursively(QuestOrderCategoryMenu.instance.gameObject, false);

		int[] achieve = null;
		// Waits for the achievement clear-list request before showing the detail menu; its result
		// is only stored in the local variable.
		yield return CommonApi.AchieveGetClearListStart(dst => achieve = dst);

		CommonUtilBase.SetActiveRecursively(m_questDetailObj, true);
		WindowON();

		// The group's rows replace the genre rows as normal quest bars, using the first quest's
		// category.
		Initialize(firstItem.OrderCategory, listMenuItems, onSelectQuestCallback);

		// Clamps the remembered index to the new list. Example: index 7 with 4 bars selects bar 3;
		// -1 selects bar 0.
		SelectExec(m_questBarList[LastSelectedQuestIndex < 0 ? 0 : Mathf.Min(LastSelectedQuestIndex, m_questBarList.Count - 1)]);

		transform.localPosition = QuestDetailPos;
	}

	IEnumerator SelectReportExec(QuestBar _select_bar)
	{
		//メニューの表示切り替え
		CommonUtilBase.SetActiveRecursively(QuestOrderCategoryMenu.instance.gameObject, false);

		int[] achieve = null;
		yield return CommonApi.AchieveGetClearListStart(dst => achieve = dst);

		CommonUtilBase.SetActiveRecursively(m_questDetailObj, true);

		// The quest id is read before Initialize, which rebinds or destroys bars, including the
		// clicked one.
		var questId = _select_bar.QuestElement.quest_id;

		//情報の初期化
		Initialize(_select_bar.ListMenuItem.OrderCategory, listMenuItems, onSelectQuestCallback);
		bool isSelected = false;

		// 選択されたクエストの有る場所まで移動する
		for (int i = 0; i < m_questBarList.Count; i++)
		{
			if (m_questBarList[i].QuestElement.quest_id == questId)
			{
				SelectExec(m_questBarList[i]);
				isSelected = true;

				//一番最初の高さなら一番上
				if (m_questBarList[i].transform.localPosition.y > -m_Panel.clipRange.w + m_questBarGrid.cellHeight)
				{
					// A bar whose y lies above the clip height minus one cell is on the first
					// screen, so the scroll goes to the top.
					m_questBarPanel.verticalScrollBar.scrollValue = 0f;
				}
				else
				{
					// Bars run downward with negative y. Example: cell 100, 10 bars, clip 400. A
					// bar at y -700 gives 1000 - 700 = 300 < 400, so it scrolls to the bottom. A
					// bar at y -500 gives 500, so the scroll value is 500 / 1000 = 0.5.
					float listHeight = m_questBarGrid.cellHeight * m_questBarList.Count;

					//一番下なら一番下まで
					if (listHeight + m_questBarList[i].transform.localPosition.y < m_Panel.clipRange.w)
					{
						m_questBarPanel.verticalScrollBar.scrollValue = 1.0f;
					}
					else
					{
						m_questBarPanel.verticalScrollBar.scrollValue = Mathf.Abs(m_questBarList[i].transform.localPosition.y / listHeight);
					}
				}

				break;
			}
		}

		// Falls back to the first bar when the clicked quest is no longer in the rebuilt list.
		if (!isSelected)
		{
			SelectExec(m_questBarList[0]);
		}

		transform.localPosition = QuestDetailPos;
	}

	public void ResetInfo(List<QuestElement> _questList, QuestUtilInfo.OrderCategory _category, List<QuestAcceptInfo> _acceptQuestInfo, int[] _achieve)
	{
		InitInfo(_questList, _category, _acceptQuestInfo, _achieve);
		// Requires InitInfo to leave at least one bar, which the placeholder ensures for empty
		// lists.
		SelectExec(m_questBarList[0]);
		transform.localPosition = QuestDetailPos;
	}

	void SetFocus()
	{
		//フォーカスされたボタンを一番にする
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);
	}

	// Quest board: the list's focus holds the board's buttons while the board is shown, so its back key is the board's.
	public override void OnBackKey()
	{
		if (CategoryMenu != null && CategoryMenu.gameObject.activeInHierarchy)
		{
			CategoryMenu.OnBackKey();
		}
	}

	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();

		if (CategoryMenu != null && CategoryMenu.gameObject.activeInHierarchy)
		{
			list.AddRange(CategoryMenu.GetFocusObjList());
		}

		foreach (var bar in m_questBarList)
		{
			list.Add(bar.gameObject);
		}

		if (m_questDetailMenu != null && m_questDetailMenu.gameObject.activeInHierarchy)
		{
			list.AddRange(m_questDetailMenu.GetFocusObjList());
		}

		return list;
	}

	//NewLabelのNEWを全てOFF
	void NewLabelOFF()
	{
		foreach (var bar in m_questBarList)
		{
			bar.IsNew = false;
		}
	}

	QuestUtilInfo.OrderCategory m_category;

	/// <summary>
	/// Assigned from outside; only read here for focus and back-key handling.
	/// </summary>
	public QuestOrderCategoryMenu CategoryMenu { private get; set; }

	List<QuestBar> m_questBarList = new List<QuestBar>();

	/// <summary>
	/// True only while the placeholder bar is in m_questBarList; DeleteBar reads it to remove
	/// everything.
	/// </summary>
	bool hasEmptyBar = false;
	GameObject m_barPrefab = null;

	UIFocusableComponent m_FocusCom = null;

	QuestClearInfo[] m_questClearInfo = null;
	/// <summary>
	/// Set from outside and passed to the detail menu with every selection.
	/// </summary>
	public QuestClearInfo[] QuestClearInfo
	{
		private get { return m_questClearInfo; }
		set { m_questClearInfo = value; }
	}

	List<QuestListMenuItem> listMenuItems;

	/// <summary>
	/// Each inner list holds the quests of one genre, filled by CreateGenreList.
	/// </summary>
	List<List<QuestListMenuItem>> genreListMenuItems = new List<List<QuestListMenuItem>>();

	public string LastSelectedGenreName { get; private set; }

	/// <summary>
	/// Index into m_questBarList of the last clicked bar, or -1 when nothing is selected.
	/// </summary>
	public int LastSelectedQuestIndex { get; private set; }

	GameObject m_questDetailObj = null;
	QuestDetailMenu m_questDetailMenu = null;

    //チュートリアルの誘導指
    GameObject tutorialGuideFingerObject = null;

	Action<QuestBar> onSelectQuestCallback;

	Action<QuestBar> onSelectGenreCallback;

	Action<QuestBar> onSelectMapQuestCallback;

	Action<QuestBar> onSelectReportQuestCallback;
}
