/*
 * Builds a login bonus panel with two views: a list of daily reward bars and a paged grid of
 * total-login reward chips. Awake fills the fixed labels, resolves an optional help book and loads
 * both prefabs. The Start coroutine then fetches the daily info and builds the bars, fetches the
 * total info and builds the chip grid, wires controller focus links, and opens on the daily view.
 * ChangeMode swaps the visible root and message text, and TotalLogin_ChangePage refills the shared
 * chip array for one page. Closing by button or back key restores the main UI and destroys the
 * panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoginBonus : UiPanelControl
{
	/// <summary>
	/// Selects which of the two sub-views ChangeMode shows.
	/// </summary>
	private enum Mode
	{
		LoginContinue,
		LoginTotal
	}

	[SerializeField]
	private UILabel m_LeftTitleLabel;

	[SerializeField]
	private UILabel m_RightTitleLabel;

	[SerializeField]
	private UILabel m_CloseButtonLabel;

	[SerializeField]
	private UILabel m_LoginContinueButtonLabel;

	[SerializeField]
	private UILabel m_LoginTotalButtonLabel;

	[SerializeField]
	private UILabel m_MessageLabel;

	[SerializeField]
	private UISprite m_MessageFrameSp;

	[SerializeField]
	private UISprite m_LoginContinueButtonSp;

	[SerializeField]
	private UISprite m_LoginTotalButtonSp;

	[SerializeField]
	private GameObject m_LoginContinueRootObj;

	[SerializeField]
	private ScrollBarPanel_lambda m_ScrollBarPanel;

	[SerializeField]
	private GameObject m_LoginTotalRootObj;

	[SerializeField]
	private BarPageControl m_BarPageCtrl;

	[SerializeField]
	private UIGrid m_Grid;

	[SerializeField]
	private GameObject m_helpBookButton;

	/// <summary>
	/// Tint for the active mode button; ChangeMode first resets both buttons to DEFAULT_COLOR and
	/// then tints only one.
	/// </summary>
	private readonly Color32 SELECT_COLOR = new Color32(84, byte.MaxValue, 0, byte.MaxValue);

	private readonly Color DEFAULT_COLOR = Color.white;

	/// <summary>
	/// Six columns by five lines gives 30 chips, and m_Chips.Length, this product, is the page size
	/// in all page arithmetic.
	/// </summary>
	private readonly int TOTAL_LOGIN_LIST_COLUMN = 6;

	private readonly int TOTAL_LOGIN_LIST_LINE = 5;

	/// <summary>
	/// Minimum page count; LoadTotalLogin only raises it when the final configured day needs more
	/// pages.
	/// </summary>
	private readonly int TOTAL_LOGIN_PAGE_MAX = 12;

	/// <summary>
	/// Local Y scale given to the message frame in each mode.
	/// </summary>
	private readonly float LOGIN_CONTINUE_MESSAGE_BAR_SIZE = 180f;

	private readonly float LOGIN_TOTAL_MESSAGE_BAR_SIZE = 150f;

	private Mode m_SelectMode;

	/// <summary>
	/// One slot per daily reward day, 1 to 7; a slot stays null when no bonus is configured for
	/// that day.
	/// </summary>
	private GameObject[] m_RewardBars = new GameObject[7];

	private GameObject m_BarPrefab;

	private GameObject m_ChipPrefab;

	private LoginBonusTotalChip[] m_Chips;

	/// <summary>
	/// In-cycle count from GetTotalGainCount, later capped to the last displayable day; the raw
	/// server count below is kept for the cycle arithmetic.
	/// </summary>
	private int m_TotalLoginGainCnt;

	private int m_RawTotalLoginGainCnt;

	private bool m_Is2ndCycle;

	/// <summary>
	/// True while a chip's message window is open, so OnBackKey ignores back; the window's callback
	/// clears it.
	/// </summary>
	private bool m_backEventSkip;

	private UIFocusableComponent m_FocusCom;

	private HelpBookElement helpBookElement;

	protected override void Awake()
	{
		base.Awake();
		// Hides the main UI while the panel is open; both close paths set it back to true.
		UIManager.MainUIVisible = false;
		m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.SYS_LOGIN_BONUS_TITLE);
		m_RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.SYS_COMMON_WINDOW_TITLE);
		m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COM_BUTTON_CLOSE);
		m_LoginContinueButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SYS_LOGIN_CONTINUE_BUTTON);
		m_LoginTotalButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SYS_LOGIN_TOTAL_BUTTON);
		m_MessageLabel.text = StringTable.GetStringTable(StringTable.TableData.SYS_LOGIN_MESSAGE);
		// The help button stays visible only when an invite entry exists, is enabled and its help
		// book id resolves to an element.
		ContentInviteElement? contentInviteElement = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.LoginBonus);
		if (contentInviteElement.HasValue)
		{
			ContentInviteElement value = contentInviteElement.Value;
			if (value.isEnable)
			{
				helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(contentInviteElement.Value.help_book_id);
			}
		}
		if (helpBookElement == null)
		{
			m_helpBookButton.SetActive(false);
		}
		// Loaded once here; LoadTotalLogin exits early when the chip prefab failed to load.
		m_BarPrefab = (GameObject)Resources.Load(Def.CommonUI_Bonus_ScrollBar);
		m_ChipPrefab = (GameObject)Resources.Load(Def.GAMEOBJECT_LOGIN_BONUS_TOTAL_CHIP_PREFAB);
	}

	/// <summary>
	/// The order matters: SetFocus reads m_RewardBars and m_Chips, so it runs only after both
	/// loaders have finished their server calls.
	/// </summary>
	private IEnumerator Start()
	{
		// Keeps the total view hidden while loading; ChangeMode later sets both roots explicitly.
		m_LoginTotalRootObj.SetActive(false);
		yield return InfoUpdate();
		yield return LoadTotalLogin();
		SetFocus();
		ChangeMode(Mode.LoginContinue);
	}

	private IEnumerator InfoUpdate()
	{
		// The connect dialog spans the request and the bar building and is removed at the end.
		CommonUtilBase.CreateConnectDialog();
		int totalGain = 0;
		// Only the gain value is kept; if the callback never runs, totalGain stays 0 and no day is
		// marked received.
		yield return CommonApi.EverydayLoginGetInfoStart(delegate(int gain, int login)
		{
			totalGain = gain;
		});
		int gainCount = LoginBonusUtil.GetGainCount(totalGain);
		for (int i = 0; i < m_RewardBars.Length; i++)
		{
			// Days are 1-based here; a day whose bonus id is 0 or less gets no bar.
			int everyday_login_bonus = GlobalResources.GLOBAL_RESOURCES.constData.GetEverydayLoginBonus(i + 1);
			if (everyday_login_bonus > 0)
			{
				ItemElement data = GlobalResources.GLOBAL_RESOURCES.itemData.find(everyday_login_bonus);
				GameObject _object = CommonApiBase.CreatePreUI(m_BarPrefab, m_ScrollBarPanel.BarRoot.transform);
				// A day counts as already received once the gain count has reached it. With gainCount =
				// 3, days 1 to 3 are marked and days 4 to 7 are not.
				bool received = gainCount >= i + 1;
				LoginRewardBar component = _object.GetComponent<LoginRewardBar>();
				// Each bar shows its day number, item name and a quantity of 1.
				component.SetInfo(i + 1, data.jpName, 1, received);
				m_RewardBars[i] = _object;
				if (_object != null)
				{
					m_ScrollBarPanel.AddBar(_object);
				}
			}
		}
		m_ScrollBarPanel.ScrollReset();
		CommonUtilBase.DeleteConnectDialog();
	}

	private IEnumerator LoadTotalLogin()
	{
		if (m_ChipPrefab == null)
		{
			yield break;
		}
		CommonUtilBase.CreateConnectDialog();
		// Defaults that hold if the callback does not run: count 1, first cycle.
		m_TotalLoginGainCnt = 1;
		m_RawTotalLoginGainCnt = 1;
		m_Is2ndCycle = false;
		yield return CommonApi.TotalLoginGetInfoStart(delegate(int gain_count, int login_count)
		{
			m_TotalLoginGainCnt = LoginBonusUtil.GetTotalGainCount(gain_count);
			m_RawTotalLoginGainCnt = gain_count;
			m_Is2ndCycle = LoginBonusUtil.Is2ndCycle(m_RawTotalLoginGainCnt);
		});
		CommonUtilBase.DeleteConnectDialog();
		// Thirty chips are created once and reused for every page; each gets a UiComponentControl
		// so its clicks reach OnChildClick.
		m_Chips = new LoginBonusTotalChip[TOTAL_LOGIN_LIST_COLUMN * TOTAL_LOGIN_LIST_LINE];
		for (int i = 0; i < m_Chips.Length; i++)
		{
			GameObject obj = CommonApiBase.CreatePreUI(m_ChipPrefab, m_Grid.transform);
			if (obj != null)
			{
				obj.AddComponent<UiComponentControl>().panelControll = this;
				m_Chips[i] = obj.GetComponent<LoginBonusTotalChip>();
			}
		}
		m_Grid.maxPerLine = TOTAL_LOGIN_LIST_COLUMN;
		m_Grid.Reposition();
		m_BarPageCtrl.MaxPage = TOTAL_LOGIN_PAGE_MAX;
		LoginBonussElement loginBonussElement = GlobalResources.GLOBAL_RESOURCES.loginBonussData.getFinalDay();
		if (loginBonussElement != null)
		{
			// Widens the page count so the last configured day fits. It rounds up, so a final day
			// of 400 gives 14 pages. A final day of 395 also gives 14 pages, so no configured day
			// is dropped.
			int finalDayPageCount = (loginBonussElement.day + m_Chips.Length - 1) / m_Chips.Length;
			if (m_BarPageCtrl.MaxPage < finalDayPageCount)
			{
				m_BarPageCtrl.MaxPage = finalDayPageCount;
			}
		}
		// With 12 pages and 30 chips the last displayable day is 360; a larger count is capped so
		// the start page stays in range.
		int lastDisplayableDay = m_BarPageCtrl.MaxPage * m_Chips.Length;
		if (m_TotalLoginGainCnt > lastDisplayableDay)
		{
			m_TotalLoginGainCnt = lastDisplayableDay;
		}
		// The page control calls back with the chosen page number.
		m_BarPageCtrl.UpdateFunc = delegate(int selectPage)
		{
			TotalLogin_ChangePage(selectPage);
		};
		// Opens on the page holding the count: 31 / 30 rounds up to page 2, while 30 stays on page
		// 1.
		int _page = Mathf.CeilToInt((float)m_TotalLoginGainCnt / (float)m_Chips.Length);
		TotalLogin_ChangePage(_page);
	}

	private void TotalLogin_ChangePage(int _page)
	{
		// Clamped to 1 to MaxPage, so a count of 0, which gives page 0, shows page 1.
		_page = Mathf.Clamp(_page, 1, m_BarPageCtrl.MaxPage);
		m_BarPageCtrl.NowPage = _page;
		int passedCycles = 0;
		if (m_Is2ndCycle)
		{
			// Counts how many full reward cycles have passed, so the shown day numbers keep rising
			// past the final day. With a final day of 100 and a raw count of 150, passedCycles = 1 and
			// chip day 50 displays as 150. The subtraction of 1 keeps an exact multiple, such as
			// 100, in the current cycle.
			passedCycles = Mathf.FloorToInt((m_RawTotalLoginGainCnt - 1) / LoginBonusUtil.GetFinalDay());
		}
		for (int i = 0; i < m_Chips.Length; i++)
		{
			// Day of chip i within the cycle: on page 2, chip 0 is day 31.
			int inCycleDay = (_page - 1) * m_Chips.Length + (i + 1);
			m_Chips[i].Day = inCycleDay + passedCycles * LoginBonusUtil.GetFinalDay();
			// Highlights the day after the count, the next one to receive: with a count of 5, day
			// 6 is selected.
			m_Chips[i].Select_Set(inCycleDay == m_TotalLoginGainCnt + 1);
			// The table lookup uses the in-cycle day inCycleDay, not the displayed Day.
			LoginBonussElement data = GlobalResources.GLOBAL_RESOURCES.loginBonussData.find(inCycleDay);
			m_Chips[i].SetBonusInfo(data, inCycleDay, m_TotalLoginGainCnt, m_Is2ndCycle);
		}
	}

	private void ChangeMode(Mode _mode)
	{
		m_SelectMode = _mode;
		m_LoginContinueRootObj.SetActive(false);
		m_LoginTotalRootObj.SetActive(false);
		m_LoginContinueButtonSp.color = DEFAULT_COLOR;
		m_LoginTotalButtonSp.color = DEFAULT_COLOR;
		switch (m_SelectMode)
		{
		case Mode.LoginContinue:
			m_LoginContinueRootObj.SetActive(true);
			m_LoginContinueButtonSp.color = SELECT_COLOR;
			m_MessageFrameSp.transform.SetLocalScaleY(LOGIN_CONTINUE_MESSAGE_BAR_SIZE);
			m_RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.SYS_COMMON_WINDOW_TITLE);
			m_MessageLabel.text = StringTable.GetStringTable(StringTable.TableData.SYS_LOGIN_MESSAGE);
			break;
		case Mode.LoginTotal:
		{
			m_LoginTotalRootObj.SetActive(true);
			m_LoginTotalButtonSp.color = SELECT_COLOR;
			m_MessageFrameSp.transform.SetLocalScaleY(LOGIN_TOTAL_MESSAGE_BAR_SIZE);
			// Entering the total view always jumps back to the page holding the count, dropping
			// any page browsed before.
			int _page = Mathf.CeilToInt((float)m_TotalLoginGainCnt / (float)m_Chips.Length);
			TotalLogin_ChangePage(_page);
			m_RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.SYS_COMMON_WINDOW_LOGIN_TOTAL_LOGIN);
			m_MessageLabel.text = StringTable.GetStringTable(StringTable.TableData.SYS_LOGIN_TOTAL_MESSAGE) + "\n" + StringTable.GetStringTable(StringTable.TableData.SYS_LOGIN_TOTAL_DETAIL_MESSAGE);
			break;
		}
		}
	}

	/// <summary>
	/// Looks up the bonus item for the day given by gainCount and shows a yellow inform text;
	/// returns without a message when that day has no configured bonus.
	/// </summary>
	public static void ShowBornusMessage(int total_gain)
	{
		int gainCount = LoginBonusUtil.GetGainCount(total_gain);
		int everydayLoginBonus = GlobalResources.GLOBAL_RESOURCES.constData.GetEverydayLoginBonus(gainCount);
		if (everydayLoginBonus <= 0)
		{
			return;
		}
		ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(everydayLoginBonus);
		// The label key is built by appending gainCount + 2 to "COM_ITEM".
		string text = StringTable.StringTableGetValue("COM_ITEM" + (gainCount + 2));
		string stringTable = StringTable.GetStringTable(StringTable.TableData.SYS_LOGIN_BONUS_TEXT_PART_1);
		string stringTable2 = StringTable.GetStringTable(StringTable.TableData.SYS_LOGIN_BONUS_TEXT_PART_2);
		object[] obj = new object[8]
		{
			text,
			stringTable,
			"\u30bb\u30eb",
			itemElement.jpName,
			"\u2061\uff1a\u00d7",
			1,
			"\u30bb\u30eb",
			stringTable2
		};
		// Concat joins the parts in order, and the integer 1 is written as text.
		string message = string.Concat(obj);
		UGUI.InformTextWindow.ShowText(message, false, Color.yellow);
	}

	/// <summary>
	/// Dispatches on the clicked object's name; any other object carrying a LoginBonusTotalChip
	/// opens that chip's message window.
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		string name = component.name;
		if (name == "surface")
		{
			ChangeMode(Mode.LoginTotal);
		}
		else if (name == "reverse")
		{
			ChangeMode(Mode.LoginContinue);
		}
		else if (name == "closeButton_buttonScript")
		{
			UIManager.MainUIVisible = true;
			Object.DestroyImmediate(base.gameObject);
		}
		else if (name == "help_menu")
		{
			OnClickHelpBook();
		}
		else if (component != null)
		{
			LoginBonusTotalChip chip = component.GetComponent<LoginBonusTotalChip>();
			if (chip != null)
			{
				// The back key stays suppressed until the window's completion callback clears the
				// flag.
				StartCoroutine(chip.OpenLoginBonusMessageWindow(delegate
				{
					m_backEventSkip = false;
				}));
				m_backEventSkip = true;
			}
		}
	}

	private void OnClickHelpBook()
	{
		if (!(helpBookElement == null))
		{
			// The panel is hidden while help content runs, and the callback passed to Create shows
			// it again.
			this.gameObject.SetActive(false);
			HelpContentExec helpContentExec = HelpContentExec.Create(delegate
			{
				this.gameObject.SetActive(true);
			}, helpBookElement);
		}
	}

	public override void OnBackKey()
	{
		if (m_backEventSkip)
		{
			return;
		}
		UIManager.MainUIVisible = true;
		Object.DestroyImmediate(base.gameObject);
	}

	private void SetFocus()
	{
		List<GameObject> focusObjList = GetFocusObjList();
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(focusObjList.ToArray(), UIFocusableComponent.OperationMode.NORMAL, base.gameObject);
		// Cancel moves the selection to the close button's parent object.
		m_FocusCom.onCancelKeyAction = delegate
		{
			m_FocusCom.SelectObject(m_CloseButtonLabel.transform.parent.gameObject, false);
		};
		List<UIFocusableItemLinkElem> list = new List<UIFocusableItemLinkElem>();
		int lastChipIndex = m_Chips.Length - 1;
		int upperLineCount = TOTAL_LOGIN_LIST_LINE / 2;
		int bandColumnCount = TOTAL_LOGIN_LIST_COLUMN / 3;
		GameObject closeObj = m_CloseButtonLabel.transform.parent.gameObject;
		GameObject totalButtonObj = m_LoginTotalButtonLabel.transform.parent.gameObject;
		for (int line = 0; line < TOTAL_LOGIN_LIST_LINE; line++)
		{
			for (int column = 0; column < TOTAL_LOGIN_LIST_COLUMN; column++)
			{
				int selfIndex = Mathf.Clamp(line * TOTAL_LOGIN_LIST_COLUMN + column, 0, lastChipIndex);
				int upIndex = Mathf.Clamp((line - 1) * TOTAL_LOGIN_LIST_COLUMN + column, 0, lastChipIndex);
				int downIndex = Mathf.Clamp((line + 1) * TOTAL_LOGIN_LIST_COLUMN + column, 0, lastChipIndex);
				int rightIndex = Mathf.Clamp(line * TOTAL_LOGIN_LIST_COLUMN + column + 1, 0, lastChipIndex);
				int leftIndex = Mathf.Clamp(line * TOTAL_LOGIN_LIST_COLUMN + column - 1, 0, lastChipIndex);
				GameObject self = m_Chips[selfIndex].gameObject;
				GameObject up = m_Chips[upIndex].gameObject;
				if (line == 0)
				{
					up = totalButtonObj;
				}
				GameObject down = m_Chips[downIndex].gameObject;
				if (line == TOTAL_LOGIN_LIST_LINE - 1)
				{
					if (column < bandColumnCount)
					{
						down = m_BarPageCtrl.LeftArrowObject;
					}
					else if (column < bandColumnCount * 2)
					{
						down = m_BarPageCtrl.PageInputObject;
					}
					else
					{
						down = m_BarPageCtrl.RightArrowObject;
					}
				}
				GameObject right = null;
				// The last column has no right neighbour.
				if (column != TOTAL_LOGIN_LIST_COLUMN - 1)
				{
					right = m_Chips[rightIndex].gameObject;
				}
				GameObject left = m_Chips[leftIndex].gameObject;
				if (column == 0)
				{
					left = ((line < upperLineCount) ? totalButtonObj : closeObj);
				}
				list.Add(new UIFocusableItemLinkElem(self, up, down, right, left));
			}
		}
		// Each page control links up to the first chip of its column band on the bottom line,
		// chips 24, 26 and 28, and down to the close button.
		int leftBandChip = Mathf.Clamp((TOTAL_LOGIN_LIST_LINE - 1) * TOTAL_LOGIN_LIST_COLUMN, 0, lastChipIndex);
		list.Add(new UIFocusableItemLinkElem(m_BarPageCtrl.LeftArrowObject, m_Chips[leftBandChip].gameObject, closeObj, m_BarPageCtrl.PageInputObject, closeObj));
		int middleBandChip = Mathf.Clamp((TOTAL_LOGIN_LIST_LINE - 1) * TOTAL_LOGIN_LIST_COLUMN + bandColumnCount, 0, lastChipIndex);
		list.Add(new UIFocusableItemLinkElem(m_BarPageCtrl.PageInputObject, m_Chips[middleBandChip].gameObject, closeObj, m_BarPageCtrl.RightArrowObject, m_BarPageCtrl.LeftArrowObject));
		int rightBandChip = Mathf.Clamp((TOTAL_LOGIN_LIST_LINE - 1) * TOTAL_LOGIN_LIST_COLUMN + bandColumnCount * 2, 0, lastChipIndex);
		list.Add(new UIFocusableItemLinkElem(m_BarPageCtrl.RightArrowObject, m_Chips[rightBandChip].gameObject, closeObj, closeObj, m_BarPageCtrl.PageInputObject));
		// From the close button, up and right lead to the left arrow; down and left have no
		// target.
		list.Add(new UIFocusableItemLinkElem(closeObj, m_BarPageCtrl.LeftArrowObject, null, m_BarPageCtrl.LeftArrowObject, null));
		for (int linkIndex = 0; linkIndex < list.Count; linkIndex++)
		{
			m_FocusCom.AddItemLinkElem(list[linkIndex]);
		}
	}

	/// <summary>
	/// Focus order: both mode buttons, the reward bars, the chips, the page control's objects, then
	/// the close button.
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.Add(m_LoginContinueButtonLabel.transform.parent.gameObject);
		list.Add(m_LoginTotalButtonLabel.transform.parent.gameObject);
		GameObject[] array = m_RewardBars;
		foreach (GameObject gameObject in array)
		{
			list.Add(gameObject);
		}
		for (int i = 0; i < m_Chips.Length; i++)
		{
			list.Add(m_Chips[i].gameObject);
		}
		list.AddRange(m_BarPageCtrl.GetFocusObjList());
		list.Add(m_CloseButtonLabel.transform.parent.gameObject);
		return list;
	}
}
