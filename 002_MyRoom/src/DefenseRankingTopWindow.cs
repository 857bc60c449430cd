/*
 * Drives a ranking window made of fixed labels, four buttons and a pool of reusable ranking bars,
 * and turns clicks into public UnityEvents for an outside controller to handle. Awake fills the
 * static label texts, builds the bar pool, routes the page control's updates to onUpdatePage and
 * sets up focus navigation, in that order, since the focus list reads the bars that CreateBar
 * makes. Callers then push data in through SetElements, SetCategory and SetWeek; the window holds
 * no ranking data beyond what each bar carries. Paging state lives in the BarPageControl, which
 * currentPage and maxPage only expose.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class DefenseRankingTopWindow : UiPanelControl
{
	public class ClickEvent : UnityEvent
	{
	}

	public class BarClickEvent : UnityEvent<DefenseElement, DefenseRankingResponsePacket>
	{
	}

	public class UpdatePageEvent : UnityEvent<int>
	{
	}

	[SerializeField]
	private UILabel _leftTitleLabel;

	[SerializeField]
	private UILabel _rightTitleLabel;

	[SerializeField]
	private UILabel _closeButtonLabel;

	[SerializeField]
	private UILabel _courseLabel;

	[SerializeField]
	private UILabel _courseValueLabel;

	[SerializeField]
	private UILabel _spanLabel;

	[SerializeField]
	private UILabel _spanValueLabel;

	[SerializeField]
	private UILabel _descriptionLabel;

	[SerializeField]
	private UILabel _descriptionButtonLabel;

	[SerializeField]
	private UILabel _roomNameLabel;

	[SerializeField]
	private UILabel _roomScoreLabel;

	[SerializeField]
	private GameObject _courseButton;

	[SerializeField]
	private GameObject _spanButton;

	[SerializeField]
	private GameObject _descriptionButton;

	[SerializeField]
	private GameObject _closeButton;

	[SerializeField]
	private UIGrid _barRoot;

	[SerializeField]
	private UIDraggablePanel _dragCom;

	[SerializeField]
	private BarPageControl _barPageControl;

	private ClickEvent _onClickClose = new ClickEvent();

	private ClickEvent _onClickWeek = new ClickEvent();

	private ClickEvent _onClickScale = new ClickEvent();

	private ClickEvent _onClickDetail = new ClickEvent();

	private BarClickEvent _onClickBar = new BarClickEvent();

	private UpdatePageEvent _onUpdatePage = new UpdatePageEvent();

	/// <summary>
	/// Size of the bar pool, so SetElements shows at most this many entries and ignores any extra
	/// elements.
	/// </summary>
	public virtual int MaxBarCount => 10;

	private UILabel leftTitleLabel => _leftTitleLabel;

	private UILabel rightTitleLabel => _rightTitleLabel;

	private UILabel closeButtonLabel => _closeButtonLabel;

	private UILabel courseLabel => _courseLabel;

	private UILabel courseValueLabel => _courseValueLabel;

	private UILabel spanLabel => _spanLabel;

	private UILabel spanValueLabel => _spanValueLabel;

	private UILabel descriptionLabel => _descriptionLabel;

	private UILabel descriptionButtonLabel => _descriptionButtonLabel;

	private UILabel roomNameLabel => _roomNameLabel;

	private UILabel roomScoreLabel => _roomScoreLabel;

	private GameObject courseButton => _courseButton;

	private GameObject spanButton => _spanButton;

	private GameObject descriptionButton => _descriptionButton;

	private GameObject closeButton => _closeButton;

	public ClickEvent onClickClose => _onClickClose;

	public ClickEvent onClickWeek => _onClickWeek;

	public ClickEvent onClickScale => _onClickScale;

	public ClickEvent onClickDetail => _onClickDetail;

	public BarClickEvent onClickBar => _onClickBar;

	public UpdatePageEvent onUpdatePage => _onUpdatePage;

	private UIGrid barRoot => _barRoot;

	private UIDraggablePanel dragCom => _dragCom;

	private BarPageControl barPageControl => _barPageControl;

	/// <summary>
	/// Filled once by CreateBar in Awake; the other methods index it up to MaxBarCount, so they
	/// must not run before Awake.
	/// </summary>
	private DefenseRankingKindBar[] roomBars { get; set; }

	public int currentPage
	{
		get
		{
			return barPageControl.NowPage;
		}
		set
		{
			barPageControl.NowPage = value;
		}
	}

	public int maxPage => barPageControl.MaxPage;

	/// <summary>
	/// The paging math is done entirely by BarPageControl, and both arguments are passed through
	/// unchanged; this window keeps no page count of its own.
	/// </summary>
	public void CalcMaxPage(int length, int barCount)
	{
		barPageControl.CalcMaxPage(length, barCount);
	}

	protected override void Awake()
	{
		base.Awake();
		leftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.DEFENSERANKINGWINDOW_TITLE);
		rightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.DEFENSERANKINGWINDOW_SUBTITLE);
		closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COM00_01_002);
		courseLabel.text = StringTable.GetStringTable(StringTable.TableData.DEFENSERANKINGWINDOW_COURSE);
		spanLabel.text = StringTable.GetStringTable(StringTable.TableData.DEFENSERANKINGWINDOW_SPAN);
		descriptionLabel.text = StringTable.GetStringTable(StringTable.TableData.DEFENSERANKINGWINDOW_CAPTION);
		descriptionButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COM00_03_001);
		roomNameLabel.text = StringTable.GetStringTable(StringTable.TableData.DEFENSERANKINGWINDOW_ROOM);
		roomScoreLabel.text = StringTable.GetStringTable(StringTable.TableData.DEFENSERANKINGWINDOW_POINT);
		// Bars must exist before SetFocus runs, because the focus list includes every pooled bar.
		CreateBar();
		// Page changes reported by the page control are re-raised as onUpdatePage, so listeners
		// subscribe to this window rather than to the page control.
		barPageControl.UpdateFunc = onUpdatePage.Invoke;
		SetFocus();
	}

	public override void OnBackKey()
	{
		// The back key behaves exactly like the close button.
		onClickClose.Invoke();
	}

	/// <summary>
	/// Only the four buttons are matched here; bar clicks arrive through each bar's own listener
	/// instead. The course button raises onClickScale and the span button raises onClickWeek.
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		if (component == closeButton)
		{
			onClickClose.Invoke();
		}
		else if (component == courseButton)
		{
			onClickScale.Invoke();
		}
		else if (component == spanButton)
		{
			onClickWeek.Invoke();
		}
		else if (component == descriptionButton)
		{
			onClickDetail.Invoke();
		}
	}

	private void CreateBar()
	{
		// One prefab is instantiated MaxBarCount times under the grid.
		GameObject original = (GameObject)Resources.Load("Prefabs/ProductScene/UI/DefenseRankingWindow/DefenseRankingKindBar");
		roomBars = new DefenseRankingKindBar[MaxBarCount];
		for (int num = 0; num < MaxBarCount; num++)
		{
			roomBars[num] = CommonApiBase.CreatePreUI(original, barRoot.transform).GetComponent<DefenseRankingKindBar>();
			// Bars start hidden and only appear once SetElements gives them data.
			roomBars[num].gameObject.SetActive(value: false);
			// Each bar's click is forwarded with its element and packet, so listeners get the data
			// without needing to know which bar was clicked.
			roomBars[num].onClick.AddListener(onClickBar.Invoke);
		}
	}

	/// <summary>
	/// Clears and hides every bar, the same reset SetElements applies to unused slots, but without
	/// repositioning the grid or resetting the scroll.
	/// </summary>
	public void DisableBars()
	{
		int num = 0;
		while (true)
		{
			if (num >= MaxBarCount)
			{
				return;
			}
			DefenseRankingKindBar defenseRankingKindBar = roomBars[num];
			defenseRankingKindBar.element = null;
			defenseRankingKindBar.packet = null;
			defenseRankingKindBar.gameObject.SetActive(value: false);
			num++;
		}
	}

	/// <summary>
	/// Fills bars in order; with 3 elements and 10 bars, bars 0 to 2 are shown with data and bars 3
	/// to 9 are cleared and hidden. An empty array hides every bar.
	/// </summary>
	public void SetElements(KeyValuePair<DefenseElement, DefenseRankingResponsePacket>[] elements)
	{
		int num;
		DefenseRankingKindBar defenseRankingKindBar;
		for (num = 0; num < MaxBarCount; num++)
		{
			defenseRankingKindBar = roomBars[num];
			if (num < elements.Length)
			{
				defenseRankingKindBar.gameObject.SetActive(value: true);
				defenseRankingKindBar.element = elements[num].Key;
				defenseRankingKindBar.packet = elements[num].Value;
				continue;
			}
			// Clearing element and packet means a hidden bar holds nothing left over from an
			// earlier call.
			defenseRankingKindBar.element = null;
			defenseRankingKindBar.packet = null;
			defenseRankingKindBar.gameObject.SetActive(value: false);
		}
		// The grid layout is redone because the set of active bars changed, and the scroll goes
		// back to its start so new content begins at its first entry.
		barRoot.repositionNow = true;
		dragCom.SetDragAmount(0f, 0f, updateScrollbars: false);
	}

	/// <summary>
	/// Any category other than the three scales leaves the previous label text unchanged.
	/// </summary>
	public void SetCategory(DefenseElement.Category category)
	{
		switch (category)
		{
		case DefenseElement.Category.SCALE_SMALL:
			courseValueLabel.text = StringTable.GetStringTable(StringTable.TableData.DEFENSERANKINGWINDOW_MODE_A);
			break;
		case DefenseElement.Category.SCALE_MIDDLE:
			courseValueLabel.text = StringTable.GetStringTable(StringTable.TableData.DEFENSERANKINGWINDOW_MODE_AB);
			break;
		case DefenseElement.Category.SCALE_LARGE:
			courseValueLabel.text = StringTable.GetStringTable(StringTable.TableData.DEFENSERANKINGWINDOW_MODE_SAME);
			break;
		}
	}

	/// <summary>
	/// Week values other than This and Last leave the label text unchanged.
	/// </summary>
	public void SetWeek(DefenseAcceptanceMode.Week week)
	{
		if (week == DefenseAcceptanceMode.Week.This)
		{
			spanValueLabel.text = StringTable.GetStringTable(StringTable.TableData.DEFENSERANKINGWINDOW_THISWEEK);
		}
		else if (week == DefenseAcceptanceMode.Week.Last)
		{
			spanValueLabel.text = StringTable.GetStringTable(StringTable.TableData.DEFENSERANKINGWINDOW_LASTWEEK);
		}
	}

	private void SetFocus()
	{
		// Focus moves horizontally through the list from GetFocusObjList and starts on the close
		// button.
		UIFocusableComponent uIFocusableComponent = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.HORIZONTAL, base.gameObject);
		uIFocusableComponent.SelectObject(closeButton, false);
	}

	/// <summary>
	/// The list order sets the focus order: the four buttons first, then every pooled bar including
	/// hidden ones, then the page control's own objects.
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.Add(courseButton);
		list.Add(spanButton);
		list.Add(descriptionButton);
		list.Add(closeButton);
		list.AddRange(Array.ConvertAll(roomBars, (DefenseRankingKindBar bar) => bar.gameObject));
		list.AddRange(barPageControl.GetFocusObjList());
		return list;
	}
}
