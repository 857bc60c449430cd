/*
 * Drives a two-pane gacha window: the left list has one bar per gacha element of shop number 0,
 * and the right list shows a paged lineup of items for the selected gacha, fetched from the
 * server. Selecting a left bar reloads the lineup and recounts the cost item held in bag and
 * garage. Both loads are guarded by busy flags and rerun themselves if the selection moved while
 * they were running. Button clicks are routed by GameObject name through a dictionary of coroutine
 * tasks, and one flag blocks a second task until the first clears it. Before a draw, the run task
 * checks the cost, pet box capacity and a confirmation dialog, then refreshes counts when the
 * result window closes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CopperCoinGashaWindow : UiPanelControl
{
	// ラベル
	[SerializeField]
	private UILabel m_title_label_left;
	[SerializeField]
	private UILabel m_copper_coin_label;
	[SerializeField]
	private UILabel m_copper_coin_num_label;
	[SerializeField]
	private UILabel m_shop_button_label;
	[SerializeField]
	private UILabel m_close_button_label;
	[SerializeField]
	private ScrollBarPanel_lambda m_scroll_bar_panel_left;
	[SerializeField]
	private UIScrollBar m_scroll_bar_left;
	[SerializeField]
	private UILabel m_titel_label_right;
	[SerializeField]
	private UILabel m_lineup_label;
	[SerializeField]
	private UILabel m_run_button_label;
	[SerializeField]
	private UILabel m_countinuity_run_button_label;
	[SerializeField]
	private ScrollBarPanel_lambda m_scroll_bar_panel_right;
	[SerializeField]
	private BarPageControl m_bar_page_control;
	[SerializeField]
	private int m_page_bar_max;

	//　その他
	private CopperCoinGashaManager m_window_manager;
	private List<CopperCoinGashaGashaBar> m_gasha_bar_list;
	private List<CopperCoinGashaLineupBar> m_lineup_bar_list;
	private CopperCoinGashaGashaBar m_select_gasha_bar;
	private CopperCoinGashaLineupBar m_select_lineup_bar;
	/// <summary>
	/// Maps a button GameObject name to the coroutine run on click; OnChildClick looks keys up by
	/// component.name, so these strings must match the scene object names.
	/// </summary>
	private CompactDictionary<string, ClickTask> m_click_task;
	private delegate IEnumerator ClickTask();
	/// <summary>
	/// Set by OnChildClick and cleared by each click task on each of its exits; a task that left it
	/// set would block all later button clicks.
	/// </summary>
	private bool m_is_doing_button_click_task;
	/// <summary>
	/// Busy flags for the two server loads; while either is true a new request is dropped and the
	/// run button refuses to proceed, so the cost check never uses a count from the previous gacha.
	/// </summary>
	private bool m_is_loading_lineup_data;
	private bool m_is_checking_cost_item;
	public enum LineupBarKind { USE_ITEM, WAPON_ARMOR, AVATER, PET }
	/// <summary>
	/// One initializer per lineup bar kind, chosen per item in UpdateLineupBar.
	/// </summary>
	private CompactDictionary<LineupBarKind, CopperCoinGashaLineupBarInitializer> m_lineup_bar_initializer;
	/// <summary>
	/// Sum of unlocked cost items in bag plus garage for the selected gacha, compared with
	/// cost_amount before a draw.
	/// </summary>
	private int m_cost_item_posession_count;
	private bool m_is_pet_box_fully;
	/// <summary>
	/// Cleared while a dialog opened by the run task is up, so OnBackKey cannot close the window
	/// underneath it; the dialog callbacks, or the result window after a draw, set it back.
	/// </summary>
	private bool m_isBackKeyEnable = true;

	private UIFocusableComponent m_focus;
	private GameGachaListLineupResponse.LineupData[] m_lineup;
	private List<GameGachasElement> m_GachaElementList;



	protected override void Awake()
	{
		base.Awake();

		// ラベル
		m_title_label_left.text = StringTable.GetStringTable(StringTable.TableData.StringData_id_4022);
		m_shop_button_label.text = StringTable.GetStringTable(StringTable.TableData.StringData_id_4024);
		m_close_button_label.text = StringTable.GetStringTable(StringTable.TableData.StringData_id_0);
		// 中央(中央のラベルは左側が選択されてから変更する)
		m_lineup_label.text = StringTable.GetStringTable(StringTable.TableData.StringData_id_4025);

		// Each button's grandparent object gets a UiComponentControl pointing here so its clicks
		// reach OnChildClick; SetFocus uses the same grandparent objects.
		m_shop_button_label.transform.parent.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_close_button_label.transform.parent.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_run_button_label.transform.parent.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_countinuity_run_button_label.transform.parent.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

		// 左側
		m_scroll_bar_panel_left.BarClickFunc = (GameObject bar) => {
			CopperCoinGashaGashaBar gasha_bar = bar.GetComponent<CopperCoinGashaGashaBar>();
			ClickGashaBar(gasha_bar);
		};
		m_scroll_bar_panel_right.BarClickFunc = (GameObject bar) => {
			CopperCoinGashaLineupBar lineup_bar = bar.GetComponent<CopperCoinGashaLineupBar>();
			ClickLineupBar(lineup_bar);
		};
		// 右側
		m_bar_page_control.UpdateFunc = (int page) => {
			UpdateLineupBar();
		};

		m_window_manager = this.transform.parent.gameObject.GetComponent<CopperCoinGashaManager>();
		m_gasha_bar_list = new List<CopperCoinGashaGashaBar>();
		m_lineup_bar_list = new List<CopperCoinGashaLineupBar>();

		// クリックタスク
		m_click_task = new CompactDictionary<string, ClickTask>();
		m_click_task.Add("ShopButton", ClickTaskShopButton);
		m_click_task.Add("CloseButton", ClickTaskCloseButton);
		m_click_task.Add("RunButton", ClickTaskRunButton);
		m_click_task.Add("CountinuityRunButton", ClickTaskCountinuityRunButton);
		m_is_doing_button_click_task = false;
		m_is_loading_lineup_data = false;
		m_is_checking_cost_item = false;

		// Gacha elements for shop number 0; one left bar is created per element.
		m_GachaElementList = GlobalResources.GLOBAL_RESOURCES.gameGachasData.FindShopNoElements(0);

		// ラインナップのバー初期化クラス設定
		m_lineup_bar_initializer = new CompactDictionary<LineupBarKind, CopperCoinGashaLineupBarInitializer>();
		m_lineup_bar_initializer.Add(LineupBarKind.USE_ITEM, new CopperCoinGashaUseItemBarInitializer());
		m_lineup_bar_initializer.Add(LineupBarKind.WAPON_ARMOR, new CopperCoinGashaWeaponArmorBarInitializer());
		m_lineup_bar_initializer.Add(LineupBarKind.AVATER, new CopperCoinGashaAvatarBarInitializer());
		m_lineup_bar_initializer.Add(LineupBarKind.PET, new CopperCoinGashaPetBarInitializer());

		// CreateGashaBar must run first because it sets m_select_gasha_bar to the first bar, which
		// the lineup and cost coroutines read immediately.
		CreateGashaBar();
		StartCoroutine(CreateLineupBar());

		// 所持
		StartCoroutine(UpdateCostItem());
		StartCoroutine(CheckPetBox());

		// The continuous-draw button is hidden; its click task only clears the busy flag.
		m_countinuity_run_button_label.transform.parent.parent.gameObject.SetActive(false);

		// ショップボタン消す
		if (TorrelixSetting.Instance.GetDataOnPlatform().IgnoreACShop ||
			AcShopManager.ignore_ac_shop)
		{
			m_shop_button_label.transform.parent.parent.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// ガシャのバーを作る
	/// </summary>
	private void CreateGashaBar()
	{
		// The list callback replaces m_gasha_bar_list with the created bars, and the loop below
		// indexes it by element position, relying on one bar per element in the same order.
		m_scroll_bar_panel_left.CreateAndSetBar<CopperCoinGashaGashaBar>((CopperCoinGashaGashaBar bar, int idx) => {}, (List<CopperCoinGashaGashaBar> list) => { m_gasha_bar_list = list; }, m_GachaElementList.Count, CopperCoinGashaGashaBar.BAR_RES_PATH);
		for (int i = 0; i < m_GachaElementList.Count; i++)
		{
			m_gasha_bar_list[i].element = m_GachaElementList[i];
		}
		// Selects the first non-null bar and copies its label into the right-hand title; with no
		// elements nothing is selected.
		foreach (CopperCoinGashaGashaBar bar in m_gasha_bar_list)
		{
			if (bar == null) continue;
			bar.ChangeColor(true);
			m_select_gasha_bar = bar;
			m_titel_label_right.text = m_select_gasha_bar.label.text;
			break;
		}
		m_scroll_bar_panel_left.GetComponentInChildren<UIPanel>().clipRange = new Vector4(0, 0, 350, 350);
		// A single gacha needs no scrolling, so the left scroll bar is hidden.
		if (m_gasha_bar_list.Count == 1)
		{
			m_scroll_bar_left.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// ラインナップのバーを作る
	/// </summary>
	private IEnumerator CreateLineupBar()
	{
		if (m_is_loading_lineup_data) yield break;
		m_is_loading_lineup_data = true;
		// Remembers which gacha this load is for; if the user picked another while the request was
		// pending, the load runs again at the end for the new one.
		CopperCoinGashaGashaBar requested_bar = m_select_gasha_bar;

		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.GameGachaListLineupStart_New((GameGachaListLineupResponse.LineupData[] items) =>
		{
			m_lineup = items;
		}, m_select_gasha_bar.element.id);

		// 各設定
		m_bar_page_control.MaxPage = (m_lineup.Length / m_page_bar_max) + ((m_lineup.Length % m_page_bar_max) == 0 ? 0 : 1);
		m_scroll_bar_panel_right.AllBarDestroy();
		// Only one page's worth of bars is created, at most m_page_bar_max and fewer for a shorter
		// lineup; UpdateLineupBar fills them for the current page.
		m_scroll_bar_panel_right.CreateAndSetBar<CopperCoinGashaLineupBar>((CopperCoinGashaLineupBar bar, int idx) => {}, (List<CopperCoinGashaLineupBar> list) => { m_lineup_bar_list = list; }, m_lineup.Length > m_page_bar_max ? m_page_bar_max : m_lineup.Length, CopperCoinGashaLineupBar.BAR_RES_PATH);
		UpdateLineupBar();
		SetFocus();
		CommonUtilBase.DeleteConnectDialog();
		m_is_loading_lineup_data = false;
		if (requested_bar != m_select_gasha_bar) StartCoroutine(CreateLineupBar());
	}

	/// <summary>
	/// ラインナップのバーの情報を更新	
	/// </summary>
	private void UpdateLineupBar()
	{
		for (int i = 0; i < m_lineup_bar_list.Count; i++)
		{
			// Maps bar slot to lineup index for the current page: with 10 per page, page index 2
			// and slot 3 give index 23.
			int num = m_bar_page_control.NowPageAsIdx * m_page_bar_max + i;
			if (num < m_lineup.Length)
			{
				ItemElement item_data = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_lineup[num].item_no);
				CopperCoinGashaLineupBarInitializer bar_initializer = null;

				// Checks run in this order, so a pet always gets the pet layout, avatar weapons
				// and armor are caught before plain weapons and armor, and anything unmatched
				// falls back to the use-item layout.
				if (item_data.isPet)
				{
					bar_initializer = m_lineup_bar_initializer[LineupBarKind.PET];
				}
				else if (item_data.isAvatarWeapon)
				{
					bar_initializer = m_lineup_bar_initializer[LineupBarKind.AVATER];
				}
				else if (item_data.isAvatarArmor)
				{
					bar_initializer = m_lineup_bar_initializer[LineupBarKind.AVATER];
				}
				else if (item_data.isWeapon)
				{
					bar_initializer = m_lineup_bar_initializer[LineupBarKind.WAPON_ARMOR];
				}
				else if (item_data.isArmor)
				{
					bar_initializer = m_lineup_bar_initializer[LineupBarKind.WAPON_ARMOR];
				}
				else
				{
					bar_initializer = m_lineup_bar_initializer[LineupBarKind.USE_ITEM];
				}

				bar_initializer.InitializeBar(m_lineup_bar_list[i], item_data);
				m_lineup_bar_list[i].gameObject.SetActive(true);
				m_lineup_bar_list[i].is_new = m_lineup[num].new_flg;
			}
			else
			{
				// Slots past the end of the lineup on the last page are hidden rather than
				// destroyed, so the next page can reuse them.
				m_lineup_bar_list[i].gameObject.SetActive(false);
			}

			// 選択を解除
			m_lineup_bar_list[i].ChangeColor(false);
		}
		m_select_lineup_bar = null;

		// Highlights and selects the first non-null bar; with an empty list the selection stays
		// null.
		foreach (CopperCoinGashaLineupBar bar in m_lineup_bar_list)
		{
			if (bar == null) continue;
			bar.ChangeColor(true);
			m_select_lineup_bar = bar;
			break;
		}

		m_scroll_bar_panel_right.ScrollReset();
	}

	/// <summary>
	/// 所持しているコスト品の数を更新
	/// </summary>
	private IEnumerator UpdateCostItem()
	{
		if (m_is_checking_cost_item) yield break;
		m_is_checking_cost_item = true;
		CopperCoinGashaGashaBar requested_bar = m_select_gasha_bar;

		CommonUtilBase.CreateConnectDialog();
		// Reset before both inventory calls add to it, so the result counts only unlocked stacks
		// of the cost item across bag and garage.
		m_cost_item_posession_count = 0;
		yield return CommonApi.GetInventoryItemListStart((InventoryListResponsePacket obj) =>
		{
			foreach (InventoryListResponsePacket.Bag bag in obj.inBag)
			{
				// Reads the current selection inside the callback rather than requested_bar; a
				// change during the request is corrected by the rerun at the end.
				if (bag.itemNo == m_select_gasha_bar.element.cost_item && !bag.locked)
				{
					m_cost_item_posession_count += bag.itemCount;
				}
			}
		});
		yield return CommonApi.ListupGarageStart((InventoryListResponsePacket.Bag[] obj, int num) =>
		{
			foreach (InventoryListResponsePacket.Bag bag in obj)
			{
				if (bag.itemNo == m_select_gasha_bar.element.cost_item && !bag.locked)
				{
					m_cost_item_posession_count += bag.itemCount;
				}
			}
		});

		m_copper_coin_num_label.text = m_cost_item_posession_count.ToString();

		ItemElement cost_item = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_select_gasha_bar.element.cost_item);
		if (cost_item != null)
		{
			m_copper_coin_label.text = cost_item.jpName;
			// Both button texts use the same format, with 1 and 11 as the draw counts.
			m_run_button_label.text = StringTable.Format(StringTable.TableData.StringData_id_4026, 1, cost_item.jpName, m_select_gasha_bar.element.cost_amount);
			m_countinuity_run_button_label.text = StringTable.Format(StringTable.TableData.StringData_id_4026, 11, cost_item.jpName, m_select_gasha_bar.element.cost_amount);
		}

		m_is_checking_cost_item = false;
		CommonUtilBase.DeleteConnectDialog();
		if (requested_bar != m_select_gasha_bar) StartCoroutine(UpdateCostItem());
	}

	/// <summary>
	/// ペットが満杯かチェック
	/// </summary>
	private IEnumerator CheckPetBox()
	{
		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.PetGetBoxAmountStart((int num, int max) =>
		{
			// Full once the pet count reaches the capacity; a full box blocks drawing in the run
			// task.
			m_is_pet_box_fully = num >= max;
		});
		CommonUtilBase.DeleteConnectDialog();
	}

	/// <summary>
	/// ガシャのバーをクリックしたときの処理
	/// </summary>
	private void ClickGashaBar(CopperCoinGashaGashaBar bar)
	{
		// Clicking the already selected gacha does nothing, avoiding a needless reload of lineup
		// and cost.
		if (bar == m_select_gasha_bar) return;
		if (m_select_gasha_bar != null)
		{
			m_select_gasha_bar.ChangeColor(false);
		}
		m_select_gasha_bar = bar;
		m_select_gasha_bar.ChangeColor(true);

		m_titel_label_right.text = m_select_gasha_bar.label.text;

		// A request that is still running drops this call and reloads itself when it finishes if
		// the selection has changed meanwhile.
		StartCoroutine(CreateLineupBar());
		StartCoroutine(UpdateCostItem());
	}

	/// <summary>
	/// ラインナップのバーをクリックしたときの処理
	/// </summary>
	private void ClickLineupBar(CopperCoinGashaLineupBar bar)
	{
		if (m_select_lineup_bar != null)
		{
			m_select_lineup_bar.ChangeColor(false);
		}
		m_select_lineup_bar = bar;
		m_select_lineup_bar.ChangeColor(true);

		// Opens the item detail window for the clicked lineup item.
		m_window_manager.ShowStatusWindow(this.gameObject, m_select_lineup_bar.element.itemNo);
	}

	public override void OnChildClick(UnityEngine.GameObject component)
	{
		// Ignores clicks while a task is running; the running task clears the flag when it
		// finishes.
		if (m_is_doing_button_click_task) return;
		m_is_doing_button_click_task = true;

		if (m_click_task.ContainsKey(component.name))
		{
			StartCoroutine(m_click_task[component.name]());
		}
	}

	/// <summary>
	/// ショップボタンクリックタスク
	/// </summary>
	private IEnumerator ClickTaskShopButton()
	{
		// The callback runs when the shop closes: it shows this window again while keeping the
		// main UI hidden and gameplay disabled. The window hides itself while the shop is open.
		AcShopManager.Create((GameConstants.WindowResult res) =>
		{
			this.gameObject.SetActive(true);
			UIManager.MainUIVisible = false;
			SceneManager.invalidGamePlay = true;
		}, AcShopTopWindow.AcShopCategory.PET_ID);
		this.gameObject.SetActive(false);


		m_is_doing_button_click_task = false;
		yield break;
	}

	/// <summary>
	/// やめるボタンクリックタスク
	/// </summary>
	private IEnumerator ClickTaskCloseButton()
	{
		m_window_manager.CloseUI();
		m_is_doing_button_click_task = false;
		yield break;
	}

	/// <summary>
	/// ガシャを引くクリックタスク
	/// </summary>
	private IEnumerator ClickTaskRunButton()
	{
		// Draws are refused while either load runs, since the lineup or cost count may still
		// belong to the previous gacha.
		if (m_select_gasha_bar == null) { m_is_doing_button_click_task = false; yield break; }

		if (m_is_loading_lineup_data) { m_is_doing_button_click_task = false; yield break; }

		if (m_is_checking_cost_item) { m_is_doing_button_click_task = false; yield break; }

		m_isBackKeyEnable = false;
		// Too few cost items: shows a message naming the cost item and stops without drawing.
		if (m_cost_item_posession_count < m_select_gasha_bar.element.cost_amount)
		{
			m_window_manager.ShowOKWindow(this.gameObject, StringTable.GetStringTable(StringTable.TableData.StringData_id_4027), StringTable.Format(StringTable.TableData.StringData_id_4028, m_copper_coin_label.text), () => { m_isBackKeyEnable = true; });
			m_is_doing_button_click_task = false;
			yield break;
		}

		if (m_is_pet_box_fully)
		{
			m_window_manager.ShowOKWindow(this.gameObject, StringTable.GetStringTable(StringTable.TableData.StringData_id_4027), StringTable.GetStringTable(StringTable.TableData.StringData_id_4029), () => { m_isBackKeyEnable = true; });
			m_is_doing_button_click_task = false;
			yield break;
		}

		// The confirmation shows the cost item name, cost per draw and a count of 1; only yes
		// starts the draw, and no re-enables the back key. The busy flag is cleared while this
		// dialog is still open.
		m_window_manager.ShowYesNoWindow(this.gameObject, StringTable.GetStringTable(StringTable.TableData.StringData_id_4030), StringTable.Format(StringTable.TableData.StringData_id_4031, m_copper_coin_label.text, m_select_gasha_bar.element.cost_amount, 1), -9, (bool res) => { if (res) { StartCoroutine(GameGashaDoStart()); } else { m_isBackKeyEnable = true; } });
		m_is_doing_button_click_task = false;
		yield break;
	}

	/// <summary>
	/// ガシャを続けて引くクリックタスク
	/// </summary>
	private IEnumerator ClickTaskCountinuityRunButton()
	{
		m_is_doing_button_click_task = false;
		yield break;
	}

	private IEnumerator GameGashaDoStart()
	{
		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.GameGachaDoStart((GameGachaDoResponse res) =>
		{
			CommonUtilBase.DeleteConnectDialog();
			// When the result window closes, the back key is restored and the cost count, pet box
			// state and unread mail are refreshed, since the draw used up items and may have added
			// a pet.
			m_window_manager.ShowResultWindow(this.gameObject, res, () =>
			{
				m_isBackKeyEnable = true;
				StartCoroutine(UpdateCostItem());
				StartCoroutine(CheckPetBox());
				StartCoroutine(MailMenuWindow.GetNotYetReadMail());
			});
		}, m_select_gasha_bar.element.id, false);
		CommonUtilBase.DeleteConnectDialog();
	}

	/// <summary>
	/// Rebuilds controller focus in order: gacha bars, shop and close buttons, lineup bars, then
	/// both run buttons. The old focus component is destroyed first so only one exists; it is
	/// called after each lineup load because the lineup bars are recreated then.
	/// </summary>
	private void SetFocus()
	{
		List<GameObject> object_list = new List<GameObject>();

		foreach (CopperCoinGashaGashaBar bar in m_gasha_bar_list)
		{
			object_list.Add(bar.gameObject);
		}
		object_list.Add(m_shop_button_label.transform.parent.parent.gameObject);
		object_list.Add(m_close_button_label.transform.parent.parent.gameObject);
		foreach (CopperCoinGashaLineupBar bar in m_lineup_bar_list)
		{
			object_list.Add(bar.gameObject);
		}
		object_list.Add(m_run_button_label.transform.parent.parent.gameObject);
		object_list.Add(m_countinuity_run_button_label.transform.parent.parent.gameObject);

		if (m_focus != null)
		{
			Destroy(m_focus.gameObject);
		}
		m_focus = UIFocusableComponent.CreateAndSetFocus(object_list.ToArray(), UIFocusableComponent.OperationMode.HORIZONTAL, this.gameObject);
		// Cancel moves focus to the close button instead of closing the window.
		m_focus.onCancelKeyAction = () => {
			m_focus.SelectObject(m_close_button_label.transform.parent.parent.gameObject, false);
		};
		// Focus starts on the selected gacha bar.
		m_focus.SelectObject(m_select_gasha_bar.gameObject, false);
	}

	public override void OnBackKey()
	{
		// Disabled while a draw dialog is open; otherwise back acts like the close button.
		if (!m_isBackKeyEnable) return;
		StartCoroutine(ClickTaskCloseButton());
	}
}
