/*
 * Shows one category's achievements as a paged list of ten reusable bars, with a filter button
 * that cycles through all, not cleared and cleared entries. Create builds the panel, Awake pools
 * the bars and sets up focus, and Init loads the list from AchievementManager. Each filter change
 * goes through CategorySort to InfoUpdate(list), which sorts the entries, resets to page 1 and
 * redraws through UpdateBar; UpdateBar then rebuilds the focus links. Clicking a bar hides this
 * panel and opens an AchievementCategory, whose result closes this panel, reloads and reshows it,
 * or just reshows it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using AchievementInfo = AchievementManager.AchievementInfo;

public class AchievementResult : UiPanelControl
{
	// info overview
	[SerializeField] UILabel m_TitleLabel;
	[SerializeField] UILabel m_CategoryButtonLabel;
	[SerializeField] UILabel m_BackButtonLabel;
	[SerializeField] ScrollBarPanel_lambda m_ScrollBarPanel;

	// achieve info bars
	[SerializeField] BarPageControl m_BarPageCtrl = null;
	/// <summary>
	/// Both the size of the bar pool and the page size, so page n shows entries (n-1)*10 through
	/// (n-1)*10+9.
	/// </summary>
	private readonly int MAX_BAR_COUNT = 10;
	/// <summary>
	/// Index of the last active bar on the current page, or -1 when the page shows nothing;
	/// UpdateLinks uses it to pick a focus target.
	/// </summary>
	private int m_ActiveMax = -1;
	private List<AchievementBar> m_BarList;
	private GameObject m_BarPrefab;

	/// <summary>
	/// Indexed by m_CategoryIndex, which CategorySort maps to 0 = all entries, 1 = not cleared, 2 =
	/// cleared.
	/// </summary>
	private string[] m_CategoryNames =
	{
		StringTable.GetStringTable (StringTable.TableData.INFO_TITLE_ACHIEVEMENT_CATEGORY_ALL),
		StringTable.GetStringTable (StringTable.TableData.INFO_TITLE_ACHIEVEMENT_CATEGORY_NON),
		StringTable.GetStringTable (StringTable.TableData.INFO_TITLE_ACHIEVEMENT_CATEGORY_LOCK)
	};

	/// <summary>
	/// Unfiltered list for the current category; m_SelectList holds the filtered and sorted copy
	/// that the bars show.
	/// </summary>
	private List<AchievementInfo> m_AchievementInfoList;
	private List<AchievementInfo> m_SelectList;
	private AchievementBar m_SelectBar;
	private string m_CategoryName;

	private int m_CategoryIndex = 0;

	/// <summary>
	/// achive_no of the last opened entry, so UpdateBar can highlight its bar again after a redraw.
	/// </summary>
	private int m_SelectAchieveNo;

	private UIFocusableComponent m_FocusCom;

	private System.Action<GameConstants.WindowResult> m_Result;

	/// <summary>
	/// Init runs after instantiation and uses the bar pool and focus component that Awake prepares.
	/// </summary>
	static public AchievementResult Create(System.Action<GameConstants.WindowResult> res, string in_category_name)
	{
		var instance = CommonApiBase.CreateUi("Achievement/AchievementResult", "AchievementResult").GetComponent<AchievementResult>();
		instance.Init(res, in_category_name);

		return instance;
	}
	private void Init(System.Action<GameConstants.WindowResult> res, string in_category_name)
	{
		m_Result = res;

		m_CategoryName = in_category_name;
		m_TitleLabel.text = m_CategoryName;

		// A null result is replaced by an empty list so that Count and FindAll in later steps
		// still work.
		m_AchievementInfoList = AchievementManager.m_inst.GetAchievementInfoList(m_CategoryName);
		if (m_AchievementInfoList == null) {
			m_AchievementInfoList = new List<AchievementInfo>();
		}
		InfoUpdate(m_AchievementInfoList);
	}

	/// <summary>
	/// Changes only the title and the name used by the next reload; the shown list stays as it is.
	/// </summary>
	public void SetCategoryName(string in_name)
	{
		m_CategoryName = in_name;
		m_TitleLabel.text = in_name;
	}

	protected override void Awake()
	{
		base.Awake();

		m_AchievementInfoList = new List<AchievementInfo>();
		m_BarList = new List<AchievementBar>();

		m_BarPrefab = (GameObject)Resources.Load("AchievementBar");

		m_CategoryButtonLabel.text = m_CategoryNames[0];
		m_BackButtonLabel.text = StringTable.GetStringTable (StringTable.TableData.INFO_TITLE_ACHIEVEMENT_BACK);

		UIManager.MainUIVisible = false;

		CreateBar();

		// Page changes redraw the bars, and bar clicks from the scroll panel open the detail
		// window.
		m_BarPageCtrl.UpdateFunc = (int page) => { UpdateBar(page); };
		m_ScrollBarPanel.BarClickFunc = (GameObject bar) => { ClickBar(bar); };

		SetFocus ();
	}

	/// <summary>
	/// Waits for the server list refresh, then fetches the list again and calls CategorySort, which
	/// reapplies the current filter and sort order and redraws the bars.
	/// </summary>
	IEnumerator InfoUpdate ()
	{
		CommonUtilBase.CreateConnectDialog ();

		yield return AchievementManager.m_inst.ListUpdate();

		m_AchievementInfoList = AchievementManager.m_inst.GetAchievementInfoList(m_CategoryName);
		if (m_AchievementInfoList == null) {
			m_AchievementInfoList = new List<AchievementInfo>();
		}

		// Gives UpdateBar a list to draw right away; CategorySort replaces it with the filtered
		// and sorted list straight afterwards.
		m_SelectList = m_AchievementInfoList;

		m_BarPageCtrl.CalcMaxPage (m_AchievementInfoList.Count, MAX_BAR_COUNT);
		m_BarPageCtrl.NowPage = 1;

		UpdateBar (m_BarPageCtrl.NowPage);

		CategorySort ();

		CommonUtilBase.DeleteConnectDialog ();
	}

	// 報酬未受け取り、未達成、報酬受け取り済みの順でソート
	private List<AchievementInfo> AchieveListSort (List<AchievementInfo> list)
	{
		// Groups entries in order: cleared with reward not yet gained, then not cleared, then
		// received, each group keeping its input order; for example, [A received, B not cleared, C
		// not gained] becomes [C, B, A]. A cleared entry whose clearInfo is null is put in no
		// group.
		List<AchievementInfo> sortList = new List<AchievementInfo> ();
		List<AchievementInfo> NotClear = new List<AchievementInfo> ();
		List<AchievementInfo> Recieved = new List<AchievementInfo> ();

		for (int i = 0; i < list.Count; i++) {
			if (list [i].isClear) {
				if (list [i].clearInfo != null) {
					if (list [i].clearInfo.Value.gained == false) {
						sortList.Add (list [i]);
					} else {
						Recieved.Add (list [i]);
					}
				}
			} else {
				NotClear.Add (list [i]);
			}
		}

		sortList.AddRange (NotClear);
		sortList.AddRange (Recieved);

		return sortList;
	}

	private void InfoUpdate(List<AchievementInfo> list)
	{
		CommonUtilBase.CreateConnectDialog();

		m_SelectList = list;
		// AchieveListSort returns a new list, so the list passed in keeps its order.
		m_SelectList = AchieveListSort(m_SelectList);

		m_BarPageCtrl.CalcMaxPage (m_SelectList.Count, MAX_BAR_COUNT);

		m_BarPageCtrl.NowPage = 1;
		UpdateBar (m_BarPageCtrl.NowPage);

		// Turns on the collider of the category button, so the filter button can take clicks once
		// the list is drawn.
		m_CategoryButtonLabel.transform.parent.GetComponent<Collider> ().enabled = true;
		CommonUtilBase.DeleteConnectDialog ();
	}

	/// <summary>
	/// Builds all ten bars once as inactive objects; UpdateBar reuses them for every page instead
	/// of creating new ones.
	/// </summary>
	private void CreateBar()
	{
		var bar = default(AchievementBar);

		for (int i = 0; i < MAX_BAR_COUNT; i++)
		{
			bar = CommonApiBase.CreatePreUI(m_BarPrefab, m_ScrollBarPanel.BarRoot.transform).GetComponent<AchievementBar>();
			m_ScrollBarPanel.AddBar(bar.gameObject);
			bar.gameObject.SetActive(false);

			m_BarList.Add(bar);
		}

		m_ScrollBarPanel.BarRoot.Reposition();
	}

	private void UpdateBar(int nowPage)
	{
		// Example: 23 entries on page 3 give index 20, so bars 0–2 show entries 20–22, bars 3–9
		// are hidden, and m_ActiveMax ends at 2.
		int index = (nowPage - 1) * MAX_BAR_COUNT;

		m_ActiveMax = -1;

		for (int i = 0; i < MAX_BAR_COUNT; i++)
		{
			if (index + i < m_SelectList.Count)
			{
				m_BarList[i].gameObject.SetActive(true);
				m_BarList[i].AchiveInfo = m_SelectList[index + i];
				m_BarList[i].AchiveName = m_BarList[i].AchiveInfo.element.name;
				m_BarList[i].ClearFlag = m_BarList[i].AchiveInfo.isClear;

				// Highlights the bar of the last opened entry and clears the highlight on the bar
				// that had it before.
				if (m_SelectAchieveNo == m_BarList[i].AchiveInfo.element.achive_no)
				{
					if (m_SelectBar != null)
					{
						m_SelectBar.ChangeColor(false);
					}

					m_BarList[i].ChangeColor(true);
					m_SelectBar = m_BarList[i];
				}
				else
				{
					m_BarList[i].ChangeColor(false);
				}

				m_ActiveMax = i;
			}
			else
			{
				m_BarList[i].gameObject.SetActive(false);
			}
		}

		m_ScrollBarPanel.ScrollReset();
		UpdateLinks ();
	}

	private void ClickBar(GameObject obj)
	{
		var a_bar = obj.GetComponent<AchievementBar>();

		if (m_SelectBar != null)
		{
			m_SelectBar.ChangeColor(false);
		}

		a_bar.ChangeColor(true);
		m_SelectBar = a_bar;

		SelectExec(a_bar.AchiveInfo);
	}

	/// <summary>
	/// Stores the entry number, hides this panel and opens the detail window. None reloads the list
	/// from the server, while Cancel and Close only show this panel again.
	/// </summary>
	public AchievementCategory SelectExec(AchievementInfo info)
	{
		m_SelectAchieveNo = info.element.achive_no;
		this.gameObject.SetActive(false);

		AchievementCategory category = AchievementCategory.Create(((res) => {
			if (res == GameConstants.WindowResult.OK)
			{
				Close(GameConstants.WindowResult.OK);
			}
			else if (res == GameConstants.WindowResult.None)
			{
				// The panel is made active first, because Unity cannot start a coroutine on an
				// inactive object.
				this.gameObject.SetActive(true);
				StartCoroutine(InfoUpdate());
			}
			else if (res == GameConstants.WindowResult.Cancel || res == GameConstants.WindowResult.Close)
			{
				this.gameObject.SetActive(true);
			}

		}), info);

		return category;
	}

	private void CategoryChange()
	{
		// Cycles the index 0→1→2→0.
		m_CategoryIndex++;

		if (m_CategoryIndex >= m_CategoryNames.Length)
		{
			m_CategoryIndex = 0;
		}

		m_CategoryButtonLabel.text = m_CategoryNames [m_CategoryIndex];

		CategorySort ();
	}

	private void CategorySort()
	{
		// Filters always start from the full list, so switching filters never loses entries.
		if (m_CategoryIndex == 0) {
			InfoUpdate (m_AchievementInfoList);
		} else if (m_CategoryIndex == 1) {
			List <AchievementInfo> list = m_AchievementInfoList.FindAll ((info) => !info.isClear);
			InfoUpdate (list);
		} else {
			List<AchievementInfo> list = m_AchievementInfoList.FindAll ((info) => info.isClear);
			InfoUpdate (list);
		}
	}

	public override void OnChildClick(GameObject component)
	{
		string name = component.name;

		if (name != null)
		{
			if (name == "Back")
			{
				Close(GameConstants.WindowResult.Cancel);
			}
			else if (name == "CategoryButton")
			{
				CategoryChange();
			}
		}
	}

	public override void OnBackKey()
	{
		// The back key is ignored while an overlay panel is open.
		if (OverlayUiPanelControl.isExist)
		{
			return;
		}

		Close(GameConstants.WindowResult.Cancel);
	}

	private void Close(GameConstants.WindowResult windowResult)
	{
		// The caller gets the result before this object is destroyed.
		m_Result(windowResult);

		DestroyImmediate(this.gameObject);
	}

	private void SetFocus()
	{
		// Create or Set
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.HORIZONTAL, this.gameObject);
		// Left and right movement comes only from the link entries that UpdateLinks adds.
		m_FocusCom.disableDefaultLRMove = true;
		m_FocusCom.SetCancelButtonChange(m_BackButtonLabel.transform.parent.gameObject);
	}

	private void UpdateLinks ()
	{
		// Update informations
		m_FocusCom.SetParts (GetFocusObjList (), false);
		m_FocusCom.ResetItemLinkElem();

		// Add Item Links
		List<GameObject> list = m_BarPageCtrl.GetFocusObjList ();

		// Expects the page control to return at least three focus objects.
		GameObject g1 = list [0];
		GameObject g2 = list [1];
		GameObject g3 = list [2];
		GameObject g4 = m_BarList [0].gameObject;
		GameObject g5;
		GameObject g6;
		GameObject g7 = m_CategoryButtonLabel.transform.parent.gameObject;
		GameObject g8 = m_BackButtonLabel.transform.parent.gameObject;

		// g6 is the last visible bar, or the category button when the page is empty.
		if (m_ActiveMax != -1) {
			g5 = m_BarList [m_ActiveMax].gameObject;
		} else {
			g5 = null;
		}
		if (g5 != null) {
			g6 = g5;
		} else {
			g6 = g7;
		}

		// 各インスペクタのLinkオブジェクトがnullだとエラーになるので、上記措置を行う
		List<UIFocusableItemLinkElem> focusableList = new List<UIFocusableItemLinkElem> ();

		// There are link entries for the back button, the category button and the three
		// page-control objects. Because the page-control entries go to g6, they always lead to a
		// visible target.
		focusableList.Add (new UIFocusableItemLinkElem (g8, g1, g7, null, null));
		focusableList.Add (new UIFocusableItemLinkElem (g7, g8, g4, null, null));

		focusableList.Add (new UIFocusableItemLinkElem (g1, g6, g8, g2, null));
		focusableList.Add (new UIFocusableItemLinkElem (g2, g6, g8, g3, g1));
		focusableList.Add (new UIFocusableItemLinkElem (g3, g6, g8, null, g2));

		for (int i = 0; i < focusableList.Count; i++) {
			m_FocusCom.AddItemLinkElem (focusableList [i]);
		}
	}

	/// <summary>
	/// The order is the category button, all ten bars including hidden ones, the page-control
	/// objects, and then the back button.
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject> ();

		list.Add (m_CategoryButtonLabel.transform.parent.gameObject);

		foreach (AchievementBar bar in m_BarList) {
			list.Add (bar.gameObject);
		}

		List<GameObject> sprite = m_BarPageCtrl.GetFocusObjList ();

		list.AddRange (sprite);

		list.Add (m_BackButtonLabel.transform.parent.gameObject);

		return list;
	}
}
